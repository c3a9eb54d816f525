namespace Transport
{
    /// <summary>
    /// One popup entry. Menu.Show returns its Value; CancelValue (-1) and SeparatorValue (-2) are
    /// reserved.
    /// </summary>
    public class MenuEntry
        {   /// <summary>
            /// Value marking a separator entry
            /// </summary>
        public const int SeparatorValue = -2;

        /// <summary>
        /// Text to be displayed in the menu
        /// Could be localized
        /// </summary>
        public string Text;

        /// <summary>
        /// Returned value received after user selection
        /// language independent
        /// </summary>
        public int Value;

            public MenuEntry(string _ko
                            , int _kw)
            {
                Text = _ko;
                Value = _kw;
            }

        /// <summary>
        /// A separator has null Text. IsSeparator also counts any entry that has null Text or the
        /// separator value.
        /// </summary>
        public static MenuEntry CreateSeparator()
            {   return new MenuEntry(null, SeparatorValue);
            }

            /// <summary>
            /// Determines whether this instance is separator.
            /// </summary>
            /// <returns><c>true</c> if this instance is separator; otherwise, <c>false</c>.</returns>
            public bool IsSeparator()
                    =>       (Text == null || Value == SeparatorValue);

        } /* item */

} /* name space */
