/*
 * Builds 16-byte records tied to the host, hides them in 64 random bytes and encodes the result as
 * hex, then recovers them. The plain record holds two 16-bit values and one 32-bit value, followed
 * by either 8 host-fingerprint bytes or four 16-bit site ids. Each of its 128 bits is placed at a
 * BitPositions index inside random filler, and the result is chained with XorChainEncode under a
 * key and written as 128 hex characters. The reverse path parses the hex, runs XorChainDecode and
 * gathers the bits back. The fingerprint is derived from the first active adapter's MAC and the
 * first drive's volume serial. RunDemo chains both forms, using the fingerprint recovered from the
 * first code as the key for the second.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using App.Text;

namespace Transport
{
    public class LicenseChecker
    {
        public static void RunDemo()
        {
            LicenseChecker get = new LicenseChecker();

            string text = get.ComputeLockCode(1, 2, 3456);
            Console.WriteLine(StringTable.LookupString51() + text);
            byte[] bytes = get.EncryptHexPayload(text);
            byte[] data = new byte[8];
            // Bytes 8–15 of the decoded record are the fingerprint copied in by ComputeLockCode,
            // so on the same host data equals GetHostFingerprintBytes().
            for (int i = 8; i < 16; i++)
            {
                data[i - 8] = bytes[i];
            }

            string key = get.ComputeLockCodeFromKey(data, 1, 2, 3456, 1, 2, 3, 4);
            Console.WriteLine(StringTable.LookupString52() + key);

            byte[] pass = get.GetHostFingerprintBytes();

            byte[] fromkey = get.EncryptKeyedPayload(pass, key);

            Console.Write(StringTable.LookupString53());
            // Prints the 16 decoded bytes as eight big-endian 16-bit numbers. With the arguments
            // above the output is 1, 2, 0, 3456, 1, 2, 3, 4, because 3456 fits in its lower pair.
            for (int g = 0; g < 16; g += 2)
            {
                Console.Write((fromkey[g] * 256 + fromkey[g + 1]).ToString() + StringTable.LookupString15());
            }
            Console.Write(StringTable.LookupString2());
        }

        /// <summary>
        /// Packs a and c as big-endian 16-bit values and m as a big-endian 32-bit value, then
        /// appends eight fingerprint bytes. For example, m = 3456 = 0x00000D80 gives 00 00 0D 80.
        /// The random filler makes every call return a different hex string, yet decoding yields
        /// the same 16 bytes.
        /// </summary>
        public string ComputeLockCode(ushort a, ushort c, UInt32 m)
        {
            byte[] pass = GetHostFingerprintBytes();

            byte[] temp = new byte[16];
            byte[] bytes = new byte[64];
            temp[0] = (byte)(a >> 8);
            temp[1] = (byte)(a % 256);
            temp[2] = (byte)(c >> 8);
            temp[3] = (byte)(c % 256);
            temp[4] = (byte)(m >> 24);
            temp[5] = (byte)(m >> 16);
            temp[6] = (byte)(m >> 8);
            temp[7] = (byte)(m % 256);
            temp[8] = pass[0];
            temp[9] = pass[1];
            temp[10] = pass[2];
            temp[11] = pass[3];
            temp[12] = pass[4];
            temp[13] = pass[5];
            temp[14] = pass[6];
            temp[15] = pass[7];

            this.FillRandomBytes(ref bytes);
            byte[] fromTemp = this.ScatterBits(temp, bytes);
            // EncryptHexPayload must chain with exactly these bytes to undo this step.
            byte[] key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            fromTemp = XorChainEncode(fromTemp, key);
            return BytesToHex(fromTemp);
        }

        /// <summary>
        /// Inverse of ComputeLockCode: 128 hex characters become 64 bytes, which are unchained with
        /// the fixed key. The 16 record bytes are then read back from the BitPositions positions.
        /// </summary>
        public byte[] EncryptHexPayload(string temp)
        {
            byte[] bytes = HexToBytes(temp);
            byte[] md5Key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            bytes = XorChainDecode(bytes, md5Key);


            return this.GatherBits(bytes);
        }
        /// <summary>
        /// 编码
        /// </summary>
        public string ComputeLockCodeFromKey(byte[] md5Key, ushort sum, ushort count, UInt32 endTime, ushort siteid1, ushort siteid2, ushort siteid3, ushort siteid4)
        {
            byte[] temp = new byte[16];
            byte[] bytes = new byte[64];
            temp[0] = (byte)(sum >> 8);
            temp[1] = (byte)(sum % 256);
            temp[2] = (byte)(count >> 8);
            temp[3] = (byte)(count % 256);
            temp[4] = (byte)(endTime >> 24);
            temp[5] = (byte)(endTime >> 16);
            temp[6] = (byte)(endTime >> 8);
            temp[7] = (byte)(endTime % 256);
            temp[8] = (byte)(siteid1 >> 8);
            temp[9] = (byte)(siteid1 % 256);
            temp[10] = (byte)(siteid2 >> 8);
            temp[11] = (byte)(siteid2 % 256);
            temp[12] = (byte)(siteid3 >> 8);
            temp[13] = (byte)(siteid3 % 256);
            temp[14] = (byte)(siteid4 >> 8);
            temp[15] = (byte)(siteid4 % 256);

            this.FillRandomBytes(ref bytes);
            byte[] fromTemp = this.ScatterBits(temp, bytes);
            fromTemp = XorChainEncode(fromTemp, md5Key);

            return BytesToHex(fromTemp);
        }
        /// <summary>
        /// 解码
        /// </summary>
        public byte[] EncryptKeyedPayload(byte[] fromKey, string start)
        {
            byte[] bytes = HexToBytes(start);
            byte[] md5Key = XorChainDecode(bytes, fromKey);
            return this.GatherBits(md5Key);
        }

        /// <summary>
        /// 编码加密
        /// </summary>
        /// <param name="bSrc">待加密</param>
        /// <param name="bKey">key</param>
        public byte[] XorChainEncode(byte[] bSrc, byte[] bKey)
        {

            byte[] bDest = new byte[bSrc.Length];

            Byte byKey = 0xAA;

            int i = 0, j = 0, k = 0, nSrc = bSrc.Length, nKey = bKey.Length;
            while (i < nSrc)
            {
                byKey = (byte)(byKey ^ bSrc[i++] ^ bKey[j++]);
                if (j == nKey)
                    j = 0;
                bDest[k++] = byKey;
            }
            return bDest;
        }
        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="bSrc">待解密</param>
        /// <param name="bKey">key</param>
        public byte[] XorChainDecode(byte[] bSrc, byte[] bKey)
        {
            byte[] bDest = new byte[bSrc.Length];

            int i = 0, j = 0, k = 0, nSrc = bSrc.Length, nKey = bKey.Length;
            byte byKey = 0xAA;

            while (i < nSrc)
            {
                bDest[k++] = (byte)(byKey ^ bSrc[i] ^ bKey[j++]);
                // The chain value is the ciphertext byte, not the decoded one, which mirrors how
                // XorChainEncode carried its output forward.
                byKey = bSrc[i++];
                if (j == nKey)
                    j = 0;
            }
            return bDest;
        }
        /// <summary>
        /// 异或加密
        /// </summary>
        public string EncryptText(string key, string value)
        {
            byte[] byteSrc = new byte[key.Length];
            for (Int32 i = 0; i < key.Length; i++)
            {
                byteSrc[i] = (byte)key[i];
            }

            byte[] byteKey = new byte[value.Length];
            for (Int32 i = 0; i < value.Length; i++)
            {
                byteKey[i] = (byte)value[i];
            }

            byte[] byteReturn = XorChainEncode(byteSrc, byteKey);

            string Result = StringTable.LookupString2();
            for (Int32 i = 0; i < byteReturn.Length; i++)
            {
                Result = Result + ((char)byteReturn[i]).ToString();
            }

            return Result;


        }

        /// <summary>
        /// Undoes EncryptText when given its output with the same value.
        /// </summary>
        public string DecryptText(string key, string value)
        {
            byte[] byteSrc = new byte[key.Length];
            for (Int32 i = 0; i < key.Length; i++)
            {
                byteSrc[i] = (byte)key[i];
            }

            byte[] byteKey = new byte[value.Length];
            for (Int32 i = 0; i < value.Length; i++)
            {
                byteKey[i] = (byte)value[i];
            }

            byte[] byteReturn = XorChainDecode(byteSrc, byteKey);

            string Result = StringTable.LookupString2();
            for (Int32 i = 0; i < byteReturn.Length; i++)
            {
                Result = Result + ((char)byteReturn[i]).ToString();
            }

            return Result;
        }

        /// <summary>
        /// Shifts value right one bit and XORs in the constant only when the bit shifted out was 1.
        /// </summary>
        private static uint CrcStep(uint seed, uint value)
        {
            uint mask = 0;
            uint result = value;
            if ((value & 1) > 0)
            {
                mask = 0xE0000020;
            }
            return result >> 1 ^ mask;
        }

        /// <summary>
        /// 生成随机序列
        /// </summary>
        /// <param name="bytes"></param>
        private void FillRandomBytes(ref byte[] bytes)
        {
            RandomNumberGenerator.Fill(bytes);
        }

        /// <summary>
        /// Prints number distinct values from 0 to choose−1 in an order fixed by seed. A repeated
        /// draw is retried by decrementing i, so number must not exceed choose or the loop cannot
        /// finish.
        /// </summary>
        private void PrintUniqueSequence(int number, int choose, int seed)
        {
            Random rand = new Random(seed);
            int[] array = new int[choose];
            for (int i = 0; i < number; i++)
            {

                int num = rand.Next(choose);
                if (array[num] == 0)
                {
                    Console.Write(num.ToString() + StringTable.LookupString54());
                    array[num] = 1;
                }
                else
                {
                    i--;
                }

            }

        }

        /// <summary>
        /// Bits count from the least significant bit of byte 0, so idx 10 means byte 1, bit 2. An
        /// idx at or beyond the array's bit length is ignored.
        /// </summary>
        private void SetBit(ref byte[] data, int idx)        // 置位 
        {
            if (idx < (data.Length * 8))
            {
                int i_byteindex = idx / 8;                  // 字节偏移 
                int i_offsetbit = idx % 8;                  // 位偏移 
                data[i_byteindex] = (byte)(data[i_byteindex] | (1 << i_offsetbit));
            }
            return;
        }

        private void ClearBit(ref byte[] data, int idx)        // 清零 
        {
            if (idx < (data.Length * 8))
            {
                int i_byteindex = idx / 8;                  // 字节偏移 
                int i_offsetbit = idx % 8;                  // 位偏移 
                data[i_byteindex] = (byte)(data[i_byteindex] & ~(1 << i_offsetbit));
            }
            return;
        }

        private bool TestBit(ref byte[] data, int idx)     // 测试 
        {
            if (idx < (data.Length * 8))
            {
                int i_byteindex = idx / 8;                  // 字节偏移 
                int i_offsetbit = idx % 8;                  // 位偏移 
                if ((data[i_byteindex] & (1 << i_offsetbit)) > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Target bit indices inside the 64-byte (512-bit) buffer. ScatterBits and GatherBits read
        /// the first 128 entries, one per record bit. Entries must stay distinct and below 512 for
        /// GatherBits to invert ScatterBits.
        /// </summary>
        private int[] BitPositions = new int[] { 498, 244, 169, 257, 437, 26, 384, 428, 474, 287, 351, 79, 254, 107, 397, 86, 115, 38, 5, 471, 465, 131, 276, 399, 324, 15, 60, 346, 92, 274, 294, 46, 201, 179, 462, 442, 436, 213, 421, 74, 372, 0, 385, 143, 485, 62, 3, 76, 305, 93, 348, 81, 24, 367, 480, 282, 445, 477, 335, 200, 505, 389, 328, 439, 446, 155, 191, 337, 96, 396, 130, 402, 255, 393, 42, 509, 342, 16, 209, 119, 412, 494, 159, 502, 303, 456, 36, 311, 392, 350, 53, 157, 135, 69, 432, 113, 268, 252, 197, 443, 236, 78, 52, 379, 479, 208, 319, 231, 304, 95, 269, 427, 463, 507, 33, 151, 360, 56, 330, 9, 417, 340, 374, 272, 444, 469, 434, 481 };

        /// <summary>
        /// Writes bit i of the record to bit BitPositions[i] of the random buffer and leaves every
        /// other bit as filler. The same array passed in is modified and returned.
        /// </summary>
        private byte[] ScatterBits(byte[] key, byte[] bytes)
        {
            for (int i = 0; i < 128; i++)
            {
                if (TestBit(ref key, i))
                {
                    SetBit(ref bytes, BitPositions[i]);
                }
                else
                {
                    ClearBit(ref bytes, BitPositions[i]);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Reads bit BitPositions[i] of the 64-byte buffer into bit i of a new 16-byte record.
        /// </summary>
        private byte[] GatherBits(byte[] bytes)
        {
            byte[] data = new byte[16];
            for (int i = 0; i < 128; i++)
            {
                if (TestBit(ref bytes, BitPositions[i]))
                {
                    SetBit(ref data, i);
                }
                else
                {
                    ClearBit(ref data, i);
                }
            }
            return data;
        }

        /// <summary>
        /// Takes two hex digits per byte and ignores an odd trailing character. A non-hex pair
        /// makes Convert.ToByte throw FormatException.
        /// </summary>
        private byte[] HexToBytes(string start)
        {
            int length = start.Length / 2;
            byte[] data = new byte[length];
            for (int i = 0; i < length; i++)
            {
                data[i] = Convert.ToByte(start.Substring(i * 2, 2), 16);
            }
            return data;
        }

        /// <summary>
        /// HexToBytes reads two characters per byte, so each formatted byte is padded with
        /// LookupString56 whenever it comes out shorter than two characters.
        /// </summary>
        private string BytesToHex(byte[] data)
        {
            string tempString = StringTable.LookupString2();
            for (int i = 0; i < data.Length; i++)
            {
                string tempHalf = string.Format(StringTable.LookupString55(), data[i]);
                if (tempHalf.Length < 2)
                {
                    tempHalf = StringTable.LookupString56() + tempHalf;
                }
                tempString += tempHalf;
            }
            return tempString;
        }

        /// <summary>
        /// Joins the MAC without its first 4 hex characters, the volume serial of the first drive
        /// and a StringTable suffix, then keeps 16 characters. For example, MAC 001122334455
        /// contributes 22334455. Substring throws if no adapter is up or if the combined text is
        /// shorter than 16 characters.
        /// </summary>
        public string BuildHostFingerprint()
        {
            string physical = DriveInfo.GetDrives()[0].RootDirectory.Name.Substring(0, 1);

            string pass = GetFirstActiveMac();

            string logicalTemp = GetVolumeSerial(physical);

            string temp = pass.Substring(4) + logicalTemp + StringTable.LookupString57();

            return temp.Substring(0, 16);
        }

        /// <summary>
        /// Parses the 16-character fingerprint as eight hex pairs; any non-hex character throws
        /// FormatException.
        /// </summary>
        public byte[] GetHostFingerprintBytes()
        {
            byte[] data = new byte[8];
            string temp = BuildHostFingerprint();

            for (int i = 0; i < 8; i++)
            {
                data[i] = System.Convert.ToByte(temp.Substring(i * 2, 2), 16);
            }
            return data;
        }

        public LicenseChecker()
        {
        }

        /// <summary>
        /// Only the first adapter reporting Up contributes, so the order of GetAllNetworkInterfaces
        /// decides which MAC is used.
        /// </summary>
        private string GetFirstActiveMac()
        {
            string tempString = StringTable.LookupString2();
            foreach (NetworkInterface face in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (face.OperationalStatus == OperationalStatus.Up)
                {
                    tempString += face.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return tempString;
        }

        /// <summary>
        /// Field order and types follow the native adapter-address record, so reordering them would
        /// break marshaling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class AdapterAddressInfo
        {
            public uint Size;
            public uint IfIndex;
            public nint NextAddress;
            public nint AdapterNamePtr;
            public nint DescriptionPtr;
            public nint FriendlyNamePtr;
            public nint PhysicalAddressPtr;
            public nint FirstUnicastPtr;
            public nint FirstAnycastPtr;
            public nint FirstMulticastPtr;
            public nint FirstDnsServerPtr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] PhysicalAddress;
            public uint PhysicalAddressLength;
            public uint Flags;
            public uint Mtu;
            public uint IfType;
            public uint OperStatus;
            public uint Ipv6IfIndex;
            public uint ZoneIndices;
            public nint FirstPrefixPtr;
        }

        /// <summary>
        /// Forms the root path by appending LookupString58 to the drive letter. If
        /// GetVolumeInformation fails, SerialNumber keeps its initial 0 before being formatted with
        /// LookupString59.
        /// </summary>
        private string GetVolumeSerial(string free)
        {
            uint sum = 0;
            uint SerialNumber = 0;
            StringBuilder VolNameBuf = new StringBuilder(256);
            uint MaxFileNameLength = 0;
            StringBuilder FileSysNameBuf = new StringBuilder(256);
            free = free + StringTable.LookupString58();

            GetVolumeInformation(free, VolNameBuf, (uint)VolNameBuf.Capacity, ref SerialNumber, ref MaxFileNameLength, ref sum, FileSysNameBuf, (uint)FileSysNameBuf.Capacity);

            return string.Format(StringTable.LookupString59(), SerialNumber);
        }


        [DllImport("Iphlpapi.dll", SetLastError = false)]
        static extern uint GetAdaptersAddresses(uint Family, uint Flags, nint Reserved, nint AdapterAddresses, ref uint SizePointer);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        extern static long GetVolumeInformation(
            string lpRootPathName, StringBuilder lpVolumeNameBuffer, UInt32 nVolumeNameSize,
            ref UInt32 lpVolumeSerialNumber, ref UInt32 lpMaximumComponentLength, ref UInt32 lpFileSystemFlags,
            StringBuilder lpFileSystemNameBuffer, UInt32 nFileSystemNameSize);
    }
}
