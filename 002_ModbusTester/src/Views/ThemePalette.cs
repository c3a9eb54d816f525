/*
 * Holds one complete set of theme colors. The required init-only properties force every color to
 * be given at construction and fix them afterwards, which lets the two shared instances, Light and
 * Dark, be handed out by ThemeManager without copying. ThemeManager reads these colors when
 * styling controls, grids, input borders and the title bar.
 */
using System.Drawing;

namespace ModbusTester.Views;

public sealed class ThemePalette
{
    /// <summary>
    /// Read by ApplyTitleBarTheme to choose a dark title bar and the Ink caption color.
    /// </summary>
    public required bool IsDark { get; init; }

    public required Color WindowBackground { get; init; }

    public required Color ContentBackground { get; init; }

    /// <summary>
    /// Also fills disabled inputs and alternating grid rows, not only headers.
    /// </summary>
    public required Color HeaderBackground { get; init; }

    public required Color SubtleBackground { get; init; }

    public required Color BorderColor { get; init; }

    public required Color TextPrimary { get; init; }

    public required Color TextMuted { get; init; }

    /// <summary>
    /// Fills the rounded border area that the parent paints around text and numeric inputs.
    /// </summary>
    public required Color InputBackground { get; init; }

    public required Color Accent { get; init; }

    public required Color AccentAlt { get; init; }

    public required Color SelectionBackground { get; init; }

    public required Color SuccessColor { get; init; }

    public required Color WarningColor { get; init; }

    public required Color ErrorColor { get; init; }

    public required Color InfoColor { get; init; }

    public required Color AccentSoft { get; init; }

    /// <summary>
    /// Chosen when the mode resolves to light. This includes the time before any palette refresh.
    /// </summary>
    public static readonly ThemePalette Light = new()
    {
        IsDark = false,
        WindowBackground = Color.FromArgb(242, 243, 248),
        ContentBackground = Color.White,
        HeaderBackground = Color.FromArgb(247, 248, 252),
        SubtleBackground = Color.FromArgb(236, 238, 246),
        BorderColor = Color.FromArgb(218, 221, 232),
        TextPrimary = Color.FromArgb(22, 23, 36),
        TextMuted = Color.FromArgb(106, 110, 130),
        InputBackground = Color.White,
        Accent = Color.FromArgb(0, 150, 163),
        AccentAlt = Color.FromArgb(106, 97, 208),
        SelectionBackground = Color.FromArgb(217, 243, 245),
        SuccessColor = Color.FromArgb(26, 147, 85),
        WarningColor = Color.FromArgb(183, 122, 0),
        ErrorColor = Color.FromArgb(208, 62, 62),
        InfoColor = Color.FromArgb(0, 136, 150),
        AccentSoft = Color.FromArgb(94, 85, 200)
    };

    /// <summary>
    /// Chosen for the Scuro mode, or for the Sistema mode when the registry reports a dark system
    /// setting.
    /// </summary>
    public static readonly ThemePalette Dark = new()
    {
        IsDark = true,
        WindowBackground = Color.FromArgb(12, 12, 21),
        ContentBackground = Color.FromArgb(21, 21, 34),
        HeaderBackground = Color.FromArgb(26, 26, 41),
        SubtleBackground = Color.FromArgb(36, 36, 54),
        BorderColor = Color.FromArgb(43, 43, 64),
        TextPrimary = Color.FromArgb(230, 231, 242),
        TextMuted = Color.FromArgb(141, 144, 168),
        InputBackground = Color.FromArgb(16, 16, 26),
        Accent = Color.FromArgb(29, 233, 226),
        AccentAlt = Color.FromArgb(154, 147, 240),
        SelectionBackground = Color.FromArgb(26, 59, 71),
        SuccessColor = Color.FromArgb(61, 220, 132),
        WarningColor = Color.FromArgb(242, 193, 78),
        ErrorColor = Color.FromArgb(255, 107, 107),
        InfoColor = Color.FromArgb(46, 230, 224),
        AccentSoft = Color.FromArgb(168, 161, 255)
    };
}
