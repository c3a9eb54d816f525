using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using ModbusTester;
using ModbusTester.Views;

namespace Tests.ModbusTesterApp
{
    /// <summary>
    /// The program as a user starts it, `mono ModbusTester.exe`, on an Xvfb display of its own
    /// (1920x1080, so every control is on screen) with HOME and XDG_CONFIG_HOME in a temp folder,
    /// in a session of its own: the instance that Application.Restart starts stays in that process
    /// group, which Dispose ends. Mono names each control's X window with the control's text, so
    /// controls are found by name (xwininfo) and clicked or typed to with xdotool; a window is
    /// closed with the WM_DELETE_WINDOW message a window manager sends.
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        public static readonly string Exe = typeof(MainForm).Assembly.Location;
        public readonly string Home = Path.Combine(Path.GetTempPath(), "program-home-" + Guid.NewGuid().ToString("N"));
        private readonly Process xvfb;
        private readonly string display;
        private Process first;

        public ProgramRun()
        {
            Directory.CreateDirectory(Config);
            xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1920x1080x24 -nolisten tcp")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            display = ":" + (xvfb.StandardOutput.ReadLine() ?? throw new InvalidOperationException("Xvfb did not start"));
        }

        private string Config => Path.Combine(Home, ".config");

        /// <summary>Runs get with this run's settings folder as the program's (AppSettings reads it at each call).</summary>
        public T InFolder<T>(Func<T> get)
        {
            string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Config);
            try { return get(); }
            finally { Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous); }
        }

        public void Store(Action<AppSettings> change) => InFolder(() =>
        {
            var settings = new AppSettings();
            change(settings);
            settings.Save();
            return true;
        });

        public AppSettings Load() => InFolder(AppSettings.Load);

        public string SettingsFile => InFolder(() => AppSettings.FilePath);

        /// <summary>Starts mono with the program (or another exe given the arguments) in a new session.</summary>
        public Process Start(string exe = null, params string[] args)
        {
            string command = "exec mono " + string.Join(" ", new[] { exe ?? Exe }.Concat(args).Select(Quote))
                             + " >>" + Quote(Path.Combine(Home, "output.txt")) + " 2>&1";
            var info = new ProcessStartInfo("setsid", "sh -c " + Quote(command)) { UseShellExecute = false };
            info.EnvironmentVariables["HOME"] = Home;
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Config;
            info.EnvironmentVariables["DISPLAY"] = display;
            info.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            info.EnvironmentVariables.Remove("XAUTHORITY");
            first = Process.Start(info);
            return first;
        }

        private static string Quote(string text) => "'" + text.Replace("'", "'\\''") + "'";

        /// <summary>Compiles a small host (mcs) that runs the program's Main after hooking source into Main's UI thread.</summary>
        public string CompileHost(string source)
        {
            string file = Path.Combine(Home, "host.cs"), exe = Path.Combine(Home, "host.exe");
            File.WriteAllText(file, source);
            Run("mcs", "-r:System.Windows.Forms.dll -out:" + Quote(exe) + " " + Quote(file));
            return exe;
        }

        private struct Window
        {
            public long Id;
            public string Name;
            public Point Position;
            public bool TopLevel;
        }

        /// <summary>
        /// The mapped windows of the display, with their names and screen positions. A window that
        /// goes while the tools walk the tree makes them fail: then they walk it again.
        /// </summary>
        private List<Window> Windows()
        {
            for (int attempt = 1; ; attempt++)
            {
                try { return WindowsNow(); }
                catch (InvalidOperationException) when (attempt < 20) { Thread.Sleep(100); }
            }
        }

        private List<Window> WindowsNow()
        {
            var visible = new HashSet<long>(Run("xdotool", "search --onlyvisible --name ''").Split('\n')
                                              .Where(l => l.Length > 0).Select(long.Parse));
            var windows = new List<Window>();
            foreach (string line in Run("xwininfo", "-root -tree").Split('\n'))
            {
                Match m = Regex.Match(line, @"^(\s*)(0x[0-9a-f]+) (?:""(.*)""|\(has no name\)): \(.*\)\s+\d+x\d+[+-]-?\d+[+-]-?\d+\s+\+(-?\d+)\+(-?\d+)$");
                if (!m.Success) continue;
                long id = Convert.ToInt64(m.Groups[2].Value, 16);
                if (!visible.Contains(id)) continue;
                windows.Add(new Window
                {
                    Id = id,
                    Name = m.Groups[3].Value,
                    Position = new Point(int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value)),
                    // xwininfo indents the root's children by five spaces, their children deeper
                    TopLevel = m.Groups[1].Value.Length == 5
                });
            }
            return windows;
        }

        /// <summary>Waits for a shown control (or top-level window) with this text and returns its window.</summary>
        public long WaitFor(string name, bool topLevel = false, long except = 0, int timeoutMs = 60000)
        {
            long found = 0;
            Until(() => (found = Windows().FirstOrDefault(w => w.Name == name && (!topLevel || w.TopLevel) && w.Id != except).Id) != 0,
                  "a window named " + name, timeoutMs);
            return found;
        }

        /// <summary>The main window (its title), once shown.</summary>
        public long MainWindow() => WaitFor(App.StringCache.CachedText359(), topLevel: true);

        public bool Shown(long window) => Windows().Any(w => w.Id == window);

        public Point Position(long window) => Windows().First(w => w.Id == window).Position;

        public void Click(long window) => Run("xdotool", "mousemove --window " + window + " 4 4 click 1");

        /// <summary>Gives the top-level window the keyboard focus and types the keys (xdotool names).</summary>
        public void Keys(long topLevel, string keys)
        {
            Run("xdotool", "windowfocus --sync " + topLevel);
            Run("xdotool", "key " + keys);
        }

        public void Move(long window, int x, int y) => Run("xdotool", "windowmove --sync " + window + " " + x + " " + y);

        /// <summary>Asks the window to close, as a window manager's close button does.</summary>
        public void Close(long window)
        {
            IntPtr x = XOpenDisplay(display);
            var message = new ClientMessage
            {
                Type = 33,
                Window = new IntPtr(window),
                MessageType = XInternAtom(x, "WM_PROTOCOLS", false),
                Format = 32,
                Protocol = XInternAtom(x, "WM_DELETE_WINDOW", false)
            };
            XSendEvent(x, new IntPtr(window), false, IntPtr.Zero, ref message);
            XCloseDisplay(x);
        }

        public static void Until(Func<bool> done, string what, int timeoutMs = 60000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!done())
            {
                if (DateTime.UtcNow > end) throw new TimeoutException("waited for " + what);
                Thread.Sleep(200);
            }
        }

        /// <summary>What the program wrote to its console so far (for failure messages).</summary>
        public string Output
        {
            get
            {
                string file = Path.Combine(Home, "output.txt");
                return File.Exists(file) ? File.ReadAllText(file) : "";
            }
        }

        private string Run(string tool, string arguments)
        {
            var info = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            info.EnvironmentVariables["DISPLAY"] = display;
            using (Process process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(30000))
                {
                    process.Kill();
                    throw new TimeoutException(tool + " " + arguments);
                }
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(tool + " " + arguments + ": " + error.Result + output.Result);
                return output.Result;
            }
        }

        public void Dispose()
        {
            // The first instance leads the process group; a restarted one is in it too.
            if (first != null)
                kill(-first.Id, 9);
            first?.WaitForExit(5000);
            xvfb.Kill();
            xvfb.WaitForExit(5000);
            try { Directory.Delete(Home, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        [DllImport("libc")]
        private static extern int kill(int pid, int signal);

        [StructLayout(LayoutKind.Sequential, Size = 192)]
        private struct ClientMessage
        {
            public int Type;
            public IntPtr Serial;
            public int SendEvent;
            public IntPtr Display;
            public IntPtr Window;
            public IntPtr MessageType;
            public int Format;
            public IntPtr Protocol;
            public IntPtr Time;
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(string name);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

        [DllImport("libX11.so.6")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref ClientMessage message);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);
    }
}
