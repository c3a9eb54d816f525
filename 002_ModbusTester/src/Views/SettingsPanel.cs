/*
 * Builds a settings page of four cards laid out in two columns and mirrors an AppSettings object
 * into them. ApplySettings copies the settings into the controls with _loading set, so those
 * writes raise none of the change events. When the user edits a control, its handler raises one of
 * the public request events with the new value and leaves saving and applying it to subscribers.
 * The three action buttons call parameterless handler lists filled through the
 * Subscribe/Unsubscribe pairs, and the link button opens a target through the shell.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using App;
using Toolkit;

namespace ModbusTester.Views;

/// <summary>
///     Settings page: form-section cards for general options, logging, tools and an About card
///     with version information and a link button.
/// </summary>
public sealed class SettingsPanel : UserControl
{
    private const int CardWidth = 380;
    private readonly AppSettings _settings;
    /// <summary>
    /// True only inside ApplySettings; every change handler checks it so loading values does not
    /// echo back as requests.
    /// </summary>
    private bool _loading;

    /// <summary>
    /// Multicast handler lists managed by the Subscribe/Unsubscribe methods below.
    /// </summary>
    private Action? _debugHexChanged;
    private Action? _logToFileChanged;
    private Action? _thirdButton;

    private readonly ComboBox _language = ControlFactory.CreateComboBox(false);
    private readonly ComboBox _theme = ControlFactory.CreateComboBox(false);
    private readonly CheckBox _debugHex = new() { AutoSize = true };
    /// <summary>
    /// Range 500 to 100000, starting at 5000; ApplySettings clamps to the same range.
    /// </summary>
    private readonly NumericUpDown _logMax = ControlFactory.CreateNumericUpDown(500, 100000, 5000);
    private readonly CheckBox _logToFile = new() { AutoSize = true };

    public SettingsPanel(AppSettings settings)
    {
        _settings = settings;
        Dock = DockStyle.Fill;

        _language.Items.AddRange([StringCache.CachedText290(), StringCache.CachedText291()]);
        // Items go in enum order, so SelectedIndex equals (int)ThemeMode only while the enum's
        // values run 0, 1, 2 and so on.
        foreach (ThemeMode mode in Enum.GetValues<ThemeMode>())
        {
            _ = _theme.Items.Add(ControlFactory.ThemeLabel(mode));
        }

        _logMax.Increment = 500;

        _debugHex.Text = LanguageSettings.Localize(StringCache.CachedText292(), StringCache.CachedText293());
        _logToFile.Text = LanguageSettings.Localize(StringCache.CachedText294(), StringCache.CachedText295());

        FormSection general = new(LanguageSettings.Localize(StringCache.CachedText296(), StringCache.CachedText297()), CardWidth, 140);
        general.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText298(), StringCache.CachedText299()), _language);
        general.AddField(ControlFactory.CreateLabel(LanguageSettings.Localize(StringCache.CachedText300(), StringCache.CachedText301()), CardWidth));
        general.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText302(), StringCache.CachedText303()), _theme);
        // AddField returns the added control, which gets an 8 px top gap here.
        general.AddField(_debugHex).Margin = new Padding(0, 8, 0, 0);
        general.AddLabeledField(LanguageSettings.Localize(StringCache.CachedText304(), StringCache.CachedText305()), _logMax);
        general.AddField(ControlFactory.CreateLabel(LanguageSettings.Localize(StringCache.CachedText306(), StringCache.CachedText307()), CardWidth));

        FormSection logging = new(StringCache.CachedText308(), CardWidth, 100);
        logging.AddField(ControlFactory.CreateLabel(LanguageSettings.Localize(StringCache.CachedText309(), StringCache.CachedText310()), CardWidth));
        logging.AddField(_logToFile).Margin = new Padding(0, 8, 0, 0);
        PrimaryButton logButton = new(LanguageSettings.Localize(StringCache.CachedText311(), StringCache.CachedText312()), StopBits2.Secondary) { Width = 150 };
        logging.AddField(ControlFactory.CreateButtonRow(new Control[] { logButton }));

        FormSection tools = new(LanguageSettings.Localize(StringCache.CachedText313(), StringCache.CachedText314()), CardWidth, 100);
        tools.AddField(ControlFactory.CreateLabel(LanguageSettings.Localize(StringCache.CachedText315(), StringCache.CachedText316()), CardWidth));
        PrimaryButton firstToolButton = new(LanguageSettings.Localize(StringCache.CachedText317(), StringCache.CachedText318()), StopBits2.Primary) { Width = 100 };
        PrimaryButton secondToolButton = new(LanguageSettings.Localize(StringCache.CachedText319(), StringCache.CachedText320()), StopBits2.Danger) { Width = 100 };
        tools.AddField(ControlFactory.CreateButtonRow(new Control[] { firstToolButton, secondToolButton }));

        FormSection about = new(LanguageSettings.Localize(StringCache.CachedText321(), StringCache.CachedText322()), CardWidth, 100);
        // Shows Major, Minor and Build joined by a separator; a null Version falls back to a
        // cached text.
        Version? version = Assembly.GetExecutingAssembly().GetName().Version;
        Label versionLabel = new()
        {
            Text = StringCache.CachedText323() + (version != null
                ? version.Major + StringCache.CachedText37() + version.Minor + StringCache.CachedText37() + version.Build
                : StringCache.CachedText0()),
            AutoSize = true,
            Font = ThemeManager.RegularFont,
            Margin = new Padding(0, 2, 0, 2)
        };
        about.AddField(versionLabel);
        about.AddField(ControlFactory.CreateLabel(LanguageSettings.Localize(StringCache.CachedText324(), StringCache.CachedText325()), CardWidth));
        about.AddField(ControlFactory.CreateLabel(StringCache.CachedText326() + LanguageSettings.Localize(StringCache.CachedText327(), StringCache.CachedText328()), CardWidth));
        about.AddField(ControlFactory.CreateLabel(StringCache.CachedText329() + Environment.Version, CardWidth));
        PrimaryButton linkButton = new(StringCache.CachedText330(), StopBits2.Secondary) { Width = 150 };
        about.AddField(ControlFactory.CreateButtonRow(new Control[] { linkButton }));

        // The root wraps, so the right column moves below the left one when the page is too narrow
        // for both.
        FlowLayoutPanel root = new()
        {
            Dock = DockStyle.Fill,
            AutoScroll = true,
            WrapContents = true,
            FlowDirection = FlowDirection.LeftToRight,
            Padding = new Padding(14)
        };
        FlowLayoutPanel leftColumn = CreateColumn(general, logging);
        FlowLayoutPanel rightColumn = CreateColumn(tools, about);
        root.Controls.Add(leftColumn);
        root.Controls.Add(rightColumn);
        Controls.Add(root);

        _language.SelectedIndexChanged += OnLanguageChanged;
        _theme.SelectedIndexChanged += OnThemeChanged;
        _debugHex.CheckedChanged += OnDebugHexChanged;
        _logMax.ValueChanged += OnLogMaxChanged;
        _logToFile.CheckedChanged += OnLogToFileChanged;
        logButton.Click += OnLogButtonClicked;
        firstToolButton.Click += OnFirstToolButtonClicked;
        secondToolButton.Click += OnSecondToolButtonClicked;
        // Handlers are wired before ApplySettings, so the _loading guard is what keeps the first
        // load from raising requests.
        linkButton.Click += OpenProjectLink;

        ApplySettings();
    }

    private static FlowLayoutPanel CreateColumn(params Control[] cards)
    {
        // Each column grows to fit its cards, stacks them top-down without wrapping and keeps 14
        // px from the next column.
        FlowLayoutPanel column = new()
        {
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            Margin = new Padding(0, 0, 14, 0)
        };
        column.Controls.AddRange(cards);
        return column;
    }

    /// <summary>
    ///     Refreshes the controls from the current settings without raising change events.
    /// </summary>
    public void ApplySettings()
    {
        _loading = true;
        // Index 1 matches one language code; any other stored value, including an unknown one,
        // selects index 0.
        _language.SelectedIndex = _settings.Language == StringCache.CachedText331() ? 1 : 0;
        _theme.SelectedIndex = (int)_settings.Theme;
        _debugHex.Checked = _settings.DebugHex;
        // NumericUpDown throws when Value is set outside Minimum..Maximum, so out-of-range stored
        // values are clamped first.
        _logMax.Value = Math.Clamp(_settings.LogMaxLines, 500, 100000);
        _logToFile.Checked = _settings.RLogToFile;
        _loading = false;
    }

    public event Action<string>? LanguageRequested;
    public event Action<ThemeMode>? ThemeRequested;
    public event Action<bool>? RLogRequested;
    public event Action<int>? LogMaxRequested;
    public event Action<bool>? RLogToFileRequested;

    public void SubscribeDebugHexChanged(Action handler)
    {
        // Adding the same handler twice makes it run twice per click; removing one that is not
        // registered does nothing.
        _debugHexChanged += handler;
    }

    public void UnsubscribeDebugHexChanged(Action handler)
    {
        _debugHexChanged -= handler;
    }

    public void SubscribeLogToFileChanged(Action handler)
    {
        _logToFileChanged += handler;
    }

    public void UnsubscribeLogToFileChanged(Action handler)
    {
        _logToFileChanged -= handler;
    }

    public void SubscribeThirdButton(Action handler)
    {
        _thirdButton += handler;
    }

    public void UnsubscribeThirdButton(Action handler)
    {
        _thirdButton -= handler;
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        if (!_loading)
        {
            // Turns the index back into a language code, the reverse of the mapping in
            // ApplySettings.
            LanguageRequested?.Invoke(_language.SelectedIndex == 1 ? StringCache.CachedText331() : StringCache.CachedText332());
        }
    }

    private void OnThemeChanged(object? sender, EventArgs e)
    {
        if (!_loading)
        {
            // Relies on the item order matching the enum values, as noted where the items are
            // added.
            ThemeRequested?.Invoke((ThemeMode)_theme.SelectedIndex);
        }
    }

    private void OnDebugHexChanged(object? sender, EventArgs e)
    {
        if (!_loading)
        {
            RLogRequested?.Invoke(_debugHex.Checked);
        }
    }

    private void OnLogMaxChanged(object? sender, EventArgs e)
    {
        if (!_loading)
        {
            LogMaxRequested?.Invoke((int)_logMax.Value);
        }
    }

    private void OnLogToFileChanged(object? sender, EventArgs e)
    {
        if (!_loading)
        {
            RLogToFileRequested?.Invoke(_logToFile.Checked);
        }
    }

    private void OnLogButtonClicked(object? sender, EventArgs e)
    {
        // Each button passes its click, with no arguments, to the handlers registered through one
        // of the Subscribe methods.
        _debugHexChanged?.Invoke();
    }

    private void OnFirstToolButtonClicked(object? sender, EventArgs e)
    {
        _logToFileChanged?.Invoke();
    }

    private void OnSecondToolButtonClicked(object? sender, EventArgs e)
    {
        _thirdButton?.Invoke();
    }

    private static void OpenProjectLink(object? sender, EventArgs e)
    {
        try
        {
            // UseShellExecute lets the operating system open the target with its default handler
            // instead of starting it as an executable.
            _ = Process.Start(new ProcessStartInfo(StringCache.CachedText337()) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            // A failure to open is written to the log with its message and is not rethrown to the
            // UI.
            Logger.Write(StringCache.CachedText374() + ex.Message);
        }
    }
}
