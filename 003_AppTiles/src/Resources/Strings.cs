/*
 * Supplies strings from one byte array. The static constructor transforms the array in place by
 * XORing each byte with its index and 0xAA. Each GetStringN then decodes its own UTF-8 slice on
 * first call through Decode and keeps the result in Cache at index N, so later calls return that
 * string without decoding again. The slices sit back to back, each offset being the previous
 * offset plus the previous length, from 0 up to the array's end at 1173. Triangle3D.ToString and
 * Line.ToString call specific getters for their text.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Resources
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class Strings
    {
        /// <summary>
        /// Holds the stored bytes only until the static constructor runs; after that it holds the
        /// UTF-8 bytes every getter reads. It is not read-only, so a later write changes what any
        /// not-yet-cached getter returns.
        /// </summary>
        internal static byte[] EncodedData;

        /// <summary>
        /// One slot per getter, GetString0 to GetString116; a null slot means that string has not
        /// been decoded yet.
        /// </summary>
        internal static string[] Cache;

        static Strings()
        {
            // The size 117 has to cover the highest getter index, 116.
            Cache = new string[117];
            EncodedData = new byte[1173]
            { 152, 139, 243, 137, 252, 224, 251, 240, 212, 240,
                195, 211, 201, 203, 200, 231, 219, 201, 137, 201,
                215, 220, 200, 200, 192, 214, 242, 222, 206, 134,
                144, 193, 226, 226, 251, 167, 199, 236, 227, 227,
                206, 236, 231, 199, 233, 245, 233, 201, 245, 252,
                254, 246, 236, 242, 135, 193, 201, 187, 203, 161,
                187, 174, 175, 200, 192, 194, 133, 207, 166, 223,
                148, 221, 173, 147, 133, 143, 181, 134, 138, 150,
                215, 169, 157, 158, 139, 147, 157, 143, 220, 135,
                132, 151, 185, 135, 145, 155, 153, 170, 166, 186,
                227, 131, 165, 170, 170, 183, 238, 181, 178, 161,
                139, 181, 191, 181, 139, 184, 176, 172, 241, 159,
                189, 191, 180, 255, 162, 163, 178, 148, 88, 66,
                73, 69, 64, 64, 65, 72, 78, 66, 66, 68,
                74, 95, 72, 68, 88, 94, 84, 64, 80, 76,
                89, 79, 91, 86, 67, 31, 24, 100, 96, 103,
                73, 43, 110, 96, 98, 106, 127, 45, 42, 41,
                46, 114, 114, 117, 45, 121, 48, 53, 107, 109,
                108, 99, 93, 113, 126, 51, 118, 120, 122, 114,
                103, 53, 66, 65, 70, 67, 71, 19, 70, 67,
                72, 4, 18, 0, 0, 14, 7, 10, 84, 47,
                61, 42, 42, 95, 47, 40, 59, 39, 53, 29,
                23, 21, 17, 25, 106, 19, 36, 40, 44, 42,
                32, 109, 27, 1, 12, 20, 3, 21, 1, 1,
                29, 9, 29, 28, 16, 9, 21, 18, 30, 22,
                4, 97, 46, 21, 100, 23, 154, 237, 152, 153,
                214, 233, 156, 233, 146, 231, 144, 226, 212, 194,
                203, 133, 202, 222, 202, 218, 209, 205, 207, 210,
                146, 195, 213, 195, 150, 222, 217, 216, 235, 236,
                225, 231, 235, 175, 201, 238, 225, 230, 250, 232,
                233, 233, 225, 165, 243, 245, 184, 203, 217, 237,
                253, 251, 251, 240, 255, 193, 249, 254, 250, 225,
                153, 197, 139, 154, 206, 188, 141, 155, 135, 164,
                146, 128, 128, 142, 135, 138, 218, 157, 145, 149,
                155, 145, 157, 144, 151, 206, 181, 146, 149, 146,
                142, 156, 165, 165, 173, 233, 156, 168, 190, 172,
                164, 170, 163, 174, 150, 168, 173, 171, 174, 168,
                246, 186, 173, 240, 175, 184, 166, 133, 185, 180,
                161, 150, 184, 185, 10, 17, 24, 25, 102, 5,
                13, 5, 15, 24, 109, 96, 116, 108, 97, 119,
                26, 27, 24, 109, 119, 114, 121, 0, 18, 19,
                16, 17, 96, 118, 120, 8, 77, 121, 105, 111,
                103, 108, 99, 95, 103, 109, 100, 100, 116, 41,
                103, 118, 53, 127, 113, 106, 123, 120, 114, 124,
                50, 41, 83, 112, 100, 126, 119, 116, 30, 10,
                72, 0, 3, 2, 13, 10, 11, 13, 5, 65,
                70, 71, 68, 53, 34, 65, 88, 89, 45, 54,
                38, 56, 63, 50, 62, 50, 55, 87, 50, 60,
                6, 14, 104, 0, 3, 2, 13, 10, 11, 13,
                5, 97, 19, 52, 33, 55, 119, 26, 63, 60,
                48, 43, 52, 41, 38, 35, 106, 126, 121, 52,
                122, 33, 195, 199, 205, 135, 193, 223, 201, 195,
                209, 215, 210, 196, 195, 211, 201, 196, 202, 149,
                215, 203, 217, 144, 147, 147, 194, 221, 215, 217,
                194, 195, 196, 143, 165, 164, 229, 232, 254, 252,
                162, 234, 237, 236, 231, 237, 227, 230, 244, 236,
                233, 181, 251, 246, 243, 176, 241, 252, 226, 224,
                191, 240, 230, 254, 187, 230, 158, 138, 156, 128,
                141, 130, 141, 157, 221, 128, 133, 143, 146, 130,
                150, 216, 214, 221, 130, 150, 145, 146, 193, 219,
                129, 154, 138, 148, 203, 197, 193, 195, 178, 249,
                240, 248, 232, 169, 163, 191, 175, 162, 180, 252,
                182, 169, 163, 227, 177, 190, 161, 228, 159, 150,
                166, 188, 129, 170, 148, 158, 158, 148, 231, 164,
                94, 100, 107, 103, 74, 119, 97, 108, 119, 122,
                25, 66, 124, 81, 83, 100, 94, 97, 89, 106,
                8, 109, 76, 74, 109, 65, 8, 23, 91, 86,
                68, 65, 115, 123, 109, 52, 124, 96, 109, 105,
                111, 98, 112, 114, 103, 115, 97, 105, 118, 114,
                108, 124, 118, 102, 126, 111, 123, 119, 100, 116,
                100, 101, 117, 124, 4, 6, 9, 25, 30, 10,
                66, 9, 3, 23, 20, 0, 15, 11, 23, 93,
                67, 74, 72, 72, 79, 78, 78, 76, 65, 66,
                68, 64, 67, 70, 66, 68, 125, 122, 112, 120,
                119, 125, 124, 127, 115, 113, 114, 30, 46, 51,
                48, 53, 41, 97, 119, 118, 61, 113, 40, 52,
                62, 54, 126, 37, 62, 34, 58, 49, 207, 217,
                206, 198, 220, 202, 223, 217, 140, 192, 207, 204,
                137, 196, 221, 198, 214, 222, 151, 151, 206, 209,
                219, 130, 211, 195, 217, 218, 211, 206, 137, 212,
                185, 188, 189, 186, 184, 184, 187, 233, 182, 181,
                182, 181, 182, 225, 177, 188, 175, 248, 172, 169,
                168, 168, 168, 252, 161, 240, 161, 160, 160, 245,
                162, 253, 158, 159, 152, 154, 212, 192, 195, 142,
                204, 151, 137, 141, 131, 201, 144, 141, 143, 149,
                156, 156, 140, 153, 147, 143, 151, 128, 132, 223,
                149, 152, 153, 218, 165, 190, 188, 173, 161, 160,
                190, 190, 237, 171, 180, 181, 182, 180, 254, 234,
                245, 184, 246, 173, 183, 179, 185, 243, 166, 187,
                165, 191, 178, 178, 166, 179, 69, 89, 77, 90,
                90, 1, 79, 66, 79, 12, 76, 64, 72, 67,
                87, 70, 91, 75, 93, 22, 86, 75, 72, 77,
                65, 9, 31, 30, 85, 25, 64, 92, 102, 110,
                38, 125, 102, 122, 98, 105, 103, 113, 102, 110,
                116, 98, 119, 113, 52, 120, 119, 116, 49, 113,
                121, 116, 117, 123, 114, 126, 99, 101, 124, 122,
                5, 15, 71, 1, 26, 27, 28, 30, 88, 76,
                79, 2, 72, 19, 13, 9, 31, 85, 12, 17,
                11, 17, 24, 24, 0, 21, 31, 3, 19, 4,
                0, 91, 41, 36, 37, 102, 47, 59, 32, 44,
                49, 108, 20, 19, 1, 103, 18, 32, 40, 40,
                118, 121, 111, 113, 108, 125, 32, 60, 50, 52,
                36, 35, 59, 123, 203, 217, 201, 221, 193, 239,
                205, 200, 208, 204, 195, 205, 211, 197, 198, 192,
                214, 215, 205, 215, 209, 145, 211, 207, 213, 246,
                211, 210, 211, 205, 221, 218, 228, 238, 168, 198,
                221, 194, 216, 194, 205, 207, 211, 169, 212, 186,
                173, 214, 251, 245, 235, 194, 198, 162, 167, 196,
                175, 168, 202, 172, 203, 214, 169, 181, 168, 214,
                200, 170, 211, 207, 161, 208, 194, 173, 221, 193,
                167, 169, 163, 216, 174, 169, 177, 184, 176, 184,
                220, 166, 162, 194, 202, 172, 173, 167, 198, 207,
                151, 144, 152, 250, 244, 157, 139, 191, 163, 165,
                169, 162, 169, 151, 171, 172, 180, 175, 246, 186,
                173, 240, 189, 185, 182, 176, 191, 189, 185, 165,
                177, 169, 9, 91, 93, 71, 90, 70, 96, 108,
                118, 30, 0, 109, 105, 105, 25, 5, 98, 6,
                24, 96, 3
            };
            // Runs once, before the first access to any member of Strings, so every getter sees
            // the transformed bytes. XOR is its own inverse, so running the loop a second time
            // would bring back the stored values.
            for (int i = 0; i < EncodedData.Length; i++)
            {
                // The cast to byte keeps only the low 8 bits, so the index acts as i mod 256 and
                // the mask pattern repeats every 256 bytes, while 0xAA is applied to every byte.
                EncodedData[i] = (byte)(EncodedData[i] ^ i ^ 0xAA);
            }
        }

        /// <summary>
        /// Decodes length bytes starting at offset, stores the string in Cache[index] and returns
        /// it. Encoding.GetString throws ArgumentOutOfRangeException if offset plus length passes
        /// the 1173 bytes; every getter here stays within them. Length counts bytes, so a string
        /// with multi-byte characters has fewer characters than its slice has bytes.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            string text = Encoding.UTF8.GetString(EncodedData, offset, length);
            Cache[index] = text;
            return text;
        }

        public static string GetString0()
        {
            // Every getter follows this pattern: ?? returns the cached string when its slot is set
            // and otherwise calls Decode with the getter's own index, offset and byte length.
            return Cache[0] ?? Decode(0, 0, 0);
        }

        public static string GetString1()
        {
            // GetString1 and GetString0 both start at offset 0; GetString1 takes byte 0 alone, so
            // GetString2 starts at 1.
            return Cache[1] ?? Decode(1, 0, 1);
        }

        public static string GetString2()
        {
            return Cache[2] ?? Decode(2, 1, 2);
        }

        public static string GetString3()
        {
            // Starts at 3 = 1 + 2, the end of GetString2's slice; the same rule gives GetString4
            // its offset 8 = 3 + 5.
            return Cache[3] ?? Decode(3, 3, 5);
        }

        public static string GetString4()
        {
            return Cache[4] ?? Decode(4, 8, 11);
        }

        public static string GetString5()
        {
            // Bytes 19 to 29; GetString6 follows at 30.
            return Cache[5] ?? Decode(5, 19, 11);
        }

        public static string GetString6()
        {
            return Cache[6] ?? Decode(6, 30, 10);
        }

        public static string GetString7()
        {
            return Cache[7] ?? Decode(7, 40, 7);
        }

        public static string GetString8()
        {
            return Cache[8] ?? Decode(8, 47, 7);
        }

        public static string GetString9()
        {
            return Cache[9] ?? Decode(9, 54, 13);
        }

        public static string GetString10()
        {
            return Cache[10] ?? Decode(10, 67, 2);
        }

        public static string GetString11()
        {
            return Cache[11] ?? Decode(11, 69, 2);
        }

        public static string GetString12()
        {
            return Cache[12] ?? Decode(12, 71, 1);
        }

        public static string GetString13()
        {
            return Cache[13] ?? Decode(13, 72, 20);
        }

        public static string GetString14()
        {
            return Cache[14] ?? Decode(14, 92, 18);
        }

        public static string GetString15()
        {
            return Cache[15] ?? Decode(15, 110, 17);
        }

        public static string GetString16()
        {
            return Cache[16] ?? Decode(16, 127, 5);
        }

        public static string GetString17()
        {
            return Cache[17] ?? Decode(17, 132, 4);
        }

        public static string GetString18()
        {
            return Cache[18] ?? Decode(18, 136, 6);
        }

        public static string GetString19()
        {
            return Cache[19] ?? Decode(19, 142, 6);
        }

        public static string GetString20()
        {
            return Cache[20] ?? Decode(20, 148, 6);
        }

        public static string GetString21()
        {
            return Cache[21] ?? Decode(21, 154, 2);
        }

        public static string GetString22()
        {
            return Cache[22] ?? Decode(22, 156, 1);
        }

        public static string GetString23()
        {
            // 44 bytes, from 157 to 200; GetString24 starts at 201.
            return Cache[23] ?? Decode(23, 157, 44);
        }

        public static string GetString24()
        {
            return Cache[24] ?? Decode(24, 201, 8);
        }

        public static string GetString25()
        {
            return Cache[25] ?? Decode(25, 209, 10);
        }

        public static string GetString26()
        {
            return Cache[26] ?? Decode(26, 219, 7);
        }

        public static string GetString27()
        {
            return Cache[27] ?? Decode(27, 226, 7);
        }

        public static string GetString28()
        {
            return Cache[28] ?? Decode(28, 233, 4);
        }

        public static string GetString29()
        {
            return Cache[29] ?? Decode(29, 237, 3);
        }

        public static string GetString30()
        {
            return Cache[30] ?? Decode(30, 240, 5);
        }

        public static string GetString31()
        {
            return Cache[31] ?? Decode(31, 245, 6);
        }

        public static string GetString32()
        {
            return Cache[32] ?? Decode(32, 251, 8);
        }

        public static string GetString33()
        {
            return Cache[33] ?? Decode(33, 259, 8);
        }

        public static string GetString34()
        {
            return Cache[34] ?? Decode(34, 267, 27);
        }

        public static string GetString35()
        {
            // 52 bytes, from 294 to 345; GetString36 starts at 346.
            return Cache[35] ?? Decode(35, 294, 52);
        }

        public static string GetString36()
        {
            return Cache[36] ?? Decode(36, 346, 39);
        }

        public static string GetString37()
        {
            return Cache[37] ?? Decode(37, 385, 3);
        }

        public static string GetString38()
        {
            // GetString38 to GetString43 each take one byte, at offsets 388 to 393, so GetString44
            // starts at 394.
            return Cache[38] ?? Decode(38, 388, 1);
        }

        public static string GetString39()
        {
            return Cache[39] ?? Decode(39, 389, 1);
        }

        public static string GetString40()
        {
            return Cache[40] ?? Decode(40, 390, 1);
        }

        public static string GetString41()
        {
            return Cache[41] ?? Decode(41, 391, 1);
        }

        public static string GetString42()
        {
            return Cache[42] ?? Decode(42, 392, 1);
        }

        public static string GetString43()
        {
            return Cache[43] ?? Decode(43, 393, 1);
        }

        public static string GetString44()
        {
            return Cache[44] ?? Decode(44, 394, 14);
        }

        public static string GetString45()
        {
            return Cache[45] ?? Decode(45, 408, 8);
        }

        public static string GetString46()
        {
            return Cache[46] ?? Decode(46, 416, 25);
        }

        public static string GetString47()
        {
            return Cache[47] ?? Decode(47, 441, 1);
        }

        public static string GetString48()
        {
            return Cache[48] ?? Decode(48, 442, 18);
        }

        public static string GetString49()
        {
            return Cache[49] ?? Decode(49, 460, 6);
        }

        public static string GetString50()
        {
            return Cache[50] ?? Decode(50, 466, 6);
        }

        public static string GetString51()
        {
            return Cache[51] ?? Decode(51, 472, 20);
        }

        public static string GetString52()
        {
            return Cache[52] ?? Decode(52, 492, 10);
        }

        public static string GetString53()
        {
            // 32 bytes, from 502 to 533; GetString54 takes the single byte 534.
            return Cache[53] ?? Decode(53, 502, 32);
        }

        public static string GetString54()
        {
            return Cache[54] ?? Decode(54, 534, 1);
        }

        public static string GetString55()
        {
            return Cache[55] ?? Decode(55, 535, 4);
        }

        public static string GetString56()
        {
            // 53 bytes, from 539 to 591; GetString57 takes the single byte 592.
            return Cache[56] ?? Decode(56, 539, 53);
        }

        public static string GetString57()
        {
            return Cache[57] ?? Decode(57, 592, 1);
        }

        public static string GetString58()
        {
            return Cache[58] ?? Decode(58, 593, 6);
        }

        public static string GetString59()
        {
            // The longest slice: 68 bytes from 599 to 666, so GetString60 starts at 667.
            return Cache[59] ?? Decode(59, 599, 68);
        }

        public static string GetString60()
        {
            return Cache[60] ?? Decode(60, 667, 9);
        }

        public static string GetString61()
        {
            return Cache[61] ?? Decode(61, 676, 7);
        }

        public static string GetString62()
        {
            return Cache[62] ?? Decode(62, 683, 9);
        }

        public static string GetString63()
        {
            return Cache[63] ?? Decode(63, 692, 6);
        }

        public static string GetString64()
        {
            return Cache[64] ?? Decode(64, 698, 7);
        }

        public static string GetString65()
        {
            return Cache[65] ?? Decode(65, 705, 5);
        }

        public static string GetString66()
        {
            return Cache[66] ?? Decode(66, 710, 4);
        }

        public static string GetString67()
        {
            return Cache[67] ?? Decode(67, 714, 5);
        }

        public static string GetString68()
        {
            return Cache[68] ?? Decode(68, 719, 1);
        }

        public static string GetString69()
        {
            return Cache[69] ?? Decode(69, 720, 1);
        }

        public static string GetString70()
        {
            // GetString70 to GetString82 each take two bytes, from 721 through 746, so GetString83
            // starts at 747.
            return Cache[70] ?? Decode(70, 721, 2);
        }

        public static string GetString71()
        {
            return Cache[71] ?? Decode(71, 723, 2);
        }

        public static string GetString72()
        {
            return Cache[72] ?? Decode(72, 725, 2);
        }

        public static string GetString73()
        {
            return Cache[73] ?? Decode(73, 727, 2);
        }

        public static string GetString74()
        {
            return Cache[74] ?? Decode(74, 729, 2);
        }

        public static string GetString75()
        {
            return Cache[75] ?? Decode(75, 731, 2);
        }

        public static string GetString76()
        {
            return Cache[76] ?? Decode(76, 733, 2);
        }

        public static string GetString77()
        {
            return Cache[77] ?? Decode(77, 735, 2);
        }

        public static string GetString78()
        {
            return Cache[78] ?? Decode(78, 737, 2);
        }

        public static string GetString79()
        {
            return Cache[79] ?? Decode(79, 739, 2);
        }

        public static string GetString80()
        {
            return Cache[80] ?? Decode(80, 741, 2);
        }

        public static string GetString81()
        {
            return Cache[81] ?? Decode(81, 743, 2);
        }

        public static string GetString82()
        {
            return Cache[82] ?? Decode(82, 745, 2);
        }

        public static string GetString83()
        {
            return Cache[83] ?? Decode(83, 747, 1);
        }

        public static string GetString84()
        {
            // GetString84 to GetString90 have lengths 39, 44, 42, 43, 47, 39 and 47, which sum to
            // 301 and cover 748 to 1048; GetString91 starts at 1049.
            return Cache[84] ?? Decode(84, 748, 39);
        }

        public static string GetString85()
        {
            return Cache[85] ?? Decode(85, 787, 44);
        }

        public static string GetString86()
        {
            return Cache[86] ?? Decode(86, 831, 42);
        }

        public static string GetString87()
        {
            return Cache[87] ?? Decode(87, 873, 43);
        }

        public static string GetString88()
        {
            return Cache[88] ?? Decode(88, 916, 47);
        }

        public static string GetString89()
        {
            return Cache[89] ?? Decode(89, 963, 39);
        }

        public static string GetString90()
        {
            return Cache[90] ?? Decode(90, 1002, 47);
        }

        public static string GetString91()
        {
            return Cache[91] ?? Decode(91, 1049, 18);
        }

        public static string GetString92()
        {
            return Cache[92] ?? Decode(92, 1067, 3);
        }

        public static string GetString93()
        {
            return Cache[93] ?? Decode(93, 1070, 1);
        }

        public static string GetString94()
        {
            return Cache[94] ?? Decode(94, 1071, 4);
        }

        public static string GetString95()
        {
            return Cache[95] ?? Decode(95, 1075, 3);
        }

        public static string GetString96()
        {
            return Cache[96] ?? Decode(96, 1078, 3);
        }

        public static string GetString97()
        {
            return Cache[97] ?? Decode(97, 1081, 3);
        }

        public static string GetString98()
        {
            // Triangle3D.ToString places this after the third vertex.
            return Cache[98] ?? Decode(98, 1084, 1);
        }

        public static string GetString99()
        {
            // GetString99 to GetString104 supply the pieces Line.ToString places before each of
            // its six values, from offset 1085 through 1103.
            return Cache[99] ?? Decode(99, 1085, 2);
        }

        public static string GetString100()
        {
            return Cache[100] ?? Decode(100, 1087, 3);
        }

        public static string GetString101()
        {
            return Cache[101] ?? Decode(101, 1090, 3);
        }

        public static string GetString102()
        {
            return Cache[102] ?? Decode(102, 1093, 3);
        }

        public static string GetString103()
        {
            return Cache[103] ?? Decode(103, 1096, 3);
        }

        public static string GetString104()
        {
            return Cache[104] ?? Decode(104, 1099, 5);
        }

        public static string GetString105()
        {
            // GetString105 to GetString107 go before VertexA, VertexB and VertexC in
            // Triangle3D.ToString.
            return Cache[105] ?? Decode(105, 1104, 11);
        }

        public static string GetString106()
        {
            return Cache[106] ?? Decode(106, 1115, 5);
        }

        public static string GetString107()
        {
            return Cache[107] ?? Decode(107, 1120, 5);
        }

        public static string GetString108()
        {
            // 20 bytes, from 1125 to 1144; GetString109 starts at 1145.
            return Cache[108] ?? Decode(108, 1125, 20);
        }

        public static string GetString109()
        {
            return Cache[109] ?? Decode(109, 1145, 6);
        }

        public static string GetString110()
        {
            return Cache[110] ?? Decode(110, 1151, 1);
        }

        public static string GetString111()
        {
            return Cache[111] ?? Decode(111, 1152, 1);
        }

        public static string GetString112()
        {
            return Cache[112] ?? Decode(112, 1153, 5);
        }

        public static string GetString113()
        {
            return Cache[113] ?? Decode(113, 1158, 4);
        }

        public static string GetString114()
        {
            return Cache[114] ?? Decode(114, 1162, 5);
        }

        public static string GetString115()
        {
            return Cache[115] ?? Decode(115, 1167, 3);
        }

        public static string GetString116()
        {
            // The last slice: 1170 + 3 = 1173, exactly the array's length, so every byte belongs
            // to some getter.
            return Cache[116] ?? Decode(116, 1170, 3);
        }

    }
}
