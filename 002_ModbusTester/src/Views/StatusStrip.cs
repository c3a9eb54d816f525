/*
 * Bottom bar, 28 px high, showing a colored status dot with text on the left and a fixed version
 * text on the right, under a one-pixel top border. SetStatus changes the text and the dot color
 * together and repaints. OnLayout keeps the version label 14 px from the right edge, and
 * ApplyTheme recolors the background and both labels.
 */
using App;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ModbusTester.Views
{
    public class StatusStrip : Panel, IPacketSink
    {
        private readonly Label statusLabel = new Label { AutoSize = true, Location = new Point(14, 6), Font = ThemeManager.CaptionFont, Tag = StringCache.CachedText333() };
        private readonly Label versionLabel = new Label { AutoSize = true, Font = ThemeManager.CaptionFont, Tag = StringCache.CachedText333(), Anchor = AnchorStyles.Top | AnchorStyles.Right };
        private Color dotColor = Color.Gray;

        public StatusStrip()
        {
            DoubleBuffered = true;
            Dock = DockStyle.Bottom;
            Height = 28;
            // The text starts at x 28, just past the 8 px dot drawn from x 14 to 22.
            statusLabel.Location = new Point(28, 6);
            Controls.Add(statusLabel);
            Controls.Add(versionLabel);
            versionLabel.Text = StringCache.CachedText330();
        }

        public void SetStatus(string text, Color color) { statusLabel.Text = text; dotColor = color; Invalidate(); }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Recomputed on every layout, so the label follows resizes; a Width of 800 with a 60
            // px label gives x = 726.
            versionLabel.Location = new Point(Width - versionLabel.Width - 14, 6);
        }

        public void ApplyTheme(ThemePalette palette)
        {
            BackColor = palette.ContentBackground;
            statusLabel.ForeColor = palette.TextMuted;
            versionLabel.ForeColor = palette.TextMuted;
            Invalidate();
        }
        void IPacketSink.Handle(ThemePalette palette) => ApplyTheme(palette);

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen pen = new Pen(ThemeManager.GetActivePalette().BorderColor)) e.Graphics.DrawLine(pen, 0, 0, Width, 0);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush dot = new SolidBrush(dotColor)) e.Graphics.FillEllipse(dot, 14, 10, 8, 8);
        }
    }
}
