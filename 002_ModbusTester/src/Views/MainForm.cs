/*
 * Main window that holds three pages (the RtuPanel poll page, the ModbusTesterPanel page and the
 * SettingsPanel) in one fill-docked panel, switches between them with header buttons, and shows a
 * combined status in the footer. The constructor builds the controls and restores the saved window
 * bounds. It then wires button clicks, panel status reports and settings requests to private
 * handlers, and finally applies the log limits, hex debug, the saved page and the theme in that
 * order. Most handlers end in PersistAll, which reads state back from both panels, the theme and
 * the window into AppSettings and saves it. On close the form persists its state unless a reset
 * deleted the settings file, and then disconnects both panels.
 */
using App;
using LORRIMEX;

namespace ModbusTester.Views;

public sealed class MainForm : Form
{
    private readonly AppSettings _settings;
    private readonly HeaderBar _header;
    private readonly NavButton _pollBtn;
    private readonly NavButton _logBtn;
    private readonly NavButton _settingsBtn;
    private readonly NavButton _themeBtn;
    private readonly NavButton _debugBtn;
    private readonly NavButton _logFormBtn;
    private readonly RtuPanel _pollCtrl;
    private readonly ModbusTesterPanel _logPage;
    private readonly SettingsPanel _settingsCtrl;
    private readonly StatusStrip _footer;
    private readonly Panel _homepage;
    /// <summary>
    /// Current page key, one of CachedText354, CachedText239 or CachedText362; SetPage turns any
    /// other value into CachedText354.
    /// </summary>
    private string _page;
    /// <summary>
    /// Last text and colour reported by each panel (port from the poll panel, slave from the log
    /// page); UpdateFooter combines them.
    /// </summary>
    private string _portText;
    private string _slaveText;
    private Color _portColor;
    private Color _slaveColor;
    /// <summary>
    /// Set only by ResetSettings after deleting the settings file, so that OnFormClosing does not
    /// write the file back while the app restarts.
    /// </summary>
    private bool _resetAppSettingsFile;
    /// <summary>
    /// Static, so the Logger handler in OpenLog is added at most once per process, even if more
    /// than one MainForm is created.
    /// </summary>
    private static bool LogFormShown;

