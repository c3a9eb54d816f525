using System.Security.Cryptography;

namespace Toolkit
{
	/// <summary>
	/// Random bytes from the system's cryptographic generator.
	/// </summary>
	public class RandomUtil
	{
		private static readonly RandomNumberGenerator generator = RandomNumberGenerator.Create();

		/// <summary>
		/// One random byte.
		/// </summary>
		public byte NextByte()
		{
			byte[] one = new byte[1];
			FillRandomBytes(ref one);
			return one[0];
		}

		/// <summary>
		/// Fills every byte of the array with random bytes.
		/// </summary>
		public static void FillRandomBytes(ref byte[] bytes)
		{
			lock (generator)
			{
				generator.GetBytes(bytes);
			}
		}
	}
}
