/*
 * Shows log entries from a TlsRecordMonitor: a 64-pixel strip painted on the panel itself holds a
 * coloured health dot, a headline and a one-line report, and a docked owner-drawn ListBox below it
 * lists one card per LogEntry. A WinForms timer polls the monitor's Sequence and rebuilds the list
 * only when it has changed. Resizing, showing the panel or a theme change set the remembered
 * sequence back to -1 so the next poll reloads and re-measures every item. OnMeasure and
 * OnDrawItem use the same vertical offsets and ContentWidth, so card heights match what is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App;

namespace ModbusTester.Views;

/// <summary>
///     Status bar at the top of the content area with a health indicator and a summary line, above
///     an owner-drawn list of the current log entries. Refreshes on a timer when the source changes.
/// </summary>
public sealed class LogListPanel : Panel, IPacketSink
{
    /// <summary>
    /// Height of the painted status strip; the top Padding and the separator line both use it.
    /// </summary>
    private const int BarHeight = 64;

    private readonly ListBox _list = new();
    /// <summary>
    /// A Windows Forms timer ticks on the UI thread, so Poll can touch the list directly; 500 ms
    /// bounds how stale the view can get.
    /// </summary>
    private readonly System.Windows.Forms.Timer _poll = new() { Interval = 500 };
    /// <summary>
    /// -1 means nothing loaded yet; assigning it again forces the next Poll to rebuild, provided
    /// Sequence is not itself -1.
    /// </summary>
    private int _lastChange = -1;
    private (Parity2 Status, string Text) _mainEvent = (Parity2.Idle, StringCache.CachedText0());
    private string _metrics = StringCache.CachedText0();

    public LogListPanel(TlsRecordMonitor source)
    {
        Source = source;
        DoubleBuffered = true;
        SetStyle(ControlStyles.ResizeRedraw, true);

        // The top padding keeps the docked list below the strip that OnPaint draws into.
        Padding = new Padding(0, BarHeight, 0, 0);

        _list.Dock = DockStyle.Fill;
        _list.BorderStyle = BorderStyle.None;
        // With variable owner-draw, MeasureItem runs as items are added, so heights are fixed at
        // add time and only a rebuild re-measures them.
        _list.DrawMode = DrawMode.OwnerDrawVariable;
        _list.IntegralHeight = false;
        _list.MeasureItem += OnMeasure;
        _list.DrawItem += OnDrawItem;
        _list.Resize += OnResize;
        Controls.Add(_list);

        _poll.Tick += OnTick;
        _poll.Start();
    }

    private TlsRecordMonitor Source { get; }

    private void Poll()
    {
        // Hidden panels skip work; an unchanged Sequence means the snapshot would be the same.
        if (!Visible || Source.Sequence == _lastChange)
        {
            return;
        }

        _lastChange = Source.Sequence;
        _mainEvent = Source.GetHealth();
        _metrics = Source.BuildReport();

        List<LogEntry> snapshot = Source.Snapshot();
        // BeginUpdate/EndUpdate keep the list from repainting once per added item.
        _list.BeginUpdate();
        _list.Items.Clear();

        foreach (LogEntry evt in snapshot)
        {
            _ = _list.Items.Add(evt);
        }

        _list.EndUpdate();
        // Repaints the status strip so the new health and report text appear.
        Invalidate();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        // Forces a reload on becoming visible, since polls were skipped while hidden; Poll still
        // returns early if the panel has just been hidden.
        _lastChange = -1;
        Poll();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _poll.Dispose();
        }

        base.Dispose(disposing);
    }

    private void OnResize(object? sender, EventArgs e)
    {
        // Wrapped text heights depend on the width, so the next tick re-adds all items and they
        // are measured again at the new size.
        _lastChange = -1;
    }

    private void OnTick(object? sender, EventArgs e)
    {
        Poll();
    }

    private int ContentWidth()
    {
        // Leaves 150 px for the card margins and the right-hand count text, with a 200 px floor: a
        // 600 px list gives 450, a 300 px list gives 200.
        return Math.Max(200, _list.ClientSize.Width - 150);
    }

    private void OnMeasure(object? sender, MeasureItemEventArgs e)
    {
        if (e.Index < 0 || e.Index >= _list.Items.Count)
        {
            return;
        }

        var evt = (LogEntry)_list.Items[e.Index]!;
        int width = ContentWidth();

        // Adds up title, detail and optional advice with the same gaps OnDrawItem uses; e.g. title
        // 15, detail 26 and no advice give 14+15+4+26+14 = 73.
        int h = 14 + TextRenderer.MeasureText(evt.Title, ThemeManager.RegularFont).Height;
        h += 4 + MeasureText(evt.Detail, width);

        if (evt.Advice.Length > 0)
        {
            h += 6 + MeasureText(StringCache.CachedText729() + evt.Advice, width);
        }

        // Heights are capped at 255 px, so very long entries are cut short.
        e.ItemHeight = Math.Min(255, h + 14);
    }

    private int MeasureText(string text, int width)
    {
        // Measures caption text word-wrapped to the given width; the 1000 px height only limits
        // how tall the measure may grow.
        return TextRenderer
            .MeasureText(text, ThemeManager.CaptionFont, new Size(width, 1000), TextFormatFlags.WordBreak)
            .Height;
    }

    private Color ColorOf(Parity2 state)
    {
        return state switch
        {
            Parity2.Error => ThemeManager.GetActivePalette().ErrorColor,
            Parity2.Warning => ThemeManager.GetActivePalette().WarningColor,
            Parity2.Success => ThemeManager.GetActivePalette().SuccessColor,
            _ => ThemeManager.GetActivePalette().Accent
        };
    }

    private static string LabelOf(Parity2 state)
    {
        return state switch
        {
            Parity2.Error => LanguageSettings.Localize(StringCache.CachedText730(), StringCache.CachedText731()),
            Parity2.Warning => LanguageSettings.Localize(StringCache.CachedText732(), StringCache.CachedText733()),
            Parity2.Success => StringCache.CachedText734(),
            _ => StringCache.CachedText735()
        };
    }

    private void OnDrawItem(object? sender, DrawItemEventArgs e)
    {
        if (e.Index < 0 || e.Index >= _list.Items.Count)
        {
            return;
        }

        ThemePalette t = ThemeManager.GetActivePalette();
        Graphics g = e.Graphics;
        var evt = (LogEntry)_list.Items[e.Index]!;

        using (var bg = new SolidBrush(t.ContentBackground))
        {
            g.FillRectangle(bg, e.Bounds);
        }

        // The card sits 10 px in from the sides and 5 px from the top and bottom of the item.
        Rectangle card = Rectangle.Inflate(e.Bounds, -10, -5);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        Color stateColor = ColorOf(evt.Level);

        using (
            System.Drawing.Drawing2D.GraphicsPath path = ThemeManager.CreateRoundedPath(card, 8f)
        )
        {
            // A faint tint of the level colour over the background, stronger on dark palettes (10%
            // against 6%).
            using var glow = new SolidBrush(
                ThemeManager.BlendColors(t.ContentBackground, stateColor, t.IsDark ? 0.10f : 0.06f)
            );
            g.FillPath(glow, path);

            using var edge = new Pen(ThemeManager.BlendColors(t.ContentBackground, stateColor, 0.35f));
            g.DrawPath(edge, path);
        }

        using (var accent = new SolidBrush(stateColor))
        {
            // A 3 px level-coloured bar down the card's left edge, 8 px short at each end.
            g.FillRectangle(
                accent,
                card.X + 1,
                card.Y + 8,
                3,
                card.Height - 16
            );
        }

        int textX = card.X + 16;
        int y = card.Y + 8;
        int width = ContentWidth();

        Size nameSize = TextRenderer.MeasureText(evt.Title, ThemeManager.RegularFont);
        TextRenderer.DrawText(
            g,
            evt.Title,
            ThemeManager.RegularFont,
            new Point(textX, y),
            t.TextPrimary,
            TextFormatFlags.NoPadding
        );
        // The level label follows the title 10 px to its right.
        TextRenderer.DrawText(
            g,
            LabelOf(evt.Level),
            ThemeManager.GridHeaderFont,
            new Point(textX + nameSize.Width + 10, y + 1),
            stateColor,
            TextFormatFlags.NoPadding
        );

        // Count and last-seen time, right-aligned 10 px inside the card on the title row.
        string right = StringCache.CachedText736() + evt.Count.ToString() + StringCache.CachedText737() + evt.LastSeen.ToString(StringCache.CachedText738());
        Size rightSize = TextRenderer.MeasureText(right, ThemeManager.CaptionFont);
        TextRenderer.DrawText(
            g,
            right,
            ThemeManager.CaptionFont,
            new Point(card.Right - rightSize.Width - 10, y),
            t.TextMuted,
            TextFormatFlags.NoPadding
        );

        // The 4 px gap here and the 6 px below must stay in step with OnMeasure, or text overruns
        // or leaves gaps.
        y += nameSize.Height + 4;
        int detailsHeight = MeasureText(evt.Detail, width);
        TextRenderer.DrawText(
            g,
            evt.Detail,
            ThemeManager.CaptionFont,
            new Rectangle(textX, y, width, detailsHeight),
            t.TextPrimary,
            TextFormatFlags.NoPadding | TextFormatFlags.WordBreak
        );
        y += detailsHeight + 6;

        if (evt.Advice.Length > 0)
        {
            string response = StringCache.CachedText729() + evt.Advice;
            TextRenderer.DrawText(
                g,
                response,
                ThemeManager.CaptionFont,
                new Rectangle(textX, y, width, MeasureText(response, width)),
                t.TextMuted,
                TextFormatFlags.NoPadding | TextFormatFlags.WordBreak
            );
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        ThemePalette t = ThemeManager.GetActivePalette();
        Graphics g = e.Graphics;
        g.Clear(t.ContentBackground);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

        Color indicator = ColorOf(_mainEvent.Status);

        using (var glowBrush = new SolidBrush(Color.FromArgb(50, indicator)))
        {
            // A 22 px translucent halo with a 10 px solid dot centred inside it, both at (23, 23).
            g.FillEllipse(glowBrush, 12, 12, 22, 22);
        }

        using (var dot = new SolidBrush(indicator))
        {
            g.FillEllipse(dot, 18, 18, 10, 10);
        }

        // The headline font is created for each paint and disposed when the method ends.
        using var mainFont = new Font(StringCache.CachedText342(), 11f);
        TextRenderer.DrawText(
            g,
            _mainEvent.Text,
            mainFont,
            new Point(44, 12),
            t.TextPrimary,
            TextFormatFlags.NoPadding
        );

        // Ends with an ellipsis instead of wrapping, so the report stays one line in the 20 px
        // slot.
        TextRenderer.DrawText(
            g,
            _metrics,
            ThemeManager.CaptionFont,
            new Rectangle(44, 36, Width - 56, 20),
            t.TextMuted,
            TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis
        );

        using var separator = new Pen(t.BorderColor);
        // The separator sits on the strip's last pixel row, just above the list.
        g.DrawLine(separator, 12, BarHeight - 1, Width - 12, BarHeight - 1);
    }

    public void ApplyTheme(ThemePalette theme)
    {
        BackColor = theme.ContentBackground;
        _list.BackColor = theme.ContentBackground;
        _list.ForeColor = theme.TextPrimary;
        // Forces a rebuild on the next tick so the cards are redrawn with the new palette.
        _lastChange = -1;
        _list.Invalidate();
        Invalidate();
    }

    /// <summary>
    /// The IPacketSink callback forwards the palette to ApplyTheme.
    /// </summary>
    void IPacketSink.Handle(ThemePalette palette) => ApplyTheme(palette);
}
