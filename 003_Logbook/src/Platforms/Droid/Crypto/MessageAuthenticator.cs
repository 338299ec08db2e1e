/*
 * Checks a message signature by hashing the plaintext followed by the secret key with SHA-256. It
 * then compares the Base64 text of that hash with the given signature as an exact string match.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Eclipse.Plugin.Crypto
{
	public class MessageAuthenticator : IMessageAuthenticator, IDisposable 
	{
		private SHA256 sha;
	
		public MessageAuthenticator ()
		{
			sha = System.Security.Cryptography.SHA256.Create ();
		}

		public bool Validates(string secretKey, string plaintext, string signature)
		{
			byte[] buffer = System.Text.Encoding.ASCII.GetBytes (plaintext + secretKey);

			var hashBytes = sha.ComputeHash (buffer);

			var plainTextWithHashingAndSaltAppliedFromClient = Convert.ToBase64String(hashBytes);

			var expectedSignature = plainTextWithHashingAndSaltAppliedFromClient;

			// Ordinal, case-sensitive comparison; a null signature yields false because the
			// expected value is never null.
			return signature == expectedSignature;			
		}

		public void Dispose()
		{
			this.sha = null;
		}
	}
}
