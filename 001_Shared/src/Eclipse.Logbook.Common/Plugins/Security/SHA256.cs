/*
 * Hashes a string's ASCII bytes with SHA-256 and returns the 32-byte digest as 44 Base64
 * characters.
 */
using System;

namespace Eclipse.Plugin.Security
{
    public class SHA256
    {
        public static string CalculateHashString(string toHash)
        {
            return Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(EncodingHelper.StringToAscii(toHash)));
        }
    }
}
