/*
 * A signer set up from a key container name or from XML keys. It signs text, exports its public
 * keys and generates sample keys.
 */
namespace Eclipse.Plugin.Crypto
{
    public interface ISigner
    {
        void Initialize(string windowsKeyContainerName);
        string PublicKeysAsXml();
        bool SetKeys(string xml);
        string Signature(string plainText);
        string GenerateNewSampleKeys();
    }
}
