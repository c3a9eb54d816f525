/*
 * Hides a 16-byte block inside 64 random bytes and moves it as hex text. EncodeBlock and
 * EncryptWithHeader pack their arguments into 16 bytes. They then copy each of the 128 bits to a
 * position in a 64-byte random buffer, using the shared permutation table. The buffer goes through
 * StreamXorCipher and comes back as a hex string. DecodeAndDecrypt and EncryptWithKey take the
 * reverse path: they parse the hex, decrypt with the same key and gather the 128 bits back from
 * the same positions. Both directions read the single permutation field, so it must stay the same
 * between encoding and decoding.
 */
using System;
using Toolkit;

namespace Transport;

internal class BlockCipher
{
    public static void RunSample()
    {
        // A round trip: the block is decoded again, and its bytes 8–15 become the key for the
        // header-encrypted string printed next.
        BlockCipher cipher = new();
        string text = cipher.EncodeBlock(1, 2, 3456u);
        byte[] array = cipher.DecodeAndDecrypt(text);
        byte[] array2 = new byte[8];
        // Bytes 8–15 of the decoded block are the eight key bytes that EncodeBlock copied from
        // SystemInfo.GetKeyBytes.
        for (int i = 8; i < 16; i++)
        {
            array2[i - 8] = array[i];
        }

        string text2 = cipher.EncryptWithHeader(array2, 1, 2, 3456u, 1, 2, 3, 4);
        Console.WriteLine(text2);
        // This decodes with the array returned by GetKeyBytes, while the string was encrypted with
        // the eight bytes recovered above.
        Console.WriteLine(cipher.EncryptWithKey(SystemInfo.GetKeyBytes(), text2));
    }

    /// <summary>
    /// Packs part1 and part2 as big-endian 16-bit values and number as a big-endian 32-bit value.
    /// For example, 1, 2 and 3456 become 00 01, 00 02 and 00 00 0D 80, since 3456 = 0x0D80. The
    /// &gt;&gt; 8 gives each high byte and % 256 each low byte.
    /// </summary>
    public string EncodeBlock(ushort part1, ushort part2, uint number)
    {
        byte[] array = SystemInfo.GetKeyBytes();
        byte[] array2 = new byte[16];
        byte[] array3 = new byte[64];
        array2[0] = (byte)(part1 >> 8);
        array2[1] = (byte)(part1 % 256);
        array2[2] = (byte)(part2 >> 8);
        array2[3] = (byte)(part2 % 256);
        array2[4] = (byte)(number >> 24);
        array2[5] = (byte)(number >> 16);
        array2[6] = (byte)(number >> 8);
        array2[7] = (byte)(number % 256);
        // Bytes 8–15 are the first eight key bytes, so GetKeyBytes must return at least eight
        // bytes or the indexing throws.
        array2[8] = array[0];
        array2[9] = array[1];
        array2[10] = array[2];
        array2[11] = array[3];
        array2[12] = array[4];
        array2[13] = array[5];
        array2[14] = array[6];
        array2[15] = array[7];
        // The 384 bits not addressed by the permutation keep these random values, so two encodings
        // of the same input give different hex.
        RandomUtil.FillRandomBytes(ref array3);
        byte[] array4 = ScatterBits(array2, array3);
        byte[] array5 = new byte[16]
        {
            0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07,
            0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
        };
        // DecodeAndDecrypt must use this same 16-byte key to reverse this step.
        array4 = StreamXorCipher.Encrypt(array4, array5);
        return ValueConverter.BytesToHex(array4);
    }

    /// <summary>
    /// Returns the 16 packed bytes in EncodeBlock's layout; callers read the fields back by
    /// position, as RunSample does with bytes 8–15.
    /// </summary>
    public byte[] DecodeAndDecrypt(string hex)
    {
        byte[] data = ValueConverter.ParseHexBytes(hex);
        byte[] cipherKey = new byte[16]
        {
            0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07,
            0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
        };
        data = StreamXorCipher.Decrypt(data, cipherKey);
        return GatherBits(data);
    }