    public MainForm(AppSettings settings)
    {
        _header = new HeaderBar();
        _pollBtn = new NavButton(StringCache.CachedText347(), true);
        _logBtn = new NavButton(StringCache.CachedText348(), true);
        _settingsBtn = new NavButton(LanguageSettings.Localize(StringCache.CachedText349(), StringCache.CachedText350()), true);
        _themeBtn = new NavButton(LanguageSettings.Localize(StringCache.CachedText351(), StringCache.CachedText352()), false);
        _debugBtn = new NavButton(StringCache.CachedText353(), false);
        _logFormBtn = new NavButton(StringCache.CachedText308(), false);

        _pollCtrl = new RtuPanel();
        _logPage = new ModbusTesterPanel();
        _footer = new StatusStrip();

        _homepage = new Panel { Dock = DockStyle.Fill };

        // Starting values shown until each panel reports its first status; both colours stay gray
        // until then.
        _page = StringCache.CachedText354();
        _portText = LanguageSettings.Localize(StringCache.CachedText355(), StringCache.CachedText356());
        _slaveText = LanguageSettings.Localize(StringCache.CachedText357(), StringCache.CachedText358());
        _portColor = Color.Gray;
        _slaveColor = Color.Gray;

        _settings = settings;
        _settingsCtrl = new SettingsPanel(settings);
        Text = StringCache.CachedText359();
        Font = ThemeManager.CaptionFont;
        MinimumSize = new Size(1100, 720);
        Size = new Size(1440, 920);
        StartPosition = FormStartPosition.CenterScreen;

        // The icon comes from an embedded resource; if the stream is null the form keeps its
        // default icon.
        using(var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(StringCache.CachedText360()))
        {
            if(stream is not null)
                Icon = new Icon(stream);
        }

        // Saved bounds are used only if there are four values, the width and height meet
        // MinimumSize, and the rectangle overlaps some screen. For example, [100,100,1200,800] is
        // accepted, while a saved width of 900 falls back to a centered 1440x920 window.
        var bounds = settings.Bounds;
        if(bounds is { Length: 4 }
           && bounds[2] >= MinimumSize.Width
           && bounds[3] >= MinimumSize.Height
           && IsVisibleOnAnyScreen(new Rectangle(bounds[0], bounds[1], bounds[2], bounds[3])))
        {
            StartPosition = FormStartPosition.Manual;
            Bounds = new Rectangle(bounds[0], bounds[1], bounds[2], bounds[3]);
        }

        _header.RightPanel.Controls.Add(_pollBtn);
        _header.RightPanel.Controls.Add(_logBtn);
        _header.RightPanel.Controls.Add(_settingsBtn);
        _header.LeftPanel.Controls.Add(_themeBtn);
        _header.LeftPanel.Controls.Add(_debugBtn);
        _header.LeftPanel.Controls.Add(_logFormBtn);

        // All three pages sit in the same fill panel; only their Visible flags, set in SetPage,
        // decide which one shows.
        _homepage.Controls.Add(_pollCtrl);
        _homepage.Controls.Add(_logPage);
        _homepage.Controls.Add(_settingsCtrl);

        // The fill panel is added before the footer and header, so WinForms lays it out after them
        // and it takes the space they leave.
        Controls.Add(_homepage);
        Controls.Add(_footer);
        Controls.Add(_header);

        _pollBtn.Click += (_, _) => SetPage(StringCache.CachedText354());
        _logBtn.Click += (_, _) => SetPage(StringCache.CachedText239());
        _settingsBtn.Click += (_, _) => SetPage(StringCache.CachedText362());
        // Each click cycles the theme Sistema to Chiaro to Scuro and back to Sistema; any other
        // mode also goes to Sistema.
        _themeBtn.Click += (_, _) =>
                           {
                               var mode = ThemeManager.GetCurrentMode() switch
                               {
                                   ThemeMode.Sistema => ThemeMode.Chiaro,
                                   ThemeMode.Chiaro => ThemeMode.Scuro,
                                   _ => ThemeMode.Sistema
                               };
                               SetTheme(mode);
                           };
        // Toggles the shared ThemeState flag and saves, because the one-argument overload
        // persists.
        _debugBtn.Click += (_, _) => SetDebugHex(!ThemeState.IsEnabled);
        _logFormBtn.Click += (_, _) => OpenLog();

        _pollCtrl.AddStatusReported((t, c) =>
                                    {
                                        _portText = t;
                                        _portColor = c;
                                        UpdateFooter();
                                    });
        _logPage.StatusReported += (t, c) =>
                                   {
                                       _slaveText = t;
                                       _slaveColor = c;
                                       UpdateFooter();
                                   };
        // ApplyTheme runs on every theme change; OnFormClosing removes it so the manager no longer
        // calls into a closed form.
        ThemeManager.AddThemeChanged(ApplyTheme);
        // Each settings request reaches its own handler: language, theme, hex debug, the log line
        // limit, log to file; the log button opens the log.
        _settingsCtrl.LanguageRequested += new Action<string>(SetLanguage);
        _settingsCtrl.ThemeRequested += new Action<ThemeMode>(SetTheme);
        _settingsCtrl.RLogRequested += new Action<bool>(SetDebugHex);
        // The new line limit is applied to both log boxes at once and then saved.
        _settingsCtrl.LogMaxRequested += (int max) =>
                                               {
                                                   _settings.LogMaxLines = max;
                                                   ApplyDebugSettings();
                                                   PersistAll();
                                               };
        _settingsCtrl.RLogToFileRequested += (bool on) =>
                                                {
                                                    _settings.RLogToFile = on;
                                                    Program.ApplyLogToFile(on);
                                                    PersistAll();
                                                };
        // A debug-hex change reported by the settings panel opens the log window.
        _settingsCtrl.SubscribeDebugHexChanged(new Action(OpenLog));
        _settingsCtrl.SubscribeLogToFileChanged(() =>
                                                {
                                                    PersistAll();
                                                    _pollCtrl.LogPanel().ValueBox.LogInfo(LanguageSettings.Localize(StringCache.CachedText739(), StringCache.CachedText740()));
                                                });
        _settingsCtrl.SubscribeThirdButton(new Action(ResetSettings));
        // Both panels take their values from settings before the form applies the log limits, hex
        // debug, page and theme below.
        _pollCtrl.ApplySettings(settings);
        _logPage.ApplySettings(settings);

        ApplyDebugSettings();
        // Passing false skips PersistAll, so building the form does not read the panels back and
        // save the file.
        SetDebugHex(settings.DebugHex, false);
        SetPage(settings.Page);
        ApplyTheme();
        _pollCtrl.LogPanel().ValueBox.LogInfo(StringCache.CachedText361());
    }

