using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using App;
using LORRIMEX;
using ModbusTester;
using ModbusTester.Views;
using Xunit;

namespace Tests.ModbusTesterApp
{
    [Collection("ModbusTester UI")]
    public class SettingsTests
    {
        [Fact]
        public void SettingsFileKeepsEachSectionAcrossSaveAndLoad() => UiThread.Run(() =>
        {
            string config = Path.Combine(Path.GetTempPath(), "settings-config-" + Guid.NewGuid().ToString("N"));
            string previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            try
            {
                new AppSettings
                {
                    Language = StringCache.CachedText331(),
                    Theme = ThemeMode.Scuro,
                    Page = StringCache.CachedText239(),
                    Bounds = new[] { 10, 20, 1200, 800 },
                    LogMaxLines = 1500,
                    MasterLink = new LinkSettings { Kind = LinkKind.RtuTcp, Host = "127.0.0.1", Port = 1502 },
                    MasterEcho = true,
                    MasterWriteValues = "1, 2",
                    MasterOrder = WordOrder.CDAB,
                    SlaveLink = new LinkSettings { Kind = LinkKind.RtuSerial, Com = "/dev/ttyS3", Baud = 9600, Parity = Parity.Odd, DataBits = 7, StopBits = StopBits.Two },
                    SlaveAnyUnit = false,
                    SlaveArea = RModbusArea.Input,
                    SlaveFormat = ValueFormat.Float32
                }.Save();
                Assert.StartsWith(config, AppSettings.FilePath);

                AppSettings loaded = AppSettings.Load();
                Assert.Equal(StringCache.CachedText331(), loaded.Language);
                Assert.Equal(ThemeMode.Scuro, loaded.Theme);
                Assert.Equal(StringCache.CachedText239(), loaded.Page);
                Assert.Equal(new[] { 10, 20, 1200, 800 }, loaded.Bounds);
                Assert.Equal(1500, loaded.LogMaxLines);
                Assert.Equal(LinkKind.RtuTcp, loaded.MasterLink.Kind);
                Assert.Equal(1502, loaded.MasterLink.Port);
                Assert.True(loaded.MasterEcho);
                Assert.Equal("1, 2", loaded.MasterWriteValues);
                Assert.Equal(WordOrder.CDAB, loaded.MasterOrder);
                Assert.Equal("/dev/ttyS3", loaded.SlaveLink.Com);
                Assert.Equal(Parity.Odd, loaded.SlaveLink.Parity);
                Assert.Equal(StopBits.Two, loaded.SlaveLink.StopBits);
                Assert.False(loaded.SlaveAnyUnit);
                Assert.Equal(RModbusArea.Input, loaded.SlaveArea);
                Assert.Equal(ValueFormat.Float32, loaded.SlaveFormat);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
                if (Directory.Exists(config)) Directory.Delete(config, true);
            }
        });

        [Fact]
        public void ThemeReachesEveryPartOfThePage() => UiThread.Run(() =>
        {
            var page = new ModbusTesterPanel();
            try
            {
                ThemeManager.ApplyAndNotify(ThemeMode.Scuro);
                ThemeManager.ApplyTheme(page);
                Assert.True(ThemeManager.GetActivePalette().IsDark);
                var list = FindFirst<LogListPanel>(page);
                Assert.Equal(ThemePalette.Dark.ContentBackground, list.BackColor);
                ThemeManager.ApplyAndNotify(ThemeMode.Chiaro);
                ThemeManager.ApplyTheme(page);
                Assert.Equal(ThemePalette.Light.ContentBackground, list.BackColor);
            }
            finally
            {
                ThemeManager.ApplyAndNotify(ThemeMode.Sistema);
                page.Dispose();
            }
        });

        private static T FindFirst<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found) return found;
                T inner = FindFirst<T>(child);
                if (inner != null) return inner;
            }
            return null;
        }
    }
}
