/*
 * Pairs two palette values, one for text and one for the background, and converts them to console
 * colors. The foreground can use a bright or a normal variant, but the background always uses the
 * normal one. Variant holds the id under which Screen.CreatePair registers the pair.
 */
using System;

namespace Transport
{   public class ColorPair {
        /// <summary>
        /// Set from the constructor's id. Screen.CreatePair passes its dictionary key here, and
        /// Screen.GetPair stamps the requested id on the pairs it creates as a fallback.
        /// </summary>
        public int Variant;

        public ProcessState Foreground;

        public ProcessState Background;

        public ColorPair(ProcessState f, ProcessState b, int id = 0) {
            Foreground = f;
            Background = b;
            Variant = id;
        }

        internal ConsoleColor GetForeground(bool bBright) {
            return getConColor( Foreground, bBright, true);
        }

        /// <summary>
        /// The bBright argument is ignored, so the background always goes through the normal
        /// palette. For example, Black stays Black and White becomes Gray.
        /// </summary>
        internal ConsoleColor GetBackground(bool bBright) {
            return getConColor( Background, false, false);
        }

        /* Mapping from the palette to the real console */
        static private ConsoleColor getConColor( ProcessState col, bool bBright, bool isFg)
            {   if (bBright)
                    switch (col)
                        {   case ProcessState.Black:
                                return ConsoleColor.DarkGray;
                            case ProcessState.Red:
                                return ConsoleColor.Red;
                            case ProcessState.Green:
                                return ConsoleColor.Green;
                            case ProcessState.Yellow:
                                return ConsoleColor.Yellow;
                            case ProcessState.Blue:
                                return ConsoleColor.Blue;
                            case ProcessState.Magenta:
                                return ConsoleColor.Magenta;
                            case ProcessState.Cyan:
                                return ConsoleColor.Cyan;
                            case ProcessState.White:
                                return ConsoleColor.White;
                        }
                // Reached when bBright is false, or when the bright switch has no case for the
                // value. Gray and Transparent fall through to here, so a bright Gray still yields
                // DarkGray.
                switch (col)
                    {   case ProcessState.Black:
                            return ConsoleColor.Black;
                        case ProcessState.Red:
                            return ConsoleColor.DarkRed;
                        case ProcessState.Green:
                            return ConsoleColor.DarkGreen;
                        case ProcessState.Yellow:
                            return ConsoleColor.DarkYellow;
                        case ProcessState.Blue:
                            return ConsoleColor.DarkBlue;
                        case ProcessState.Magenta:
                            return ConsoleColor.DarkMagenta;
                        case ProcessState.Cyan:
                            return ConsoleColor.DarkCyan;
                        case ProcessState.White:
                            // White maps to Gray in normal mode, while the bright switch above
                            // maps it to White.
                            return ConsoleColor.Gray;
                        case ProcessState.Gray:
                            return ConsoleColor.DarkGray;
                        // Transparent and any value without its own case resolve by role: Gray
                        // when used as a foreground, Black when used as a background.
                        case ProcessState.Transparent:
                        default:
                            return (isFg) ? ConsoleColor.Gray : ConsoleColor.Black;
                    }
            } /* getConColor */

    } /* class ColorPair */
}
