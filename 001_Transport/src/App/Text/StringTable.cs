using System.Text;

namespace App.Text
{
    /// <summary>
    /// The library's texts, in the form of App.StringCache: every text back to back as UTF-8 in
    /// EncodedBytes, each accessor reading its fixed slice once and keeping the result in its slot
    /// of DecodedTexts. The index space is shared by all five accessor name patterns.
    /// </summary>
    internal partial class StringTable
    {
        internal static byte[] EncodedBytes = new byte[]
        {
            27, 91, 63, 49, 48, 52, 57, 104, 27, 91, 63, 49, 48, 52, 57, 108, 32, 80, 114, 101, 115, 115, 32, 97,
            110, 121, 32, 107, 101, 121, 32, 226, 148, 130, 226, 150, 136, 226, 148, 140, 226, 148, 144, 226, 148, 148, 226, 148,
            152, 226, 149, 148, 226, 149, 151, 226, 149, 154, 226, 149, 157, 226, 149, 145, 32, 82, 69, 80, 76, 65, 67, 69,
            95, 87, 73, 84, 72, 95, 89, 79, 85, 82, 95, 73, 86, 95, 86, 65, 76, 85, 69, 82, 69, 80, 76, 65,
            67, 69, 95, 87, 73, 84, 72, 95, 89, 79, 85, 82, 95, 75, 69, 89, 95, 80, 65, 68, 68, 73, 78, 71,
            95, 86, 65, 76, 85, 69, 100, 101, 109, 111, 32, 107, 101, 121, 84, 101, 120, 116, 32, 116, 111, 32, 101, 110,
            99, 114, 121, 112, 116, 75, 101, 121, 32, 109, 117, 115, 116, 32, 98, 101, 32, 51, 50, 32, 104, 101, 120, 32,
            100, 105, 103, 105, 116, 115, 44, 32, 102, 111, 117, 110, 100, 32, 46, 13, 10, 10, 46, 116, 109, 112, 77, 97,
            108, 102, 111, 114, 109, 101, 100, 32, 115, 101, 114, 105, 97, 108, 115, 101, 114, 105, 97, 108, 83, 101, 114, 105,
            97, 108, 32, 99, 97, 110, 110, 111, 116, 32, 98, 101, 32, 100, 101, 99, 111, 100, 101, 100, 32, 32, 32, 115,
            101, 114, 105, 97, 108, 115, 46, 116, 120, 116, 86, 97, 108, 105, 100, 32, 115, 101, 114, 105, 97, 108, 58, 32,
            78, 111, 32, 115, 101, 114, 105, 97, 108, 32, 105, 110, 32, 116, 104, 101, 32, 102, 105, 108, 101, 83, 101, 114,
            105, 97, 108, 32, 98, 121, 116, 101, 115, 58, 32, 83, 101, 114, 105, 97, 108, 32, 105, 115, 32, 102, 111, 114,
            32, 97, 110, 111, 116, 104, 101, 114, 32, 109, 97, 99, 104, 105, 110, 101, 83, 101, 114, 105, 97, 108, 32, 104,
            97, 115, 32, 101, 120, 112, 105, 114, 101, 100, 83, 101, 114, 105, 97, 108, 32, 105, 115, 32, 102, 111, 114, 32,
            111, 116, 104, 101, 114, 32, 112, 114, 111, 100, 117, 99, 116, 32, 99, 111, 100, 101, 115, 82, 101, 113, 117, 101,
            115, 116, 32, 99, 111, 100, 101, 58, 32, 76, 111, 99, 107, 32, 99, 111, 100, 101, 58, 32, 68, 101, 99, 111,
            100, 101, 100, 32, 118, 97, 108, 117, 101, 115, 58, 32, 44, 123, 48, 58, 88, 125, 48, 48, 48, 48, 48, 48,
            48, 48, 48, 58, 92, 123, 48, 58, 88, 56, 125, 68, 111, 110, 103, 108, 101, 32, 97, 117, 116, 104, 101, 110,
            116, 105, 99, 97, 116, 101, 100, 68, 111, 110, 103, 108, 101, 32, 97, 117, 116, 104, 101, 110, 116, 105, 99, 97,
            116, 105, 111, 110, 32, 102, 97, 105, 108, 101, 100, 68, 111, 110, 103, 108, 101, 32, 112, 114, 111, 100, 117, 99,
            116, 32, 105, 100, 32, 99, 97, 110, 110, 111, 116, 32, 98, 101, 32, 114, 101, 97, 100, 68, 111, 110, 103, 108,
            101, 32, 99, 105, 112, 104, 101, 114, 32, 102, 97, 105, 108, 101, 100, 68, 111, 110, 103, 108, 101, 32, 102, 111,
            117, 110, 100, 68, 111, 110, 103, 108, 101, 32, 110, 111, 116, 32, 102, 111, 117, 110, 100, 68, 111, 110, 103, 108,
            101, 32, 114, 101, 99, 111, 114, 100, 32, 118, 97, 108, 105, 100, 68, 111, 110, 103, 108, 101, 32, 114, 101, 99,
            111, 114, 100, 32, 110, 111, 116, 32, 118, 97, 108, 105, 100, 115, 116, 114, 101, 97, 109, 46, 100, 97, 116, 100,
            101, 109, 111, 32, 107, 101, 121, 70, 105, 114, 115, 116, 32, 108, 105, 110, 101, 83, 101, 99, 111, 110, 100, 32,
            108, 105, 110, 101, 72, 101, 108, 108, 111, 44, 32, 87, 111, 114, 108, 100, 33,
        };

