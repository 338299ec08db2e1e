/*
 * Wraps a failed web call in an exception that keeps its network status. A WebException source
 * copies its status and flags timeouts, while any other exception records UnknownError with
 * TimedOut left false.
 */
using System;
using System.Net;

namespace Eclipse.Logbook.Core.Exceptions
{
    public class LogbookWebException : Exception
    {
        public LogbookWebException(string message, WebException exception) : base(message, exception)
        {
            Status = exception.Status;
            TimedOut = Status == WebExceptionStatus.Timeout;
        }

        public LogbookWebException(string message, Exception exception)
            : base(message, exception)
        {
            Status = WebExceptionStatus.UnknownError;
        }

        public WebExceptionStatus Status { get; set; }
        public bool TimedOut { get; set; }
    }
}
