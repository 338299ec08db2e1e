/*
 * Checks a signature of plaintext against a given secret key.
 */
using System;

namespace Eclipse.Logbook.Shared.Security
{
    public interface ICryptographyValidator
    {
        bool Validates(String secretKey, string plaintext, string signature);
    }
}
