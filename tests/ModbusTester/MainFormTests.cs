using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App;
using App.Logging;
using LORRIMEX;
using ModbusTester;
using ModbusTester.Views;
using Xunit;

namespace Tests.ModbusTesterApp
{
    /// <summary>The jobs of the header buttons and the settings page, on the main window as Program makes it.</summary>
    [Collection("ModbusTester UI")]
    public class MainFormTests
    {
        [Fact]
        public void ThemeButtonCyclesSystemLightDarkAndTheSettingsComboPicksOne() => UiThread.Run(() =>
        {
            using (var host = new MainFormHost(s => s.Theme = ThemeMode.Sistema))
            {
                string caption = LanguageSettings.Localize(StringCache.CachedText365(), StringCache.CachedText366());
                NavButton button = host.Find<NavButton>(b => b.Text.StartsWith(caption));
                ComboBox combo = host.Find<ComboBox>(c => c.Items.Contains(ControlFactory.ThemeLabel(ThemeMode.Scuro)));
                foreach (ThemeMode next in new[] { ThemeMode.Chiaro, ThemeMode.Scuro, ThemeMode.Sistema })
                {
                    button.PerformClick();
                    Assert.Equal(next, ThemeManager.GetCurrentMode());
                    Assert.Equal(caption + ControlFactory.ThemeLabel(next), button.Text);
                    Assert.Equal((int)next, combo.SelectedIndex);
                    Assert.Equal(next, MainFormHost.Saved.Theme);
                }

                combo.SelectedIndex = (int)ThemeMode.Scuro;
                Assert.Equal(ThemePalette.Dark.WindowBackground, host.Form.BackColor);
                Assert.Equal(caption + ControlFactory.ThemeLabel(ThemeMode.Scuro), button.Text);
                Assert.Equal(ThemeMode.Scuro, MainFormHost.Saved.Theme);
                combo.SelectedIndex = (int)ThemeMode.Chiaro;
                Assert.Equal(ThemePalette.Light.WindowBackground, host.Form.BackColor);
            }
        });

        [Fact]
        public void HexDebugButtonAndCheckBoxSwitchTheFramesInTheLog() => UiThread.Run(() =>
        {
            using (var host = new MainFormHost(s => s.DebugHex = true))
            {
                NavButton button = host.Find<NavButton>(b => b.Text == StringCache.CachedText353());
                CheckBox box = host.Find<CheckBox>(c => c.Text == LanguageSettings.Localize(StringCache.CachedText292(), StringCache.CachedText293()));
                LogView log = host.Find<RtuPanel>().LogPanel().ValueBox;
                byte[] frame = { 1, 3, 0, 0, 0, 1, 0x84, 0x0A };
                MainFormHost.Wait(() => log.Items.Count > 0, "the start line");
                int lines = log.Items.Count;

                button.PerformClick();
                Assert.False(box.Checked);
                Assert.Equal(StringCache.CachedText363(), button.Text);
                Assert.False(MainFormHost.Saved.DebugHex);
                log.LogBytes(true, frame, false, true);
                MainFormHost.Pump(300);
                Assert.Equal(lines, log.Items.Count);

                box.Checked = true;
                Assert.Equal(StringCache.CachedText353(), button.Text);
                Assert.True(MainFormHost.Saved.DebugHex);
                log.LogBytes(true, frame, false, true);
                MainFormHost.Wait(() => log.Items.Count == lines + 1, "the frame in the log");
            }
        });

        [Fact]
        public void LogLineLimitCutsBothLogsAndIsSaved() => UiThread.Run(() =>
        {
            using (var host = new MainFormHost())
            {
                host.Find<NumericUpDown>(n => n.Maximum == 100000).Value = 500;
                LogView master = host.Find<RtuPanel>().LogPanel().ValueBox;
                Assert.Equal(500, host.Find<ModbusTesterPanel>().LogPanel().ValueBox.MaxEntries);
                Assert.Equal(500, MainFormHost.Saved.LogMaxLines);

                for (int i = 1; i <= 600; i++)
                    master.LogInfo("line " + i);
                MainFormHost.Wait(() => master.Items.Count == 500 && master.Items[499].ToString().EndsWith("line 600"), "the log cut to 500 lines");
                Assert.EndsWith("line 101", master.Items[0].ToString());
            }
        });

        [Fact]
        public void SaveNowWritesWhatThePagesShow() => UiThread.Run(() =>
        {
            using (var host = new MainFormHost())
            {
                File.Delete(AppSettings.FilePath);
                RtuPanel page = host.Find<RtuPanel>();
                MainFormHost.All(page).OfType<TextBox>().First(t => t.Text == new LinkSettings().Host).Text = "127.0.0.9";
                host.OpenSettingsPage();
                host.Find<PrimaryButton>(b => b.Text == LanguageSettings.Localize(StringCache.CachedText317(), StringCache.CachedText318())).PerformClick();

                Assert.Equal("127.0.0.9", MainFormHost.Saved.MasterLink.Host);
                string saved = LanguageSettings.Localize(StringCache.CachedText739(), StringCache.CachedText740());
                MainFormHost.Wait(() => page.LogPanel().ValueBox.GetText(false).Contains(saved), "the saved line in the master log");
            }
        });

        [Fact]
        public void LogWindowOpensFromTheHeaderAndTheSettingsPageAndShowsLinesLoggedAfterwards() => UiThread.Run(() =>
        {
            // A log window of this test's own, empty, in the place MainForm takes it from (other
            // tests' lines would fill the shared one up to its limit); the thread gets its message
            // queue before the window's refresh timer starts.
            Application.DoEvents();
            LogForm shared = LogForm.Istanza;
            LogForm.Istanza = new LogForm();
            try
            {
                using (var host = new MainFormHost())
                {
                    LogForm log = LogForm.Istanza;
                    host.Find<NavButton>(b => b.Text == StringCache.CachedText308()).PerformClick();
                    Assert.True(log.Visible);
                    MainFormHost.Wait(() => Rows(log) >= 1, "the log window's first line: " + log.Text);
                    int rows = Rows(log);
                    global::Toolkit.Logger.Write("a line logged afterwards");
                    MainFormHost.Wait(() => Rows(log) == rows + 1, "the new line in the log window: " + log.Text);

                    log.Hide();
                    host.OpenSettingsPage();
                    host.Find<PrimaryButton>(b => b.Text == LanguageSettings.Localize(StringCache.CachedText311(), StringCache.CachedText312())).PerformClick();
                    Assert.True(log.Visible);
                    log.Hide();
                }
            }
            finally
            {
                LogForm.Istanza = shared;
            }
        });

        /// <summary>The row count the log window shows in its title, after MainForm's label.</summary>
        private static int Rows(Form log)
        {
            Match m = Regex.Match(log.Text, "^" + Regex.Escape(StringCache.CachedText375()) + @" \((\d+) row\)$");
            return m.Success ? int.Parse(m.Groups[1].Value) : -1;
        }
    }
}
