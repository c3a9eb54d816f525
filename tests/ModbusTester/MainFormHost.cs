using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ModbusTester;
using ModbusTester.Views;

namespace Tests.ModbusTesterApp
{
    /// <summary>
    /// The main window as Program.Main makes it: settings loaded from the settings file (here in a
    /// temp folder, through XDG_CONFIG_HOME), language, theme and log-to-file applied, then
    /// new MainForm(settings), shown, on a WinForms synchronisation context. Dispose closes it
    /// (which saves, as on exit) and puts the shared state back.
    /// </summary>
    internal sealed class MainFormHost : IDisposable
    {
        private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
        private readonly string previousConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly CultureInfo previousUiCulture = CultureInfo.DefaultThreadCurrentUICulture;
        private readonly CultureInfo previousThreadCulture = Thread.CurrentThread.CurrentUICulture;
        private readonly string previousLanguage = LanguageSettings.Language;
        private readonly bool previousHex = ThemeState.IsEnabled;
        private readonly bool previousLogEnabled = global::Toolkit.Logger.Enabled;
        private readonly string config = Path.Combine(Path.GetTempPath(), "main-form-config-" + Guid.NewGuid().ToString("N"));
        public readonly MainForm Form;

        /// <summary>Stores settings (the running language unless changed) and starts from them.</summary>
        public MainFormHost(Action<AppSettings> stored = null)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var first = new AppSettings { Language = LanguageSettings.Language };
            stored?.Invoke(first);
            first.Save();

            AppSettings settings = AppSettings.Load();
            LanguageSettings.SetLanguage(settings.Language);
            ThemeManager.ApplyThemeMode(settings.Theme);
            Program.ApplyLogToFile(settings.RLogToFile);
            Form = new MainForm(settings);
            Form.Show();
        }

        /// <summary>What the settings file holds now.</summary>
        public static AppSettings Saved => AppSettings.Load();

        public T Find<T>(Func<T, bool> match = null) where T : Control => All(Form).OfType<T>().First(match ?? (c => true));

        public static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in All(child)) yield return inner;
            }
        }

        /// <summary>The header's settings page button, as a user switches to the page.</summary>
        public void OpenSettingsPage() =>
            Find<NavButton>(b => b.Text == LanguageSettings.Localize(App.StringCache.CachedText349(), App.StringCache.CachedText350())).PerformClick();

        /// <summary>Pumps messages until done holds.</summary>
        public static void Wait(Func<bool> done, string what, int timeoutMs = 5000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!done())
            {
                if (DateTime.UtcNow > end) throw new TimeoutException("waited for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Pumps messages for a while (for what must not happen).</summary>
        public static void Pump(int ms)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
            while (DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            ThemeManager.ApplyAndNotify(ThemeMode.Sistema);
            ThemeState.IsEnabled = previousHex;
            global::Toolkit.Logger.Enabled = previousLogEnabled;
            LanguageSettings.SetLanguage(previousLanguage);
            CultureInfo.DefaultThreadCurrentUICulture = previousUiCulture;
            Thread.CurrentThread.CurrentUICulture = previousThreadCulture;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousConfig);
            SynchronizationContext.SetSynchronizationContext(previousContext);
            try { Directory.Delete(config, true); } catch (IOException) { }
        }
    }
}
