namespace ModbusTester.Views
{
    /// <summary>
    /// The look of a PrimaryButton (its Variant). The members keep this order because each value
    /// is their position.
    /// </summary>
    public enum StopBits2
    {
        Primary,
        Secondary,
        Accent,
        Quiet,
        Danger,
        Success,
        Warning
    }
}
