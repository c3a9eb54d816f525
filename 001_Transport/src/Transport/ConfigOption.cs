namespace Transport
{
    /// <summary>
    /// The numbering has gaps: 2 to 9 and 19 are absent.
    /// </summary>
    public enum ConfigOption : ushort
    {
        Option0 = 0,
        Option1 = 1,
        Option10 = 10,
        Option11 = 11,
        Option12 = 12,
        Option13 = 13,
        Option14 = 14,
        Option15 = 15,
        Option16 = 16,
        Option17 = 17,
        Option18 = 18,
        Option20 = 20,
    }
}
