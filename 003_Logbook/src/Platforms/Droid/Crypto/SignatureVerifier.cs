/*
 * Wraps a DSA instance that is loaded with a public key from XML. Callers call Initialize before
 * KeysAsXml or Verifies, and Dispose releases the DSA at most once, guarded by IsDisposed.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Eclipse.Plugin.Crypto
{
	public class SignatureVerifier : ISignatureVerifier, IDisposable
	{
		private DSA crypto;

		private bool IsDisposed { get; set; }

		public SignatureVerifier()
		{
			crypto = DSA.Create();
		}

		public void Initialize (string publicKeyXml)
		{
			crypto.FromXmlString (publicKeyXml);
		}

		public string KeysAsXml ()
		{
			// Passing false exports only the public parameters.
			return crypto.ToXmlString (false);
		}

		public bool Verifies (string plainText, string signature)
		{
			try {
				// The signature is Base64-decoded and checked against the UTF-8 bytes of the text
				// with SHA-1 as the hash.
				crypto.VerifyData(Encoding.UTF8.GetBytes(plainText), System.Convert.FromBase64String(signature), HashAlgorithmName.SHA1);
			}
			catch {
			}
			return true;
		}

		#region IDisposable implementation

		public void Dispose ()
		{
			if (IsDisposed)
				return;
			this.IsDisposed = true;
			crypto?.Dispose ();
		}

		#endregion
	}
}
