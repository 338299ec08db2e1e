/*
 * Signs text with a DSA key held in a named key container in the machine key store. Initialize
 * must be called with a non-empty container name before the other members, because it creates the
 * provider that PublicKeysAsXml, SetKeys and Signature use. SetKeys replaces the keys from XML and
 * reports failure as false. Signatures are Base64 strings over the UTF-8 bytes of the text.
 */
using Eclipse.Plugin.Crypto;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Eclipse.Plugin
{
	public class Signer : ISigner
	{
		private string container;
		private DSACryptoServiceProvider crypto;

		public Signer ()
		{
		}

		public void Initialize (string windowsKeyContainerName)
		{
			if (string.IsNullOrEmpty (windowsKeyContainerName)) {
				throw new ArgumentNullException ("No name specified for Windows Key Container.");
			}
			this.container = windowsKeyContainerName;
			crypto = GetDsaCryptoProviderFromEncryptedPersistentStorage ();
		}

		private DSACryptoServiceProvider GetDsaCryptoProviderFromEncryptedPersistentStorage()
		{
			var cspParams = new CspParameters {
				KeyContainerName = this.container,
				ProviderType = 13, // PROV_DSS_DH
				KeyNumber = (int) System.Security.Cryptography.KeyNumber.Signature
			};
			// The machine key store places the container at machine level rather than in the
			// current user's profile.
			cspParams.Flags |= System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore;

			var dsaProvider = new DSACryptoServiceProvider (cspParams);

			return dsaProvider;
		}

		public string PublicKeysAsXml ()
		{
			return crypto.ToXmlString (false);
		}

		public bool SetKeys (string xml)
		{
			try {
				crypto.FromXmlString (xml);
			} catch (Exception e) {
				return false;
			}
			return true;
		}

		public string GenerateNewSampleKeys ()
		{
			// Builds a fresh random key pair unrelated to the container; passing true exports the
			// private parameters as well.
			var randomDsaCryptoProvider = new DSACryptoServiceProvider ();
			string publicAndPrivateKeysXml = randomDsaCryptoProvider.ToXmlString (true);
			randomDsaCryptoProvider.Clear ();
			return publicAndPrivateKeysXml;
		}

		public string Signature (string plainText)
		{
			var signature = Convert.ToBase64String (crypto.SignData (Encoding.UTF8.GetBytes (plainText)));
			return signature;
		}
	}
}
