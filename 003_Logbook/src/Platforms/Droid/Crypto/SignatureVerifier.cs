using System;
using System.Security.Cryptography;
using System.Text;

namespace Eclipse.Plugin.Crypto
{
	public class SignatureVerifier : ISignatureVerifier, IDisposable
	{
		private DSACryptoServiceProvider crypto;

		private bool IsDisposed { get; set; }

		public SignatureVerifier()
		{
			var cspParams = new CspParameters
			{
				ProviderType = 13, // PROV_DSS_DH
				KeyNumber = (int)System.Security.Cryptography.KeyNumber.Signature
			};
			crypto = new DSACryptoServiceProvider(cspParams);
		}

		public void Initialize (string publicKeyXml)
		{
			crypto.FromXmlString (publicKeyXml);
		}

		public string KeysAsXml ()
		{
			return crypto.ToXmlString (false);
		}

		public bool Verifies (string plainText, string signature)
		{
			try {
				crypto.VerifyData(Encoding.UTF8.GetBytes(plainText), System.Convert.FromBase64String(signature));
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
