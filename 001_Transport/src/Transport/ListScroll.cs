using System;
using App.Text;

namespace Transport {
    /// <summary>
    /// Holds the selection and scroll offset for a list of Count items drawn in a fixed number of
    /// rows. The move and page methods change only Selected; EnsureVisible then adjusts Offset.
    /// </summary>
    public class ListScroll
        {
        /// <summary>
        /// The index of the first visible item.
        /// </summary>
        public int Offset;

        /// <summary>
        /// The index of the selected item.
        /// </summary>
        public int Selected;

        /// <summary>
        /// The total number of items in the list.
        /// </summary>
        public int Count;

        public void MoveUp()
        {
            if (Selected > 0) Selected--;
        }

        public void MoveDown()
        {
            if (Selected < Count - 1) Selected++;
        }

        public void PageUp(int jx
                            )
        {
            Selected -= jx;
            if (Selected < 0)
                Selected = 0;
        }

        /// <summary>
        /// Overshooting lands on the last item, which is 0 when Count is 0.
        /// </summary>
        public void PageDown(int jx
                        )
        {
            Selected += jx;
            
            if (Selected >= Count)
                Selected = LastIndex();
        }


        public void Reset()
        {
            Selected = 0;
            Offset = 0;
        }

        public void SelectLast()
        {
            Selected = LastIndex();

        }

        private int LastIndex()
        {   if (Count > 0) return Count-1;
            return 0;
        }

        public void ResetPosition()
        {
            Selected = 0;
            Offset = 0;
        }

        /// <summary>
        /// Normalizes the indices to ensure they are within bounds and scroll state is valid.
        /// This is necessary if the list order changes (sorting/filtering).
        /// </summary>
        public void EnsureVisible(int bg)
            {
                // bg is the number of visible rows. Example: Count 50, Selected 30, Offset 0 and
                // bg 10 make Offset 21, so the last visible row shows item 30.
                if (Count == 0)
                    { Selected = 0;
                      Offset = 0;
                      return;
                    }

                if (Selected < 0) Selected = 0;
                if (Selected >= Count) Selected = Count - 1;

                if (Offset > Selected) Offset = Selected;

                if (Selected >= Offset + bg) Offset = Selected - bg + 1;

                if (Offset < 0) Offset = 0;
            }

        /// <summary>
        /// Draws the list view.
        /// </summary>
        public void DrawRows( int y, int my,
                        Action<int, int> mz,
                        Action<int>? na=null)
            {
                // mz gets the item index and the screen row. Rows past the end go to na, or are
                // cleared from column 0 when na is null.
                for (int i=0; i<my; i++)
                    {
                        int xactual = Offset + i;
                        int yactual = y + i;
                        
                        if (xactual >= Count)
                            {
                                if (na!=null) na(yactual);
                                else Screen.ClearLine(0, yactual);
                                continue;
                            }

                        mz( xactual, yactual);
                    }
            }

        /// <summary>
        /// Draws a simple vertical scroll bar in the given column.
        /// </summary>
        public void DrawScrollbar( int y, int height,
                        int x, 
                        ColorPair kySfonds)
            {
                // The bar length is proportional to the visible share and its top follows Offset.
                // Example: Count 100 and height 20 give a 4-row bar; Offset 40 of a range of 80
                // puts it at row 8.
                if (Count <= height) return; // No scroll needed if items fit

                // Calculate scroll bar position and size
                int barSize = (height * height) / Count;
                if (barSize < 1) barSize = 1;
                
                int posY = 0;
                int scrollRange = Count - height;
                if (scrollRange > 0) {
                    posY = (Offset * (height - barSize)) / scrollRange;
                }
                
                for (int i=0; i<height; i++)
                {
                    bool isBar = (i >= posY && i < posY + barSize);
                    string glyph = StringTable.LookupString4();
                    if (isBar) glyph = StringTable.LookupString5();
                    
                    Screen.PutStyledText( x, y + i,
                        kySfonds, false,
                        glyph
                    );
                }
            }
        }

    } /* name space */
