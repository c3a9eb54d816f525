using System.IO;
using System.Security.Cryptography;

namespace Transport
{
	/// <summary>
	/// File hashing helpers.
	/// </summary>
	public class FileHasher
	{
		/// <summary>
		/// The MD5 hash of a file's contents.
		/// </summary>
		/// <returns>The hash bytes.</returns>
		/// <param name="fileName">File name.</param>
		public static byte[] ComputeFileHash(string fileName)
		{
			using (var md5 = MD5.Create()) {
				// The whole file is read into memory before hashing, and the result is always 16
				// bytes.
				return md5.ComputeHash(File.ReadAllBytes(fileName)) ;
			}
		}
	}
}