    /// <summary>
    /// True when the rectangle overlaps the working area of at least one screen, even partly.
    /// </summary>
    private static bool IsVisibleOnAnyScreen(Rectangle bounds) => Screen.AllScreens.Any(screen => screen.WorkingArea.IntersectsWith(bounds));

    /// <summary>
    /// The title bar theme needs a window handle, so it is applied again once the handle exists.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        ThemeManager.ApplyTitleBarTheme(this);
    }

    /// <summary>
    /// Shows the chosen page and marks its button. The settings page is shown but never stored in
    /// Page, so the next start opens the last poll or log page instead.
    /// </summary>
    private void SetPage(string page)
    {
        var isPage = page == StringCache.CachedText239() || page == StringCache.CachedText362();
        _page = isPage ? page : StringCache.CachedText354();
        _pollCtrl.Visible = _page == StringCache.CachedText354();
        _logPage.Visible = _page == StringCache.CachedText239();
        _settingsCtrl.Visible = _page == StringCache.CachedText362();
        _pollBtn.SetSelected(_page == StringCache.CachedText354());
        _logBtn.SetSelected(_page == StringCache.CachedText239());
        _settingsBtn.SetSelected(_page == StringCache.CachedText362());
        if(_page != StringCache.CachedText362())
            _settings.Page = _page;
        UpdateFooter();
    }

    private void SetDebugHex(bool on)
    {
        SetDebugHex(on, true);
    }

    /// <summary>
    /// Updates the shared flag, the stored setting, the button look and text, and the settings
    /// panel. The persist argument is false only at startup.
    /// </summary>
    private void SetDebugHex(bool on, bool persist)
    {
        ThemeState.IsEnabled = on;
        _settings.DebugHex = on;
        _debugBtn.SetSelected(on);
        _debugBtn.Text = on ? StringCache.CachedText353() : StringCache.CachedText363();
        _settingsCtrl.ApplySettings();
        if(persist)
            PersistAll();
    }

    /// <summary>
    /// ApplyAndNotify also fires the theme-changed handlers, including ApplyTheme, before the
    /// settings panel refreshes and the state is saved.
    /// </summary>
    private void SetTheme(ThemeMode mode)
    {
        _settings.Theme = mode;
        ThemeManager.ApplyAndNotify(mode);
        _settingsCtrl.ApplySettings();
        PersistAll();
    }

    private void ApplyDebugSettings()
    {
        _pollCtrl.LogPanel().ValueBox.MaxEntries = _settings.LogMaxLines;
        _logPage.LogPanel().ValueBox.MaxEntries = _settings.LogMaxLines;
    }

    /// <summary>
    /// The footer leads with the status of the page on screen. When the log page is visible, it
    /// shows the slave text in the slave colour, with CachedText364 and the port text appended only
    /// if the poll panel has an active link. Otherwise the port text comes first in the same way.
    /// </summary>
    private void UpdateFooter()
    {
        if(_logPage.Visible)
        {
            _footer.SetStatus(_slaveText + (_pollCtrl.HasActiveLink() ? StringCache.CachedText364() + _portText : StringCache.CachedText0()), _slaveColor);
            return;
        }
        _footer.SetStatus(_portText + (_logPage.HasActiveLink() ? StringCache.CachedText364() + _slaveText : StringCache.CachedText0()), _portColor);
    }

    private void ApplyTheme()
    {
        _themeBtn.Text = LanguageSettings.Localize(StringCache.CachedText365(), StringCache.CachedText366()) + ControlFactory.ThemeLabel(ThemeManager.GetCurrentMode());
        // The button is resized to its new text plus 26 pixels, because the theme label changes
        // with the mode.
        _themeBtn.Width = TextRenderer.MeasureText(_themeBtn.Text, _themeBtn.Font).Width + 26;
        BackColor = ThemeManager.GetActivePalette().WindowBackground;
        _homepage.BackColor = ThemeManager.GetActivePalette().WindowBackground;
        ThemeManager.ApplyTheme(this);
        ThemeManager.ApplyTitleBarTheme(this);
        UpdateFooter();
    }

    /// <summary>
    /// Settings are rebuilt from live state rather than trusted as they are.
    /// </summary>
    private void PersistAll()
    {
        _pollCtrl.ReadSettings(_settings);
        _logPage.ReadSettings(_settings);
        _settings.Theme = ThemeManager.GetCurrentMode();
        _settings.DebugHex = ThemeState.IsEnabled;
        // When the window is maximized or minimized, RestoreBounds gives its normal-state
        // rectangle, so the next start restores a normal-sized window.
        var b = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
        _settings.Bounds = [b.X, b.Y, b.Width, b.Height];
        _settings.Save();
    }

    /// <summary>
    /// The language is saved first; a restart is offered only if the new language differs from
    /// DetectLanguage. The message text depends on whether lang equals CachedText331, with an extra
    /// part added when either panel has an active link.
    /// </summary>
    private void SetLanguage(string lang)
    {
        _settings.Language = lang;
        PersistAll();
        if(lang == LanguageSettings.DetectLanguage())
            return;
        var msg = lang == StringCache.CachedText331()
            ? StringCache.CachedText369() + (_pollCtrl.HasActiveLink() || _logPage.HasActiveLink()
                                           ? StringCache.CachedText370()
                                           : StringCache.CachedText0())
            : StringCache.CachedText367() + (_pollCtrl.HasActiveLink() || _logPage.HasActiveLink()
                                           ? StringCache.CachedText368()
                                           : StringCache.CachedText0());
        if(MessageBox.Show(this, msg, StringCache.CachedText371(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            RestartApp();
    }

    /// <summary>
    /// The app restarts even if deleting the file fails (the failure is logged).
    /// _resetAppSettingsFile stops the closing form from saving the file again.
    /// </summary>
    private void ResetSettings()
    {
        if(MessageBox.Show(this, LanguageSettings.Localize(StringCache.CachedText372(), StringCache.CachedText373()), StringCache.CachedText371(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            return;
        try
        {
            File.Delete(AppSettings.FilePath);
        }
        catch(Exception ex)
        {
            Toolkit.Logger.WriteLine(StringCache.CachedText374() + ex.Message);
        }
        _resetAppSettingsFile = true;
        RestartApp();
    }

    /// <summary>
    /// Environment.Exit ends this process right after Application.Restart has started a new
    /// instance.
    /// </summary>
    private void RestartApp()
    {
        Application.Restart();
        Environment.Exit(0);
    }

    /// <summary>
    /// LogForm.Istanza is one shared window. On the first call, a Logger handler is added that
    /// sends each logged string to it on the UI thread through BeginInvoke, and skips strings once
    /// this form is disposed.
    /// </summary>
    private void OpenLog()
    {
        var log = LogForm.Istanza;

        if(!LogFormShown)
        {
            LogFormShown = true;
            log.label = StringCache.CachedText375();
            Toolkit.Logger.AddLineWritten((sender, _) =>
                                           {
                                               if(sender is string text && !IsDisposed)
                                                   BeginInvoke(new Action(() => log.add(text)));
                                           });
            Toolkit.Logger.WriteLine(LanguageSettings.Localize(StringCache.CachedText376(), StringCache.CachedText377()));
        }

        log.Show();
        log.BringToFront();
    }

    /// <summary>
    /// The base call raises FormClosing first. The form then saves unless a reset is under way,
    /// detaches the theme handler and disconnects both panels.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);
        if(!_resetAppSettingsFile)
            PersistAll();
        ThemeManager.RemoveThemeChanged(ApplyTheme);
        _pollCtrl.Disconnect();
        _logPage.DisconnectAsync();
    }
}
