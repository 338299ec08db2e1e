/*
 * Hashes passwords and signatures with SecretKey mixed in: the SHA1 path hashes the key followed
 * by the text and returns Base64, while both SHA256 paths hash the text followed by the key.
 * SetPassword and CheckPassword both go through HashSHA1, so a stored hash matches only while
 * SecretKey stays the same.
 */
namespace Eclipse.Logbook.Platform.Plugin.Crypto
{
	using System;
	using System.Security.Cryptography;
	using System.Text;
	using Eclipse.Logbook.Configuration;
	using Eclipse.Logbook.Shared.Interfaces;
	using Eclipse.Plugin.Security;

	public class LogbookSecurityProvider : ISecurityProvider
	{
		private readonly SHA1CryptoServiceProvider SHA1 = new SHA1CryptoServiceProvider();

		public string SecretKey { get; set; }
		public string DeviceSharedSecretKey { get; set; }

		public LogbookSecurityProvider()
		{
			this.SecretKey = LogbookSettings.PrivateClientKey;
		}

		public LogbookSecurityProvider(string secretKey)
		{
			this.SecretKey = secretKey;
		}

		public string HashSHA1(string toHash)
		{
			return Convert.ToBase64String(SHA1.ComputeHash(Encoding.UTF8.GetBytes(this.SecretKey + toHash)));
		}

		public string HashSHA256(string toHash)
		{
			return Eclipse.Plugin.Security.SHA256.CalculateHashString(toHash + this.SecretKey);
		}

		/// <summary>
		/// A GUID gives 16 bytes, which is 24 Base64 characters ending in "==". After '/', '+' and
		/// '=' are removed, at most 22 characters remain, and Substring throws if characters asks
		/// for more.
		/// </summary>
		public string GeneratePassword(int characters = 8)
		{
			return Convert.ToBase64String(Guid.NewGuid().ToByteArray())
				.Replace("/", "")
				.Replace("+", "")
				.Replace("=", "")
				.Substring(0, characters);
		}

		public void SetPassword(HasPassword entity, string password)
		{
			entity.Password = HashSHA1(password);
		}

		public bool CheckPassword(HasPassword entity, string requestedPassword)
		{
			return CheckPassword(entity.Password, requestedPassword);
		}

		public bool CheckPassword(string encryptedPassword, string requestedPassword)
		{
			// A null or blank attempt is rejected before any hashing is done.
			if (string.IsNullOrWhiteSpace(requestedPassword))
			{
				return false;
			}
			return (HashSHA1(requestedPassword) == encryptedPassword);
		}

		public bool Validates256(string plaintext, string signature)
		{
			var sha256Hash = Eclipse.Plugin.Security.SHA256.CalculateHashString(plaintext + this.SecretKey);
			return (sha256Hash == signature);
		}
	}
}
