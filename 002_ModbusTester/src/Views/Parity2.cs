namespace ModbusTester.Views
{
    /// <summary>
    /// Severity of a diagnostics entry. The order matters: entries only rise in severity and the
    /// worst one is the greatest value. Success shows the healthy state (Ok) and Error the critical
    /// one (Critical).
    /// </summary>
    public enum Parity2
    {
        Ok,
        Info,
        Idle,
        Warning,
        Critical,
        Error = Critical,
        Success = Ok
    }
}
