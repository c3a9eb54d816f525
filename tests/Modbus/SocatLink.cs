using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;

namespace Tests.Modbus
{
    /// <summary>
    /// A socat process joining two addresses, run with -d -d so that its log names what it opened
    /// (the ptys it made, the ports it listens on). Disposing ends this process only, then closes
    /// what the test handed to Own.
    /// </summary>
    /// <remarks>
    /// Mono's SerialPort reads with poll() then read() on the descriptor number. A read thread
    /// still blocked in poll() when its port is closed wakes at the pty's hangup and reads from
    /// whatever file got that number meanwhile (another test's socket). Ending socat first hangs
    /// the ptys up while the ports are open, so those threads read end-of-file and stop.
    /// </remarks>
    internal sealed class SocatLink : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();
        private readonly List<Action> closers = new List<Action>();

        public SocatLink(string first, string second)
        {
            var start = new ProcessStartInfo("socat", "-d -d " + first + " " + second)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            process = new Process { StartInfo = start };
            process.ErrorDataReceived += (sender, e) =>
            {
                if (e.Data == null) return;
                lock (lines) { lines.Add(e.Data); Monitor.PulseAll(lines); }
            };
            process.Start();
            process.BeginErrorReadLine();
        }

        /// <summary>
        /// Waits for the given number of log lines matching pattern and returns their first groups.
        /// </summary>
        public string[] WaitFor(string pattern, int count, int timeoutMs = 5000)
        {
            var regex = new Regex(pattern);
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            lock (lines)
            {
                while (true)
                {
                    var found = new List<string>();
                    foreach (string line in lines)
                    {
                        Match m = regex.Match(line);
                        if (m.Success) found.Add(m.Groups[1].Value);
                    }
                    if (found.Count >= count) return found.ToArray();
                    int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0) throw new TimeoutException("socat did not log " + pattern + ": " + string.Join(" | ", lines));
                    Monitor.Wait(lines, left);
                }
            }
        }

        /// <summary>
        /// The two ends of a pty pair made by socat.
        /// </summary>
        public static SocatLink PtyPair(out string first, out string second)
        {
            var link = new SocatLink("pty,raw,echo=0", "pty,raw,echo=0");
            string[] ptys = link.WaitFor(@"PTY is (\S+)", 2);
            link.WaitFor(@"(starting data transfer loop)", 1);
            first = ptys[0];
            second = ptys[1];
            return link;
        }

        /// <summary>
        /// Closes item (a port or what holds one) after socat has ended.
        /// </summary>
        public T Own<T>(T item) where T : IDisposable
        {
            closers.Add(item.Dispose);
            return item;
        }

        public void Own(Action close)
        {
            closers.Add(close);
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit(2000);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is System.ComponentModel.Win32Exception)
            {
            }
            process.Dispose();
            if (closers.Count > 0)
            {
                Thread.Sleep(200);
                for (int i = closers.Count - 1; i >= 0; i--) closers[i]();
            }
        }
    }
}
