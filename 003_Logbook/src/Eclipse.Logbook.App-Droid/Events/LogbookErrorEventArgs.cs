/*
 * Event data for reporting an error: a message, a stack trace string and the exception, all fixed
 * once constructed.
 */
using System;

namespace Eclipse.Logbook.Application.Events
{
    public class LogbookErrorEventArgs : EventArgs
    {
        public LogbookErrorEventArgs(string errorMessage, string stackTrace, Exception exception)
        {
            ErrorMessage = errorMessage;
            StackTrace = stackTrace;
            Exception = exception;
        }

        /// <summary>
        /// The message-only form stores an empty stack trace and a null exception, so handlers must
        /// check Exception before using it.
        /// </summary>
        public LogbookErrorEventArgs(string errorMessage)
            : this(errorMessage, "", null)
        {
        }

        public string ErrorMessage { get; private set; }
        public string StackTrace { get; private set; }
        public Exception Exception { get; private set; }
    }
}
