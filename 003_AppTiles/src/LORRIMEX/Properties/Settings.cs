namespace LORRIMEX.Properties
{
    /// <summary>
    /// The fixed settings that GraphicsResources reads: the hex colour text and the three font
    /// files that LoadFonts expects next to the program (copied there by the build).
    /// </summary>
    internal static class Settings
    {
        /// <summary>Pad put before a single hex digit in FormatColor.</summary>
        internal static string Tz = "0";

        /// <summary>Hex prefix that FormatColor writes and ParseColor accepts.</summary>
        internal static string Tx = "0x";

        internal static string ef = "DejaVuSans.ttf";
        internal static string eg = "DejaVuSerif.ttf";
        internal static string eh = "DejaVuSans-Bold.ttf";
    }
}
