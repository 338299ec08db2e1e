/*
 * Defines the exceptions for jurisdiction problems. EJurisError is the general one: the
 * jurisdiction list throws it for files that are too new, for failed upgrades and loads, and for
 * failed lookups. EInvalidJurisName derives from it, so a catch of EJurisError also receives it.
 * Both classes only forward the four standard Exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace PrireTo.Audit
{
    internal class EJurisError : Exception
    {
        public EJurisError(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }

        public EJurisError(string message, Exception innerException) 
            : base(message, innerException)
        {
        }

        public EJurisError(string message)
            : base(message)
        {
        }

        public EJurisError()
            : base()
        {
        } 
    }

    internal class EInvalidJurisName : EJurisError
    {
        public EInvalidJurisName(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }

        public EInvalidJurisName(string message, Exception innerException) 
            : base(message, innerException)
        {
        }

        public EInvalidJurisName(string message)
            : base(message)
        {
        }

        public EInvalidJurisName()
            : base()
        {
        } 
    }


}
