/*
 * Renders a text screen through two character-and-color grids. Drawing calls write into the
 * current grid, and Flush compares it with the grid of what was last sent to the console, writing
 * only the runs that changed. Both grids are sized lazily to the console window and rebuilt when
 * it changes, which also forces a full repaint. Line input writes straight to the console, so
 * ReadInput invalidates the grids afterwards to make the next Flush repaint everything. Color
 * pairs are kept in a shared table by id, and KeyInput turns console key events into the program's
 * own key kinds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using App.Text;

namespace Transport
{
    public static class Screen
    {   private static bool alternateBufferActive=false;

        /// <summary>
        /// Pairs registered by CreatePair, keyed by id; a later call with the same id replaces the
        /// earlier pair.
        /// </summary>
        static private readonly Dictionary<int, ColorPair> colorPairs 
                    = new();

        // Buffer dimensions
        private static int rows = -1;
        /// <summary>
        /// Grid size as last recorded by EnsureBuffers; -1 means no grid has been built yet.
        /// </summary>
        private static int cols = -1;

        /// <summary>
        /// Rebuilds all six grids whenever the window size differs from the stored one. Anything
        /// drawn before a resize is therefore lost and must be drawn again.
        /// </summary>
        private static void EnsureBuffers()
        {
            int h = ScreenHeight();
            int w = ScreenWidth();

            if (chars != null && rows==h && cols==w) return;
            rows=h;
            cols=w;

            chars = new char[h, w];
            foreground = new ConsoleColor[h, w];
            background = new ConsoleColor[h, w];

            prevChars = new char[h, w];
            prevForeground = new ConsoleColor[h, w];
            prevBackground = new ConsoleColor[h, w];

            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {   chars[y, x] = ' ';
                    foreground[y, x] = ConsoleColor.Gray;
                    background[y, x] = ConsoleColor.Black;

                    // The null character never matches a drawn character, so every cell counts as
                    // changed. The fullRedraw flag set below forces the same result on the next
                    // Flush.
                    prevChars[y, x] = '\0';
                }

            fullRedraw = true;
        }

        public static void SetCell( int xx, int yy, char ch, 
                            ConsoleColor fg, ConsoleColor bg)
        {
            // Creates the grids on first use only; unlike most other drawing calls here, it does
            // not react to a window resize.
            if (chars == null) EnsureBuffers();

            // Coordinates outside the grid are dropped silently, so callers can draw text that
            // runs partly off-screen without clipping it themselves.
            if (xx < 0 || yy < 0 
                || xx >= cols || yy >= rows)
                return;

            chars[yy, xx] = ch;
            foreground[yy, xx] = fg;
            background[yy, xx] = bg;
        }

        public static void Flush()
        {

            EnsureBuffers();

            // The full-repaint flag is read and cleared before drawing, so one Flush repaints
            // everything and later calls go back to comparing cells.
            bool full = fullRedraw;
            fullRedraw = false;

            // Draw changed
            for (int y = 0; y < rows; y++)
            {
                int x = 0;
                while (x < cols)
                {
                    // Unchanged cells are skipped one at a time unless a full repaint is due.
                    if (!full &&
                        chars[y, x] == prevChars[y, x] &&
                        foreground[y, x] == prevForeground[y, x] &&
                        background[y, x] == prevBackground[y, x])
                    {
                        x++;
                        continue;
                    }

                    // A run starts at the first changed cell and continues while cells are changed
                    // and keep that cell's colors; each run becomes one positioned write. For
                    // example, if cells 3 to 5 of a row changed and share colors but cell 6 has
                    // another background, cells 3 to 5 are written together and cell 6 starts a
                    // new run.
                    int start = x;

                    ConsoleColor fg = foreground[y, x];
                    ConsoleColor bg = background[y, x];

                    var sb = new StringBuilder();

                    for (; x < cols; x++)
                    {   if ((!full &&
                            chars[y, x] == prevChars[y, x] &&
                            foreground[y, x] == prevForeground[y, x] &&
                            background[y, x] == prevBackground[y, x]) ||
                            foreground[y, x] != fg ||
                            background[y, x] != bg)
                        break;

                        sb.Append(chars[y, x]);

                        // The rendered grid is updated as each cell joins the run, so the next
                        // Flush treats the cell as unchanged.
                        prevChars[y, x] = chars[y, x];
                        prevForeground[y, x] = fg;
                        prevBackground[y, x] = bg;
                    }

                    // Console errors are swallowed, so a failing write does not stop the rest of
                    // the rows from being processed.
                    try {
                        System.Console.SetCursorPosition(start, y);
                        System.Console.ForegroundColor = fg;
                        System.Console.BackgroundColor = bg;
                        System.Console.Write(sb.ToString());
                    } catch {}
                }
            }

            // Restores the console's default colors so that later direct output does not inherit
            // the colors of the last run.
            try { System.Console.ResetColor(); } catch {}
        }

        /// <summary>
        /// Recolors a rectangle without touching its characters, using the normal foreground, and
        /// skips cells outside the grid. Menu and Panel use it to draw drop shadows.
        /// </summary>
        public static void PaintArea(
            int x, int y, int width, int height,
            ColorPair colors)
        {
            EnsureBuffers();

            ConsoleColor fg = colors.GetForeground(false);
            ConsoleColor bg = colors.GetBackground(false);

            for (int row = 0; row < height; row++)
            {   int yyy = y + row;
                if (yyy < 0 || yyy >= rows) continue;

                for (int cx = 0; cx < width; cx++)
                {   int xxx = x + cx;
                    if (xxx < 0 || xxx >= cols) continue;

                    foreground[yyy, xxx] = fg;
                    background[yyy, xxx] = bg;
                }
            }
        }

        /// <summary>
        /// Makes the next Flush rewrite every cell; ReadInput calls it after echoing text that
        /// bypassed the grids.
        /// </summary>
        public static void Invalidate()
        {   fullRedraw = true;
        }

        static private char[,] chars;
        static private ConsoleColor[,] foreground;
        static private ConsoleColor[,] background;
        static private char[,] prevChars;
        static private ConsoleColor[,] prevForeground;
        static private ConsoleColor[,] prevBackground;
        static private bool fullRedraw=false;

        public static void Begin(bool bEnterGraph=true)
        {
            // Ensure UTF-8 output encoding
            try { System.Console.OutputEncoding = Encoding.UTF8; } catch {}

            // Enter alternate buffer screen
            try {
                // The flag records that the entry string was written, so Shutdown writes its
                // counterpart only in that case.
                if (bEnterGraph)
                {   System.Console.Write(StringTable.LookupString0());
                    alternateBufferActive=true;
                }
            } catch {}

            // Hide cursor
            try { System.Console.CursorVisible = false; } catch {}

            // Clearing here also sizes the grids and marks them as matching the blank console.
            ClearScreen();
        }

        /// <summary>
        /// Restores the main text console
        /// </summary>
        public static void Shutdown()
        {
            // Reset colors
            try { ResetColors(); }     catch {}

            // Restore cursor
            try { System.Console.CursorVisible = true; }    catch {}

            // Exit alternate buffer screen
            if (alternateBufferActive)
            {
                try { System.Console.Write(StringTable.LookupString1()); } catch {}
                alternateBufferActive = false;
            }
        }

        public static int ScreenWidth()
        {
            try {
                // The width is at least 1; if the console cannot report it, 80 columns are
                // assumed.
                return Math.Max(1, System.Console.WindowWidth);
            } catch {
                return 80;
            }
        }

        public static int ScreenHeight()
        {
            try {
                // The height is at least 1; if the console cannot report it, 24 rows are assumed.
                return Math.Max(1, System.Console.WindowHeight);
            } catch {
                return 24;
            }
        }

        /// <summary>
        /// Clears the console and resets both buffers to blank cells with default colors.
        /// </summary>
        public static void ClearScreen()
        {
            try {
                System.Console.Clear();
            } catch {}

            // Runs after Console.Clear so the grids are sized to the window that was just blanked.
            EnsureBuffers(); // Ensure grid matches current size

            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++)
                {
                    // Fill backing buffer
                    chars[row, col] = ' '; 
                    foreground[row, col] = ConsoleColor.Gray; 
                    background[row, col] = ConsoleColor.Black; 

                    // Reset rendered buffer to match the cleared console
                    prevChars[row, col] = ' ';
                    prevForeground[row, col] = ConsoleColor.Gray;
                    prevBackground[row, col] = ConsoleColor.Black;
                }
            }

            // Both grids now agree with the blank console, so no full repaint is needed; the next
            // Flush sends only cells drawn after this point.
            fullRedraw = false; 
        }

        /// <summary>
        /// Covers every row with schar in the pair's colors. It passes the row index first because
        /// PutChars takes the row before the column.
        /// </summary>
        public static void FillBackground( ColorPair wframe, char schar = '▒')
        {
            EnsureBuffers();

            for (int i = 0; i < ScreenHeight(); i++)
                PutChars(i, 0, schar, ScreenWidth(), wframe, false);
        }

        public static void HideCursor()
        {   try
            {Console.CursorVisible = false;
            } catch { }
        }

        public static void ShowCursor()
        {
            try
            {
                Console.CursorVisible = true;
            } catch { }
        }

        /// <summary>
        /// Builds a pair and registers it under id, replacing any pair already stored there.
        /// </summary>
        public static ColorPair CreatePair( int id,
                            ProcessState fg, ProcessState bg)
        {   ColorPair newcol = new ColorPair (fg,bg,id);
            colorPairs[id] = newcol;
            return newcol;
        }

        public static ColorPair GetPair( int id)
        {   if (colorPairs.TryGetValue( id, out var col))
                return col;
            // Unknown ids get a fresh White-on-Black pair that is not stored, so repeated lookups
            // of the same id return different objects.
            return new ColorPair (ProcessState.White, ProcessState.Black, id);
        }

        /// <summary>
        /// Sets the console colors directly rather than any grid cell; a null pair leaves them
        /// unchanged.
        /// </summary>
        public static void ApplyColors( ColorPair? wt, bool bBright = false)
        {   if (wt!=null)
            try { 
                Console.ForegroundColor =
                    wt.GetForeground( bBright);
                Console.BackgroundColor =
                    wt.GetBackground( bBright);
                } catch {}
        }

        public static void ResetColors( )
        {   try { 
                    Console.ResetColor();
                } catch {}
        }

        public static void SetCursor( int x, int y)
        {   try {
                // Clamps the position to the visible window; for example, x = 120 on an 80-column
                // window becomes 79.
                if (x < 0) x = 0;
                if (y < 0) y = 0;
                if (x >= ScreenWidth()) x = ScreenWidth() - 1;
                if (y >= ScreenHeight()) y = ScreenHeight() - 1;
                Console.SetCursorPosition(x, y);
            }
            catch { }
        }

        /// <summary>
        /// Writes straight to the console, outside the grids, so Flush has no record of this text.
        /// </summary>
        public static void Write( string s)
        {   Console.Write(s);
        }

        /// <summary>
        /// Changes characters only: each cell keeps the colors already in the grid. Characters that
        /// fall past the grid edges are skipped.
        /// </summary>
        public static void PutText( int x, int y, string s)
        {   EnsureBuffers();
            for (int i = 0; i < s.Length; i++)
                { int xx = x + i;
                     if (xx >= 0 && xx < cols
                                 && y>=0 && y<rows)
                         SetCell(xx, y, s[i],
                                               foreground[y, xx],
                                               background[y, xx]);
                }
        }

        public static void PutStyledText(int x, int y,
                                     ColorPair? wfocus,
                                     bool bBright,
                                     string s)
        {   ConsoleColor fg = ConsoleColor.Gray;
            ConsoleColor bg = ConsoleColor.Black;

            if (wfocus != null)
            {   fg = wfocus.GetForeground(bBright);
                bg = wfocus.GetBackground(bBright);
            }

            for (int i = 0; i < s.Length; i++)
                SetCell(x + i, y, s[i], fg, bg);
        }

        /// <summary>
        /// The first argument is used as the row and the second as the starting column, whatever
        /// the parameter names say, and the n copies run to the right. Callers such as Panel.Draw
        /// and FillBackground pass the row first. A count of zero or less draws nothing.
        /// </summary>
        public static void PutChars( int x, int y,
                              char ch, int n,
                              ColorPair? wfocus = null, bool bBright = false)
        {
            if (n <= 0) return;

            ConsoleColor fg = ConsoleColor.Gray;
            ConsoleColor bg = ConsoleColor.Black;

            if (wfocus != null)
            {   fg = wfocus.GetForeground(bBright);
                bg = wfocus.GetBackground(bBright);
            }

            for (int i = 0; i < n; i++)
                SetCell(y + i, x, ch, fg, bg);
        }

        public static void ClearLine( int x, int y)
        {
            // The width runs from column x to the right edge; for example, x = 10 on an 80-column
            // window clears 70 cells of row y. The call passes y first because PutChars takes the
            // row first.
            int width = ScreenWidth() - x;
            if (width <= 0) return;

            // Pass null for the colors to use default colors
            PutChars( y, x, ' ', width, null, false);
        }

        /// <summary>
        /// A negative timeout blocks until a key arrives; otherwise the method polls every 15 ms
        /// and returns NoKey once the wait reaches the timeout. With kytimeout = 100 the last check
        /// happens after 105 ms, and with 0 it returns at once if no key is pending. Keys are not
        /// echoed.
        /// </summary>
        public static KeyInput ReadKey( int kytimeout = -1)
        {    
            if (kytimeout < 0)
                    { var k = Console.ReadKey(true);
                      return KeyInput.FromConsoleKey(k);
                    }

                int waited = 0;

                while (!Console.KeyAvailable)
                {   if (waited >= kytimeout)
                        return KeyInput.NoKey;

                    Thread.Sleep(15);
                    waited += 15;
                }

                var key = Console.ReadKey(true);
                return KeyInput.FromConsoleKey(key);
            }

        /// <summary>
        /// Edits one line directly on the console starting at (x, y), outside the grids. It returns
        /// true for Enter and false for Escape, and gives back the typed text in both cases.
        /// </summary>
        private static bool ReadInput( int x, int y, int max,
                                out String sOUTPUT)
            {   ShowCursor();

                var sb = new StringBuilder();

                bool enter_ret;
                while (true) {
                    SetCursor(x + sb.Length, y);
                    
                    KeyInput ch = ReadKey(-1);
                    if (ch.Kind==SettingKey.Enter)
                        { sOUTPUT = sb.ToString();
                          enter_ret = true;
                          break;
                        } 
                    else if (ch.Kind==SettingKey.Escape) 
                        { sOUTPUT = sb.ToString();
                          enter_ret = false;
                          break;
                        } 
                    else if (ch.Kind==SettingKey.Backspace) 
                        {
                            if (sb.Length > 0)
                            {   sb.Length--; //remove last character
                                // Moves back onto the removed character and blanks it; the loop
                                // then places the cursor there again.
                                SetCursor(x + sb.Length, y);
                                Console.Write(' ');
                            }
                        } else
                    if (ch.Kind==SettingKey.Character && !char.IsControl(ch.Character)) 
                        {   if (sb.Length < max)
                            {   if (x + sb.Length < (ScreenWidth() - 1)) {
                                    sb.Append(ch.Character);
                                    Console.Write(ch.Character);
                                }
                            }
                        }
                }
                HideCursor();
                // The echoed text is not in the grids, so the next Flush has to repaint
                // everything.
                Invalidate();
                return enter_ret;
            }

        public static bool Prompt(int x, int y,
                              string sTitle, int n,
                              out string @OUTPUT,
                              ColorPair? wInputColors=null)
        {   
            //input colors
            if (wInputColors!=null)
                {PutStyledText( x, y, wInputColors, true, sTitle);
                }
            else
                {PutStyledText( x, y, null, false, sTitle);
                }

            // The title must reach the screen before ReadInput blocks for keys; the input field
            // starts right after it.
            Flush();

            return ReadInput( x + sTitle.Length, y, n, out @OUTPUT);
        }

        /// <summary>
        /// Shows an input dialog; returns false if the entry was cancelled with Esc.
        /// </summary>
        public static bool ShowInputDialog(string sTitle, string sLabel,
                                    int iLENGTH, out string sOUTPUT,
                                    ColorPair frameColors, ColorPair titleColors,
                                    Action? FrameUpdateAnimations = null, ColorPair? shadowColors = null)
        {
            // The width covers the label plus up to 50 input columns, or the title if longer, plus
            // 6. It is then kept within the window and raised to 24 where the window allows. With
            // a 6-character label, iLENGTH 20 and a 10-character title: max(26, 10) + 6 = 32.
            int title_boxxs = Math.Max(sLabel.Length + Math.Min(iLENGTH, 50), (sTitle ?? StringTable.LookupString2()).Length) + 6;
            if (title_boxxs > ScreenWidth() - 4) title_boxxs = ScreenWidth() - 4;
            if (title_boxxs < 24) title_boxxs = Math.Min(24, Math.Max(4, ScreenWidth() - 2));

            int title_boxys = 5;
            Panel panel = Panel.Create(title_boxxs, title_boxys, frameColors, titleColors, shadowColors, true);
            panel.Draw(sTitle);

            int request_x = panel.Left + 2 + sLabel.Length;
            int request_y = panel.Top + 2;
            PutStyledText(panel.Left + 2, request_y, frameColors, false, sLabel);

            // The input length is limited both by iLENGTH and by the room before the right border.
            // With Left 24, Width 32 and a 6-character label, request_x is 32 and the room is 24 +
            // 32 - 2 - 32 = 22, so iLENGTH 20 stays 20. At least one character is always allowed.
            int max = Math.Max(1, Math.Min(iLENGTH, panel.Left + panel.Width - 2 - request_x));
            Flush();
            bool result = ReadInput(request_x, request_y, max, out sOUTPUT);

            // The callback runs only after input has ended, whether by Enter or by Escape.
            FrameUpdateAnimations?.Invoke();
            return result;
        }

        /// <summary>
        /// Shows a list of lines in a panel and waits for a key.
        /// </summary>
        public static void ShowListDialog(string sTitle, IReadOnlyList<string> lines,
                                    ColorPair frameColors, ColorPair titleColors,
                                    Action? FrameUpdateAnimations = null, ColorPair? shadowColors = null)
        {
            // Panel.Create may shrink the height to fit the window, so lines beyond panel.Height -
            // 4 are not shown.
            int panelHeight = lines.Count + 4;
            Panel panel = Panel.Create(66, panelHeight, frameColors, titleColors, shadowColors, true);
            panel.Draw(sTitle);

            for (int count = Math.Min(lines.Count, panel.Height - 4), row = 0; row < count; row++)
                panel.SetRow(row, lines[row]);

            panel.DrawFooter(StringTable.LookupString3());
            Flush();
            // Any key closes the dialog, and the key itself is discarded.
            ReadKey(-1);

            FrameUpdateAnimations?.Invoke();
        }

    } /* class Screen */

    public struct KeyInput
        {
        public SettingKey Kind;       /* which kind of key */
            public bool Alt;    /* is ALT down? */
            public bool Control;    /* is CTRL down? */
            public bool Shift;    /* is shift down? */
        public char Character; /* character value of the key; '\0' if none */

            public bool IsNone()
            { return this.Kind == SettingKey.None; }

            public bool IsCharacter()
            { return this.Kind == SettingKey.Character; }

            /// <summary>
            /// Compares case-insensitively, so 'q' matches 'Q'; keys of any kind other than
            /// Character never match.
            /// </summary>
            public bool MatchesChar(char a) =>
                Kind == SettingKey.Character && char.ToLowerInvariant(Character) == char.ToLowerInvariant(a);

            public static readonly KeyInput NoKey
                = new KeyInput { Kind = SettingKey.None };
        /// <summary>
        /// The modifier flags and KeyChar are copied for every key. The listed keys get their own
        /// kind, and all other keys become Character when they carry a character or None otherwise.
        /// </summary>
        public static KeyInput FromConsoleKey(ConsoleKeyInfo km)
            {KeyInput ret = default;
                ret.Alt = (km.Modifiers & ConsoleModifiers.Alt) != 0;
                ret.Control = (km.Modifiers & ConsoleModifiers.Control) != 0;
                ret.Shift = (km.Modifiers & ConsoleModifiers.Shift) != 0;
                ret.Character = km.KeyChar;
                switch (km.Key)
                {   case ConsoleKey.UpArrow: ret.Kind = SettingKey.UpArrow; break;
                    case ConsoleKey.DownArrow: ret.Kind = SettingKey.DownArrow; break;
                    case ConsoleKey.LeftArrow: ret.Kind = SettingKey.LeftArrow; break;
                    case ConsoleKey.RightArrow: ret.Kind = SettingKey.RightArrow; break;
                    case ConsoleKey.PageUp: ret.Kind = SettingKey.PageUp; break;
                    case ConsoleKey.PageDown: ret.Kind = SettingKey.PageDown; break;
                    case ConsoleKey.Home: ret.Kind = SettingKey.Home; break;
                    case ConsoleKey.End: ret.Kind = SettingKey.End; break;
                    case ConsoleKey.Insert: ret.Kind = SettingKey.Insert; break;
                    case ConsoleKey.Delete: ret.Kind = SettingKey.Delete; break;
                    case ConsoleKey.Enter: ret.Kind = SettingKey.Enter; break;
                    case ConsoleKey.Escape: ret.Kind = SettingKey.Escape; break;
                    case ConsoleKey.Tab: ret.Kind = SettingKey.Tab; break;
                    case ConsoleKey.Backspace: ret.Kind = SettingKey.Backspace; break;
                    case ConsoleKey.F1: ret.Kind = SettingKey.F1; break;
                    case ConsoleKey.F2: ret.Kind = SettingKey.F2; break;
                    case ConsoleKey.F3: ret.Kind = SettingKey.F3; break;
                    case ConsoleKey.F4: ret.Kind = SettingKey.F4; break;
                    case ConsoleKey.F5: ret.Kind = SettingKey.F5; break;
                    case ConsoleKey.F6: ret.Kind = SettingKey.F6; break;
                    case ConsoleKey.F7: ret.Kind = SettingKey.F7; break;
                    case ConsoleKey.F8: ret.Kind = SettingKey.F8; break;
                    case ConsoleKey.F9: ret.Kind = SettingKey.F9; break;
                    case ConsoleKey.F10: ret.Kind = SettingKey.F10; break;
                    case ConsoleKey.F11: ret.Kind = SettingKey.F11; break;
                    case ConsoleKey.F12: ret.Kind = SettingKey.F12; break;
                    default:
                    if (km.KeyChar != '\0')
                        ret.Kind = SettingKey.Character;
                    else
                        ret.Kind = SettingKey.None;
                    break;
            }
            return ret;
            }

        } /* struct KeyInput */
}
