/*
 * Shows log entries in an owner-drawn, multi-select list box and also forwards each entry as a
 * coloured line to Toolkit.Logger. Append stamps an entry with the local time, queues it in a
 * concurrent queue and sends it to the logger at once. The list itself changes only when an 80 ms
 * Forms timer drains the queue, adds the entries in one update batch, trims the oldest rows down
 * to MaxEntries and stays at the bottom if the view was already there. OnDrawItem paints each row
 * as time, a tinted kind badge, the message and the detail, reading colours from the active
 * palette on every paint.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using ModbusTester.Views;

namespace App.Logging
{
    public sealed class LogView : ListBox, IPacketSink
    {
        /// <summary>
        /// Immutable row item. The list stores these objects directly, so OnDrawItem casts items
        /// back to LogEntry and GetText relies on the ToString override.
        /// </summary>
        private sealed record LogEntry(DateTime Timestamp, ErrorCode Level, string Message, string Detail)
        {
            /// <summary>Plain-text form used when lines are copied.</summary>
            public override string ToString()
                => Timestamp.ToString(StringCache.CachedText830()) + StringCache.CachedText452() + KindLabel(Level) + StringCache.CachedText452() + Message + (Detail.Length > 0 ? StringCache.CachedText737() + Detail : StringCache.CachedText0());
        }

        /// <summary>
        /// Entries waiting for the next timer tick. Items is changed only in FlushPending, which
        /// the Forms timer runs on the UI thread, so Append never touches the list.
        /// </summary>
        private readonly ConcurrentQueue<LogEntry> _pending = new ConcurrentQueue<LogEntry>();
        /// <summary>
        /// The 80 ms interval batches bursts of Append calls into one BeginUpdate/EndUpdate pass
        /// instead of one repaint per entry.
        /// </summary>
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 80 };
        private string _prefix = StringCache.CachedText0();
        /// <summary>
        /// Upper bound on Items. FlushPending removes the oldest rows beyond it after each batch.
        /// </summary>
        private int _capacity = 5000;
        /// <summary>
        /// While set, Append discards entries rather than buffering them, so they reach neither the
        /// list nor Toolkit.Logger.
        /// </summary>
        private bool _paused;

        public LogView()
        {
            // Owner draw with a fixed 22 px row lets OnDrawItem paint every row, and lets
            // FlushPending compute the visible row count from ItemHeight.
            DrawMode = DrawMode.OwnerDrawFixed; IntegralHeight = false; BorderStyle = BorderStyle.None; Font = ThemeManager.GridCellFont; ItemHeight = 22;
            // The 2400 px horizontal extent leaves room to scroll to the detail column, which
            // OnDrawItem draws into a 2000 px wide rectangle.
            HorizontalScrollbar = true; HorizontalExtent = 2400; SelectionMode = SelectionMode.MultiExtended;
            // The timer runs from construction until Dispose releases it.
            _timer.Tick += FlushTimer_Tick; _timer.Start();
        }
        public string Prefix { get => _prefix; set => _prefix = value; }
        public int MaxEntries { get => _capacity; set => _capacity = value; }
        public bool Paused { get => _paused; set => _paused = value; }
        /// <summary>
        /// Kind label used in the copied text, in the logger line and, trimmed, in the row badge.
        /// Every kind not listed shares the fallback label.
        /// </summary>
        private static string KindLabel(ErrorCode kind) => kind switch
        {
            ErrorCode.Request => StringCache.CachedText822(),
            ErrorCode.Response => StringCache.CachedText823(),
            ErrorCode.Success => StringCache.CachedText824(),
            ErrorCode.Warning => StringCache.CachedText825(),
            ErrorCode.Error => StringCache.CachedText826(),
            _ => StringCache.CachedText827(),
        };
        /// <summary>
        /// The timestamp is taken here, so a row shows when Append ran, not when the next flush
        /// added it. The logger gets the line immediately, while the list shows it up to one timer
        /// interval later.
        /// </summary>
        public void Append(ErrorCode kind, string title, string detail = "")
        {
            if (_paused) { return; }
            LogEntry entry = new LogEntry(DateTime.Now, kind, title, detail);
            _pending.Enqueue(entry);
            WriteToLogger(entry);
        }
        public void LogInfo(string text) => Append(ErrorCode.Info, text, StringCache.CachedText0());
        public void LogWarning(string text) => Append(ErrorCode.Success, text, StringCache.CachedText0());
        public void LogError(string text) => Append(ErrorCode.Warning, text, StringCache.CachedText0());
        public void LogTrace(string text) => Append(ErrorCode.Error, text, StringCache.CachedText0());
        /// <summary>
        /// Logs a raw frame as Request when mine is true, else as Response. The title is the
        /// formatted frame and the detail is its description, preceded by the caller's detail and a
        /// separator when one is given. Nothing is logged while ThemeState.IsEnabled is false.
        /// </summary>
        public void LogBytes(bool mine, byte[] frame, bool asCsv, bool includeCrc, string detail = "")
        {
            if (!ThemeState.IsEnabled) { return; }
            string body = ModbusFrameFormatter.DescribeFrame(frame, asCsv, includeCrc);
            if (detail is { Length: > 0 }) { body = detail + StringCache.CachedText235() + body; }
            Append(mine ? ErrorCode.Request : ErrorCode.Response, ModbusFrameFormatter.FormatFrame(frame, asCsv), body);
        }
        private void WriteToLogger(LogEntry entry)
        {
            // Logger line: Prefix and the kind label wrapped in fixed strings, then the message,
            // and the separator and detail only when the detail is not empty.
            string line = string.Concat(new string[] { StringCache.CachedText828(), Prefix, StringCache.CachedText829(), KindLabel(entry.Level), StringCache.CachedText433(), entry.Message, entry.Detail.Length > 0 ? StringCache.CachedText737() + entry.Detail : StringCache.CachedText0() });
            // Uses the fixed Dark palette whatever theme is active, unlike KindFore, which reads
            // the active palette.
            Color color = entry.Level switch
            {
                ErrorCode.Request => ThemePalette.Dark.InfoColor,
                ErrorCode.Response => ThemePalette.Dark.AccentSoft,
                ErrorCode.Success => ThemePalette.Dark.SuccessColor,
                ErrorCode.Warning => ThemePalette.Dark.WarningColor,
                ErrorCode.Error => ThemePalette.Dark.ErrorColor,
                _ => Color.Gainsboro
            };
            Toolkit.Logger.Handle(line, color.R, color.G, color.B);
        }
        /// <summary>Returns the selected lines, or all lines when nothing is selected or only-selected is off.</summary>
        public string GetText(bool onlySelected)
        {
            StringBuilder text = new StringBuilder();
            // Falls back to every item when onlySelected is false or nothing is selected, so
            // copying from a non-empty list never yields empty text.
            IEnumerable lines = onlySelected && SelectedItems.Count > 0 ? SelectedItems : Items;
            foreach (object line in lines) { text.AppendLine(line.ToString()); }
            return text.ToString();
        }
        public void ApplyTheme(ThemePalette palette)
        {
            // Only BackColor and ForeColor come from the argument. Rows take their colours from
            // ThemeManager's active palette when Invalidate makes them repaint.
            BackColor = palette.ContentBackground; ForeColor = palette.TextPrimary; Invalidate();
        }
        void IPacketSink.Handle(ThemePalette palette) => ApplyTheme(palette);
        private void FlushPending()
        {
            // A lowered MaxEntries is applied only on the next flush that has queued entries.
            if (_pending.IsEmpty || IsDisposed) { return; }
            // Stick to the bottom only if that's where we are
            int visibleRows = Math.Max(1, ClientSize.Height / ItemHeight);
            // Follows when the last row is visible or nearly so. For example, a 440 px client area
            // gives 20 rows; with TopIndex 80 and 101 items, 80 + 20 = 100 >= 100, so new rows
            // keep the view at the bottom. Scrolled further up, the view stays put.
            bool follow = Items.Count == 0 || TopIndex + visibleRows >= Items.Count - 1;
            BeginUpdate();
            while (_pending.TryDequeue(out LogEntry entry)) { Items.Add(entry); }
            // With MaxEntries 5000 and 5003 items, overflow is 3 and the three oldest rows are
            // removed. When overflow is zero or negative, the loop does nothing.
            int overflow = Items.Count - MaxEntries;
            for (int i = 0; i < overflow; i++) { Items.RemoveAt(0); }
            // Setting TopIndex to the last index scrolls as far down as the list allows.
            if (follow && Items.Count > 0) { TopIndex = Items.Count - 1; }
            EndUpdate();
        }

        private Color KindFore(ErrorCode kind)
        {
            ThemePalette palette = ThemeManager.GetActivePalette();
            return kind switch
            {
                ErrorCode.Request => palette.InfoColor,
                ErrorCode.Response => palette.AccentSoft,
                ErrorCode.Success => palette.SuccessColor,
                ErrorCode.Warning => palette.WarningColor,
                ErrorCode.Error => palette.ErrorColor,
                _ => palette.TextMuted
            };
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Skips draw requests outside the item range, such as when the list is empty.
            if (e.Index < 0 || e.Index >= Items.Count) { return; }
            ThemePalette palette = ThemeManager.GetActivePalette();
            Graphics graphics = e.Graphics;
            LogEntry entry = (LogEntry)Items[e.Index];
            // A selected row gets the selection colour; otherwise even rows use the content
            // background and odd rows the header background, giving alternating stripes.
            using (SolidBrush backBrush = new SolidBrush((e.State & DrawItemState.Selected) != 0 ? palette.SelectionBackground : (e.Index % 2 == 0 ? palette.ContentBackground : palette.HeaderBackground))) { graphics.FillRectangle(backBrush, e.Bounds); }
            Rectangle bounds = e.Bounds; int left = bounds.X + 10;
            // Fixed columns: the time starts 10 px in and the badge 104 px after it. The time
            // rectangle is 110 px wide, so it may run slightly under the badge.
            DateTime when = entry.Timestamp; TextRenderer.DrawText(graphics, when.ToString(StringCache.CachedText830()), Font, new Rectangle(left, bounds.Y, 110, bounds.Height), palette.TextMuted, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine); left += 104;
            Color kindTint = KindFore(entry.Level); Rectangle badgeRect = new Rectangle(left, bounds.Y + 3, 36, bounds.Height - 6);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The badge fill is the kind tint at alpha 48 on dark palettes and 30 on light ones,
            // so the label drawn over it stays readable.
            using (GraphicsPath badgePath = ThemeManager.CreateRoundedPath(badgeRect, 4f)) { using (SolidBrush badgeFill = new SolidBrush(Color.FromArgb(palette.IsDark ? 48 : 30, kindTint))) { graphics.FillPath(badgeFill, badgePath); } }
            TextRenderer.DrawText(graphics, KindLabel(entry.Level).Trim(), ThemeManager.GridHeaderFont, badgeRect, kindTint, TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter); left += 48;
            // Request, Response, Warning and Error titles take the kind tint. Other kinds use the
            // primary text colour.
            Color titleColor = entry.Level is ErrorCode.Request or ErrorCode.Response or ErrorCode.Warning or ErrorCode.Error ? kindTint : palette.TextPrimary;
            // The message is measured first, so the detail starts 18 px after its real width
            // instead of at a fixed column.
            Size titleSize = TextRenderer.MeasureText(graphics, entry.Message, Font, Size.Empty, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine); TextRenderer.DrawText(graphics, entry.Message, Font, new Rectangle(left, bounds.Y, titleSize.Width + 4, bounds.Height), titleColor, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine); left += titleSize.Width + 18;
            // The detail is drawn in the smaller caption font and muted colour, and only when it
            // is non-empty.
            if (entry.Detail.Length > 0) { TextRenderer.DrawText(graphics, entry.Detail, ThemeManager.CaptionFont, new Rectangle(left, bounds.Y, 2000, bounds.Height), palette.TextMuted, TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine); }
        }
        protected override void Dispose(bool disposing)
        {
            // The timer is released only on explicit disposal. The IsDisposed check in
            // FlushPending covers any tick after that.
            if (disposing) { _timer.Dispose(); }
            base.Dispose(disposing);
        }
        private void FlushTimer_Tick(object? sender, EventArgs e) => FlushPending();
    }
}
