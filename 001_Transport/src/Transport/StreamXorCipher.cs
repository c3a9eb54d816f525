/*
 * Chained XOR cipher: each output byte is the previous output byte XORed with the input byte and
 * the next byte of a repeating key, with the chain starting at 0xaa. Decrypt reverses this by
 * XORing each ciphertext byte with the ciphertext byte before it and the same key byte, so both
 * sides need the same key and starting chain value. The string overloads map each char to a byte,
 * run the byte versions and map the bytes back to chars.
 */
namespace Transport
{
	/// <summary>
	/// traditional original style chained XOR cipher, symmetric
	/// </summary>
	class StreamXorCipher
	{
		/// <summary>
        /// encrypt byte array version, each output byte is chained with the previous one
        /// and XORed with the repeating key
		/// </summary>
        public static byte[] Encrypt(byte[] data, byte[] key)
        {

            byte[] result = new byte[data.Length];

            byte chain = 0xaa;

            int keyIndex = 0;
            int inIndex = 0;
            int outIndex = 0;

            int dataLength = data.Length;
            int keyLength = key.Length;

            // Empty data returns an empty array without touching the key; an empty key throws
            // IndexOutOfRangeException on the first data byte.
            while (inIndex < dataLength)
            {

                // Example: chain 0xaa, data 0x01, key 0x02 gives 0xaa ^ 0x01 ^ 0x02 = 0xa9, which
                // is both the output byte and the chain for the next byte.
                chain = (byte)(chain ^ data[inIndex++] ^ key[keyIndex++]);

                if (keyIndex == keyLength)
                {
                    keyIndex = 0;
                }

                result[outIndex++] = chain;

            }

            return result;
        }


        /// <summary>
        /// decrypt byte array version
        /// </summary>
        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            byte[] result = new byte[data.Length];

            int keyIndex = 0;
            int inIndex = 0;
            int outIndex = 0;
            byte chain = 0xaa;

            int dataLength = data.Length;
            int keyLength = key.Length;

            while (inIndex < dataLength)
            {

                // Reverses the encryption example: 0xaa ^ 0xa9 ^ 0x02 = 0x01. The chain must
                // become the ciphertext byte, not the recovered plaintext, so it is read from data
                // before inIndex advances.
                result[outIndex++] = (byte)(chain ^ data[inIndex] ^ key[keyIndex++]);

                chain = data[inIndex++];

                if (keyIndex == keyLength)
                {
                    keyIndex = 0;
                }

            }

            return result;

        }

        /// <summary>
        /// encrypt string version
        /// </summary>
        public static string Encrypt(string data, string key)
        {

            byte[] dataBytes = new byte[data.Length];
            byte[] keyBytes = new byte[key.Length];
            byte[] resultBytes ;

            string result;

            for (int i = 0; i < data.Length; i++)
            {
                // Casting to byte keeps only the low 8 bits, so characters above U+00FF do not
                // survive a round trip, and every result char lies in 0 to 255.
                dataBytes[i] = (byte)data[i];
            }

            for (int j = 0; j < key.Length; j++)
            {
                keyBytes[j] = (byte)key[j];
            }

            resultBytes = Encrypt(dataBytes, keyBytes);

            result = "";

            for (int k = 0; k < resultBytes.Length; k++)
            {
                result += (char)resultBytes[k];
            }

            return result;

        }



        /// <summary>
        /// decrypt string version
        /// </summary>
        public static string Decrypt(string data, string key)
        {
            byte[] dataBytes = new byte[data.Length];
            byte[] keyBytes = new byte[key.Length];
            byte[] resultBytes;

            string result;

            for (int i = 0; i < data.Length; i++)
            {
                dataBytes[i] = (byte)data[i];
            }

            for (int j = 0; j < key.Length; j++)
            {
                keyBytes[j] = (byte)key[j];
            }

            resultBytes = Decrypt(dataBytes, keyBytes);

            result = "";

            for (int k = 0; k < resultBytes.Length; k++)
            {
                result += (char)resultBytes[k];
            }

            return result;

        }



    }
}
