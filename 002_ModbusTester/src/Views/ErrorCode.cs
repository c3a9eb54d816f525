namespace ModbusTester.Views
{
    public interface IPacketSink
    {
        void Handle(ThemePalette palette);
    }

    /// <summary>
    /// The kind of a log line. Info is first, so a default ErrorCode value means Info.
    /// </summary>
    public enum ErrorCode
    {
        Info,
        Request,
        Response,
        Success,
        Warning,
        Error
    }
}
