/*
 * Exception that carries a validation failure message given by the caller.
 */
using System;

namespace Eclipse.Logbook.Exceptions
{
    public class LogbookValidationException : Exception
    {
        public LogbookValidationException(string message)
            : base(message)
        {
        }
    }
}
