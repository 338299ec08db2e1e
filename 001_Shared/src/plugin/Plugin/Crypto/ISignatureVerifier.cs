/*
 * A verifier set up from public key XML that checks signatures of plaintext.
 */
namespace Eclipse.Plugin.Crypto
{
    public interface ISignatureVerifier
    {
        void Initialize(string publicKeyXml);

        string KeysAsXml();

         bool Verifies(string plainText, string signature);
    }
}
