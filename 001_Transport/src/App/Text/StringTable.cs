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
    }
}
