/*
 * Checks a signature of plaintext using a secret key.
 */
namespace Eclipse.Plugin.Crypto
{
    public interface IMessageAuthenticator
    {
        bool Validates(string secretKey, string plaintext, string signature);
    }
}
