/*
 * Writes and reads 16-byte records on a hardware lock through DongleNative. Each read or verify
 * entry point first authenticates with AuthKey, then finds the lock with SglSearchLock, using an
 * address from the caller or the lock's current product id. It then calls ReadDongleBlock, which
 * reads four 32-bit words, passes them through SglCryptLock with key 0 and turns them back into
 * bytes. EncryptBlockWithDongle goes the other way: it TEA-encrypts a header block with BlockKey,
 * stores BlockKey as key 0 and writes the block at address 0. Progress goes to the console via
 * StringTable messages, and the Safe and Verify methods turn exceptions into null or false.
 */
using System;
using App.Text;
using Toolkit;

namespace Transport
{
    internal class DongleService
    {
        /// <summary>
        /// Layout: bytes 0 and 15 are random, bytes 1–3 hold high, low and kind, bytes 4–11 are
        /// zero and bytes 12–14 are fixed. MatchesHeader later compares only bytes 1–3.
        /// </summary>
        public static byte[] BuildHeaderBlock(byte high, byte low, byte kind)
        {
            byte[] block = new byte[16];
            RandomUtil random = new RandomUtil();
            block[0] = random.NextByte();
            block[1] = high;
            block[2] = low;
            block[3] = kind;
            block[4] = 0;
            block[5] = 0;
            block[6] = 0;
            block[7] = 0;
            block[8] = 0;
            block[9] = 0;
            block[10] = 0;
            block[11] = 0;
            block[12] = 31;
            block[13] = 12;
            block[14] = 255;
            block[15] = random.NextByte();
            return block;
        }

        /// <summary>
        /// data must hold at least 16 bytes, because both 8-byte halves are encrypted and four
        /// words are written. The method returns without writing anything if authentication or the
        /// product-id read fails.
        /// </summary>
        public static void EncryptBlockWithDongle(byte[] data)
        {
            // The address is taken before the in-place encryption overwrites these bytes. For
            // example, high 0x01 and low 0x02 give 0x0102 = 258.
            uint lockAddress = ((uint)data[1] << 8) + data[2];
            uint productId = 0;
            if (DongleNative.PerformMutualAuth(AuthKey) == 0)
            {
                Console.WriteLine(StringTable.LookupString60());
            }
            else
            {
                Console.WriteLine(StringTable.LookupString61());
                return;
            }

            uint[] productIds = new uint[1];
            if (DongleNative.SglReadProductId(productIds) == 0)
            {
                productId = productIds[0];
            }
            else
            {
                Console.WriteLine(StringTable.LookupString62());
                return;
            }

            // Two TEA passes, at offsets 0 and 8, encrypt all 16 bytes in place, so data holds
            // ciphertext from here on.
            TeaCipher.EncryptBlock(ref data, ref data, ref BlockKey, 0);
            TeaCipher.EncryptBlock(ref data, ref data, ref BlockKey, 8);
            // Replaces the product id just read with lockAddress, which is the id the later calls
            // and the search in the read paths use.
            DongleNative.SglWriteProductId(productId, lockAddress);

            uint[] keyWords = new uint[4];
            // BlockKey is split into four words and stored as key number 0, the same key number
            // ReadDongleBlock passes to SglCryptLock.
            ValueConverter.ReadUInt32(ref keyWords[0], BlockKey, 0);
            ValueConverter.ReadUInt32(ref keyWords[1], BlockKey, 4);
            ValueConverter.ReadUInt32(ref keyWords[2], BlockKey, 8);
            ValueConverter.ReadUInt32(ref keyWords[3], BlockKey, 12);
            DongleNative.SglWriteKey(lockAddress, 0, keyWords);

            uint[] dataWords = new uint[4];
            // The encrypted block is written as four words starting at lock address 0.
            ValueConverter.ReadUInt32(ref dataWords[0], data, 0);
            ValueConverter.ReadUInt32(ref dataWords[1], data, 4);
            ValueConverter.ReadUInt32(ref dataWords[2], data, 8);
            ValueConverter.ReadUInt32(ref dataWords[3], data, 12);
            DongleNative.SglWriteData(lockAddress, 0, 4, dataWords);
        }

