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
            152, 226, 149, 148, 226, 149, 151, 226, 149, 154, 226, 149, 157, 226, 149, 145, 32,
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
    }
}
