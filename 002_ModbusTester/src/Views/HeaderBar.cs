/*
 * Paints a fixed 72-pixel top banner with a logo, letter-spaced gradient brand text, two caption
 * lines and a gradient bottom line, and hosts two flow panels for other controls. The brand area
 * acts as a link: mouse moves switch the cursor and tooltip, and a left click opens the target
 * through the shell. The link's right edge and RightPanel's position come from the width measured
 * during OnPaint, so hit testing follows the last paint. The logo is loaded once from an embedded
 * resource and may be null.
 */
using App;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ModbusTester.Views
{
    public class HeaderBar : Panel
    {
        public readonly FlowLayoutPanel LeftPanel;
        public readonly FlowLayoutPanel RightPanel;
        public const string WebsiteUrl = "https://www.vendor.example";

        public HeaderBar()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            Dock = DockStyle.Top;
            Height = 72;
            BackColor = ThemeManager.Ink;

            LeftPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Right,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                WrapContents = false,
                BackColor = ThemeManager.Ink,
                Padding = new Padding(0, 19, 16, 0),
                Tag = StringCache.CachedText334()
            };

            RightPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                WrapContents = false,
                BackColor = ThemeManager.Ink,
                Location = new Point(400, 19),
                Tag = StringCache.CachedText334()
            };

            Controls.Add(LeftPanel);
            Controls.Add(RightPanel);
        }

        // Area del link URL sul brand, a padding fisso del titolo.
        private bool IsOverLink(Point point) => point.X >= 18 - 6 && point.X <= linkRight && point.Y >= 12 - 4 && point.Y <= Height - 12 + 4;
        /// <summary>
        /// Stays at 330 until the first paint replaces it with the measured right edge of the brand
        /// text.
        /// </summary>
        private int linkRight = 330;

        private static readonly Image Logo = LoadLogo();

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            bool overLink = IsOverLink(e.Location);
            Cursor = overLink ? Cursors.Hand : Cursors.Default;
            // Away from the link the tooltip uses CachedText0(); comparing with the current
            // tooltip first avoids resetting it on every mouse move.
            string tip = overLink ? LanguageSettings.Localize(StringCache.CachedText335(), StringCache.CachedText336()) + StringCache.CachedText337() : StringCache.CachedText0();
            if (toolTip.GetToolTip(this) != tip) toolTip.SetToolTip(this, tip);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left || !IsOverLink(e.Location)) return;
            // Shell execute lets the system open the target with its registered handler; any
            // failure is logged instead of thrown, so a click cannot break the UI.
            try { Process.Start(new ProcessStartInfo(StringCache.CachedText337()) { UseShellExecute = true }); }
            catch (Exception ex) { Toolkit.Logger.Log(StringCache.CachedText338() + ex.Message); }
        }
        private readonly ToolTip toolTip = new ToolTip();
        private static Image LoadLogo()
        {
            using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(StringCache.CachedText339()))
                return stream == null ? null : new Bitmap(Image.FromStream(stream));
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            if (Logo != null) g.DrawImage(Logo, new Rectangle(18, 12, 48, 48));
            using (Font brandFont = new Font(StringCache.CachedText340(), 14f))
            {
                string brand = StringCache.CachedText341();
                float x = 78, y = 12 + 1;
                // Each character is followed by 3.2 px of extra spacing.
                float spacing = 1.6f * 2;
                float brandWidth = 0;
                // The first pass measures the full spaced width so the gradient spans exactly the
                // text; the second pass draws each character and advances x by the same amount, so
                // x ends at the text's right edge.
                foreach (char ch in brand) brandWidth += g.MeasureString(ch.ToString(), brandFont, PointF.Empty, StringFormat.GenericTypographic).Width + spacing;
                using (LinearGradientBrush brush = new LinearGradientBrush(new RectangleF(x, y, brandWidth, 24), ThemeManager.SoftViolet, ThemeManager.NeonCyan, LinearGradientMode.Horizontal))
                {
                    foreach (char ch in brand)
                    {
                        g.DrawString(ch.ToString(), brandFont, brush, x, y, StringFormat.GenericTypographic);
                        x += g.MeasureString(ch.ToString(), brandFont, PointF.Empty, StringFormat.GenericTypographic).Width + spacing;
                    }
                }
                using (Font subtitleFont = new Font(StringCache.CachedText342(), 9f))
                    TextRenderer.DrawText(g, StringCache.CachedText343(), subtitleFont, new Point(79, 12 + 29), Color.White, TextFormatFlags.NoPadding);
                TextRenderer.DrawText(g, StringCache.CachedText344(), ThemeManager.CaptionFont, new Point(185, 12 + 29), Color.FromArgb(141, 144, 168), TextFormatFlags.NoPadding);

                // Math.Max(1, Width) keeps the brush rectangle from having zero width, which the
                // brush constructor rejects.
                using (LinearGradientBrush line = new LinearGradientBrush(new Rectangle(0, Height - 2, Math.Max(1, Width), 2), ThemeManager.SoftViolet, ThemeManager.NeonCyan, LinearGradientMode.Horizontal))
                    g.FillRectangle(line, 0, Height - 2, Width, 2);
                linkRight = (int)x;
                // RightPanel sits 40 px past the brand text but never left of 380; text ending at
                // 300 gives 380, and text ending at 360 gives 400.
                RightPanel.Left = Math.Max((int)x + 40, 380);
            }
        }
    }
}
