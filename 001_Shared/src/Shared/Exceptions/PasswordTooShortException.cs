/*
 * Exception whose message is always "The password is too short."
 */
using System;

namespace Eclipse.Logbook.Exceptions
{
    public class PasswordTooShortException : Exception
    {
        public PasswordTooShortException()
            : base("The password is too short.")
        {
        }
    }
}
