using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.Transport
{
    /// <summary>
    /// Screen reads keys and places text through the real console, so each test runs a small host
    /// program (compiled with mcs against Transport.dll) in a detached 80x24 tmux session, types
    /// keys with send-keys and reads the screen with capture-pane.
    /// </summary>
    public class ConsoleUiTests : IDisposable
    {
        private const string HostSource = @"
using System; using System.IO; using Transport;
class Host {
    static void Main(string[] a) {
        ColorPair p = Screen.CreatePair(1, ProcessState.White, ProcessState.Blue);
        Screen.Begin();
        if (a[0] == ""panel"") {
            var panel = new Panel(10, 5, 30, 6, p);
            panel.Draw(""Box"");
            panel.SetRow(0, ""alpha"");
            panel.SetRow(1, ""beta"");
            Screen.Flush();
            Screen.ReadKey();
            Screen.Shutdown();
            return;
        }
        var menu = new Menu { TitlePair = p, SelectedTitlePair = p, ItemPair = p, SelectedPair = p };
        menu.AddGroup("" A "").AddEntry(""One"", 1).AddSeparator().AddEntry(""Two"", 2);
        menu.AddGroup("" B "").AddEntry(""Three"", 3).AddEntry(""Four"", 4);
        int value = menu.Show(null, null);
        Screen.Shutdown();
        File.WriteAllText(a[1], value.ToString());
    }
}";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "ui-" + Guid.NewGuid().ToString("N"));

        private string Run(string file, string args, bool check = true)
        {
            var psi = new ProcessStartInfo(file, args)
            {   UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8 };
            using (Process p = Process.Start(psi))
            {   string output = p.StandardOutput.ReadToEnd();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (check && p.ExitCode != 0) throw new Exception(file + " " + args + ": " + error);
                return output;
            }
        }

        private string Tmux(string args) => Run("tmux", "-S " + Path.Combine(dir, "s") + " " + args);

        private void StartHost(string args)
        {
            Directory.CreateDirectory(dir);
            string lib = Path.GetDirectoryName(typeof(global::Transport.Screen).Assembly.Location);
            File.WriteAllText(Path.Combine(dir, "host.cs"), HostSource);
            Run("mcs", "-r:" + Path.Combine(lib, "Transport.dll") + " -out:" + Path.Combine(dir, "host.exe") + " " + Path.Combine(dir, "host.cs"));
            Tmux("-f /dev/null new-session -d -x 80 -y 24 \"MONO_PATH=" + lib + " mono " + Path.Combine(dir, "host.exe") + " " + args + "\"");
        }

        private string[] WaitForScreen(string text)
        {
            for (int i = 0; i < 200; i++)
            {   string screen = Tmux("capture-pane -p");
                if (screen.Contains(text)) return screen.Split('\n');
                Thread.Sleep(100);
            }
            throw new TimeoutException(text + " never appeared");
        }

        [Theory]
        [InlineData("Right Down Left Down Enter", 2)]
        [InlineData("Down Escape", -1)]
        public void MenuReturnsTheValueTheKeysChoose(string keys, int expected)
        {
            string result = Path.Combine(dir, "result");
            StartHost("menu " + result);
            WaitForScreen("One");
            Tmux("send-keys " + keys);

            for (int i = 0; i < 200 && !File.Exists(result); i++) Thread.Sleep(100);
            Thread.Sleep(100);
            Assert.Equal(expected.ToString(), File.ReadAllText(result));
        }

        [Fact]
        public void PanelRowsLandInsideItsBorder()
        {
            StartHost("panel");
            string[] lines = WaitForScreen("beta");

            Assert.Equal(7, Array.FindIndex(lines, l => l.Contains("alpha")));
            Assert.Equal(12, lines[7].IndexOf("alpha"));
            Assert.Equal(12, lines[8].IndexOf("beta"));
            Assert.Equal(new string('─', 28), lines[10].Substring(11, 28));
            Assert.Equal(40, lines[10].TrimEnd().Length);
            for (int row = 6; row <= 9; row++)
            {   Assert.NotEqual(' ', lines[row][10]);
                Assert.Equal(lines[row][10], lines[row][39]);
            }
        }

        public void Dispose()
        {
            try { Tmux("kill-server"); } catch { }
            try { Directory.Delete(dir, true); } catch { }
        }
    }
}
