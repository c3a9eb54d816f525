using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using App;
using ModbusTester;
using ModbusTester.Views;
using Xunit;

namespace Tests.ModbusTesterApp
{
    /// <summary>
    /// Program.Main's jobs, on the program started as a user starts it (ProgramRun): the settings
    /// file across a start and a close, the restarts that the language and reset choices ask for,
    /// log to file, and crash capture. Texts the program shows in Italian are its primary ones
    /// (LanguageSettings.Localize's first argument), in English the alternate ones.
    /// </summary>
    [Collection("ModbusTester UI")]
    public class ProgramTests
    {
        /// <summary>The language codes: the primary language's and the alternate one's (LanguageSettings).</summary>
        private static readonly string Italian = StringCache.CachedText332(), English = StringCache.CachedText331();

        [Fact]
        public void SettingsAreReadAtStartAndWrittenOnClose()
        {
            using (var run = new ProgramRun())
            {
                run.Store(s =>
                {
                    s.Language = Italian;
                    s.Theme = ThemeMode.Scuro;
                    s.Page = StringCache.CachedText239();
                    s.Bounds = new[] { 100, 50, 1200, 800 };
                    s.MasterLink = new LinkSettings { Kind = LinkKind.RtuTcp, Host = "127.0.0.9", Port = 1502 };
                    s.MasterPollMs = 2500;
                    s.SlaveLink = new LinkSettings { Port = 1503 };
                    s.SlaveUnit = 9;
                });
                Process program = run.Start();
                long main = run.MainWindow();
                Assert.Equal(new Point(100, 50), run.Position(main));
                // In Italian, dark, on the slave page (its start button shows).
                run.WaitFor(StringCache.CachedText349());
                run.WaitFor(StringCache.CachedText365() + StringCache.CachedText562());
                run.WaitFor(StringCache.CachedText569());

                run.Move(main, 140, 60);
                run.Close(main);
                Assert.True(program.WaitForExit(30000), run.Output);
                AppSettings saved = run.Load();
                Assert.Equal(new[] { 140, 60, 1200, 800 }, saved.Bounds);
                Assert.Equal(Italian, saved.Language);
                Assert.Equal(ThemeMode.Scuro, saved.Theme);
                Assert.Equal(StringCache.CachedText239(), saved.Page);
                Assert.Equal(LinkKind.RtuTcp, saved.MasterLink.Kind);
                Assert.Equal("127.0.0.9", saved.MasterLink.Host);
                Assert.Equal(1502, saved.MasterLink.Port);
                Assert.Equal(2500, saved.MasterPollMs);
                Assert.Equal(1503, saved.SlaveLink.Port);
                Assert.Equal(9, saved.SlaveUnit);
            }
        }

        [Fact]
        public void LanguageChoiceAsksAndRestartsTheProgramInThatLanguage()
        {
            using (var run = new ProgramRun())
            {
                run.Store(s =>
                {
                    s.Language = English;
                    s.Page = StringCache.CachedText362();
                });
                Process program = run.Start();
                long main = run.MainWindow();
                // The language combo shows English, the second entry; the first is Italian.
                run.Click(run.WaitFor(StringCache.CachedText291()));
                run.Keys(main, "Up");
                long question = run.WaitFor(StringCache.CachedText371(), topLevel: true, except: main);
                Assert.Equal(Italian, run.Load().Language);

                run.Keys(question, "Return");
                Assert.True(program.WaitForExit(30000), run.Output);
                // The new instance is in Italian.
                run.WaitFor(StringCache.CachedText349());
            }
        }

