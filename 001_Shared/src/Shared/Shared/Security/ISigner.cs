/*
 * Produces a signature string for a given plaintext.
 */
using System;

namespace Eclipse.Logbook.Shared.Security
{
    public interface ISigner
    {
        string GetSignature(String plainText);
    }
}
