namespace Toolkit
{
    /// <summary>
    /// Ordered by number, from Silent at 0 to Verbose at 8.
    /// </summary>
    public enum LogLevel : int
    {
        Silent = 0,
        Fatal = 1,
        Error = 2,
        Warning = 3,
        Notice = 4,
        Info = 5,
        Debug = 6,
        Trace = 7,
        Verbose = 8,
    }
}