        [Fact]
        public void ResetAsksDeletesTheSettingsFileAndRestartsWithTheDefaults()
        {
            using (var run = new ProgramRun())
            {
                run.Store(s =>
                {
                    s.Language = Italian;
                    s.Page = StringCache.CachedText362();
                    s.Theme = ThemeMode.Scuro;
                    s.DebugHex = false;
                    s.Bounds = new[] { 100, 50, 1200, 800 };
                });
                Process program = run.Start();
                run.MainWindow();
                run.Click(run.WaitFor(StringCache.CachedText319()));
                long question = run.WaitFor(StringCache.CachedText371(), topLevel: true, except: run.MainWindow());
                run.Keys(question, "Return");
                Assert.True(program.WaitForExit(30000), run.Output);
                Assert.False(File.Exists(run.SettingsFile));

                // The new instance: system language (English here), default place, and on close
                // it writes the defaults.
                long main = run.MainWindow();
                run.WaitFor(StringCache.CachedText350());
                Assert.NotEqual(new Point(100, 50), run.Position(main));
                run.Close(main);
                ProgramRun.Until(() => !run.Shown(main) && File.Exists(run.SettingsFile), "the new instance to close");
                AppSettings saved = run.Load(), defaults = new AppSettings();
                Assert.Equal(English, saved.Language);
                Assert.Equal(defaults.Theme, saved.Theme);
                Assert.Equal(defaults.DebugHex, saved.DebugHex);
                Assert.Equal(defaults.Page, saved.Page);
            }
        }

        [Fact]
        public void LogToFileWritesTheLogLinesToTheLogFile()
        {
            using (var run = new ProgramRun())
            {
                run.Store(s =>
                {
                    s.Language = Italian;
                    s.Page = StringCache.CachedText362();
                });
                run.Start();
                run.MainWindow();
                run.Click(run.WaitFor(StringCache.CachedText294()));
                ProgramRun.Until(() => run.Load().RLogToFile, "log to file in the settings file");
                run.Click(run.WaitFor(StringCache.CachedText317()));

                string logFile = run.InFolder(() => AppSettings.RLogFile);
                ProgramRun.Until(() => File.Exists(logFile) && File.ReadAllText(logFile).Contains(StringCache.CachedText739()), "the saved line in the log file");
                // The start line was logged before the file was switched on.
                Assert.DoesNotContain(StringCache.CachedText361(), File.ReadAllText(logFile));
            }
        }

        /// <summary>
        /// Runs the program's Main after hooking a handler that throws, once, into the Click of the
        /// control with the given text: an unhandled exception on the UI thread, as a fault in any
        /// handler gives.
        /// </summary>
        private const string FaultHost = @"
using System;
using System.Reflection;
using System.Windows.Forms;
static class FaultHost
{
    static Control Find(Control parent, string text)
    {
        foreach (Control child in parent.Controls)
        {
            if (child.Text == text) return child;
            Control inner = Find(child, text);
            if (inner != null) return inner;
        }
        return null;
    }

    [STAThread]
    static void Main(string[] args)
    {
        EventHandler idle = null;
        idle = (s, e) =>
        {
            Control target = Application.OpenForms.Count > 0 ? Find(Application.OpenForms[0], args[1]) : null;
            if (target == null) return;
            Application.Idle -= idle;
            EventHandler fault = null;
            fault = (s2, e2) => { target.Click -= fault; throw new InvalidOperationException(args[2]); };
            target.Click += fault;
        };
        Application.Idle += idle;
        Assembly.LoadFrom(args[0]).EntryPoint.Invoke(null, null);
    }
}";

        [Fact]
        public void AnExceptionOnTheUiThreadIsAppendedToTheCrashFileAndShown()
        {
            using (var run = new ProgramRun())
            {
                string crashFile = run.InFolder(() => Path.Combine(AppSettings.Folder, StringCache.ath()));
                Directory.CreateDirectory(Path.GetDirectoryName(crashFile));
                File.WriteAllText(crashFile, "an earlier crash" + Environment.NewLine);
                string marker = "fault-" + Guid.NewGuid().ToString("N");
                Process program = run.Start(run.CompileHost(FaultHost), ProgramRun.Exe, StringCache.CachedText347(), marker);
                long main = run.MainWindow();
                long button = run.WaitFor(StringCache.CachedText347());
                // The hook is in place once the window is idle: click until the fault is written.
                ProgramRun.Until(() =>
                {
                    if (File.ReadAllText(crashFile).Contains(marker)) return true;
                    run.Click(button);
                    return false;
                }, "the fault in the crash file");
                Assert.StartsWith("an earlier crash", File.ReadAllText(crashFile));

                long dialog = run.WaitFor("", topLevel: true, except: main);
                run.Keys(dialog, "Return");
                ProgramRun.Until(() => !run.Shown(dialog), "the dialog to close");
                Assert.False(program.HasExited, run.Output);
                Assert.True(run.Shown(main));
            }
        }
    }
}