        /// <summary>
        /// One slot per index; the highest index is 1660.
        /// </summary>
        internal static string[] DecodedTexts = new string[1661];

        private static string DecodeText(int index, int offset, int length)
        {
            string text = Encoding.UTF8.GetString(StringTable.EncodedBytes, offset, length);
            StringTable.DecodedTexts[index] = text;
            return text;
        }

        public static string LookupString0()
        {
            return DecodedTexts[0] ?? DecodeText(0, 0, 8);
        }

        public static string LookupString1()
        {
            return DecodedTexts[1] ?? DecodeText(1, 8, 8);
        }

        public static string LookupString2()
        {
            return DecodedTexts[2] ?? DecodeText(2, 16, 0);
        }

        public static string LookupString3()
        {
            return DecodedTexts[3] ?? DecodeText(3, 16, 15);
        }

        public static string LookupString4()
        {
            return DecodedTexts[4] ?? DecodeText(4, 31, 3);
        }

        public static string LookupString5()
        {
            return DecodedTexts[5] ?? DecodeText(5, 34, 3);
        }

        public static string LookupString6()
        {
            return DecodedTexts[6] ?? DecodeText(6, 37, 3);
        }

        public static string LookupString7()
        {
            return DecodedTexts[7] ?? DecodeText(7, 40, 3);
        }

        public static string LookupString8()
        {
            return DecodedTexts[8] ?? DecodeText(8, 43, 3);
        }

        public static string LookupString9()
        {
            return DecodedTexts[9] ?? DecodeText(9, 46, 3);
        }

        public static string LookupString10()
        {
            return DecodedTexts[10] ?? DecodeText(10, 49, 3);
        }

        public static string LookupString11()
        {
            return DecodedTexts[11] ?? DecodeText(11, 52, 3);
        }

        public static string LookupString12()
        {
            return DecodedTexts[12] ?? DecodeText(12, 55, 3);
        }

        public static string LookupString13()
        {
            return DecodedTexts[13] ?? DecodeText(13, 58, 3);
        }

        public static string LookupString14()
        {
            return DecodedTexts[14] ?? DecodeText(14, 61, 3);
        }

        public static string LookupString15()
        {
            return DecodedTexts[15] ?? DecodeText(15, 64, 1);
        }

        public static string LookupString16()
        {
            return DecodedTexts[16] ?? DecodeText(16, 65, 26);
        }

        public static string LookupString17()
        {
            return DecodedTexts[17] ?? DecodeText(17, 91, 35);
        }

        public static string LookupString18()
        {
            return DecodedTexts[18] ?? DecodeText(18, 126, 8);
        }

        public static string LookupString19()
        {
            return DecodedTexts[19] ?? DecodeText(19, 134, 15);
        }

        public static string LookupString35()
        {
            return DecodedTexts[35] ?? DecodeText(35, 149, 33);
        }

        public static string LookupString36()
        {
            return DecodedTexts[36] ?? DecodeText(36, 182, 1);
        }

