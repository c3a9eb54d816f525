/*
 * Describes a bordered rectangle on the Screen grid and draws it there. Create sizes the panel and
 * centers it in the window. Draw blanks the area and draws a single or double border, with an
 * optional centered title and shadow. SetRow and DrawFooter then write text inside the panel and
 * on its bottom border. Nothing here flushes, so callers call Screen.Flush.
 */
using System;
using App.Text;

namespace Transport
{
    public class Panel
    {
        public int Left;
        public int Top;
        public int Width;
        public int Height;
        public ColorPair BorderPair;
        public ColorPair TitlePair;
        public ColorPair ShadowPair;
        public bool DoubleBorder;

        public Panel(int left, int top, int width, int height, ColorPair border, ColorPair title = null)
        {
            Left = left;
            Top = top;
            // The minimum size of 4 by 3 leaves room for the border on every side.
            Width = Math.Max(4, width);
            Height = Math.Max(3, height);
            BorderPair = border;
            // Without a separate title pair, the title uses the border colors.
            TitlePair = title ?? border;
        }

        /// <summary>
        /// Creates a panel centered on the screen.
        /// </summary>
        public static Panel Create(int width, int height, ColorPair border, ColorPair title = null,
                                   ColorPair shadow = null, bool doubleBorder = false)
        {
            int screenWidth = Screen.ScreenWidth();
            int screenHeight = Screen.ScreenHeight();

            // The size is limited so 3 columns and 2 rows of the window stay free; the shadow that
            // Draw adds reaches 2 columns right and 1 row down. On an 80 by 25 window, a 66 by 10
            // panel fits unchanged and gets left 7 and top 7.
            if (width > screenWidth - 3) width = screenWidth - 3;
            if (height > screenHeight - 2) height = screenHeight - 2;

            int left = Math.Max(0, (screenWidth - width) / 2);
            int top = Math.Max(0, (screenHeight - height) / 2);

            return new Panel(left, top, width, height, border, title) { ShadowPair = shadow, DoubleBorder = doubleBorder };
        }

        public void Draw(string title = null)
        {
            string topLeft = StringTable.LookupString6();
            string topRight = StringTable.LookupString7();
            string bottomLeft = StringTable.LookupString8();
            string bottomRight = StringTable.LookupString9();
            string side = StringTable.LookupString4();
            char horizontal = '─';

            // Double borders replace every corner and side piece with another set of table
            // strings, and the horizontal line with '═'.
            if (DoubleBorder)
            {   topLeft = StringTable.LookupString10();
                topRight = StringTable.LookupString11();
                bottomLeft = StringTable.LookupString12();
                bottomRight = StringTable.LookupString13();
                side = StringTable.LookupString14();
                horizontal = '═';
            }

            // The whole area is blanked first, and the border is then drawn over its edges.
            for (int row = 0; row < Height; row++)
                Screen.PutChars(Top + row, Left, ' ', Width, BorderPair, false);

            Screen.PutStyledText(Left, Top, BorderPair, false, topLeft + new string(horizontal, Width - 2) + topRight);
            for (int row = 1; row < Height - 1; row++)
            {   Screen.PutStyledText(Left, Top + row, BorderPair, false, side);
                Screen.PutStyledText(Left + Width - 1, Top + row, BorderPair, false, side);
            }
            Screen.PutStyledText(Left, Top + Height - 1, BorderPair, false, bottomLeft + new string(horizontal, Width - 2) + bottomRight);

            if (!string.IsNullOrEmpty(title))
            {   string caption = StringTable.LookupString15() + title + StringTable.LookupString15();
                // The caption is centered on the top border and never starts on the left corner
                // column.
                Screen.PutStyledText(Left + Math.Max(1, (Width - caption.Length) / 2), Top, TitlePair, true, caption);
            }

            if (ShadowPair != null)
            {   Screen.PaintArea(Left + 2, Top + Height, Width, 1, ShadowPair);
                Screen.PaintArea(Left + Width, Top + 1, 2, Height, ShadowPair);
            }
        }

        public void SetRow(int row, string text)
        {
            // Text is cut to Width - 4 and padded to that width, so a shorter row overwrites any
            // longer text left there. Row 0 is drawn at Top + 2, leaving a blank line under the
            // top border.
            int width = Width - 4;
            if (width < 0) width = 0;
            if (text == null) text = StringTable.LookupString2();
            if (text.Length > width) text = text.Substring(0, width);

            Screen.PutStyledText(Left + 2, Top + 2 + row, BorderPair, false, text.PadRight(width));
        }

        public void DrawFooter(string text)
        {
            // The footer is centered on the bottom border; a footer wider than the panel starts at
            // Left.
            Screen.PutStyledText(Left + Math.Max(0, (Width - text.Length) / 2), Top + Height - 1, BorderPair, false, text);
        }
    }
}
