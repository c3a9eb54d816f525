namespace ModbusTester.Views
{
    /// <summary>
    /// The members keep this order because each value is their position.
    /// </summary>
    public enum Parity2
    {
        None,
        Odd,
        Even,
        Mark
    }
}