        public static string LookupString37()
        {
            return DecodedTexts[37] ?? DecodeText(37, 183, 2);
        }

        public static string LookupString38()
        {
            return DecodedTexts[38] ?? DecodeText(38, 185, 1);
        }

        public static string LookupString39()
        {
            return DecodedTexts[39] ?? DecodeText(39, 186, 4);
        }

        public static string LookupString40()
        {
            return DecodedTexts[40] ?? DecodeText(40, 190, 16);
        }

        public static string LookupString41()
        {
            return DecodedTexts[41] ?? DecodeText(41, 206, 6);
        }

        public static string LookupString42()
        {
            return DecodedTexts[42] ?? DecodeText(42, 212, 24);
        }

        public static string LookupString43()
        {
            return DecodedTexts[43] ?? DecodeText(43, 236, 3);
        }

        public static string LookupString44()
        {
            return DecodedTexts[44] ?? DecodeText(44, 239, 11);
        }

        public static string LookupString45()
        {
            return DecodedTexts[45] ?? DecodeText(45, 250, 14);
        }

        public static string LookupString46()
        {
            return DecodedTexts[46] ?? DecodeText(46, 264, 21);
        }

        public static string LookupString47()
        {
            return DecodedTexts[47] ?? DecodeText(47, 285, 14);
        }

        public static string LookupString48()
        {
            return DecodedTexts[48] ?? DecodeText(48, 299, 29);
        }

        public static string LookupString49()
        {
            return DecodedTexts[49] ?? DecodeText(49, 328, 18);
        }

        public static string LookupString50()
        {
            return DecodedTexts[50] ?? DecodeText(50, 346, 33);
        }

        public static string LookupString51()
        {
            return DecodedTexts[51] ?? DecodeText(51, 379, 14);
        }

        public static string LookupString52()
        {
            return DecodedTexts[52] ?? DecodeText(52, 393, 11);
        }

        public static string LookupString53()
        {
            return DecodedTexts[53] ?? DecodeText(53, 404, 16);
        }

        public static string LookupString54()
        {
            return DecodedTexts[54] ?? DecodeText(54, 420, 1);
        }

        public static string LookupString55()
        {
            return DecodedTexts[55] ?? DecodeText(55, 421, 5);
        }

        public static string LookupString56()
        {
            return DecodedTexts[56] ?? DecodeText(56, 426, 1);
        }

        public static string LookupString57()
        {
            return DecodedTexts[57] ?? DecodeText(57, 427, 8);
        }

        public static string LookupString58()
        {
            return DecodedTexts[58] ?? DecodeText(58, 435, 2);
        }

        public static string LookupString59()
        {
            return DecodedTexts[59] ?? DecodeText(59, 437, 6);
        }

        public static string LookupString60()
        {
            return DecodedTexts[60] ?? DecodeText(60, 443, 20);
        }

        public static string LookupString61()
        {
            return DecodedTexts[61] ?? DecodeText(61, 463, 28);
        }

        public static string LookupString62()
        {
            return DecodedTexts[62] ?? DecodeText(62, 491, 32);
        }

        public static string LookupString63()
        {
            return DecodedTexts[63] ?? DecodeText(63, 523, 20);
        }

        public static string LookupString64()
        {
            return DecodedTexts[64] ?? DecodeText(64, 543, 12);
        }

        public static string LookupString65()
        {
            return DecodedTexts[65] ?? DecodeText(65, 555, 16);
        }

        public static string LookupString66()
        {
            return DecodedTexts[66] ?? DecodeText(66, 571, 19);
        }

        public static string LookupString67()
        {
            return DecodedTexts[67] ?? DecodeText(67, 590, 23);
        }

        public static string LookupString68()
        {
            return DecodedTexts[68] ?? DecodeText(68, 613, 10);
        }

        public static string LookupString69()
        {
            return DecodedTexts[69] ?? DecodeText(69, 623, 8);
        }

        public static string LookupString70()
        {
            return DecodedTexts[70] ?? DecodeText(70, 631, 10);
        }

        public static string LookupString71()
        {
            return DecodedTexts[71] ?? DecodeText(71, 641, 11);
        }

        public static string LookupString72()
        {
            return DecodedTexts[72] ?? DecodeText(72, 652, 13);
        }
    }
}
