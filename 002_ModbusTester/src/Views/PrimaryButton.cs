/*
 * Owner-drawn button with four looks, chosen by Enabled and Variant. Disabled gets a flat muted
 * fill, Primary a teal-to-indigo gradient, Danger and Success a solid error or success tint, and
 * any other variant an outlined secondary style. hovered and pressed follow mouse events, every
 * change repaints, and Tint lightens or darkens the fills. Colors are read from the active palette
 * at paint time, so ApplyTheme only needs to repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ModbusTester.Views
{
    public class PrimaryButton : Button, IPacketSink
    {
        private StopBits2 variant;
        public StopBits2 Variant
        {
            get => variant;
            set { variant = value; Invalidate(); }
        }

        // Tasto Dark personalizzato coerente con il look scuro della finestra.
        private bool hovered;
        private bool pressed;
        public PrimaryButton(string text, StopBits2 variant = StopBits2.Secondary)
        {
            // DoubleBuffered + AllPaintingInWmPaint: niente flicker in hover.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Text = text;
            this.variant = variant;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Font = ThemeManager.RegularFont;
            Height = 32;
            Cursor = Cursors.Hand;
            Margin = new Padding(0, 4, 6, 4);
        }
        public void ApplyTheme(ThemePalette palette) => Invalidate();
        void IPacketSink.Handle(ThemePalette palette) => ApplyTheme(palette);
        protected override void OnMouseEnter(EventArgs e) { hovered = true; Invalidate(); base.OnMouseEnter(e); }
        /// <summary>
        /// Leaving also clears pressed, so dragging off the button while holding the mouse button
        /// drops the pressed shade.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) { hovered = false; pressed = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }

        // Disegno custom: gradiente per le CTA, bordo chiaro per i secondari
        // e tint per le azioni di pericolo o conferma. Niente WinForms di default.
        protected override void OnPaint(PaintEventArgs e)
        {
            ThemePalette palette = ThemeManager.GetActivePalette();
            Graphics canvas = e.Graphics;
            // The corners outside the rounded path show the parent's background.
            canvas.Clear(Parent?.BackColor ?? palette.WindowBackground);
            canvas.SmoothingMode = SmoothingMode.AntiAlias;

            using var body = ThemeManager.CreateRoundedPath(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f), 6f);
            Color text;
            if (!Enabled)
            {
                using var fill = new SolidBrush(palette.HeaderBackground);
                canvas.FillPath(fill, body);
                using var border = new Pen(palette.BorderColor);
                canvas.DrawPath(border, body);
                text = palette.TextMuted;
            }
            else if (variant == StopBits2.Primary)
            {
                // CTA sempre ben saturata; hover/press solo come shade piccolo
                // (±0.12) cosi' il colore resta forte anche premendo.
                float shade = pressed ? -0.12f : hovered ? 0.12f : 0f;
                Color start = Tint(ThemeManager.Teal, shade);
                Color end = Tint(ThemeManager.Indigo, shade);
                using var ctaFill = new LinearGradientBrush(new RectangleF(0, 0, Width, Height), start, end, LinearGradientMode.Horizontal);
                canvas.FillPath(ctaFill, body);
                text = Color.White;
            }
            else if (variant == StopBits2.Danger || variant == StopBits2.Success)
            {
                Color tint = variant == StopBits2.Danger ? palette.ErrorColor : palette.SuccessColor;
                // Danger and Success lighten by 0.10 on hover and darken by 0.12 when pressed, a
                // slightly smaller hover step than Primary uses.
                tint = Tint(tint, pressed ? -0.12f : hovered ? 0.10f : 0f);
                using var tintFill = new SolidBrush(tint);
                canvas.FillPath(tintFill, body);
                // The text color is taken from the final shaded tint, so it stays readable whether
                // the fill is lightened or darkened.
                text = ThemeManager.GetContrastColor(tint);
            }
            else
            {
                // Secondario outline: sfondo scuro con bordo chiaro che si illumina in hover.
                using var fill = new SolidBrush(pressed ? palette.BorderColor : hovered ? palette.SubtleBackground : palette.HeaderBackground);
                canvas.FillPath(fill, body);
                using var border = new Pen(hovered ? palette.Accent : palette.BorderColor);
                canvas.DrawPath(border, body);
                text = palette.TextPrimary;
            }

            // Text that does not fit on one line is cut with an ellipsis.
            TextRenderer.DrawText(canvas, Text, Font, ClientRectangle, text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            // The dotted focus ring is drawn over the border only when the button has focus and
            // the system asks for focus cues, for example during keyboard navigation.
            if (Focused && ShowFocusCues)
            {
                using var focus = new Pen(Color.FromArgb(160, palette.Accent)) { DashStyle = DashStyle.Dot };
                canvas.DrawPath(focus, body);
            }
        }
        /// <summary>
        /// A negative amount blends toward black by -amount and a positive one blends toward white;
        /// an amount of zero takes the white branch with 0.
        /// </summary>
        private static Color Tint(Color color, float amount) => amount < 0 ? ThemeManager.BlendColors(color, Color.Black, -amount) : ThemeManager.BlendColors(color, Color.White, amount);
    }
}
