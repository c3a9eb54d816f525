/*
 * Implements the TEA block cipher on one 8-byte block at a time, treated as two 32-bit words mixed
 * with a 128-bit key over 32 rounds. The byte methods pack big-endian words from input at offset
 * and from the 16-byte key, run the rounds and unpack into output at the same offset; the Words
 * methods do the same on already packed uint arrays. Encryption adds delta to sum each round, and
 * decryption starts from the final sum and undoes the steps in reverse order. No padding or
 * chaining is done, so callers walk longer buffers 8 bytes at a time.
 */
using System;
using Toolkit;

namespace Transport
{
	/// <summary>
	/// TEA (Tiny Encryption Algorithm) block cipher, 8 byte blocks with a 16 byte key.
	/// </summary>
	public class TeaCipher
	{
		/// <summary>
		/// TEA encrypt of a single 8 byte block at the given offset, big-endian words.
		/// </summary>

		public static void EncryptBlock(ref byte[] input, ref byte[] output, ref byte[] key, int offset)
        {
            const uint delta = 0x9e3779b9;
            // Reads input[offset..offset+7], so offset + 8 must fit in both arrays. All reads
            // finish before output is written, so input and output may be the same array.
            uint v0 = ((uint)input[offset] << 24) + ((uint)input[1 + offset] << 16) + ((uint)input[2 + offset] << 8) + input[3 + offset];
            uint v1 = ((uint)input[4 + offset] << 24) + ((uint)input[5 + offset] << 16) + ((uint)input[6 + offset] << 8) + input[7 + offset];
            uint sum = 0x0;

            // Only key[0..15] are read; a shorter key throws IndexOutOfRangeException.
            uint k0 = ((uint)key[0] << 24) + ((uint)key[1] << 16) + ((uint)key[2] << 8) + key[3];
            uint k1 = ((uint)key[4] << 24) + ((uint)key[5] << 16) + ((uint)key[6] << 8) + key[7];
            uint k2 = ((uint)key[8] << 24) + ((uint)key[9] << 16) + ((uint)key[10] << 8) + key[11];
            uint k3 = ((uint)key[12] << 24) + ((uint)key[13] << 16) + ((uint)key[14] << 8) + key[15];

            uint rounds = 32;

            while (rounds-- > 0)
            {
                // sum passes 2^32 on the second round (2 x 0x9e3779b9 = 0x13c6ef372) and sits
                // outside the unchecked block, so it relies on the project compiling in C#'s
                // default unchecked context.
                sum += delta;
                unchecked
                {
                    v0 += ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
                    v1 += ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3);
                }
            }
            output[offset] = (byte)((v0 & 0xFF000000) >> 24);
            output[1 + offset] = (byte)((v0 & 0xFF0000) >> 16);
            output[2 + offset] = (byte)((v0 & 0xFF00) >> 8);
            output[3 + offset] = (byte)(v0 & 0xFF);
            output[4 + offset] = (byte)((v1 & 0xFF000000) >> 24);
            output[5 + offset] = (byte)((v1 & 0xFF0000) >> 16);
            output[6 + offset] = (byte)((v1 & 0xFF00) >> 8);
            output[7 + offset] = (byte)(v1 & 0xFF);
        }


