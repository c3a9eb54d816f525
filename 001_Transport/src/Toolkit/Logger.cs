using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace Toolkit
{
    /// <summary>
    /// The one logger of the library, the program and the tile library. Every line goes to the
    /// console and to the LineWritten subscribers (the line text is the sender); while Enabled and
    /// SaveToFile are on it is also appended to FilePath by the writer that Start begins.
    /// </summary>
    public static class Logger
    {
        /// <summary>Switches the whole logger; while false nothing is written anywhere.</summary>
        public static bool Active = true;

        /// <summary>Lets lines reach the log file (with SaveToFile and FilePath).</summary>
        public static bool Enabled;

        public static bool SaveToFile;

        public static string FilePath;

        /// <summary>The per-byte trace calls (LogErrorTagged) write only while this is on.</summary>
        public static bool ErrorEnabled;

        private static event EventHandler LineWritten;

        private static readonly BlockingCollection<string> fileLines = new BlockingCollection<string>();

        private static Thread fileWriter;

        public static void AddLineWritten(EventHandler handler)
        {
            LineWritten += handler;
        }

        /// <summary>Begins the writer that appends queued lines to FilePath.</summary>
        public static void Start()
        {
            if (fileWriter != null)
                return;
            fileWriter = new Thread(() =>
            {
                foreach (string line in fileLines.GetConsumingEnumerable())
                    AppendToFile(line);
            });
            fileWriter.IsBackground = true;
            fileWriter.Start();
        }

        /// <summary>Writes what is still queued to the file and ends the writer.</summary>
        public static void Shutdown()
        {
            fileLines.CompleteAdding();
            if (fileWriter != null)
                fileWriter.Join();
            else
                foreach (string line in fileLines.GetConsumingEnumerable())
                    AppendToFile(line);
        }

        private static void AppendToFile(string line)
        {
            try
            {
                File.AppendAllText(FilePath, line + Environment.NewLine);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static void Write(string text)
        {
            if (!Active)
                return;
            Console.WriteLine(text);
            if (Enabled && SaveToFile && !string.IsNullOrEmpty(FilePath))
            {
                try
                {
                    fileLines.Add(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + text);
                }
                catch (InvalidOperationException)
                {
                    // Shutdown has ended the file writer; the line still reaches the console.
                }
            }
            LineWritten?.Invoke(text, EventArgs.Empty);
        }

        public static void WriteLine(string text) { Write(text); }

        public static void Log(string text) { Write(text); }

        public static void LogMessage(string text) { Write(text); }

        public static void LogLine(string text) { Write(text); }

        public static void LogDebugTagged(string text) { Write(text); }

        public static void QLogVerbose(string text) { Write(text); }

        public static void LogErrorTagged(string text)
        {
            if (ErrorEnabled)
                Write(text);
        }

        public static void LogExceptionDetails(string text, Exception ex) { Write(text + " " + ex); }

        public static void LogDebugException(string text, Exception ex) { Write(text + " " + ex); }

        public static void Error(string text, Exception ex) { Write(text + " " + ex); }

        /// <summary>Logs how long a resource took to set up.</summary>
        public static void FromRisorsa(string resource, TimeSpan elapsed)
        {
            Write(resource + " " + elapsed.TotalMilliseconds.ToString("0.0") + " ms");
        }

        /// <summary>Wraps the line in the true-colour code that LogForm renders.</summary>
        public static void Handle(string line, byte r, byte g, byte b)
        {
            Write("\x1b[38;2;" + r + ";" + g + ";" + b + "m" + line + "\x1b[0m");
        }

        public static void LogMessageWithColor(string text, int r, int g, int b) { Handle(text, (byte)r, (byte)g, (byte)b); }

        public static void LogDebugWithColor(string text, int r, int g, int b) { Handle(text, (byte)r, (byte)g, (byte)b); }

        public static void LogErrorWithColor(string text, int r, int g, int b) { Handle(text, (byte)r, (byte)g, (byte)b); }
    }
}
