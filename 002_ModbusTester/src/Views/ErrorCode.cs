namespace ModbusTester.Views
{
    public interface IPacketSink
    {
        void Handle(ThemePalette palette);
    }

    /// <summary>
    /// Ok is first, so a default ErrorCode value means Ok.
    /// </summary>
    public enum ErrorCode
    {
        Ok,
        Timeout,
        CrcError,
        Exception,
        Disconnected,
        Busy
    }
}
