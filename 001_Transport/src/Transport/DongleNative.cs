/*
 * Declares P/Invoke calls into sglw32.dll and wraps a two-step challenge/response handshake with
 * the lock in PerformMutualAuth. The 12-word key is split in two: an 8-word part goes to
 * SglAuthentA, and a 4-word TEA key is used locally. The local TEA encryption of a random
 * challenge is checked against the value the library returns. A TEA-encrypted response is then
 * handed back through SglAuthentB. DongleService runs this handshake first in each of its public
 * lock paths.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Transport
{
    internal class DongleNative
    {
        public const int IndexZero = 0;
        public const int IndexOne = 1;
        public const int IndexTwo = 2;
        public const int IndexThree = 3;
        public const int IndexFour = 4;
        public const int IndexFive = 5;
        public const int IndexSix = 6;
        public const int IndexSeven = 7;
        public const int IndexEight = 8;
        public const int IndexNine = 9;
        public const int IndexTen = 10;
        public const int SubIndexZero = 0;
        public const int SubIndexOne = 1;
        public const int SubIndexTwo = 2;
        public const int SubIndexThree = 3;
        public const int FlagZero = 0;
        public const int FlagOne = 1;

        [DllImport("sglw32.dll")]
        public static extern uint SglAuthentA([Out] uint[] authKey, [In, Out] uint[] challenge, [In] uint[] response);

        [DllImport("sglw32.dll")]
        public static extern uint SglAuthentB([Out] uint[] response);

        [DllImport("sglw32.dll")]
        public static extern uint SglSearchLock([Out] uint productId);

        [DllImport("sglw32.dll")]
        public static extern uint SglReadSerialNumber([Out] uint productId, [In] uint[] serialNumber);

        [DllImport("sglw32.dll")]
        public static extern uint SglReadProductId([In] uint[] productIds);

        [DllImport("sglw32.dll")]
        public static extern uint SglWriteProductId([Out] uint oldProductId, [Out] uint newProductId);

        [DllImport("sglw32.dll")]
        public static extern uint SglReadConfig([Out] uint productId, [Out] uint category, [In] uint[] data);

        [DllImport("sglw32.dll")]
        public static extern uint SglReadData([Out] uint productId, [Out] uint address, [Out] uint count, [In] uint[] data);

        [DllImport("sglw32.dll")]
        public static extern uint SglWriteData([Out] uint productId, [Out] uint address, [Out] uint count, [In] uint[] data);

        [DllImport("sglw32.dll")]
        public static extern uint SglReadCounter([Out] uint productId, [Out] uint counterNumber, [In] uint[] data);

        [DllImport("sglw32.dll")]
        public static extern uint SglWriteCounter([Out] uint productId, [Out] uint counterNumber, [Out] uint value);

        [DllImport("sglw32.dll")]
        public static extern uint SglCryptLock([Out] uint productId, [Out] uint keyNumber, [Out] uint cryptMode, [Out] uint blockCount, [In] uint[] data);

        [DllImport("sglw32.dll")]
        public static extern uint SglWriteKey([Out] uint productId, [Out] uint keyNumber, [In] uint[] key);

        /// <summary>
        /// Returns 0 when all three steps pass and 6 at the first failing step. key needs at least
        /// 12 words: words 0–7 are the auth key and words 8–11 the TEA key. A shorter array throws
        /// IndexOutOfRangeException in the copy loops.
        /// </summary>
        public static uint PerformMutualAuth(uint[] key)
        {
            uint[] challenge = new uint[2];
            uint[] expected = new uint[2];
            uint[] response = new uint[2];
            uint[] authKey = new uint[8];
            uint[] teaKey = new uint[4];
            for (uint i = 0; i < 8; i++)
            {
                authKey[i] = key[i];
            }
            for (uint i = 0; i < 4; i++)
            {
                teaKey[i] = key[i + 8];
            }

            // GetInt32(int.MaxValue) yields 0 to int.MaxValue−1, so both challenge words have
            // their top bit clear.
            challenge[0] = (uint)RandomNumberGenerator.GetInt32(int.MaxValue);
            challenge[1] = (uint)RandomNumberGenerator.GetInt32(int.MaxValue);
            // expected starts as a copy of the challenge and is passed [In, Out] to SglAuthentA.
            // Whatever the library leaves in it must equal the local TEA encryption of the
            // untouched challenge computed below.
            expected[0] = challenge[0];
            expected[1] = challenge[1];
            if (SglAuthentA(authKey, expected, response) != 0)
            {
                return 6;
            }

            // Encrypts the challenge in place with the TEA key. Any mismatch in either word with
            // what SglAuthentA returned counts as failure.
            TeaCipher.EncryptBlockWords(challenge, challenge, teaKey);
            if (challenge[0] != expected[0] || challenge[1] != expected[1])
            {
                return 6;
            }

            // The response from SglAuthentA is TEA-encrypted in place with the same key and
            // returned through SglAuthentB, which completes the exchange.
            TeaCipher.EncryptBlockWords(response, response, teaKey);
            if (SglAuthentB(response) != 0)
            {
                return 6;
            }
            return 0;
        }

        public DongleNative()
        {
        }
    }
}
