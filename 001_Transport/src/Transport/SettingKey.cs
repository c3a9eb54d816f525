namespace Transport
{
    /// <summary>
    /// Keys run without gaps from 0 to 27. The default value is Setting0, and casting any int
    /// outside 0 to 27 yields an unnamed key.
    /// </summary>
    public enum SettingKey : int
    {
        Setting0 = 0,
        Setting1 = 1,
        Setting2 = 2,
        Setting3 = 3,
        Setting4 = 4,
        Setting5 = 5,
        Setting6 = 6,
        Setting7 = 7,
        Setting8 = 8,
        Setting9 = 9,
        Setting10 = 10,
        Setting11 = 11,
        Setting12 = 12,
        Setting13 = 13,
        Setting14 = 14,
        Setting15 = 15,
        Setting16 = 16,
        Setting17 = 17,
        Setting18 = 18,
        Setting19 = 19,
        Setting20 = 20,
        Setting21 = 21,
        Setting22 = 22,
        Setting23 = 23,
        Setting24 = 24,
        Setting25 = 25,
        Setting26 = 26,
        Setting27 = 27,
    }
}
