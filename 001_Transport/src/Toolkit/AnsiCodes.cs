/*
 * Supplies terminal styling values: the public static fields hold standard ANSI SGR parameter
 * numbers (styles 0–8, foreground 30–37, background 40–47), and the static methods build escape
 * strings by joining prefixes and suffixes from App.Text.StringTable with decimal numbers.
 * GrayscaleIndex and RgbIndex only compute xterm 256-colour palette indexes, which callers then
 * pass to Foreground256, Background256 or Underline256. No state is kept, and each call builds a
 * new string.
 */
using Texts = App.Text.StringTable;

namespace Toolkit
{
    /// <summary>
    /// ANSI 颜色代码常量
    /// </summary>
    public class AnsiCodes
    {
        // ── 样式 ──
        /// <summary>重置所有样式</summary>
        public static int Reset = 0;
        /// <summary>粗体/高亮</summary>
        public static int Bold = 1;
        /// <summary>暗淡/低亮度</summary>
        public static int Dim = 2;
        /// <summary>下划线</summary>
        public static int Underline = 4;
        /// <summary>闪烁（部分终端支持）</summary>
        public static int Blink = 5;
        /// <summary>反色</summary>
        public static int Reverse = 7;
        /// <summary>隐藏</summary>
        public static int Hidden = 8;

        // ── 前景色 ──
        /// <summary>黑色前景</summary>
        public static int Black = 30;
        /// <summary>红色前景</summary>
        public static int Red = 31;
        /// <summary>绿色前景</summary>
        public static int Green = 32;
        /// <summary>黄色前景</summary>
        public static int Yellow = 33;
        /// <summary>蓝色前景</summary>
        public static int Blue = 34;
        /// <summary>洋红/紫色前景</summary>
        public static int Magenta = 35;
        /// <summary>青色前景</summary>
        public static int Cyan = 36;
        /// <summary>白色前景</summary>
        public static int White = 37;
        /// <summary>黑色背景</summary>
        public static int BackBlack = 40;
        /// <summary>红色背景</summary>
        public static int BackRed = 41;
        /// <summary>绿色背景</summary>
        public static int BackGreen = 42;
        /// <summary>黄色背景</summary>
        public static int BackYellow = 43;
        /// <summary>蓝色背景</summary>
        public static int BackBlue = 44;
        /// <summary>洋红/紫色背景</summary>
        public static int BackMagenta = 45;
        /// <summary>青色背景</summary>
        public static int BackCyan = 46;
        /// <summary>白色背景</summary>
        public static int BackWhite = 47;

        #region 样式化字符串构建

        /// <summary>
        /// 构建光标定位转义字符串
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="row">行</param>
        public static string CursorPosition(int column, int row)
        {
            // Row is written before column, with LookupString76 between them. For example,
            // CursorPosition(5, 3) yields the prefix, then 3, then the separator, then 5, then the
            // closing text. Neither number is range-checked.
            return Texts.StringEntry1250() + row.ToString() + Texts.LookupString76() + column.ToString() + Texts.StringEntry1251();
        }

        /// <summary>
        /// 重置转义序列
        /// </summary>
        public static string ResetSequence()
        {
            return Texts.StringEntry1252();
        }

        /// <summary>
        /// 清除转义序列
        /// </summary>
        public static string ClearSequence()
        {
            return Texts.StringEntry1253();
        }

        /// <summary>
        /// 按颜色索引构建前景色
        /// </summary>
        public static string Foreground256(int colorIndex)
        {
            // The index is written in decimal with no range check. Foreground256, Background256
            // and Underline256 share the StringEntry1254 suffix and differ only in their prefix;
            // this one reuses the prefix that CursorPosition starts with.
            return Texts.StringEntry1250() + colorIndex.ToString() + Texts.StringEntry1254();
        }

        /// <summary>
        /// 按颜色索引构建背景色
        /// </summary>
        public static string Background256(int colorIndex)
        {
            return Texts.StringEntry1255() + colorIndex.ToString() + Texts.StringEntry1254();
        }

        /// <summary>
        /// 按颜色索引构建下划线颜色
        /// </summary>
        public static string Underline256(int colorIndex)
        {
            return Texts.StringEntry1256() + colorIndex.ToString() + Texts.StringEntry1254();
        }

        /// <summary>
        /// 256 色灰度值（0-23 映射为 232-255）
        /// </summary>
        public static int GrayscaleIndex(int grayIndex)
        {
            // Inputs 0 to 23 map onto the grey ramp at the top of the palette: 0 gives 232, 10
            // gives 242 and 23 gives 255. Any input of 24 or more is clamped to 255.
            if (grayIndex < 24)
            {
                return 232 + grayIndex;
            }
            return 255;
        }

        /// <summary>
        /// 256 色 RGB 色（索引 16-231，共 216 色）
        /// </summary>
        public static int RgbIndex(int r, int g, int b)
        {
            // r, g, b 范围 0-5
            r = r % 6;
            g = g % 6;
            b = b % 6;
            // Each channel is reduced modulo 6 so it picks one of six levels, and red is the
            // slowest-changing digit of the cube. (5, 0, 0) gives 16 + 180 = 196, (0, 0, 5) gives
            // 21 and (5, 5, 5) gives 231. A channel of 7 wraps to 1.
            return 16 + 36 * r + 6 * g + b;
        }

        /// <summary>
        /// 构建真彩前景色（RGB 3 字节）
        /// </summary>
        public static string TrueColorForeground(int r, int g, int b)
        {
            // Channels are written as decimal text in r, g, b order, separated by LookupString76.
            // They are not clamped, so the caller has to keep each within 0–255.
            return Texts.StringEntry1257() + r.ToString() + Texts.LookupString76() + g.ToString() + Texts.LookupString76() + b.ToString() + Texts.StringEntry1254();
        }

        /// <summary>
        /// 构建真彩背景色（RGB 3 字节）
        /// </summary>
        public static string TrueColorBackground(int r, int g, int b)
        {
            // Same layout as TrueColorForeground; only the prefix, StringEntry1258, differs.
            return Texts.StringEntry1258() + r.ToString() + Texts.LookupString76() + g.ToString() + Texts.LookupString76() + b.ToString() + Texts.StringEntry1254();
        }

        /// <summary>
        /// 属性转义序列
        /// </summary>
        public static string AttributeSequence()
        {
            return Texts.StringEntry1259();
        }

        /// <summary>
        /// 颜色转义序列
        /// </summary>
        public static string ColorSequence()
        {
            return Texts.StringEntry1260();
        }

        #endregion
    }
}
