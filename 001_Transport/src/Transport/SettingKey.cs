namespace Transport
{
    /// <summary>
    /// Keys run without gaps from 0 to 27. The default value is None, and casting any int
    /// outside 0 to 27 yields an unnamed key.
    /// </summary>
    public enum SettingKey : int
    {
        None = 0,
        Character = 1,
        UpArrow = 2,
        DownArrow = 3,
        LeftArrow = 4,
        RightArrow = 5,
        PageUp = 6,
        PageDown = 7,
        Home = 8,
        End = 9,
        Insert = 10,
        Delete = 11,
        Enter = 12,
        Escape = 13,
        Tab = 14,
        Backspace = 15,
        F1 = 16,
        F2 = 17,
        F3 = 18,
        F4 = 19,
        F5 = 20,
        F6 = 21,
        F7 = 22,
        F8 = 23,
        F9 = 24,
        F10 = 25,
        F11 = 26,
        F12 = 27,
    }
}
