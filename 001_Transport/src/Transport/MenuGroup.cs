using System.Collections.Generic;


namespace Transport
{
    /// <summary>
    /// One tab title and its popup entries, kept in display order.
    /// </summary>
    public class MenuGroup
    {
        /// <summary>
        /// Title shown in the menu bar
        /// </summary>
        public string Title; //title
        public List<MenuEntry> Entries = new List<MenuEntry>();

        public MenuGroup(string _nc0)
            {   Title = _nc0;
            }

        /// <summary>
        /// Returns the group so that entries and separators can be chained.
        /// </summary>
        public MenuGroup AddEntry(string ne, int ea)
            {
                Entries.Add(new MenuEntry(ne, ea));
                return this;
            }

            /// <summary>
            /// A separator inside the menu
            /// which is used to delimit sections
            /// </summary>
            public MenuGroup AddSeparator()
            {
                Entries.Add(MenuEntry.CreateSeparator());
                return this;
            }


    } /* MenuGroup */

} /* name space */