    /// <summary>
    /// Uses the same layout as EncodeBlock, but bytes 8–15 hold four big-endian 16-bit words
    /// instead of key bytes. The XOR key comes from the caller, and the same key must be given to
    /// EncryptWithKey.
    /// </summary>
    public string EncryptWithHeader(byte[] key, ushort part1, ushort part2, uint number, ushort word1, ushort word2, ushort word3, ushort word4)
    {
        byte[] array = new byte[16];
        byte[] array2 = new byte[64];
        array[0] = (byte)(part1 >> 8);
        array[1] = (byte)(part1 % 256);
        array[2] = (byte)(part2 >> 8);
        array[3] = (byte)(part2 % 256);
        array[4] = (byte)(number >> 24);
        array[5] = (byte)(number >> 16);
        array[6] = (byte)(number >> 8);
        array[7] = (byte)(number % 256);
        array[8] = (byte)(word1 >> 8);
        array[9] = (byte)(word1 % 256);
        array[10] = (byte)(word2 >> 8);
        array[11] = (byte)(word2 % 256);
        array[12] = (byte)(word3 >> 8);
        array[13] = (byte)(word3 % 256);
        array[14] = (byte)(word4 >> 8);
        array[15] = (byte)(word4 % 256);
        RandomUtil.FillRandomBytes(ref array2);
        byte[] array3 = ScatterBits(array, array2);
        array3 = StreamXorCipher.Encrypt(array3, key);
        return ValueConverter.BytesToHex(array3);
    }

    /// <summary>
    /// Despite its name, this decrypts: it parses the hex, reverses StreamXorCipher with the given
    /// key and returns the 16 gathered bytes.
    /// </summary>
    public byte[] EncryptWithKey(byte[] key, string hex)
    {
        byte[] array = StreamXorCipher.Decrypt(ValueConverter.ParseHexBytes(hex), key);
        return GatherBits(array);
    }

    /// <summary>
    /// Copies source bit i to target bit permutation[i] for i = 0 to 127. It writes into the given
    /// target array and returns it.
    /// </summary>
    private byte[] ScatterBits(byte[] source, byte[] target)
    {
        for (int i = 0; i < 128; i++)
        {
            if (ValueConverter.GetBit(ref source, i))
            {
                ValueConverter.SetBit(ref target, permutation[i]);
            }
            else
            {
                ValueConverter.ClearBit(ref target, permutation[i]);
            }
        }

        return target;
    }

    /// <summary>
    /// The inverse of ScatterBits: bit i of a fresh 16-byte array is read from bit permutation[i]
    /// of the decrypted 64 bytes.
    /// </summary>
    private byte[] GatherBits(byte[] source)
    {
        byte[] array = new byte[16];
        for (int i = 0; i < 128; i++)
        {
            if (ValueConverter.GetBit(ref source, permutation[i]))
            {
                ValueConverter.SetBit(ref array, i);
            }
            else
            {
                ValueConverter.ClearBit(ref array, i);
            }
        }

        return array;
    }

    /// <summary>
    /// There are 128 target bit positions, one for each bit of the 16-byte block. Every entry must
    /// be below 512 (the bit count of the 64-byte buffer) and distinct from the others, or
    /// GatherBits cannot recover every bit.
    /// </summary>
    private int[] permutation = new int[128]
    {
        498, 244, 169, 257, 437, 26, 384, 428, 474, 287,
        351, 79, 254, 107, 397, 86, 115, 38, 5, 471,
        465, 131, 276, 399, 324, 15, 60, 346, 92, 274,
        294, 46, 201, 179, 462, 442, 436, 213, 421, 74,
        372, 0, 385, 143, 485, 62, 3, 76, 305, 93,
        348, 81, 24, 367, 480, 282, 445, 477, 335, 200,
        505, 389, 328, 439, 446, 155, 191, 337, 96, 396,
        130, 402, 255, 393, 42, 509, 342, 16, 209, 119,
        412, 494, 159, 502, 303, 456, 36, 311, 392, 350,
        53, 157, 135, 69, 432, 113, 268, 252, 197, 443,
        236, 78, 52, 379, 479, 208, 319, 231, 304, 95,
        269, 427, 463, 507, 33, 151, 360, 56, 330, 9,
        417, 340, 374, 272, 444, 469, 434, 481
    };

    public BlockCipher()
    {
    }
}
