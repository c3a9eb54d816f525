/*
 * Runs a pull-down menu: a bar of group titles along the top row, and a boxed list of the current
 * group's entries under the selected title. Show loops through the redraw callback, DrawTitleBar,
 * DrawPopup and Screen.Flush, then reads a key and moves the group or entry selection, wrapping at
 * both ends and skipping separators. DrawTitleBar records each title's start column in
 * tabPositions, which DrawPopup uses to place its box, so the bar has to be drawn first. A value
 * comes back when Enter picks an entry with a non-negative value, when Escape or F10 cancels, or
 * when the key callback handles a key.
 */
using System;
using System.Collections.Generic;
using App.Text;


namespace Transport
{
    public class Menu
        {
            /// <summary>
            /// Returned on Escape or F10. When the onKey callback returns -1, the key counts as not
            /// handled and the menu keeps running.
            /// </summary>
            public const int CancelValue = -1;
            public ColorPair TitlePair, SelectedTitlePair, SelectedPair, ItemPair, HotkeyPair, SelectedHotkeyPair, ShadowPair;

           // start column of each tab in the title bar
           private int[] tabPositions;

            public MenuGroup AddGroup(string sw)
                {   MenuGroup navi = new MenuGroup(sw);
                    Groups.Add(navi);
                    return navi;
                }

            /// <summary>
            /// Displays the main navigation bar with tabs.
            /// </summary>
            public void DrawTitleBar(int nrSelected, string sb=null)
            {
                int term_w = Screen.ScreenWidth();
                
                Screen.PutChars(0, 0, ' ', term_w, TitlePair, false);

                // Tab positions are rebuilt on every draw. Titles are laid end to end with no gap,
                // so any spacing between them has to be part of the titles themselves.
                tabPositions = new int[Groups.Count];
                int cx = 0;

                for (int i = 0; i < Groups.Count; i++)
                {   tabPositions[i] = cx;
                    bool bselected = (i == nrSelected);
                    ColorPair wel = TitlePair;
                    if (bselected) wel = SelectedTitlePair;

                    Screen.PutStyledText(cx, 0, wel, bselected, Groups[i].Title);
                    cx += Groups[i].Title.Length;
                }

                if (!string.IsNullOrEmpty(sb))
                {   int x_logoff = term_w - sb.Length;
                    // The right-hand text is drawn only if it starts at least two columns after
                    // the last title. On an 80-column bar, a 10-character text starts at column 70
                    // and needs the titles to end before column 69.
                    if (x_logoff > cx + 1)
                        Screen.PutStyledText(x_logoff, 0,
                                    SelectedTitlePair, true, sb);
                }
            }

            /// <summary>
            /// Draws the popup with the entries of the currently selected tab.
            /// </summary>
            public void DrawPopup(int groupIndex,
                            int nrSelected)
            {
                MenuGroup currentTab = Groups[groupIndex];
                int term_w = Screen.ScreenWidth();

                // The inner width is the longest entry text, at least 4, plus 1. With a longest
                // entry of 9 characters the text area is 10 wide, and the 2 border columns make
                // the box 12 wide.
                int textWidth = 4;
                foreach (MenuEntry entry in currentTab.Entries)
                {   if (!entry.IsSeparator() && entry.Text.Length > textWidth)
                        textWidth = entry.Text.Length;
                }
                textWidth++;

                int boxw = textWidth + 2;
                int boxh = currentTab.Entries.Count + 2;

                int boxx = 0;
                if (tabPositions != null && groupIndex < tabPositions.Length)
                    boxx = tabPositions[groupIndex];
                // The box starts under its tab but shifts left to stay inside the window.
                if (boxx + boxw > term_w) boxx = term_w - boxw;
                if (boxx < 0) boxx = 0;

                int boxy = 1;
                // Too many entries shrink the box to the window height, with a minimum of 3 rows;
                // entries that no longer fit are not drawn.
                if (boxy + boxh > Screen.ScreenHeight())
                    boxh = Math.Max(3, Screen.ScreenHeight() - boxy);

                // Draw Box
                Screen.PutStyledText(boxx, boxy, ItemPair, false,
                    StringTable.LookupString6() + new string('─', boxw - 2) + StringTable.LookupString7());
                for (int row = 1; row < boxh - 1; row++)
                {   Screen.PutChars(boxy + row, boxx + 1, ' ', boxw - 2, ItemPair, false);
                    Screen.PutStyledText(boxx, boxy + row, ItemPair, false, StringTable.LookupString4());
                    Screen.PutStyledText(boxx + boxw - 1, boxy + row, ItemPair, false, StringTable.LookupString4());
                }
                Screen.PutStyledText(boxx, boxy + boxh - 1, ItemPair, false,
                    StringTable.LookupString8() + new string('─', boxw - 2) + StringTable.LookupString9());

                if (ShadowPair != null)
                {   Screen.PaintArea(boxx + 2, boxy + boxh, boxw, 1, ShadowPair);
                    Screen.PaintArea(boxx + boxw, boxy + 1, 2, boxh, ShadowPair);
                }

                // Draw Items
                for (int i = 0; i < currentTab.Entries.Count && i < boxh - 2; i++)
                {
                    int y = boxy + 1 + i;
                    MenuEntry entry = currentTab.Entries[i];
                    if (entry.IsSeparator())
                    {   Screen.PutChars(y, boxx + 1, '─', boxw - 2, ItemPair, false);
                    }
                    else
                    {   bool selected = (i == nrSelected);
                        ColorPair textPair = ItemPair;
                        ColorPair hotkeyPair = HotkeyPair;
                        if (selected)
                        {   textPair = SelectedPair;
                            hotkeyPair = SelectedHotkeyPair;
                        }

                        Screen.PutStyledText(boxx + 1, y, textPair, selected, entry.Text.PadRight(boxw - 2));

                        if (hotkeyPair != null)
                        {   int hotkeyIndex = entry.Text.TrimEnd().Length - 1;
                            if (hotkeyIndex >= 0)
                                Screen.PutStyledText(boxx + 1 + hotkeyIndex, y, hotkeyPair, selected,
                                                     entry.Text[hotkeyIndex].ToString());
                        }
                    }
                }
            }

