using System.Runtime.InteropServices;
using System.Text;

namespace App
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal partial class StringCache
    {
        /// <summary>
        /// Holds every text back to back as UTF-8. Each accessor reads a fixed slice of it, so
        /// changing any text's byte length shifts the offsets of all texts after it.
        /// </summary>
        internal static byte[] EncodedBytes;
        /// <summary>
        /// Has one slot per accessor, indexed by the number in the accessor's name. A null slot
        /// means that text has not been decoded yet, and the highest index used is 372, so the
        /// array needs at least 373 slots.
        /// </summary>
        internal static string[] DecodedTexts;

        /// <summary>
        /// Decodes the bytes from offset up to offset + length as UTF-8 and stores the result at
        /// index, so later calls return the stored string without decoding again.
        /// </summary>
        private static string DecodeText(int index, int offset, int length)
        {
            // GetString always returns a string and never null, so once this slot is filled the
            // null check in the accessors never passes again for that index.
            string text = Encoding.UTF8.GetString(StringCache.EncodedBytes, offset, length);
            // Stores the text before returning it. Without this step every call would decode the
            // bytes again.
            StringCache.DecodedTexts[index] = text;
            return text;
        }

        /// <summary>
        /// Every accessor follows the same pattern. It checks its slot, decodes on the first
        /// request and returns the stored text after that. The index passed to DecodeText must
        /// match the slot the accessor checks, or the text is stored where this accessor never
        /// looks and is decoded again on every call.
        /// </summary>
        public static string CachedText0()
        {
            // The check and the store are separate steps with no lock. Two callers arriving at
            // once can both decode the slice, and the later store replaces the earlier one.
            if (StringCache.DecodedTexts[0] == null)
                return StringCache.DecodeText(0, 0, 0);
            return StringCache.DecodedTexts[0];
        }

        /// <summary>
        /// Starts at 0 because the slice for index 0 has length 0 and so takes up no bytes. Index 1
        /// covers bytes 0 to 3.
        /// </summary>
        public static string CachedText1()
        {
            if (StringCache.DecodedTexts[1] == null)
                return StringCache.DecodeText(1, 0, 4);
            return StringCache.DecodedTexts[1];
        }

        /// <summary>
        /// The offset follows from the previous slice: 0 + 4 = 4. This text covers bytes 4 to 29.
        /// </summary>
        public static string CachedText2()
        {
            if (StringCache.DecodedTexts[2] == null)
                return StringCache.DecodeText(2, 4, 26);
            return StringCache.DecodedTexts[2];
        }

        /// <summary>
        /// Starts where index 2 ends: 4 + 26 = 30.
        /// </summary>
        public static string CachedText3()
        {
            if (StringCache.DecodedTexts[3] == null)
                return StringCache.DecodeText(3, 30, 30);
            return StringCache.DecodedTexts[3];
        }

        /// <summary>
        /// Starts at 30 + 30 = 60.
        /// </summary>
        public static string CachedText4()
        {
            if (StringCache.DecodedTexts[4] == null)
                return StringCache.DecodeText(4, 60, 30);
            return StringCache.DecodedTexts[4];
        }

        public static string CachedText5()
        {
            if (StringCache.DecodedTexts[5] == null)
                return StringCache.DecodeText(5, 90, 25);
            return StringCache.DecodedTexts[5];
        }

        /// <summary>
        /// This slice is a single byte, so it can decode to only one character. The character is a
        /// replacement character unless that byte is below 0x80.
        /// </summary>
        public static string CachedText6()
        {
            if (StringCache.DecodedTexts[6] == null)
                return StringCache.DecodeText(6, 115, 1);
            return StringCache.DecodedTexts[6];
        }

        public static string CachedText7()
        {
            if (StringCache.DecodedTexts[7] == null)
                return StringCache.DecodeText(7, 116, 16);
            return StringCache.DecodedTexts[7];
        }

        public static string CachedText8()
        {
            if (StringCache.DecodedTexts[8] == null)
                return StringCache.DecodeText(8, 132, 22);
            return StringCache.DecodedTexts[8];
        }

        public static string CachedText9()
        {
            if (StringCache.DecodedTexts[9] == null)
                return StringCache.DecodeText(9, 154, 4);
            return StringCache.DecodedTexts[9];
        }

        /// <summary>
        /// This slice is 137 bytes long, starting at 154 + 4 = 158 and ending before 295, where
        /// index 11 begins.
        /// </summary>
        public static string CachedText10()
        {
            if (StringCache.DecodedTexts[10] == null)
                return StringCache.DecodeText(10, 158, 137);
            return StringCache.DecodedTexts[10];
        }

        public static string CachedText11()
        {
            if (StringCache.DecodedTexts[11] == null)
                return StringCache.DecodeText(11, 295, 126);
            return StringCache.DecodedTexts[11];
        }

        public static string CachedText12()
        {
            if (StringCache.DecodedTexts[12] == null)
                return StringCache.DecodeText(12, 421, 4);
            return StringCache.DecodedTexts[12];
        }

        public static string CachedText13()
        {
            if (StringCache.DecodedTexts[13] == null)
                return StringCache.DecodeText(13, 425, 34);
            return StringCache.DecodedTexts[13];
        }

        public static string CachedText14()
        {
            if (StringCache.DecodedTexts[14] == null)
                return StringCache.DecodeText(14, 459, 32);
            return StringCache.DecodedTexts[14];
        }

        public static string CachedText15()
        {
            if (StringCache.DecodedTexts[15] == null)
                return StringCache.DecodeText(15, 491, 20);
            return StringCache.DecodedTexts[15];
        }

        public static string CachedText16()
        {
            if (StringCache.DecodedTexts[16] == null)
                return StringCache.DecodeText(16, 511, 22);
            return StringCache.DecodedTexts[16];
        }

        public static string CachedText17()
        {
            if (StringCache.DecodedTexts[17] == null)
                return StringCache.DecodeText(17, 533, 24);
            return StringCache.DecodedTexts[17];
        }

        public static string CachedText18()
        {
            if (StringCache.DecodedTexts[18] == null)
                return StringCache.DecodeText(18, 557, 22);
            return StringCache.DecodedTexts[18];
        }

        public static string CachedText19()
        {
            if (StringCache.DecodedTexts[19] == null)
                return StringCache.DecodeText(19, 579, 111);
            return StringCache.DecodedTexts[19];
        }

        public static string CachedText20()
        {
            if (StringCache.DecodedTexts[20] == null)
                return StringCache.DecodeText(20, 690, 94);
            return StringCache.DecodedTexts[20];
        }

        public static string CachedText21()
        {
            if (StringCache.DecodedTexts[21] == null)
                return StringCache.DecodeText(21, 784, 10);
            return StringCache.DecodedTexts[21];
        }

        public static string CachedText22()
        {
            if (StringCache.DecodedTexts[22] == null)
                return StringCache.DecodeText(22, 794, 40);
            return StringCache.DecodedTexts[22];
        }

        public static string CachedText23()
        {
            if (StringCache.DecodedTexts[23] == null)
                return StringCache.DecodeText(23, 834, 37);
            return StringCache.DecodedTexts[23];
        }

        public static string CachedText24()
        {
            if (StringCache.DecodedTexts[24] == null)
                return StringCache.DecodeText(24, 871, 84);
            return StringCache.DecodedTexts[24];
        }

        public static string CachedText25()
        {
            if (StringCache.DecodedTexts[25] == null)
                return StringCache.DecodeText(25, 955, 81);
            return StringCache.DecodedTexts[25];
        }

        public static string CachedText26()
        {
            if (StringCache.DecodedTexts[26] == null)
                return StringCache.DecodeText(26, 1036, 138);
            return StringCache.DecodedTexts[26];
        }

        public static string CachedText27()
        {
            if (StringCache.DecodedTexts[27] == null)
                return StringCache.DecodeText(27, 1174, 140);
            return StringCache.DecodedTexts[27];
        }

        public static string CachedText28()
        {
            if (StringCache.DecodedTexts[28] == null)
                return StringCache.DecodeText(28, 1314, 7);
            return StringCache.DecodedTexts[28];
        }

        public static string CachedText29()
        {
            if (StringCache.DecodedTexts[29] == null)
                return StringCache.DecodeText(29, 1321, 19);
            return StringCache.DecodedTexts[29];
        }

        public static string CachedText30()
        {
            if (StringCache.DecodedTexts[30] == null)
                return StringCache.DecodeText(30, 1340, 19);
            return StringCache.DecodedTexts[30];
        }

        public static string CachedText31()
        {
            if (StringCache.DecodedTexts[31] == null)
                return StringCache.DecodeText(31, 1359, 21);
            return StringCache.DecodedTexts[31];
        }

        public static string CachedText32()
        {
            if (StringCache.DecodedTexts[32] == null)
                return StringCache.DecodeText(32, 1380, 26);
            return StringCache.DecodedTexts[32];
        }

        public static string CachedText33()
        {
            if (StringCache.DecodedTexts[33] == null)
                return StringCache.DecodeText(33, 1406, 12);
            return StringCache.DecodedTexts[33];
        }

        public static string CachedText34()
        {
            if (StringCache.DecodedTexts[34] == null)
                return StringCache.DecodeText(34, 1418, 17);
            return StringCache.DecodedTexts[34];
        }

        public static string CachedText35()
        {
            if (StringCache.DecodedTexts[35] == null)
                return StringCache.DecodeText(35, 1435, 10);
            return StringCache.DecodedTexts[35];
        }

        public static string CachedText36()
        {
            if (StringCache.DecodedTexts[36] == null)
                return StringCache.DecodeText(36, 1445, 9);
            return StringCache.DecodedTexts[36];
        }

        /// <summary>
        /// This slice is one byte long, from 1454 to 1454, and the next slice begins at 1455.
        /// </summary>
        public static string CachedText37()
        {
            if (StringCache.DecodedTexts[37] == null)
                return StringCache.DecodeText(37, 1454, 1);
            return StringCache.DecodedTexts[37];
        }

        public static string CachedText38()
        {
            if (StringCache.DecodedTexts[38] == null)
                return StringCache.DecodeText(38, 1455, 2);
            return StringCache.DecodedTexts[38];
        }

        public static string CachedText39()
        {
            if (StringCache.DecodedTexts[39] == null)
                return StringCache.DecodeText(39, 1457, 9);
            return StringCache.DecodedTexts[39];
        }

        public static string CachedText40()
        {
            if (StringCache.DecodedTexts[40] == null)
                return StringCache.DecodeText(40, 1466, 10);
            return StringCache.DecodedTexts[40];
        }

        /// <summary>
        /// Starts at 1466 + 10 = 1476 and covers 170 bytes, so index 42 begins at 1646.
        /// </summary>
        public static string CachedText41()
        {
            if (StringCache.DecodedTexts[41] == null)
                return StringCache.DecodeText(41, 1476, 170);
            return StringCache.DecodedTexts[41];
        }

        public static string CachedText42()
        {
            if (StringCache.DecodedTexts[42] == null)
                return StringCache.DecodeText(42, 1646, 163);
            return StringCache.DecodedTexts[42];
        }

        public static string CachedText43()
        {
            if (StringCache.DecodedTexts[43] == null)
                return StringCache.DecodeText(43, 1809, 171);
            return StringCache.DecodedTexts[43];
        }

        public static string CachedText44()
        {
            if (StringCache.DecodedTexts[44] == null)
                return StringCache.DecodeText(44, 1980, 163);
            return StringCache.DecodedTexts[44];
        }

        public static string CachedText45()
        {
            if (StringCache.DecodedTexts[45] == null)
                return StringCache.DecodeText(45, 2143, 6);
            return StringCache.DecodedTexts[45];
        }

        public static string CachedText46()
        {
            if (StringCache.DecodedTexts[46] == null)
                return StringCache.DecodeText(46, 2149, 19);
            return StringCache.DecodedTexts[46];
        }

        public static string CachedText47()
        {
            if (StringCache.DecodedTexts[47] == null)
                return StringCache.DecodeText(47, 2168, 16);
            return StringCache.DecodedTexts[47];
        }

        public static string CachedText48()
        {
            if (StringCache.DecodedTexts[48] == null)
                return StringCache.DecodeText(48, 2184, 2);
            return StringCache.DecodedTexts[48];
        }

        public static string CachedText49()
        {
            if (StringCache.DecodedTexts[49] == null)
                return StringCache.DecodeText(49, 2186, 28);
            return StringCache.DecodedTexts[49];
        }

        public static string CachedText50()
        {
            if (StringCache.DecodedTexts[50] == null)
                return StringCache.DecodeText(50, 2214, 26);
            return StringCache.DecodedTexts[50];
        }

        public static string CachedText51()
        {
            if (StringCache.DecodedTexts[51] == null)
                return StringCache.DecodeText(51, 2240, 129);
            return StringCache.DecodedTexts[51];
        }

        public static string CachedText52()
        {
            if (StringCache.DecodedTexts[52] == null)
                return StringCache.DecodeText(52, 2369, 104);
            return StringCache.DecodedTexts[52];
        }

        public static string CachedText53()
        {
            if (StringCache.DecodedTexts[53] == null)
                return StringCache.DecodeText(53, 2473, 120);
            return StringCache.DecodedTexts[53];
        }

        public static string CachedText54()
        {
            if (StringCache.DecodedTexts[54] == null)
                return StringCache.DecodeText(54, 2593, 102);
            return StringCache.DecodedTexts[54];
        }

        public static string CachedText55()
        {
            if (StringCache.DecodedTexts[55] == null)
                return StringCache.DecodeText(55, 2695, 6);
            return StringCache.DecodedTexts[55];
        }

        public static string CachedText56()
        {
            if (StringCache.DecodedTexts[56] == null)
                return StringCache.DecodeText(56, 2701, 7);
            return StringCache.DecodedTexts[56];
        }

        public static string CachedText57()
        {
            if (StringCache.DecodedTexts[57] == null)
                return StringCache.DecodeText(57, 2708, 6);
            return StringCache.DecodedTexts[57];
        }

        public static string CachedText58()
        {
            if (StringCache.DecodedTexts[58] == null)
                return StringCache.DecodeText(58, 2714, 5);
            return StringCache.DecodedTexts[58];
        }

        public static string CachedText59()
        {
            if (StringCache.DecodedTexts[59] == null)
                return StringCache.DecodeText(59, 2719, 14);
            return StringCache.DecodedTexts[59];
        }

        public static string CachedText60()
        {
            if (StringCache.DecodedTexts[60] == null)
                return StringCache.DecodeText(60, 2733, 16);
            return StringCache.DecodedTexts[60];
        }

        public static string CachedText61()
        {
            if (StringCache.DecodedTexts[61] == null)
                return StringCache.DecodeText(61, 2749, 96);
            return StringCache.DecodedTexts[61];
        }

        public static string CachedText62()
        {
            if (StringCache.DecodedTexts[62] == null)
                return StringCache.DecodeText(62, 2845, 91);
            return StringCache.DecodedTexts[62];
        }

        public static string CachedText63()
        {
            if (StringCache.DecodedTexts[63] == null)
                return StringCache.DecodeText(63, 2936, 11);
            return StringCache.DecodedTexts[63];
        }

        public static string CachedText64()
        {
            if (StringCache.DecodedTexts[64] == null)
                return StringCache.DecodeText(64, 2947, 29);
            return StringCache.DecodedTexts[64];
        }

        public static string CachedText65()
        {
            if (StringCache.DecodedTexts[65] == null)
                return StringCache.DecodeText(65, 2976, 32);
            return StringCache.DecodedTexts[65];
        }

        public static string CachedText66()
        {
            if (StringCache.DecodedTexts[66] == null)
                return StringCache.DecodeText(66, 3008, 44);
            return StringCache.DecodedTexts[66];
        }

        public static string CachedText67()
        {
            if (StringCache.DecodedTexts[67] == null)
                return StringCache.DecodeText(67, 3052, 39);
            return StringCache.DecodedTexts[67];
        }

        public static string CachedText68()
        {
            if (StringCache.DecodedTexts[68] == null)
                return StringCache.DecodeText(68, 3091, 87);
            return StringCache.DecodedTexts[68];
        }

        public static string CachedText69()
        {
            if (StringCache.DecodedTexts[69] == null)
                return StringCache.DecodeText(69, 3178, 74);
            return StringCache.DecodedTexts[69];
        }

        public static string CachedText70()
        {
            if (StringCache.DecodedTexts[70] == null)
                return StringCache.DecodeText(70, 3252, 4);
            return StringCache.DecodedTexts[70];
        }

        public static string CachedText71()
        {
            if (StringCache.DecodedTexts[71] == null)
                return StringCache.DecodeText(71, 3256, 22);
            return StringCache.DecodedTexts[71];
        }

        public static string CachedText72()
        {
            if (StringCache.DecodedTexts[72] == null)
                return StringCache.DecodeText(72, 3278, 17);
            return StringCache.DecodedTexts[72];
        }

        public static string CachedText73()
        {
            if (StringCache.DecodedTexts[73] == null)
                return StringCache.DecodeText(73, 3295, 28);
            return StringCache.DecodedTexts[73];
        }

        public static string CachedText74()
        {
            if (StringCache.DecodedTexts[74] == null)
                return StringCache.DecodeText(74, 3323, 29);
            return StringCache.DecodedTexts[74];
        }

        public static string CachedText75()
        {
            if (StringCache.DecodedTexts[75] == null)
                return StringCache.DecodeText(75, 3352, 23);
            return StringCache.DecodedTexts[75];
        }

        public static string CachedText76()
        {
            if (StringCache.DecodedTexts[76] == null)
                return StringCache.DecodeText(76, 3375, 22);
            return StringCache.DecodedTexts[76];
        }

        public static string CachedText77()
        {
            if (StringCache.DecodedTexts[77] == null)
                return StringCache.DecodeText(77, 3397, 132);
            return StringCache.DecodedTexts[77];
        }

        public static string CachedText78()
        {
            if (StringCache.DecodedTexts[78] == null)
                return StringCache.DecodeText(78, 3529, 137);
            return StringCache.DecodedTexts[78];
        }

        public static string CachedText79()
        {
            if (StringCache.DecodedTexts[79] == null)
                return StringCache.DecodeText(79, 3666, 21);
            return StringCache.DecodedTexts[79];
        }

        public static string CachedText80()
        {
            if (StringCache.DecodedTexts[80] == null)
                return StringCache.DecodeText(80, 3687, 20);
            return StringCache.DecodedTexts[80];
        }

        public static string CachedText81()
        {
            if (StringCache.DecodedTexts[81] == null)
                return StringCache.DecodeText(81, 3707, 6);
            return StringCache.DecodedTexts[81];
        }

        public static string CachedText82()
        {
            if (StringCache.DecodedTexts[82] == null)
                return StringCache.DecodeText(82, 3713, 5);
            return StringCache.DecodedTexts[82];
        }

        public static string CachedText83()
        {
            if (StringCache.DecodedTexts[83] == null)
                return StringCache.DecodeText(83, 3718, 32);
            return StringCache.DecodedTexts[83];
        }

        public static string CachedText84()
        {
            if (StringCache.DecodedTexts[84] == null)
                return StringCache.DecodeText(84, 3750, 30);
            return StringCache.DecodedTexts[84];
        }

        public static string CachedText85()
        {
            if (StringCache.DecodedTexts[85] == null)
                return StringCache.DecodeText(85, 3780, 25);
            return StringCache.DecodedTexts[85];
        }

        public static string CachedText86()
        {
            if (StringCache.DecodedTexts[86] == null)
                return StringCache.DecodeText(86, 3805, 22);
            return StringCache.DecodedTexts[86];
        }

        public static string CachedText87()
        {
            if (StringCache.DecodedTexts[87] == null)
                return StringCache.DecodeText(87, 3827, 26);
            return StringCache.DecodedTexts[87];
        }

        public static string CachedText88()
        {
            if (StringCache.DecodedTexts[88] == null)
                return StringCache.DecodeText(88, 3853, 11);
            return StringCache.DecodedTexts[88];
        }

        public static string CachedText89()
        {
            if (StringCache.DecodedTexts[89] == null)
                return StringCache.DecodeText(89, 3864, 9);
            return StringCache.DecodedTexts[89];
        }

        public static string CachedText90()
        {
            if (StringCache.DecodedTexts[90] == null)
                return StringCache.DecodeText(90, 3873, 91);
            return StringCache.DecodedTexts[90];
        }

        public static string CachedText91()
        {
            if (StringCache.DecodedTexts[91] == null)
                return StringCache.DecodeText(91, 3964, 83);
            return StringCache.DecodedTexts[91];
        }

        public static string CachedText92()
        {
            if (StringCache.DecodedTexts[92] == null)
                return StringCache.DecodeText(92, 4047, 7);
            return StringCache.DecodedTexts[92];
        }

        public static string CachedText93()
        {
            if (StringCache.DecodedTexts[93] == null)
                return StringCache.DecodeText(93, 4054, 9);
            return StringCache.DecodedTexts[93];
        }

        public static string CachedText94()
        {
            if (StringCache.DecodedTexts[94] == null)
                return StringCache.DecodeText(94, 4063, 16);
            return StringCache.DecodedTexts[94];
        }

        public static string CachedText95()
        {
            if (StringCache.DecodedTexts[95] == null)
                return StringCache.DecodeText(95, 4079, 17);
            return StringCache.DecodedTexts[95];
        }

        /// <summary>
        /// The offset reaches 4096 here, which is 4079 + 17.
        /// </summary>
        public static string CachedText96()
        {
            if (StringCache.DecodedTexts[96] == null)
                return StringCache.DecodeText(96, 4096, 3);
            return StringCache.DecodedTexts[96];
        }

        public static string CachedText97()
        {
            if (StringCache.DecodedTexts[97] == null)
                return StringCache.DecodeText(97, 4099, 25);
            return StringCache.DecodedTexts[97];
        }

        public static string CachedText98()
        {
            if (StringCache.DecodedTexts[98] == null)
                return StringCache.DecodeText(98, 4124, 20);
            return StringCache.DecodedTexts[98];
        }

        public static string CachedText99()
        {
            if (StringCache.DecodedTexts[99] == null)
                return StringCache.DecodeText(99, 4144, 28);
            return StringCache.DecodedTexts[99];
        }

        public static string CachedText100()
        {
            if (StringCache.DecodedTexts[100] == null)
                return StringCache.DecodeText(100, 4172, 28);
            return StringCache.DecodedTexts[100];
        }

        public static string CachedText101()
        {
            if (StringCache.DecodedTexts[101] == null)
                return StringCache.DecodeText(101, 4200, 161);
            return StringCache.DecodedTexts[101];
        }

        public static string CachedText102()
        {
            if (StringCache.DecodedTexts[102] == null)
                return StringCache.DecodeText(102, 4361, 149);
            return StringCache.DecodedTexts[102];
        }

        public static string CachedText103()
        {
            if (StringCache.DecodedTexts[103] == null)
                return StringCache.DecodeText(103, 4510, 4);
            return StringCache.DecodedTexts[103];
        }

        public static string CachedText104()
        {
            if (StringCache.DecodedTexts[104] == null)
                return StringCache.DecodeText(104, 4514, 29);
            return StringCache.DecodedTexts[104];
        }

        public static string CachedText105()
        {
            if (StringCache.DecodedTexts[105] == null)
                return StringCache.DecodeText(105, 4543, 31);
            return StringCache.DecodedTexts[105];
        }

        public static string CachedText106()
        {
            if (StringCache.DecodedTexts[106] == null)
                return StringCache.DecodeText(106, 4574, 21);
            return StringCache.DecodedTexts[106];
        }

        public static string CachedText107()
        {
            if (StringCache.DecodedTexts[107] == null)
                return StringCache.DecodeText(107, 4595, 17);
            return StringCache.DecodedTexts[107];
        }

        public static string CachedText108()
        {
            if (StringCache.DecodedTexts[108] == null)
                return StringCache.DecodeText(108, 4612, 23);
            return StringCache.DecodedTexts[108];
        }

        public static string CachedText109()
        {
            if (StringCache.DecodedTexts[109] == null)
                return StringCache.DecodeText(109, 4635, 22);
            return StringCache.DecodedTexts[109];
        }

        public static string CachedText110()
        {
            if (StringCache.DecodedTexts[110] == null)
                return StringCache.DecodeText(110, 4657, 99);
            return StringCache.DecodedTexts[110];
        }

        public static string CachedText111()
        {
            if (StringCache.DecodedTexts[111] == null)
                return StringCache.DecodeText(111, 4756, 82);
            return StringCache.DecodedTexts[111];
        }

        public static string CachedText112()
        {
            if (StringCache.DecodedTexts[112] == null)
                return StringCache.DecodeText(112, 4838, 2);
            return StringCache.DecodedTexts[112];
        }

        public static string CachedText113()
        {
            if (StringCache.DecodedTexts[113] == null)
                return StringCache.DecodeText(113, 4840, 47);
            return StringCache.DecodedTexts[113];
        }

        public static string CachedText114()
        {
            if (StringCache.DecodedTexts[114] == null)
                return StringCache.DecodeText(114, 4887, 42);
            return StringCache.DecodedTexts[114];
        }

        public static string CachedText115()
        {
            if (StringCache.DecodedTexts[115] == null)
                return StringCache.DecodeText(115, 4929, 12);
            return StringCache.DecodedTexts[115];
        }

        public static string CachedText116()
        {
            if (StringCache.DecodedTexts[116] == null)
                return StringCache.DecodeText(116, 4941, 10);
            return StringCache.DecodedTexts[116];
        }

        public static string CachedText117()
        {
            if (StringCache.DecodedTexts[117] == null)
                return StringCache.DecodeText(117, 4951, 2);
            return StringCache.DecodedTexts[117];
        }

        public static string CachedText118()
        {
            if (StringCache.DecodedTexts[118] == null)
                return StringCache.DecodeText(118, 4953, 13);
            return StringCache.DecodedTexts[118];
        }

        public static string CachedText119()
        {
            if (StringCache.DecodedTexts[119] == null)
                return StringCache.DecodeText(119, 4966, 13);
            return StringCache.DecodedTexts[119];
        }

        public static string CachedText120()
        {
            if (StringCache.DecodedTexts[120] == null)
                return StringCache.DecodeText(120, 4979, 81);
            return StringCache.DecodedTexts[120];
        }

        public static string CachedText121()
        {
            if (StringCache.DecodedTexts[121] == null)
                return StringCache.DecodeText(121, 5060, 74);
            return StringCache.DecodedTexts[121];
        }

        public static string CachedText122()
        {
            if (StringCache.DecodedTexts[122] == null)
                return StringCache.DecodeText(122, 5134, 4);
            return StringCache.DecodedTexts[122];
        }

        public static string CachedText123()
        {
            if (StringCache.DecodedTexts[123] == null)
                return StringCache.DecodeText(123, 5138, 28);
            return StringCache.DecodedTexts[123];
        }

        public static string CachedText124()
        {
            if (StringCache.DecodedTexts[124] == null)
                return StringCache.DecodeText(124, 5166, 19);
            return StringCache.DecodedTexts[124];
        }

        public static string CachedText125()
        {
            if (StringCache.DecodedTexts[125] == null)
                return StringCache.DecodeText(125, 5185, 9);
            return StringCache.DecodedTexts[125];
        }

        public static string CachedText126()
        {
            if (StringCache.DecodedTexts[126] == null)
                return StringCache.DecodeText(126, 5194, 9);
            return StringCache.DecodedTexts[126];
        }

        public static string CachedText127()
        {
            if (StringCache.DecodedTexts[127] == null)
                return StringCache.DecodeText(127, 5203, 35);
            return StringCache.DecodedTexts[127];
        }

        public static string CachedText128()
        {
            if (StringCache.DecodedTexts[128] == null)
                return StringCache.DecodeText(128, 5238, 30);
            return StringCache.DecodedTexts[128];
        }

        public static string CachedText129()
        {
            if (StringCache.DecodedTexts[129] == null)
                return StringCache.DecodeText(129, 5268, 92);
            return StringCache.DecodedTexts[129];
        }

        public static string CachedText130()
        {
            if (StringCache.DecodedTexts[130] == null)
                return StringCache.DecodeText(130, 5360, 93);
            return StringCache.DecodedTexts[130];
        }

        public static string CachedText131()
        {
            if (StringCache.DecodedTexts[131] == null)
                return StringCache.DecodeText(131, 5453, 5);
            return StringCache.DecodedTexts[131];
        }

        public static string CachedText132()
        {
            if (StringCache.DecodedTexts[132] == null)
                return StringCache.DecodeText(132, 5458, 24);
            return StringCache.DecodedTexts[132];
        }

        public static string CachedText133()
        {
            if (StringCache.DecodedTexts[133] == null)
                return StringCache.DecodeText(133, 5482, 24);
            return StringCache.DecodedTexts[133];
        }

        public static string CachedText134()
        {
            if (StringCache.DecodedTexts[134] == null)
                return StringCache.DecodeText(134, 5506, 12);
            return StringCache.DecodedTexts[134];
        }

        public static string CachedText135()
        {
            if (StringCache.DecodedTexts[135] == null)
                return StringCache.DecodeText(135, 5518, 112);
            return StringCache.DecodedTexts[135];
        }

        public static string CachedText136()
        {
            if (StringCache.DecodedTexts[136] == null)
                return StringCache.DecodeText(136, 5630, 113);
            return StringCache.DecodedTexts[136];
        }

        public static string CachedText137()
        {
            if (StringCache.DecodedTexts[137] == null)
                return StringCache.DecodeText(137, 5743, 3);
            return StringCache.DecodedTexts[137];
        }

        public static string CachedText138()
        {
            if (StringCache.DecodedTexts[138] == null)
                return StringCache.DecodeText(138, 5746, 25);
            return StringCache.DecodedTexts[138];
        }

        public static string CachedText139()
        {
            if (StringCache.DecodedTexts[139] == null)
                return StringCache.DecodeText(139, 5771, 24);
            return StringCache.DecodedTexts[139];
        }

        public static string CachedText140()
        {
            if (StringCache.DecodedTexts[140] == null)
                return StringCache.DecodeText(140, 5795, 16);
            return StringCache.DecodedTexts[140];
        }

        public static string CachedText141()
        {
            if (StringCache.DecodedTexts[141] == null)
                return StringCache.DecodeText(141, 5811, 13);
            return StringCache.DecodedTexts[141];
        }

        public static string CachedText142()
        {
            if (StringCache.DecodedTexts[142] == null)
                return StringCache.DecodeText(142, 5824, 17);
            return StringCache.DecodedTexts[142];
        }

        public static string CachedText143()
        {
            if (StringCache.DecodedTexts[143] == null)
                return StringCache.DecodeText(143, 5841, 15);
            return StringCache.DecodedTexts[143];
        }

        public static string CachedText144()
        {
            if (StringCache.DecodedTexts[144] == null)
                return StringCache.DecodeText(144, 5856, 47);
            return StringCache.DecodedTexts[144];
        }

        public static string CachedText145()
        {
            if (StringCache.DecodedTexts[145] == null)
                return StringCache.DecodeText(145, 5903, 43);
            return StringCache.DecodedTexts[145];
        }

        public static string CachedText146()
        {
            if (StringCache.DecodedTexts[146] == null)
                return StringCache.DecodeText(146, 5946, 3);
            return StringCache.DecodedTexts[146];
        }

        public static string CachedText147()
        {
            if (StringCache.DecodedTexts[147] == null)
                return StringCache.DecodeText(147, 5949, 22);
            return StringCache.DecodedTexts[147];
        }

        public static string CachedText148()
        {
            if (StringCache.DecodedTexts[148] == null)
                return StringCache.DecodeText(148, 5971, 24);
            return StringCache.DecodedTexts[148];
        }

        public static string CachedText149()
        {
            if (StringCache.DecodedTexts[149] == null)
                return StringCache.DecodeText(149, 5995, 7);
            return StringCache.DecodedTexts[149];
        }

        public static string CachedText150()
        {
            if (StringCache.DecodedTexts[150] == null)
                return StringCache.DecodeText(150, 6002, 11);
            return StringCache.DecodedTexts[150];
        }

        public static string CachedText151()
        {
            if (StringCache.DecodedTexts[151] == null)
                return StringCache.DecodeText(151, 6013, 11);
            return StringCache.DecodedTexts[151];
        }

        public static string CachedText152()
        {
            if (StringCache.DecodedTexts[152] == null)
                return StringCache.DecodeText(152, 6024, 119);
            return StringCache.DecodedTexts[152];
        }

        public static string CachedText153()
        {
            if (StringCache.DecodedTexts[153] == null)
                return StringCache.DecodeText(153, 6143, 118);
            return StringCache.DecodedTexts[153];
        }

        public static string CachedText154()
        {
            if (StringCache.DecodedTexts[154] == null)
                return StringCache.DecodeText(154, 6261, 4);
            return StringCache.DecodedTexts[154];
        }

        public static string CachedText155()
        {
            if (StringCache.DecodedTexts[155] == null)
                return StringCache.DecodeText(155, 6265, 30);
            return StringCache.DecodedTexts[155];
        }

        public static string CachedText156()
        {
            if (StringCache.DecodedTexts[156] == null)
                return StringCache.DecodeText(156, 6295, 33);
            return StringCache.DecodedTexts[156];
        }

        public static string CachedText157()
        {
            if (StringCache.DecodedTexts[157] == null)
                return StringCache.DecodeText(157, 6328, 15);
            return StringCache.DecodedTexts[157];
        }

        public static string CachedText158()
        {
            if (StringCache.DecodedTexts[158] == null)
                return StringCache.DecodeText(158, 6343, 15);
            return StringCache.DecodedTexts[158];
        }

        public static string CachedText159()
        {
            if (StringCache.DecodedTexts[159] == null)
                return StringCache.DecodeText(159, 6358, 16);
            return StringCache.DecodedTexts[159];
        }

        public static string CachedText160()
        {
            if (StringCache.DecodedTexts[160] == null)
                return StringCache.DecodeText(160, 6374, 16);
            return StringCache.DecodedTexts[160];
        }

        public static string CachedText161()
        {
            if (StringCache.DecodedTexts[161] == null)
                return StringCache.DecodeText(161, 6390, 108);
            return StringCache.DecodedTexts[161];
        }

        public static string CachedText162()
        {
            if (StringCache.DecodedTexts[162] == null)
                return StringCache.DecodeText(162, 6498, 101);
            return StringCache.DecodedTexts[162];
        }

        public static string CachedText163()
        {
            if (StringCache.DecodedTexts[163] == null)
                return StringCache.DecodeText(163, 6599, 2);
            return StringCache.DecodedTexts[163];
        }

        public static string CachedText164()
        {
            if (StringCache.DecodedTexts[164] == null)
                return StringCache.DecodeText(164, 6601, 50);
            return StringCache.DecodedTexts[164];
        }

        public static string CachedText165()
        {
            if (StringCache.DecodedTexts[165] == null)
                return StringCache.DecodeText(165, 6651, 48);
            return StringCache.DecodedTexts[165];
        }

        public static string CachedText166()
        {
            if (StringCache.DecodedTexts[166] == null)
                return StringCache.DecodeText(166, 6699, 48);
            return StringCache.DecodedTexts[166];
        }

        public static string CachedText167()
        {
            if (StringCache.DecodedTexts[167] == null)
                return StringCache.DecodeText(167, 6747, 48);
            return StringCache.DecodedTexts[167];
        }

        public static string CachedText168()
        {
            if (StringCache.DecodedTexts[168] == null)
                return StringCache.DecodeText(168, 6795, 133);
            return StringCache.DecodedTexts[168];
        }

        public static string CachedText169()
        {
            if (StringCache.DecodedTexts[169] == null)
                return StringCache.DecodeText(169, 6928, 139);
            return StringCache.DecodedTexts[169];
        }

        public static string CachedText170()
        {
            if (StringCache.DecodedTexts[170] == null)
                return StringCache.DecodeText(170, 7067, 26);
            return StringCache.DecodedTexts[170];
        }

        public static string CachedText171()
        {
            if (StringCache.DecodedTexts[171] == null)
                return StringCache.DecodeText(171, 7093, 27);
            return StringCache.DecodedTexts[171];
        }

        public static string CachedText172()
        {
            if (StringCache.DecodedTexts[172] == null)
                return StringCache.DecodeText(172, 7120, 57);
            return StringCache.DecodedTexts[172];
        }

        public static string CachedText173()
        {
            if (StringCache.DecodedTexts[173] == null)
                return StringCache.DecodeText(173, 7177, 50);
            return StringCache.DecodedTexts[173];
        }

        public static string CachedText174()
        {
            if (StringCache.DecodedTexts[174] == null)
                return StringCache.DecodeText(174, 7227, 26);
            return StringCache.DecodedTexts[174];
        }

        public static string CachedText175()
        {
            if (StringCache.DecodedTexts[175] == null)
                return StringCache.DecodeText(175, 7253, 19);
            return StringCache.DecodedTexts[175];
        }

        public static string CachedText176()
        {
            if (StringCache.DecodedTexts[176] == null)
                return StringCache.DecodeText(176, 7272, 34);
            return StringCache.DecodedTexts[176];
        }

        public static string CachedText177()
        {
            if (StringCache.DecodedTexts[177] == null)
                return StringCache.DecodeText(177, 7306, 34);
            return StringCache.DecodedTexts[177];
        }

        public static string CachedText178()
        {
            if (StringCache.DecodedTexts[178] == null)
                return StringCache.DecodeText(178, 7340, 160);
            return StringCache.DecodedTexts[178];
        }

        public static string CachedText179()
        {
            if (StringCache.DecodedTexts[179] == null)
                return StringCache.DecodeText(179, 7500, 168);
            return StringCache.DecodedTexts[179];
        }

        public static string CachedText180()
        {
            if (StringCache.DecodedTexts[180] == null)
                return StringCache.DecodeText(180, 7668, 5);
            return StringCache.DecodedTexts[180];
        }

        public static string CachedText181()
        {
            if (StringCache.DecodedTexts[181] == null)
                return StringCache.DecodeText(181, 7673, 32);
            return StringCache.DecodedTexts[181];
        }

        public static string CachedText182()
        {
            if (StringCache.DecodedTexts[182] == null)
                return StringCache.DecodeText(182, 7705, 35);
            return StringCache.DecodedTexts[182];
        }

        public static string CachedText183()
        {
            if (StringCache.DecodedTexts[183] == null)
                return StringCache.DecodeText(183, 7740, 38);
            return StringCache.DecodedTexts[183];
        }

        public static string CachedText184()
        {
            if (StringCache.DecodedTexts[184] == null)
                return StringCache.DecodeText(184, 7778, 32);
            return StringCache.DecodedTexts[184];
        }

        public static string CachedText185()
        {
            if (StringCache.DecodedTexts[185] == null)
                return StringCache.DecodeText(185, 7810, 29);
            return StringCache.DecodedTexts[185];
        }

        public static string CachedText186()
        {
            if (StringCache.DecodedTexts[186] == null)
                return StringCache.DecodeText(186, 7839, 24);
            return StringCache.DecodedTexts[186];
        }

        public static string CachedText187()
        {
            if (StringCache.DecodedTexts[187] == null)
                return StringCache.DecodeText(187, 7863, 30);
            return StringCache.DecodedTexts[187];
        }

        public static string CachedText188()
        {
            if (StringCache.DecodedTexts[188] == null)
                return StringCache.DecodeText(188, 7893, 24);
            return StringCache.DecodedTexts[188];
        }

        public static string CachedText189()
        {
            if (StringCache.DecodedTexts[189] == null)
                return StringCache.DecodeText(189, 7917, 33);
            return StringCache.DecodedTexts[189];
        }

        public static string CachedText190()
        {
            if (StringCache.DecodedTexts[190] == null)
                return StringCache.DecodeText(190, 7950, 36);
            return StringCache.DecodedTexts[190];
        }

        public static string CachedText191()
        {
            if (StringCache.DecodedTexts[191] == null)
                return StringCache.DecodeText(191, 7986, 73);
            return StringCache.DecodedTexts[191];
        }

        public static string CachedText192()
        {
            if (StringCache.DecodedTexts[192] == null)
                return StringCache.DecodeText(192, 8059, 63);
            return StringCache.DecodedTexts[192];
        }

        public static string CachedText193()
        {
            if (StringCache.DecodedTexts[193] == null)
                return StringCache.DecodeText(193, 8122, 30);
            return StringCache.DecodedTexts[193];
        }

        public static string CachedText194()
        {
            if (StringCache.DecodedTexts[194] == null)
                return StringCache.DecodeText(194, 8152, 36);
            return StringCache.DecodedTexts[194];
        }

        public static string CachedText195()
        {
            if (StringCache.DecodedTexts[195] == null)
                return StringCache.DecodeText(195, 8188, 75);
            return StringCache.DecodedTexts[195];
        }

        public static string CachedText196()
        {
            if (StringCache.DecodedTexts[196] == null)
                return StringCache.DecodeText(196, 8263, 74);
            return StringCache.DecodedTexts[196];
        }

        public static string CachedText197()
        {
            if (StringCache.DecodedTexts[197] == null)
                return StringCache.DecodeText(197, 8337, 36);
            return StringCache.DecodedTexts[197];
        }

        public static string CachedText198()
        {
            if (StringCache.DecodedTexts[198] == null)
                return StringCache.DecodeText(198, 8373, 33);
            return StringCache.DecodedTexts[198];
        }

        public static string CachedText199()
        {
            if (StringCache.DecodedTexts[199] == null)
                return StringCache.DecodeText(199, 8406, 24);
            return StringCache.DecodedTexts[199];
        }

        public static string CachedText200()
        {
            if (StringCache.DecodedTexts[200] == null)
                return StringCache.DecodeText(200, 8430, 25);
            return StringCache.DecodedTexts[200];
        }

        public static string CachedText201()
        {
            if (StringCache.DecodedTexts[201] == null)
                return StringCache.DecodeText(201, 8455, 29);
            return StringCache.DecodedTexts[201];
        }

        public static string CachedText202()
        {
            if (StringCache.DecodedTexts[202] == null)
                return StringCache.DecodeText(202, 8484, 29);
            return StringCache.DecodedTexts[202];
        }

        public static string CachedText203()
        {
            if (StringCache.DecodedTexts[203] == null)
                return StringCache.DecodeText(203, 8513, 29);
            return StringCache.DecodedTexts[203];
        }

        public static string CachedText204()
        {
            if (StringCache.DecodedTexts[204] == null)
                return StringCache.DecodeText(204, 8542, 29);
            return StringCache.DecodedTexts[204];
        }

        public static string CachedText205()
        {
            if (StringCache.DecodedTexts[205] == null)
                return StringCache.DecodeText(205, 8571, 58);
            return StringCache.DecodedTexts[205];
        }

        public static string CachedText206()
        {
            if (StringCache.DecodedTexts[206] == null)
                return StringCache.DecodeText(206, 8629, 49);
            return StringCache.DecodedTexts[206];
        }

        public static string CachedText207()
        {
            if (StringCache.DecodedTexts[207] == null)
                return StringCache.DecodeText(207, 8678, 39);
            return StringCache.DecodedTexts[207];
        }

        public static string CachedText208()
        {
            if (StringCache.DecodedTexts[208] == null)
                return StringCache.DecodeText(208, 8717, 33);
            return StringCache.DecodedTexts[208];
        }

        public static string CachedText209()
        {
            if (StringCache.DecodedTexts[209] == null)
                return StringCache.DecodeText(209, 8750, 20);
            return StringCache.DecodedTexts[209];
        }

        public static string CachedText210()
        {
            if (StringCache.DecodedTexts[210] == null)
                return StringCache.DecodeText(210, 8770, 18);
            return StringCache.DecodedTexts[210];
        }

        public static string CachedText211()
        {
            if (StringCache.DecodedTexts[211] == null)
                return StringCache.DecodeText(211, 8788, 15);
            return StringCache.DecodedTexts[211];
        }

        public static string CachedText212()
        {
            if (StringCache.DecodedTexts[212] == null)
                return StringCache.DecodeText(212, 8803, 16);
            return StringCache.DecodedTexts[212];
        }

        public static string CachedText213()
        {
            if (StringCache.DecodedTexts[213] == null)
                return StringCache.DecodeText(213, 8819, 2);
            return StringCache.DecodedTexts[213];
        }

        public static string CachedText214()
        {
            if (StringCache.DecodedTexts[214] == null)
                return StringCache.DecodeText(214, 8821, 2);
            return StringCache.DecodedTexts[214];
        }

        public static string CachedText215()
        {
            if (StringCache.DecodedTexts[215] == null)
                return StringCache.DecodeText(215, 8823, 9);
            return StringCache.DecodedTexts[215];
        }

        public static string CachedText216()
        {
            if (StringCache.DecodedTexts[216] == null)
                return StringCache.DecodeText(216, 8832, 7);
            return StringCache.DecodedTexts[216];
        }

        public static string CachedText217()
        {
            if (StringCache.DecodedTexts[217] == null)
                return StringCache.DecodeText(217, 8839, 164);
            return StringCache.DecodedTexts[217];
        }

        public static string CachedText218()
        {
            if (StringCache.DecodedTexts[218] == null)
                return StringCache.DecodeText(218, 9003, 150);
            return StringCache.DecodedTexts[218];
        }

        public static string CachedText219()
        {
            if (StringCache.DecodedTexts[219] == null)
                return StringCache.DecodeText(219, 9153, 66);
            return StringCache.DecodedTexts[219];
        }

        public static string CachedText220()
        {
            if (StringCache.DecodedTexts[220] == null)
                return StringCache.DecodeText(220, 9219, 64);
            return StringCache.DecodedTexts[220];
        }

        /// <summary>
        /// At 190 bytes this is the longest slice, covering bytes 9283 to 9472.
        /// </summary>
        public static string CachedText221()
        {
            if (StringCache.DecodedTexts[221] == null)
                return StringCache.DecodeText(221, 9283, 190);
            return StringCache.DecodedTexts[221];
        }

        public static string CachedText222()
        {
            if (StringCache.DecodedTexts[222] == null)
                return StringCache.DecodeText(222, 9473, 181);
            return StringCache.DecodedTexts[222];
        }

        public static string CachedText223()
        {
            if (StringCache.DecodedTexts[223] == null)
                return StringCache.DecodeText(223, 9654, 138);
            return StringCache.DecodedTexts[223];
        }

        public static string CachedText224()
        {
            if (StringCache.DecodedTexts[224] == null)
                return StringCache.DecodeText(224, 9792, 136);
            return StringCache.DecodedTexts[224];
        }

        public static string CachedText225()
        {
            if (StringCache.DecodedTexts[225] == null)
                return StringCache.DecodeText(225, 9928, 116);
            return StringCache.DecodedTexts[225];
        }

        public static string CachedText226()
        {
            if (StringCache.DecodedTexts[226] == null)
                return StringCache.DecodeText(226, 10044, 93);
            return StringCache.DecodedTexts[226];
        }

        public static string CachedText227()
        {
            if (StringCache.DecodedTexts[227] == null)
                return StringCache.DecodeText(227, 10137, 52);
            return StringCache.DecodedTexts[227];
        }

        public static string CachedText228()
        {
            if (StringCache.DecodedTexts[228] == null)
                return StringCache.DecodeText(228, 10189, 46);
            return StringCache.DecodedTexts[228];
        }

        public static string CachedText229()
        {
            if (StringCache.DecodedTexts[229] == null)
                return StringCache.DecodeText(229, 10235, 81);
            return StringCache.DecodedTexts[229];
        }

        public static string CachedText230()
        {
            if (StringCache.DecodedTexts[230] == null)
                return StringCache.DecodeText(230, 10316, 79);
            return StringCache.DecodedTexts[230];
        }

        public static string CachedText231()
        {
            if (StringCache.DecodedTexts[231] == null)
                return StringCache.DecodeText(231, 10395, 4);
            return StringCache.DecodedTexts[231];
        }

        /// <summary>
        /// This slice is a single byte, at 10399.
        /// </summary>
        public static string CachedText232()
        {
            if (StringCache.DecodedTexts[232] == null)
                return StringCache.DecodeText(232, 10399, 1);
            return StringCache.DecodedTexts[232];
        }

        public static string CachedText233()
        {
            if (StringCache.DecodedTexts[233] == null)
                return StringCache.DecodeText(233, 10400, 10);
            return StringCache.DecodedTexts[233];
        }

        public static string CachedText234()
        {
            if (StringCache.DecodedTexts[234] == null)
                return StringCache.DecodeText(234, 10410, 10);
            return StringCache.DecodedTexts[234];
        }

        public static string CachedText235()
        {
            if (StringCache.DecodedTexts[235] == null)
                return StringCache.DecodeText(235, 10420, 4);
            return StringCache.DecodedTexts[235];
        }

        public static string CachedText236()
        {
            if (StringCache.DecodedTexts[236] == null)
                return StringCache.DecodeText(236, 10424, 3);
            return StringCache.DecodedTexts[236];
        }

        public static string CachedText237()
        {
            if (StringCache.DecodedTexts[237] == null)
                return StringCache.DecodeText(237, 10427, 82);
            return StringCache.DecodedTexts[237];
        }

        public static string CachedText238()
        {
            if (StringCache.DecodedTexts[238] == null)
                return StringCache.DecodeText(238, 10509, 79);
            return StringCache.DecodedTexts[238];
        }

        public static string CachedText239()
        {
            if (StringCache.DecodedTexts[239] == null)
                return StringCache.DecodeText(239, 10588, 5);
            return StringCache.DecodedTexts[239];
        }

        public static string CachedText240()
        {
            if (StringCache.DecodedTexts[240] == null)
                return StringCache.DecodeText(240, 10593, 71);
            return StringCache.DecodedTexts[240];
        }

        public static string CachedText241()
        {
            if (StringCache.DecodedTexts[241] == null)
                return StringCache.DecodeText(241, 10664, 71);
            return StringCache.DecodedTexts[241];
        }

        public static string CachedText242()
        {
            if (StringCache.DecodedTexts[242] == null)
                return StringCache.DecodeText(242, 10735, 3);
            return StringCache.DecodedTexts[242];
        }

        public static string CachedText243()
        {
            if (StringCache.DecodedTexts[243] == null)
                return StringCache.DecodeText(243, 10738, 96);
            return StringCache.DecodedTexts[243];
        }

        public static string CachedText244()
        {
            if (StringCache.DecodedTexts[244] == null)
                return StringCache.DecodeText(244, 10834, 98);
            return StringCache.DecodedTexts[244];
        }

        public static string CachedText245()
        {
            if (StringCache.DecodedTexts[245] == null)
                return StringCache.DecodeText(245, 10932, 45);
            return StringCache.DecodedTexts[245];
        }

        public static string CachedText246()
        {
            if (StringCache.DecodedTexts[246] == null)
                return StringCache.DecodeText(246, 10977, 40);
            return StringCache.DecodedTexts[246];
        }

        public static string CachedText247()
        {
            if (StringCache.DecodedTexts[247] == null)
                return StringCache.DecodeText(247, 11017, 4);
            return StringCache.DecodedTexts[247];
        }

        public static string CachedText248()
        {
            if (StringCache.DecodedTexts[248] == null)
                return StringCache.DecodeText(248, 11021, 67);
            return StringCache.DecodedTexts[248];
        }

        public static string CachedText249()
        {
            if (StringCache.DecodedTexts[249] == null)
                return StringCache.DecodeText(249, 11088, 70);
            return StringCache.DecodedTexts[249];
        }

        public static string CachedText250()
        {
            if (StringCache.DecodedTexts[250] == null)
                return StringCache.DecodeText(250, 11158, 68);
            return StringCache.DecodedTexts[250];
        }

        public static string CachedText251()
        {
            if (StringCache.DecodedTexts[251] == null)
                return StringCache.DecodeText(251, 11226, 70);
            return StringCache.DecodedTexts[251];
        }

        public static string CachedText252()
        {
            if (StringCache.DecodedTexts[252] == null)
                return StringCache.DecodeText(252, 11296, 21);
            return StringCache.DecodedTexts[252];
        }

        public static string CachedText253()
        {
            if (StringCache.DecodedTexts[253] == null)
                return StringCache.DecodeText(253, 11317, 19);
            return StringCache.DecodedTexts[253];
        }

        public static string CachedText254()
        {
            if (StringCache.DecodedTexts[254] == null)
                return StringCache.DecodeText(254, 11336, 28);
            return StringCache.DecodedTexts[254];
        }

        public static string CachedText255()
        {
            if (StringCache.DecodedTexts[255] == null)
                return StringCache.DecodeText(255, 11364, 22);
            return StringCache.DecodedTexts[255];
        }

        public static string CachedText256()
        {
            if (StringCache.DecodedTexts[256] == null)
                return StringCache.DecodeText(256, 11386, 26);
            return StringCache.DecodedTexts[256];
        }

        public static string CachedText257()
        {
            if (StringCache.DecodedTexts[257] == null)
                return StringCache.DecodeText(257, 11412, 28);
            return StringCache.DecodedTexts[257];
        }

        public static string CachedText258()
        {
            if (StringCache.DecodedTexts[258] == null)
                return StringCache.DecodeText(258, 11440, 24);
            return StringCache.DecodedTexts[258];
        }

        public static string CachedText259()
        {
            if (StringCache.DecodedTexts[259] == null)
                return StringCache.DecodeText(259, 11464, 20);
            return StringCache.DecodedTexts[259];
        }

        public static string CachedText260()
        {
            if (StringCache.DecodedTexts[260] == null)
                return StringCache.DecodeText(260, 11484, 3);
            return StringCache.DecodedTexts[260];
        }

        public static string CachedText261()
        {
            if (StringCache.DecodedTexts[261] == null)
                return StringCache.DecodeText(261, 11487, 3);
            return StringCache.DecodedTexts[261];
        }

        public static string CachedText262()
        {
            if (StringCache.DecodedTexts[262] == null)
                return StringCache.DecodeText(262, 11490, 3);
            return StringCache.DecodedTexts[262];
        }

        public static string CachedText263()
        {
            if (StringCache.DecodedTexts[263] == null)
                return StringCache.DecodeText(263, 11493, 10);
            return StringCache.DecodedTexts[263];
        }

        public static string CachedText264()
        {
            if (StringCache.DecodedTexts[264] == null)
                return StringCache.DecodeText(264, 11503, 9);
            return StringCache.DecodedTexts[264];
        }

        public static string CachedText265()
        {
            if (StringCache.DecodedTexts[265] == null)
                return StringCache.DecodeText(265, 11512, 8);
            return StringCache.DecodedTexts[265];
        }

        public static string CachedText266()
        {
            if (StringCache.DecodedTexts[266] == null)
                return StringCache.DecodeText(266, 11520, 9);
            return StringCache.DecodedTexts[266];
        }

        public static string CachedText267()
        {
            if (StringCache.DecodedTexts[267] == null)
                return StringCache.DecodeText(267, 11529, 11);
            return StringCache.DecodedTexts[267];
        }

        public static string CachedText268()
        {
            if (StringCache.DecodedTexts[268] == null)
                return StringCache.DecodeText(268, 11540, 3);
            return StringCache.DecodedTexts[268];
        }

        public static string CachedText269()
        {
            if (StringCache.DecodedTexts[269] == null)
                return StringCache.DecodeText(269, 11543, 18);
            return StringCache.DecodedTexts[269];
        }

        public static string CachedText270()
        {
            if (StringCache.DecodedTexts[270] == null)
                return StringCache.DecodeText(270, 11561, 10);
            return StringCache.DecodedTexts[270];
        }

        public static string CachedText271()
        {
            if (StringCache.DecodedTexts[271] == null)
                return StringCache.DecodeText(271, 11571, 11);
            return StringCache.DecodedTexts[271];
        }

        public static string CachedText272()
        {
            if (StringCache.DecodedTexts[272] == null)
                return StringCache.DecodeText(272, 11582, 17);
            return StringCache.DecodedTexts[272];
        }

        public static string CachedText273()
        {
            if (StringCache.DecodedTexts[273] == null)
                return StringCache.DecodeText(273, 11599, 15);
            return StringCache.DecodedTexts[273];
        }

        public static string CachedText274()
        {
            if (StringCache.DecodedTexts[274] == null)
                return StringCache.DecodeText(274, 11614, 4);
            return StringCache.DecodedTexts[274];
        }

        public static string CachedText275()
        {
            if (StringCache.DecodedTexts[275] == null)
                return StringCache.DecodeText(275, 11618, 5);
            return StringCache.DecodedTexts[275];
        }

        public static string CachedText276()
        {
            if (StringCache.DecodedTexts[276] == null)
                return StringCache.DecodeText(276, 11623, 27);
            return StringCache.DecodedTexts[276];
        }

        public static string CachedText277()
        {
            if (StringCache.DecodedTexts[277] == null)
                return StringCache.DecodeText(277, 11650, 26);
            return StringCache.DecodedTexts[277];
        }

        public static string CachedText278()
        {
            if (StringCache.DecodedTexts[278] == null)
                return StringCache.DecodeText(278, 11676, 15);
            return StringCache.DecodedTexts[278];
        }

        public static string CachedText279()
        {
            if (StringCache.DecodedTexts[279] == null)
                return StringCache.DecodeText(279, 11691, 16);
            return StringCache.DecodedTexts[279];
        }

        public static string CachedText280()
        {
            if (StringCache.DecodedTexts[280] == null)
                return StringCache.DecodeText(280, 11707, 27);
            return StringCache.DecodedTexts[280];
        }

        public static string CachedText281()
        {
            if (StringCache.DecodedTexts[281] == null)
                return StringCache.DecodeText(281, 11734, 24);
            return StringCache.DecodedTexts[281];
        }

        public static string CachedText282()
        {
            if (StringCache.DecodedTexts[282] == null)
                return StringCache.DecodeText(282, 11758, 9);
            return StringCache.DecodedTexts[282];
        }

        public static string CachedText283()
        {
            if (StringCache.DecodedTexts[283] == null)
                return StringCache.DecodeText(283, 11767, 10);
            return StringCache.DecodedTexts[283];
        }

        public static string CachedText284()
        {
            if (StringCache.DecodedTexts[284] == null)
                return StringCache.DecodeText(284, 11777, 18);
            return StringCache.DecodedTexts[284];
        }

        public static string CachedText285()
        {
            if (StringCache.DecodedTexts[285] == null)
                return StringCache.DecodeText(285, 11795, 16);
            return StringCache.DecodedTexts[285];
        }

        public static string CachedText286()
        {
            if (StringCache.DecodedTexts[286] == null)
                return StringCache.DecodeText(286, 11811, 11);
            return StringCache.DecodedTexts[286];
        }

        public static string CachedText287()
        {
            if (StringCache.DecodedTexts[287] == null)
                return StringCache.DecodeText(287, 11822, 8);
            return StringCache.DecodedTexts[287];
        }

        public static string CachedText288()
        {
            if (StringCache.DecodedTexts[288] == null)
                return StringCache.DecodeText(288, 11830, 31);
            return StringCache.DecodedTexts[288];
        }

        public static string CachedText289()
        {
            if (StringCache.DecodedTexts[289] == null)
                return StringCache.DecodeText(289, 11861, 25);
            return StringCache.DecodedTexts[289];
        }

        public static string CachedText290()
        {
            if (StringCache.DecodedTexts[290] == null)
                return StringCache.DecodeText(290, 11886, 8);
            return StringCache.DecodedTexts[290];
        }

        public static string CachedText291()
        {
            if (StringCache.DecodedTexts[291] == null)
                return StringCache.DecodeText(291, 11894, 7);
            return StringCache.DecodedTexts[291];
        }

        public static string CachedText292()
        {
            if (StringCache.DecodedTexts[292] == null)
                return StringCache.DecodeText(292, 11901, 35);
            return StringCache.DecodedTexts[292];
        }

        public static string CachedText293()
        {
            if (StringCache.DecodedTexts[293] == null)
                return StringCache.DecodeText(293, 11936, 32);
            return StringCache.DecodedTexts[293];
        }

        public static string CachedText294()
        {
            if (StringCache.DecodedTexts[294] == null)
                return StringCache.DecodeText(294, 11968, 32);
            return StringCache.DecodedTexts[294];
        }

        public static string CachedText295()
        {
            if (StringCache.DecodedTexts[295] == null)
                return StringCache.DecodeText(295, 12000, 33);
            return StringCache.DecodedTexts[295];
        }

        public static string CachedText296()
        {
            if (StringCache.DecodedTexts[296] == null)
                return StringCache.DecodeText(296, 12033, 8);
            return StringCache.DecodedTexts[296];
        }

        public static string CachedText297()
        {
            if (StringCache.DecodedTexts[297] == null)
                return StringCache.DecodeText(297, 12041, 7);
            return StringCache.DecodedTexts[297];
        }

        public static string CachedText298()
        {
            if (StringCache.DecodedTexts[298] == null)
                return StringCache.DecodeText(298, 12048, 6);
            return StringCache.DecodedTexts[298];
        }

        public static string CachedText299()
        {
            if (StringCache.DecodedTexts[299] == null)
                return StringCache.DecodeText(299, 12054, 8);
            return StringCache.DecodedTexts[299];
        }

        public static string CachedText300()
        {
            if (StringCache.DecodedTexts[300] == null)
                return StringCache.DecodeText(300, 12062, 42);
            return StringCache.DecodedTexts[300];
        }

        public static string CachedText301()
        {
            if (StringCache.DecodedTexts[301] == null)
                return StringCache.DecodeText(301, 12104, 47);
            return StringCache.DecodedTexts[301];
        }

        public static string CachedText302()
        {
            if (StringCache.DecodedTexts[302] == null)
                return StringCache.DecodeText(302, 12151, 4);
            return StringCache.DecodedTexts[302];
        }

        public static string CachedText303()
        {
            if (StringCache.DecodedTexts[303] == null)
                return StringCache.DecodeText(303, 12155, 5);
            return StringCache.DecodedTexts[303];
        }

        public static string CachedText304()
        {
            if (StringCache.DecodedTexts[304] == null)
                return StringCache.DecodeText(304, 12160, 17);
            return StringCache.DecodedTexts[304];
        }

        public static string CachedText305()
        {
            if (StringCache.DecodedTexts[305] == null)
                return StringCache.DecodeText(305, 12177, 13);
            return StringCache.DecodedTexts[305];
        }

        public static string CachedText306()
        {
            if (StringCache.DecodedTexts[306] == null)
                return StringCache.DecodeText(306, 12190, 83);
            return StringCache.DecodedTexts[306];
        }

        public static string CachedText307()
        {
            if (StringCache.DecodedTexts[307] == null)
                return StringCache.DecodeText(307, 12273, 75);
            return StringCache.DecodedTexts[307];
        }

        public static string CachedText308()
        {
            if (StringCache.DecodedTexts[308] == null)
                return StringCache.DecodeText(308, 12348, 8);
            return StringCache.DecodedTexts[308];
        }

        public static string CachedText309()
        {
            if (StringCache.DecodedTexts[309] == null)
                return StringCache.DecodeText(309, 12356, 111);
            return StringCache.DecodedTexts[309];
        }

        public static string CachedText310()
        {
            if (StringCache.DecodedTexts[310] == null)
                return StringCache.DecodeText(310, 12467, 110);
            return StringCache.DecodedTexts[310];
        }

        public static string CachedText311()
        {
            if (StringCache.DecodedTexts[311] == null)
                return StringCache.DecodeText(311, 12577, 13);
            return StringCache.DecodedTexts[311];
        }

        public static string CachedText312()
        {
            if (StringCache.DecodedTexts[312] == null)
                return StringCache.DecodeText(312, 12590, 13);
            return StringCache.DecodedTexts[312];
        }

        public static string CachedText313()
        {
            if (StringCache.DecodedTexts[313] == null)
                return StringCache.DecodeText(313, 12603, 14);
            return StringCache.DecodedTexts[313];
        }

        public static string CachedText314()
        {
            if (StringCache.DecodedTexts[314] == null)
                return StringCache.DecodeText(314, 12617, 13);
            return StringCache.DecodedTexts[314];
        }

        public static string CachedText315()
        {
            if (StringCache.DecodedTexts[315] == null)
                return StringCache.DecodeText(315, 12630, 75);
            return StringCache.DecodedTexts[315];
        }

        public static string CachedText316()
        {
            if (StringCache.DecodedTexts[316] == null)
                return StringCache.DecodeText(316, 12705, 65);
            return StringCache.DecodedTexts[316];
        }

        public static string CachedText317()
        {
            if (StringCache.DecodedTexts[317] == null)
                return StringCache.DecodeText(317, 12770, 5);
            return StringCache.DecodedTexts[317];
        }

        public static string CachedText318()
        {
            if (StringCache.DecodedTexts[318] == null)
                return StringCache.DecodeText(318, 12775, 4);
            return StringCache.DecodedTexts[318];
        }

        public static string CachedText319()
        {
            if (StringCache.DecodedTexts[319] == null)
                return StringCache.DecodeText(319, 12779, 11);
            return StringCache.DecodedTexts[319];
        }

        public static string CachedText320()
        {
            if (StringCache.DecodedTexts[320] == null)
                return StringCache.DecodeText(320, 12790, 8);
            return StringCache.DecodedTexts[320];
        }

        public static string CachedText321()
        {
            if (StringCache.DecodedTexts[321] == null)
                return StringCache.DecodeText(321, 12798, 12);
            return StringCache.DecodedTexts[321];
        }

        public static string CachedText322()
        {
            if (StringCache.DecodedTexts[322] == null)
                return StringCache.DecodeText(322, 12810, 5);
            return StringCache.DecodedTexts[322];
        }

        public static string CachedText323()
        {
            if (StringCache.DecodedTexts[323] == null)
                return StringCache.DecodeText(323, 12815, 14);
            return StringCache.DecodedTexts[323];
        }

        public static string CachedText324()
        {
            if (StringCache.DecodedTexts[324] == null)
                return StringCache.DecodeText(324, 12829, 88);
            return StringCache.DecodedTexts[324];
        }

        public static string CachedText325()
        {
            if (StringCache.DecodedTexts[325] == null)
                return StringCache.DecodeText(325, 12917, 93);
            return StringCache.DecodedTexts[325];
        }

        public static string CachedText326()
        {
            if (StringCache.DecodedTexts[326] == null)
                return StringCache.DecodeText(326, 13010, 57);
            return StringCache.DecodedTexts[326];
        }

        public static string CachedText327()
        {
            if (StringCache.DecodedTexts[327] == null)
                return StringCache.DecodeText(327, 13067, 26);
            return StringCache.DecodedTexts[327];
        }

        public static string CachedText328()
        {
            if (StringCache.DecodedTexts[328] == null)
                return StringCache.DecodeText(328, 13093, 20);
            return StringCache.DecodedTexts[328];
        }

        public static string CachedText329()
        {
            if (StringCache.DecodedTexts[329] == null)
                return StringCache.DecodeText(329, 13113, 5);
            return StringCache.DecodedTexts[329];
        }

        public static string CachedText330()
        {
            if (StringCache.DecodedTexts[330] == null)
                return StringCache.DecodeText(330, 13118, 18);
            return StringCache.DecodedTexts[330];
        }

        public static string CachedText331()
        {
            if (StringCache.DecodedTexts[331] == null)
                return StringCache.DecodeText(331, 13136, 2);
            return StringCache.DecodedTexts[331];
        }

        public static string CachedText332()
        {
            if (StringCache.DecodedTexts[332] == null)
                return StringCache.DecodeText(332, 13138, 2);
            return StringCache.DecodedTexts[332];
        }

        public static string CachedText333()
        {
            if (StringCache.DecodedTexts[333] == null)
                return StringCache.DecodeText(333, 13140, 5);
            return StringCache.DecodedTexts[333];
        }

        public static string CachedText334()
        {
            if (StringCache.DecodedTexts[334] == null)
                return StringCache.DecodeText(334, 13145, 4);
            return StringCache.DecodedTexts[334];
        }

        public static string CachedText335()
        {
            if (StringCache.DecodedTexts[335] == null)
                return StringCache.DecodeText(335, 13149, 5);
            return StringCache.DecodedTexts[335];
        }

        public static string CachedText336()
        {
            if (StringCache.DecodedTexts[336] == null)
                return StringCache.DecodeText(336, 13154, 5);
            return StringCache.DecodedTexts[336];
        }

        public static string CachedText337()
        {
            if (StringCache.DecodedTexts[337] == null)
                return StringCache.DecodeText(337, 13159, 26);
            return StringCache.DecodedTexts[337];
        }

        public static string CachedText338()
        {
            if (StringCache.DecodedTexts[338] == null)
                return StringCache.DecodeText(338, 13185, 61);
            return StringCache.DecodedTexts[338];
        }

        public static string CachedText339()
        {
            if (StringCache.DecodedTexts[339] == null)
                return StringCache.DecodeText(339, 13246, 10);
            return StringCache.DecodedTexts[339];
        }

        public static string CachedText340()
        {
            if (StringCache.DecodedTexts[340] == null)
                return StringCache.DecodeText(340, 13256, 18);
            return StringCache.DecodedTexts[340];
        }

        public static string CachedText341()
        {
            if (StringCache.DecodedTexts[341] == null)
                return StringCache.DecodeText(341, 13274, 16);
            return StringCache.DecodedTexts[341];
        }

        public static string CachedText342()
        {
            if (StringCache.DecodedTexts[342] == null)
                return StringCache.DecodeText(342, 13290, 17);
            return StringCache.DecodedTexts[342];
        }

        public static string CachedText343()
        {
            if (StringCache.DecodedTexts[343] == null)
                return StringCache.DecodeText(343, 13307, 13);
            return StringCache.DecodedTexts[343];
        }

        public static string CachedText344()
        {
            if (StringCache.DecodedTexts[344] == null)
                return StringCache.DecodeText(344, 13320, 31);
            return StringCache.DecodedTexts[344];
        }

        public static string CachedText345()
        {
            if (StringCache.DecodedTexts[345] == null)
                return StringCache.DecodeText(345, 13351, 5);
            return StringCache.DecodedTexts[345];
        }

        public static string CachedText346()
        {
            if (StringCache.DecodedTexts[346] == null)
                return StringCache.DecodeText(346, 13356, 5);
            return StringCache.DecodedTexts[346];
        }

        public static string CachedText347()
        {
            if (StringCache.DecodedTexts[347] == null)
                return StringCache.DecodeText(347, 13361, 6);
            return StringCache.DecodedTexts[347];
        }

        public static string CachedText348()
        {
            if (StringCache.DecodedTexts[348] == null)
                return StringCache.DecodeText(348, 13367, 5);
            return StringCache.DecodedTexts[348];
        }

        public static string CachedText349()
        {
            if (StringCache.DecodedTexts[349] == null)
                return StringCache.DecodeText(349, 13372, 14);
            return StringCache.DecodedTexts[349];
        }

        public static string CachedText350()
        {
            if (StringCache.DecodedTexts[350] == null)
                return StringCache.DecodeText(350, 13386, 8);
            return StringCache.DecodedTexts[350];
        }

        public static string CachedText351()
        {
            if (StringCache.DecodedTexts[351] == null)
                return StringCache.DecodeText(351, 13394, 13);
            return StringCache.DecodedTexts[351];
        }

        public static string CachedText352()
        {
            if (StringCache.DecodedTexts[352] == null)
                return StringCache.DecodeText(352, 13407, 13);
            return StringCache.DecodedTexts[352];
        }

        public static string CachedText353()
        {
            if (StringCache.DecodedTexts[353] == null)
                return StringCache.DecodeText(353, 13420, 13);
            return StringCache.DecodedTexts[353];
        }

        public static string CachedText354()
        {
            if (StringCache.DecodedTexts[354] == null)
                return StringCache.DecodeText(354, 13433, 6);
            return StringCache.DecodedTexts[354];
        }

        public static string CachedText355()
        {
            if (StringCache.DecodedTexts[355] == null)
                return StringCache.DecodeText(355, 13439, 19);
            return StringCache.DecodedTexts[355];
        }

        public static string CachedText356()
        {
            if (StringCache.DecodedTexts[356] == null)
                return StringCache.DecodeText(356, 13458, 20);
            return StringCache.DecodedTexts[356];
        }

        public static string CachedText357()
        {
            if (StringCache.DecodedTexts[357] == null)
                return StringCache.DecodeText(357, 13478, 11);
            return StringCache.DecodedTexts[357];
        }

        public static string CachedText358()
        {
            if (StringCache.DecodedTexts[358] == null)
                return StringCache.DecodeText(358, 13489, 13);
            return StringCache.DecodedTexts[358];
        }

        public static string CachedText359()
        {
            if (StringCache.DecodedTexts[359] == null)
                return StringCache.DecodeText(359, 13502, 33);
            return StringCache.DecodedTexts[359];
        }

        public static string CachedText360()
        {
            if (StringCache.DecodedTexts[360] == null)
                return StringCache.DecodeText(360, 13535, 7);
            return StringCache.DecodedTexts[360];
        }

        public static string CachedText361()
        {
            if (StringCache.DecodedTexts[361] == null)
                return StringCache.DecodeText(361, 13542, 28);
            return StringCache.DecodedTexts[361];
        }

        public static string CachedText362()
        {
            if (StringCache.DecodedTexts[362] == null)
                return StringCache.DecodeText(362, 13570, 6);
            return StringCache.DecodedTexts[362];
        }

        public static string CachedText363()
        {
            if (StringCache.DecodedTexts[363] == null)
                return StringCache.DecodeText(363, 13576, 9);
            return StringCache.DecodedTexts[363];
        }

        public static string CachedText364()
        {
            if (StringCache.DecodedTexts[364] == null)
                return StringCache.DecodeText(364, 13585, 13);
            return StringCache.DecodedTexts[364];
        }

        public static string CachedText365()
        {
            if (StringCache.DecodedTexts[365] == null)
                return StringCache.DecodeText(365, 13598, 6);
            return StringCache.DecodedTexts[365];
        }

        public static string CachedText366()
        {
            if (StringCache.DecodedTexts[366] == null)
                return StringCache.DecodeText(366, 13604, 7);
            return StringCache.DecodedTexts[366];
        }

        public static string CachedText367()
        {
            if (StringCache.DecodedTexts[367] == null)
                return StringCache.DecodeText(367, 13611, 63);
            return StringCache.DecodedTexts[367];
        }

        public static string CachedText368()
        {
            if (StringCache.DecodedTexts[368] == null)
                return StringCache.DecodeText(368, 13674, 55);
            return StringCache.DecodedTexts[368];
        }

        public static string CachedText369()
        {
            if (StringCache.DecodedTexts[369] == null)
                return StringCache.DecodeText(369, 13729, 69);
            return StringCache.DecodedTexts[369];
        }

        public static string CachedText370()
        {
            if (StringCache.DecodedTexts[370] == null)
                return StringCache.DecodeText(370, 13798, 53);
            return StringCache.DecodedTexts[370];
        }

        public static string CachedText371()
        {
            if (StringCache.DecodedTexts[371] == null)
                return StringCache.DecodeText(371, 13851, 13);
            return StringCache.DecodedTexts[371];
        }

        /// <summary>
        /// The last text. Its end, 13864 + 78 = 13942, is the minimum size of the byte block.
        /// </summary>
        public static string CachedText372()
        {
            if (StringCache.DecodedTexts[372] == null)
                return StringCache.DecodeText(372, 13864, 78);
            return StringCache.DecodedTexts[372];
        }
    }
}
