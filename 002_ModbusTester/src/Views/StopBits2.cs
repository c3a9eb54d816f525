namespace ModbusTester.Views
{
    /// <summary>
    /// The members keep this order because each value is their position.
    /// </summary>
    public enum StopBits2
    {
        None,
        One,
        OnePointFive,
        Two
    }
}
