/*
 * Checks logbook credentials in two ways. Verify only confirms that the credential exists and
 * carries a non-empty signature string; it does no cryptography. VerifySignature loads a fixed DSA
 * public key into the shared signature verifier, cuts the signature value out of the credential's
 * raw JSON, and verifies the remaining text against that value. Both methods report through a
 * ValidationResponse whose Information holds the reason and whose Successful flag stays false
 * unless the check passes.
 */
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;
using Eclipse.Plugin;
using System;

namespace Eclipse.Logbook.Core.Extensions
{
    public static class LogbookCredentialExtentions
    {
        public static ValidationResponse Verify(this LogbookCredential credential)
        {
            var r = new ValidationResponse
            {
                Value = credential,
                Successful = false
            };

            if (credential == null)
            {
                r.Information = "License is invalid (null).";
                return r;
            }
            
            if (string.IsNullOrEmpty(credential.CredentialSignature))
            {
                r.Information = "License is not signed.";
                return r;
            }

            r.Successful = true;
            return r;
        }

        public static ValidationResponse VerifySignature(this LogbookCredential credential)
        {
            // Unlike Verify, this response leaves Value unset, so callers get only the flag and
            // the message.
            var r = new ValidationResponse {Successful = false};

            if (credential == null)
            {
                r.Successful = false;
                r.Information = "License is invalid (null)";
                return r;
            }

            const string partnerSigningKey =
                @"<DSAKeyValue><P>wkw0Pn2TgqLuUN9m1neqgJPMbtwZOiTDANqRpKD3cmqYUG4N9CFf+W5ev6PrAZ5SZdZ0YsPoKONkcmBswlB0ulxW1QABM6OJeCqq5yAqYgMVZUSCqLLc1jF+4PQQYDV2TW70jW8kDnbmtUqcWnXTN+nBe8RSZSsTZ8+V6hui4ns=</P><Q>1p8OB/RoRu9lfEruH/v0qg/0JJ8=</Q><G>X/omEHxLYR9IfwsC5+vHQjlIO703o2njMdtuKGrxKIT8df6Eh3FXP5RfA/JCNegR+Oj6fiT2h7ATejwf1X8OfjOAUir1QFSXTfFd0rhfWcCQhcsnsOk9/PU4rKPFi+g7oKPi6muZe1lJKJuLF3Bvtcm6y3IkEg77KhZeASU8VQg=</G><Y>wiCT2CU2xhovn3HIv6UOaUHy8J1z7bF88fA1olkhMUfl7MIgXWG4Ga9Ot43TjH92fVFOMcjZhOvEnmfdlGKzr83SmPBujWunec14PmM+zaH+0leGbf3fCrgReQONqehAqKQ+CPSW+3QElbg2HeKT0oOI/x2cW5XVNNWF9PXrc68=</Y><J>58IL/LBWtrsQa2suiz/+gATUBWUSmwU/loxR8jwgTXZGKY8abyLG2ZaabFZGmordEbDG37XJt14+c0HdHX4dSIP418hqT9qiKMrTkbyTK2MiOu7iOsth1CQ+a92teBU96rSnRdc7QQWdm8FG</J><Seed>Yn00rtpNaWjFFOSJ3X1SlcfQJCo=</Seed><PgenCounter>AaA=</PgenCounter></DSAKeyValue>";

            var signature = ServiceLocator.SignatureVerifier;
            // The verifier comes from the service locator and is initialized with the key on each
            // call, before any verification.
            signature.Initialize(partnerSigningKey);

            try
            {
                var rawData = credential.JsonRaw;

                if (string.IsNullOrEmpty(rawData))
                {
                    r.Information = "Raw driver data was missing.";
                    return r;
                }

                // The signature is found by a plain text search for its key and opening quote, so
                // sigOffset points at the first character of the value. For example, in
                // {"A":1,"CredentialSignature":"XYZ"} driverSig becomes XYZ and rawData becomes
                // {"A":1,"CredentialSignature":""}, which is the text the signature must cover.
                var sigOffset = rawData.IndexOf("\"CredentialSignature\":\"", StringComparison.Ordinal)
                                + "\"CredentialSignature\":\"".Length;

                var sigEnd = rawData.IndexOf("\"", sigOffset, StringComparison.Ordinal);
                var driverSig = rawData.Substring(sigOffset, sigEnd - sigOffset);
                rawData = rawData.Remove(sigOffset, sigEnd - sigOffset);

                r.Successful = signature.Verifies(rawData, driverSig);
                if (!r.Successful)
                    r.Information = "Driver credential is invalid";
                else
                    r.Information = "Driver credential is valid";
                return r;
            }
            catch (Exception e)
            {
                // Any exception from slicing the JSON or from the verifier ends here, with
                // Successful still false.
                r.Information = "Error while validating driver: " + e.Message;
                return r;
            }
        }
    }
}
