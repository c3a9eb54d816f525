using System;
using System.Security.Cryptography;
using System.Text;
using App.Text;

namespace Transport
{
	/// <summary>
	///  	Password hashing that uses salted PBKDF2-HMAC-SHA256.
	/// </summary>
	public static class PasswordHasher
	{
		/// <summary>
		/// Changes affect new hashes and NeedsRehash. Existing hashes keep verifying with their
		/// stored count.
		/// </summary>
		public static int Iterations = 600000;

		/// <summary>
		/// Salt length in bytes.
		/// </summary>
		public static int SaltSize = 16;

		/// <summary>
		/// HMAC hash length in bytes.
		/// </summary>
		public static int HashSize = 0x20;

		/// <summary>
		/// Minimum password length enforced on server side.
		/// </summary>
		public static int MinPasswordLength = 8;

		private const string HashPrefix = "$pbkdf2-sha256$";

		/// <summary>
		///  Derives a password hash using a random salt.
		/// </summary>
		public static string HashPassword(string password)
		{
			if (password == null)
			{
				throw new ArgumentNullException(StringTable.GetString388());
			}
			// A value of 0 or less disables the check. Length is counted in UTF-16 chars, not
			// bytes.
			if (MinPasswordLength > 0 && password.Length < MinPasswordLength)
			{
				throw new ArgumentException(StringTable.GetString389() + MinPasswordLength.ToString() + StringTable.GetString390());
			}
			byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
			byte[] key = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, Iterations, HashAlgorithmName.SHA256).GetBytes(HashSize);
			// TryParseHash expects exactly three '$'-separated parts after the prefix (iterations,
			// salt, key), so these strings must produce that layout.
			return StringTable.GetString391() + Iterations.ToString() + StringTable.GetString392() + Convert.ToBase64String(salt) + StringTable.GetString392() + Convert.ToBase64String(key);
		}

		/// <summary>
		///  Verifies a supplied password against a stored hash.
		/// </summary>
		public static bool VerifyPassword(string password, string storedHash)
		{
			bool result;
			if (password == null)
			{
				result = false;
			}
			else
			{
				int iterations;
				byte[] salt;
				byte[] expected;
				if (!TryParseHash(storedHash, out iterations, out salt, out expected))
				{
					result = false;
				}
				else
				{
					// Uses the stored iteration count and key length, so hashes made under older
					// settings still verify.
					byte[] actual = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, iterations, HashAlgorithmName.SHA256).GetBytes(expected.Length);
					// The comparison time does not depend on where the bytes differ. Both arrays
					// have the same length by construction.
					result = CryptographicOperations.FixedTimeEquals(actual, expected);
				}
			}
			return result;
		}

		/// <summary>
		///  Returns whether the stored hash should be upgraded.
		/// </summary>
		public static bool NeedsRehash(string storedHash)
		{
			int iterations;
			byte[] salt;
			byte[] key;
			// A hash that fails to parse also reports true, since iterations is then 0.
			return (!TryParseHash(storedHash, out iterations, out salt, out key)) | (iterations < Iterations);
		}

		/// <summary>
		/// Runs a dummy hash to keep timing constant on unknown users.
		/// </summary>
		public static void SimulateVerify(string? password)
		{
			// Uses the same iteration count and output length as a fresh hash, so the cost matches
			// verifying a current hash. The result is discarded.
			byte[] salt = new byte[SaltSize];
			if (password == null)
			{
				password = string.Empty;
			}
			new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, Iterations, HashAlgorithmName.SHA256).GetBytes(HashSize);
		}

		private static bool TryParseHash(string? storedHash, out int iterations, out byte[] salt, out byte[] key)
		{
			iterations = 0;
			salt = new byte[0];
			key = new byte[0];
			if (storedHash == null || !storedHash.StartsWith(StringTable.GetString391(), StringComparison.Ordinal))
			{
				return false;
			}
			string[] parts = storedHash.Substring(StringTable.GetString391().Length).Split('$', StringSplitOptions.None);
			if (parts.Length != 3)
			{
				return false;
			}
			// Counts below 1000 are treated as malformed.
			if (!int.TryParse(parts[0], out iterations) || iterations < 1000)
			{
				return false;
			}
			try
			{
				salt = Convert.FromBase64String(parts[1]);
				key = Convert.FromBase64String(parts[2]);
			}
			catch (FormatException)
			{
				return false;
			}
			// At least 8 bytes of salt and 16 of key are required; anything shorter fails to
			// parse.
			if (salt.Length >= 8)
			{
				return key.Length >= 16;
			}
			return false;
		}
	}
}
