namespace Transport
{
    public sealed class MimePart
    {
        public string Name { get; internal set; } = App.Text.StringTable.LookupString2();
        public string FileName { get; internal set; } = App.Text.StringTable.LookupString2();
        public string ContentType { get; internal set; } = App.Text.StringTable.LookupString2();
        // Contenuto grezzo del campo.
        public byte[] Content { get; internal set; } = new byte[0];

        // Un campo e' un file se ha un FileName.
        public bool HasFileName => FileName.Length > 0;

        /// <summary>
        /// Decodes Content as UTF-8 whatever ContentType says; byte sequences that are not valid
        /// UTF-8 come out as replacement characters.
        /// </summary>
        public string GetContentText()
        {
            return System.Text.Encoding.UTF8.GetString(Content);
        }
    }
}