            /// <summary>
            /// Runs the menu until an entry is chosen or the menu is cancelled.
            /// </summary>
            public int Show(Action? redraw, Func<KeyInput, int>? onKey, string rightText = null)
            {
                // atj is the group index and agf the entry index within that group; the entry
                // index resets whenever the group changes.
                int atj = 0;
                int agf = FirstSelectable(atj);
                KeyInput key;
                while (true)
                {
                    redraw?.Invoke();
                    DrawTitleBar(atj, rightText);
                    DrawPopup(atj, agf);
                    Screen.Flush();

                    key = Screen.ReadKey(-1);
                    if (key.Kind == SettingKey.LeftArrow)
                    {   atj = (atj - 1 + Groups.Count) % Groups.Count;
                        agf = FirstSelectable(atj);
                    }
                    else if (key.Kind == SettingKey.RightArrow)
                    {   atj = (atj + 1) % Groups.Count;
                        agf = FirstSelectable(atj);
                    }
                    else if (key.Kind == SettingKey.DownArrow)
                    {   agf = NextSelectable(atj, agf, 1);
                    }
                    else if (key.Kind == SettingKey.UpArrow)
                    {   agf = NextSelectable(atj, agf, -1);
                    }
                    else
                    {   if (key.Kind == SettingKey.Enter)
                        {   int value = Groups[atj].Entries[agf].Value;
                            // Entries with negative values, including separators at -2, cannot be
                            // chosen, so the loop simply continues.
                            if (value < 0) continue;
                            return value;
                        }
                        if (key.Kind == SettingKey.Escape || key.Kind == SettingKey.F10)
                        {   return CancelValue;
                        }
                        // Keys not handled above go to onKey, and any return value other than -1
                        // ends the menu with that value.
                        if (onKey != null)
                        {   int ov = onKey(key);
                            if (ov != -1) return ov;
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the index of the first non-separator, or 0 when the group is empty or holds
            /// only separators.
            /// </summary>
            private int FirstSelectable(int groupIndex)
            {
                List<MenuEntry> entries = Groups[groupIndex].Entries;
                int index = 0;
                while (index < entries.Count && entries[index].IsSeparator())
                    index++;
                if (index < entries.Count) return index;
                return 0;
            }

            /// <summary>
            /// Steps one entry at a time with wraparound until it reaches a non-separator. For
            /// entries A, separator, B, starting at 0 with step 1, it visits 1 and then stops at 2.
            /// </summary>
            private int NextSelectable(int groupIndex, int current, int step)
            {
                List<MenuEntry> entries = Groups[groupIndex].Entries;
                int count = entries.Count;
                int index = current;
                do
                {   index = (index + step + count) % count;
                } while (entries[index].IsSeparator());
                return index;
            }

            /// <summary>
            /// Groups in bar order; AddGroup appends to this list, and Show uses its count for
            /// wraparound.
            /// </summary>
            public List<MenuGroup> Groups = new List<MenuGroup>();

        } /* Menu */
}
