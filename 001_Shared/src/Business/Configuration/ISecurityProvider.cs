/*
 * Password and signature operations keyed by settable secret keys. It generates passwords of eight
 * characters unless a count is given, hashes text, sets and checks passwords on HasPassword
 * entities or stored strings, and validates signatures.
 */
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Configuration
{
    public interface ISecurityProvider
    {
        string SecretKey { get; set; }
        string DeviceSharedSecretKey { get; set; }

        string GeneratePassword(int characters = 8);

        string HashSHA1(string toHash);

        void SetPassword(HasPassword entity, string password);

        bool CheckPassword(HasPassword entity, string requestedPassword);

        bool CheckPassword(string encryptedPassword, string requestedPassword);

        bool Validates256(string plaintext, string signature);
    }
}
