namespace Transport
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no named mode.
    /// </summary>
    public enum ConnectionMode : byte
    {
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
    }
}
