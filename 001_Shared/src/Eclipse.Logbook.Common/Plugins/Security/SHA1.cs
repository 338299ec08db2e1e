/*
 * Hashes a string's ASCII bytes with SHA-1 and returns the 20-byte digest as 28 Base64 characters.
 */
using System;

namespace Eclipse.Plugin.Security
{
    public class SHA1
    {
        public static string CalculateHashString(string toHash)
        {
            return Convert.ToBase64String(System.Security.Cryptography.SHA1.HashData(EncodingHelper.StringToAscii(toHash)));
        }
    }
}
