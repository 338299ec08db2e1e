using System;

namespace Eclipse.Logbook.Attributes
{
    /// <summary>
    /// A secret value (a password, a PIN); IsReadable says whether it may be read back once stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SecureAttribute : Attribute
    {
        public SecureAttribute(bool isReadable)
        {
            IsReadable = isReadable;
        }

        public bool IsReadable { get; private set; }
    }
}
