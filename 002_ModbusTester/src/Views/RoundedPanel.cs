/*
 * Panel painted as a rounded card with the active palette's content and border colors. Its Handle
 * method, declared new because Control already has a Handle member, satisfies IPacketSink by
 * copying the parent's background into BackColor, so the area outside the corners blends in, and
 * then repaints.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ModbusTester.Views
{
    public class RoundedPanel : Panel, IPacketSink
    {
        public RoundedPanel()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Keeps children 6 px from the top and bottom edges.
            Padding = new Padding(1, 6, 1, 6);
        }
        public new void Handle(ThemePalette palette) { BackColor = Parent?.BackColor ?? palette.WindowBackground; Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            ThemePalette palette = ThemeManager.GetActivePalette();
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath body = ThemeManager.CreateRoundedPath(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f), 10f))
            {
                using (SolidBrush fill = new SolidBrush(palette.ContentBackground)) e.Graphics.FillPath(fill, body);
                using (Pen border = new Pen(palette.BorderColor)) e.Graphics.DrawPath(border, body);
            }
        }
    }
}