        /// <summary>
        /// Reads four words from address 0 and runs SglCryptLock on them with key 0, mode 1 and a
        /// block count of 2, meaning two 8-byte halves. If the crypt call fails, only a message is
        /// printed; the words are still converted and returned.
        /// </summary>
        public static byte[] ReadDongleBlock(uint lockAddress)
        {
            byte[] block = new byte[16];
            uint[] words = new uint[4];
            DongleNative.SglReadData(lockAddress, 0, 4, words);
            if (DongleNative.SglCryptLock(lockAddress, 0, 1, 2, words) != 0)
            {
                Console.WriteLine(StringTable.LookupString63());
            }
            ValueConverter.WriteUInt32(words[0], ref block, 0);
            ValueConverter.WriteUInt32(words[1], ref block, 4);
            ValueConverter.WriteUInt32(words[2], ref block, 8);
            ValueConverter.WriteUInt32(words[3], ref block, 12);
            return block;
        }

        /// <summary>
        /// Checks bytes 1–3 only. The random bytes 0 and 15 and the fixed tail are never compared.
        /// block needs at least 4 bytes.
        /// </summary>
        private static bool MatchesHeader(byte[] block, byte high, byte low, byte kind)
        {
            if (block[1] != high)
            {
                return false;
            }
            if (block[2] != low)
            {
                return false;
            }
            if (block[3] != kind)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null if authentication fails, if no lock answers at (high &lt;&lt; 8) + low, or
        /// on any exception. Otherwise it returns the 16 bytes from ReadDongleBlock.
        /// </summary>
        public static byte[] SafeReadDongleBlock(byte high, byte low, byte kind)
        {
            try
            {
                uint lockAddress = ((uint)high << 8) + low;
                if (DongleNative.PerformMutualAuth(AuthKey) == 0)
                {
                    Console.WriteLine(StringTable.LookupString60());
                }
                else
                {
                    Console.WriteLine(StringTable.LookupString61());
                    return null;
                }

                if (DongleNative.SglSearchLock(lockAddress) == 0)
                {
                    Console.WriteLine(StringTable.LookupString64());
                }
                else
                {
                    Console.WriteLine(StringTable.LookupString65());
                    return null;
                }
                return ReadDongleBlock(lockAddress);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same sequence as SafeReadDongleBlock, except the address is the lock's current product
        /// id rather than one built from arguments.
        /// </summary>
        public static byte[] SafeReadDefaultBlock()
        {
            try
            {
                if (DongleNative.PerformMutualAuth(AuthKey) == 0)
                {
                    Console.WriteLine(StringTable.LookupString60());
                }
                else
                {
                    Console.WriteLine(StringTable.LookupString61());
                    return null;
                }

                uint productId;
                uint[] productIds = new uint[1];
                if (DongleNative.SglReadProductId(productIds) == 0)
                {
                    productId = productIds[0];
                }
                else
                {
                    Console.WriteLine(StringTable.LookupString62());
                    return null;
                }

                if (DongleNative.SglSearchLock(productId) == 0)
                {
                    Console.WriteLine(StringTable.LookupString64());
                }
                else
                {
                    Console.WriteLine(StringTable.LookupString65());
                    return null;
                }
                return ReadDongleBlock(productId);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// True only when authentication passes, the lock at (high &lt;&lt; 8) + low is found, and
        /// its block carries high, low and kind in bytes 1–3. Any exception along the way yields
        /// false.
        /// </summary>
        public static bool VerifyDongleRecord(byte high, byte low, byte kind)
        {
            try
            {
                uint lockAddress = ((uint)high << 8) + low;
                if (DongleNative.PerformMutualAuth(AuthKey) == 0)
                {
                    Console.WriteLine(StringTable.LookupString60());
                }
                else
                {
                    Console.WriteLine(StringTable.LookupString61());
                    return false;
                }

                if (DongleNative.SglSearchLock(lockAddress) == 0)
                {
                    Console.WriteLine(StringTable.LookupString64());
                }
                else
                {
                    Console.WriteLine(StringTable.LookupString65());
                    return false;
                }

                if (!MatchesHeader(ReadDongleBlock(lockAddress), high, low, kind))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the lock at address 0x0102 (high 1, low 2) for kind 3 and prints one of two
        /// messages.
        /// </summary>
        public static void RunVerificationCheck()
        {
            if (VerifyDongleRecord(1, 2, 3))
            {
                Console.WriteLine(StringTable.LookupString66());
                return;
            }
            Console.WriteLine(StringTable.LookupString67());
        }

        public DongleService()
        {
        }

        /// <summary>
        /// 16-byte TEA key, passed by ref to EncryptBlock and also stored on the lock as key 0.
        /// </summary>
        private static byte[] BlockKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// 12 words for PerformMutualAuth: the first eight are the SglAuthentA key and the last
        /// four the TEA key.
        /// </summary>
        private static uint[] AuthKey = new uint[] { 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u };
    }
}
