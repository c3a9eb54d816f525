/*
 * Holds the application-wide theme. A mode is resolved by RefreshPalette into one of two
 * ThemePalette instances, and ApplyAndNotify fires the themeChanged delegate after a switch.
 * ApplyTheme walks a control tree and sets colors by control type. Text and numeric inputs lose
 * their native border and instead get a rounded one drawn by their parent's Paint handler; two
 * sets record the hooked inputs and parents so each event handler is added only once.
 * ApplyTitleBarTheme asks DWM to match the window caption on Windows. Small helpers build rounded
 * paths and blend or contrast colors.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App;
using Microsoft.Win32;

namespace ModbusTester.Views;

public static class ThemeManager
{
    public static readonly Color NeonCyan = Color.FromArgb(0, 255, 240);
    public static readonly Color SoftViolet = Color.FromArgb(127, 119, 221);
    public static readonly Color Ink = Color.FromArgb(8, 8, 16);
    public static readonly Color Teal = Color.FromArgb(0, 154, 168);
    public static readonly Color Indigo = Color.FromArgb(108, 99, 211);


    public static readonly Font CaptionFont = new(StringCache.bag(), 9f);
    public static readonly Font RegularFont = new(StringCache.CachedText342(), 9f);
    public static readonly Font GridHeaderFont = new(StringCache.CachedText342(), 8.25f);
    public static readonly Font GridCellFont = new(StringCache.bah(), 9.75f);


    /// <summary>
    /// Until ApplyThemeMode or ApplyAndNotify calls RefreshPalette, the Light palette is active
    /// even if the system is in dark mode.
    /// </summary>
    private static ThemeMode currentMode = ThemeMode.Sistema;
    private static ThemePalette activePalette = ThemePalette.Light;
    private static Action? themeChanged;

    public static readonly Padding DefaultPadding = new(6, 7, 6, 7);
    /// <summary>
    /// Parents whose Paint event already draws input borders, so repeated ApplyTheme calls do not
    /// stack handlers.
    /// </summary>
    private static readonly HashSet<Control> paintedParents = [];
    private static readonly HashSet<Control> hookedInputs = [];

    /// <summary>
    /// Returns an HRESULT, where 0 means success.
    /// </summary>
    [DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
    private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

    public static ThemeMode GetCurrentMode() { return currentMode; }
    private static void SetCurrentMode(ThemeMode mode) { currentMode = mode; }
    public static ThemePalette GetActivePalette() { return activePalette; }
    private static void SetActivePalette(ThemePalette palette) { activePalette = palette; }

    /// <summary>
    /// Lock-free subscription. The new combined delegate is built from a snapshot and stored only
    /// if the field still holds that snapshot; if another thread changed it first, the loop retries
    /// with that thread's value.
    /// </summary>
    public static void AddThemeChanged(Action handler)
    {
        Action? current = themeChanged;
        Action? previous;
        do
        {
            previous = current;
            Action? combined = previous + handler;
            current = Interlocked.CompareExchange(ref themeChanged, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Removing a handler that is not subscribed leaves the delegate unchanged. Removing the last
    /// handler leaves null.
    /// </summary>
    public static void RemoveThemeChanged(Action handler)
    {
        Action? current = themeChanged;
        Action? previous;
        do
        {
            previous = current;
            Action? remaining = previous - handler;
            current = Interlocked.CompareExchange(ref themeChanged, remaining, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Sets the palette without firing themeChanged. It then subscribes so that, while the mode is
    /// Sistema, a General preference change re-reads the system setting and notifies listeners.
    /// Each call adds one more subscription.
    /// </summary>
    public static void ApplyThemeMode(ThemeMode mode)
    {
        SetCurrentMode(mode);
        RefreshPalette();
        SystemEvents.UserPreferenceChanged += static delegate(object _, UserPreferenceChangedEventArgs args)
        {
            if (GetCurrentMode() == ThemeMode.Sistema && args.Category == UserPreferenceCategory.General)
                ApplyAndNotify(ThemeMode.Sistema);
        };
    }

    public static void ApplyAndNotify(ThemeMode mode)
    {
        SetCurrentMode(mode);
        RefreshPalette();
        // Handlers run synchronously on the caller's thread. The null check covers the case where
        // nobody is subscribed.
        themeChanged?.Invoke();
    }

    /// <summary>
    /// Picks the palette from the mode.
    /// </summary>
    private static void RefreshPalette()
    {
        // Scuro always means dark and Sistema follows the registry. Every other mode gives Light.
        var dark = GetCurrentMode() == ThemeMode.Scuro || (GetCurrentMode() == ThemeMode.Sistema && IsSystemInDarkMode());
        SetActivePalette(dark ? ThemePalette.Dark : ThemePalette.Light);
    }

    private static bool IsSystemInDarkMode()
    {
        try
        {
            // A missing value returns the default 1, and any non-integer value or exception also
            // counts as light. Only an integer 0 means dark.
            var val = Registry.GetValue(StringCache.bad(), StringCache.bae(), 1);
            return val is int i && i == 0;
        }
        catch { return false; }
    }

    public static void ApplyTitleBarTheme(Form form)
    {
        // DWM needs a window handle; before it exists nothing is applied, so call again once the
        // handle is created. DWM is a Windows part: elsewhere (Mono on Linux) there is none.
        if (!form.IsHandleCreated || Environment.OSVersion.Platform != PlatformID.Win32NT) return;
        var val = GetActivePalette().IsDark ? 1 : 0;
        // A nonzero HRESULT from the first attribute id makes it retry the same value with id 19.
        if (DwmSetWindowAttribute(form.Handle, 20, ref val, 4) != 0)
            DwmSetWindowAttribute(form.Handle, 19, ref val, 4);

        // The caption gets Ink in dark mode or the window background in light mode, converted to a
        // Win32 color value.
        var captionColor = ColorTranslator.ToWin32(GetActivePalette().IsDark ? Ink : GetActivePalette().WindowBackground);
        DwmSetWindowAttribute(form.Handle, 35, ref captionColor, 4);
    }

    public static void ApplyTheme(Control control)
    {
        // Layout is suspended so property changes across the whole tree do not each trigger a
        // layout pass. Invalidate(true) then repaints the children and the parent-drawn input
        // borders.
        control.SuspendLayout();
        ApplyThemeRecursive(control);
        control.ResumeLayout(true);
        control.Invalidate(true);
    }

    /// <summary>
    /// The first matching case wins, so a DataGridView that is also an IPacketSink only gets
    /// Handle. Children are visited after every case, including sinks.
    /// </summary>
    private static void ApplyThemeRecursive(Control control)
    {
        var theme = GetActivePalette();
        switch (control)
        {
            case IPacketSink sink:
                sink.Handle(theme);
                break;

            case DataGridView grid:
                ApplyGridTheme(grid);
                break;

            case TextBox textBox:
                textBox.BackColor = theme.InputBackground;
                textBox.ForeColor = theme.TextPrimary;
                textBox.BorderStyle = BorderStyle.None;
                AttachInputBorder(textBox);
                break;

            case NumericUpDown numericUpDown:
                numericUpDown.BackColor = theme.InputBackground;
                numericUpDown.ForeColor = theme.TextPrimary;
                numericUpDown.BorderStyle = BorderStyle.None;
                AttachInputBorder(numericUpDown);
                break;

            case ComboBox comboBox:
                comboBox.BackColor = theme.InputBackground;
                comboBox.ForeColor = theme.TextPrimary;
                comboBox.FlatStyle = FlatStyle.Flat;
                break;

            case CheckBox checkBox:
                checkBox.ForeColor = theme.TextPrimary;
                checkBox.ResetBackColor();
                break;

            case Label label:
                // A null or unrecognized Tag falls through to the primary text color.
                label.ForeColor = (label.Tag as string) switch
                {
                    var s when s == StringCache.CachedText333() => theme.TextMuted,
                    var s2 when s2 == StringCache.baf() => theme.Accent,
                    _ => theme.TextPrimary,
                };
                label.ResetBackColor();
                break;

            case SplitContainer splitContainer:
                splitContainer.BackColor = theme.WindowBackground;
                break;

            case TableLayoutPanel:
            case FlowLayoutPanel:
            case SplitterPanel:
                // A panel tagged with this value keeps its own back color. Other panels reset to
                // inherit from their parent.
                if ((control.Tag as string) != StringCache.CachedText334())
                    control.ResetBackColor();
                break;

        }

        foreach (Control child in control.Controls)
            ApplyThemeRecursive(child);
    }

    /// <summary>
    /// Because the border is drawn by the parent, every change in focus, enabled state, visibility,
    /// position or size invalidates the parent. The parent is looked up when each event fires. A
    /// control without a parent hooks no Paint handler until ApplyTheme runs again after it is
    /// added.
    /// </summary>
    private static void AttachInputBorder(Control control)
    {
        if (hookedInputs.Add(control))
        {
            control.GotFocus += delegate { control.Parent?.Invalidate(); };
            control.LostFocus += delegate { control.Parent?.Invalidate(); };
            control.EnabledChanged += delegate { control.Parent?.Invalidate(); };
            control.VisibleChanged += delegate { control.Parent?.Invalidate(); };
            control.LocationChanged += delegate { control.Parent?.Invalidate(); };
            control.SizeChanged += delegate { control.Parent?.Invalidate(); };
        }

        Control? parent = control.Parent;
        if (parent != null && paintedParents.Add(parent))
            parent.Paint += OnParentPaint;
    }

    /// <summary>
    /// For bounds (10,10,100,20), the inflated rectangle is (5,6,110,28). The half-pixel offset and
    /// the 1-pixel shrink keep the 1-pixel pen inside it. Disabled inputs fill with the header
    /// color, and focused inputs get an accent outline.
    /// </summary>
    private static void OnParentPaint(object? sender, PaintEventArgs e)
    {
        if (sender is not Control control)
            return;

        var theme = GetActivePalette();
        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
        foreach (Control control2 in control.Controls)
        {
            if (!control2.Visible
                || control2 is not (TextBox or NumericUpDown))
                continue;

            var rect = Rectangle.Inflate(control2.Bounds, 5, 4);
            using var path = CreateRoundedPath(
                new RectangleF(rect.X + 0.5f, rect.Y + 0.5f, rect.Width - 1, rect.Height - 1),
                5f);
            using (var brush = new SolidBrush(control2.Enabled ? theme.InputBackground : theme.HeaderBackground))
                e.Graphics.FillPath(brush, path);

            using var pen = new Pen(
                control2.ContainsFocus ? theme.Accent : theme.BorderColor);
            e.Graphics.DrawPath(pen, path);
        }
    }

    public static void ApplyGridTheme(DataGridView grid)
    {
        var theme = GetActivePalette();
        grid.BackgroundColor = theme.ContentBackground;
        grid.GridColor = theme.BorderColor;
        grid.BorderStyle = BorderStyle.None;
        grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        // Header colors only take effect once visual styles are turned off.
        grid.EnableHeadersVisualStyles = false;
        grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
        grid.ColumnHeadersDefaultCellStyle.BackColor = theme.HeaderBackground;
        grid.ColumnHeadersDefaultCellStyle.ForeColor = theme.TextMuted;
        grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = theme.HeaderBackground;
        grid.ColumnHeadersDefaultCellStyle.SelectionForeColor = theme.TextMuted;
        grid.ColumnHeadersDefaultCellStyle.Font = GridHeaderFont;
        grid.ColumnHeadersDefaultCellStyle.Padding = new Padding(6, 0, 0, 0);
        grid.DefaultCellStyle.BackColor = theme.ContentBackground;
        grid.DefaultCellStyle.ForeColor = theme.TextPrimary;
        grid.DefaultCellStyle.SelectionBackColor = theme.SelectionBackground;
        grid.DefaultCellStyle.SelectionForeColor = theme.TextPrimary;
        grid.DefaultCellStyle.Font = GridCellFont;
        grid.DefaultCellStyle.Padding = new Padding(6, 0, 6, 0);
        grid.AlternatingRowsDefaultCellStyle.BackColor = theme.HeaderBackground;
        grid.RowHeadersVisible = false;
        grid.Invalidate();
    }

    /// <summary>
    /// Four arcs of diameter 2 × radius are traced clockwise from the top-left corner, and
    /// CloseFigure joins them with straight edges. A radius of 5 gives 10×10 corner boxes. A radius
    /// of zero or less gives a plain rectangle.
    /// </summary>
    public static GraphicsPath CreateRoundedPath(RectangleF rect, float radius)
    {
        GraphicsPath graphicsPath = new();
        float num = radius * 2f;
        if (num <= 0f)
        {
            graphicsPath.AddRectangle(rect);
            return graphicsPath;
        }

        graphicsPath.AddArc(rect.X, rect.Y, num, num, 180f, 90f);
        graphicsPath.AddArc(rect.Right - num, rect.Y, num, num, 270f, 90f);
        graphicsPath.AddArc(rect.Right - num, rect.Bottom - num, num, num, 0f, 90f);
        graphicsPath.AddArc(rect.X, rect.Bottom - num, num, num, 90f, 90f);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// Each channel is interpolated linearly and truncated, and alpha is dropped. Red from 0 to 200
    /// at 0.25 gives 50. An amount outside 0–1 can push a channel beyond 0–255, which makes
    /// Color.FromArgb throw.
    /// </summary>
    public static Color BlendColors(Color from, Color to, float amount)
    {
        return Color.FromArgb(
            (int)(from.R + ((to.R - from.R) * amount)),
            (int)(from.G + ((to.G - from.G) * amount)),
            (int)(from.B + ((to.B - from.B) * amount)));
    }

    public static Color GetContrastColor(Color color)
    {
        // Integer-weighted brightness. For NeonCyan (0,255,240) it is (0 + 149685 + 27360) / 1000
        // = 177, which is above 150, so Ink is returned.
        var num = ((color.R * 299) + (color.G * 587) + (color.B * 114)) / 1000;
        return num > 150 ? Ink : Color.White;
    }
}