		/// <summary>
		/// TEA encrypt - internal representation integers
		/// This can be used for auth and key passing purpose
		/// </summary>
		public static void EncryptBlockWords([System.Runtime.InteropServices.In] uint[] input, [System.Runtime.InteropServices.Out] uint[] output, [System.Runtime.InteropServices.In] uint[] key)
		{
			const uint delta = 0x9e3779b9;          // added to sum every round

			// output must be allocated by the caller with at least two elements; the Out attribute
			// is interop metadata and does not create the array.
			uint v0 = input[0], v1 = input[1];
			uint sum = 0x0;							// sum starts at 0
			uint k0 = key[0], k1 = key[1], k2 = key[2], k3 = key[3];

			uint rounds = 32;
			while (rounds-- > 0)				// basic cycle start
			{
				sum += delta;
				unchecked
				{
					v0 += ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
					v1 += ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3) ;
				}
				// basic cycle end

			}
			// End TEA 
			output[0] = v0 ;
			output[1] = v1 ;
		}



        public static void DecryptBlock(ref byte[] input, ref byte[] output, ref byte[] key, int offset)
        {
            const uint delta = 0x9e3779b9;
            uint v0 = ((uint)input[offset] << 24) + ((uint)input[1 + offset] << 16) + ((uint)input[2 + offset] << 8) + input[3 + offset];
            uint v1 = ((uint)input[4 + offset] << 24) + ((uint)input[5 + offset] << 16) + ((uint)input[6 + offset] << 8) + input[7 + offset];
            // Equals the sum left after encryption: 32 x 0x9e3779b9 = 0x13c6ef3720, whose low 32
            // bits are 0xC6EF3720.
            uint sum = 0xC6EF3720;
            uint k0 = ((uint)key[0] << 24) + ((uint)key[1] << 16) + ((uint)key[2] << 8) + key[3];
            uint k1 = ((uint)key[4] << 24) + ((uint)key[5] << 16) + ((uint)key[6] << 8) + key[7];
            uint k2 = ((uint)key[8] << 24) + ((uint)key[9] << 16) + ((uint)key[10] << 8) + key[11];
            uint k3 = ((uint)key[12] << 24) + ((uint)key[13] << 16) + ((uint)key[14] << 8) + key[15];


            uint rounds = 32;

            while (rounds-- > 0)
            {
                // Runs in reverse of encryption: v1 is undone first with the current sum, then v0,
                // and only then is sum stepped back, matching encryption adding to sum before
                // updating v0 and v1.
                v1 -= ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3);
                v0 -= ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
                sum -= delta;
            }
            output[offset] = (byte)((v0 & 0xFF000000) >> 24);
            output[1 + offset] = (byte)((v0 & 0xFF0000) >> 16);
            output[2 + offset] = (byte)((v0 & 0xFF00) >> 8);
            output[3 + offset] = (byte)(v0 & 0xFF);
            output[4 + offset] = (byte)((v1 & 0xFF000000) >> 24);
            output[5 + offset] = (byte)((v1 & 0xFF0000) >> 16);
            output[6 + offset] = (byte)((v1 & 0xFF00) >> 8);
            output[7 + offset] = (byte)(v1 & 0xFF);
        }


		/// <summary>
		/// TEA decrypt - internal representation integers
		/// This can be used for auth and key passing purpose
		/// </summary>
		public static void DecryptBlockWords([System.Runtime.InteropServices.In] uint[] input, [System.Runtime.InteropServices.Out] uint[] output, [System.Runtime.InteropServices.In] uint[] key)
		{
			const uint delta = 0x9e3779b9;          // subtracted from sum every round

			uint v0 = input[0], v1 = input[1];
			uint sum = 0xC6EF3720;                  // sum starts at this end
			uint k0 = key[0], k1 = key[1], k2 = key[2], k3 = key[3];

			uint rounds = 32;
			while (rounds-- > 0)				// basic cycle start
			{
				unchecked
				{
					v1 -= ((v0 << 4) + k2) ^ (v0 + sum) ^ ((v0 >> 5) + k3) ;
					v0 -= ((v1 << 4) + k0) ^ (v1 + sum) ^ ((v1 >> 5) + k1);
				}
				sum -= delta;
				// basic cycle end
			}
			// End TEA 
			output[0] = v0 ;
			output[1] = v1 ;
		}


        public static void RunSelfTest()
        {
            byte[] plain = new byte[8];
            byte[] cipher = new byte[8];
            byte[] decoded = new byte[8];
            byte[] key = new byte[16];

            // Fills the 16-byte key and the 8-byte block through RandomUtil before the round trip.
            RandomUtil.FillRandomBytes(ref key);
            RandomUtil.FillRandomBytes(ref plain);

            // test a single block
            EncryptBlock(ref plain, ref cipher, ref key, 0);

            // and decipher it back
            DecryptBlock(ref cipher, ref decoded, ref key, 0);

            // check cipher vs decipher
            for(int i = 0; i < 8; i++)
            {
                // A mismatch prints one line per differing byte, up to eight; a passing test
                // prints nothing.
                if (decoded[i] != plain[i])
                {
                    Console.WriteLine("TEA decipher fails");
                }
            }
        }
	}
}
