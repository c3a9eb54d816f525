namespace Transport
{
    /// <summary>
    /// Transparent is -1, so every other colour is 0 or above. The default value is Black.
    /// </summary>
    public enum ProcessState : int
    {
        Transparent = -1,
        Black = 0,
        Red = 1,
        Green = 2,
        Yellow = 3,
        Blue = 4,
        Magenta = 5,
        Cyan = 6,
        White = 7,
        Gray = 8,
    }
}
