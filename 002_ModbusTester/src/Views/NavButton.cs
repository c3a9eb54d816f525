/*
 * Custom-painted button for the dark header in two styles. A tab gets a hover fill and a gradient
 * underline when selected; a plain button gets a rounded outline that turns cyan and filled when
 * selected. Hover comes from mouse enter and leave and selection from SetSelected, and each change
 * repaints. Width is measured from the text once, in the constructor.
 */
using App;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ModbusTester.Views
{
    public class NavButton : Button
    {
        private bool hovered;
        private bool selected;

        // Tab: testo chiaro con sottolineatura a gradiente sotto la tab attiva.
        private bool isTab;
        public bool Selected => selected;
        /// <summary>
        /// Nothing here clears the selection on other buttons, so keeping only one active is up to
        /// the caller.
        /// </summary>
        public void SetSelected(bool value) { selected = value; Invalidate(); }
        public bool IsTab
        {
            get => isTab;
            set => isTab = value;
        }

        public NavButton(string text, bool isTab = false)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Text = text;
            IsTab = isTab;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Font = isTab ? new Font(StringCache.CachedText342(), 10f) : ThemeManager.RegularFont;
            Height = 34;
            // Width is fixed from the initial text: text measuring 60 px gives 92 for a tab and 86
            // otherwise, and later Text changes do not resize the button.
            Width = TextRenderer.MeasureText(text, Font).Width + (isTab ? 32 : 26);
            Cursor = Cursors.Hand;
            Margin = new Padding(0, 0, isTab ? 4 : 8, 0);
            BackColor = ThemeManager.Ink;
        }
        protected override void OnMouseEnter(EventArgs e) { hovered = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hovered = false; Invalidate(); base.OnMouseLeave(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // UserPaint skips the default background, so clearing with Ink makes the area outside
            // the rounded shapes match the header.
            g.Clear(ThemeManager.Ink);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Selected or hovered text is white, otherwise muted grey; a selected plain button
            // changes it to cyan further down.
            Color muted = Color.FromArgb(166, 169, 194), text = selected ? Color.White : hovered ? Color.White : muted;
            RectangleF body = new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f);
            if (IsTab)
            {
                if (hovered && !selected) using (GraphicsPath hover = ThemeManager.CreateRoundedPath(body, 6f)) using (SolidBrush fill = new SolidBrush(Color.FromArgb(24, 24, 38))) g.FillPath(fill, hover);
                // The underline is 3 px high, 4 px above the bottom edge and inset 10 px on each
                // side; the brush rectangle, inset 8 px, covers it completely.
                if (selected) using (LinearGradientBrush accent = new LinearGradientBrush(new Rectangle(8, Height - 4, Width - 16, 3), ThemeManager.SoftViolet, ThemeManager.NeonCyan, LinearGradientMode.Horizontal))
                using (GraphicsPath underline = ThemeManager.CreateRoundedPath(new RectangleF(10, Height - 4, Width - 20, 3), 1.5f)) g.FillPath(accent, underline);
            }
            else using (GraphicsPath outline = ThemeManager.CreateRoundedPath(body, 6f))
                {
                    Color border = selected ? ThemeManager.NeonCyan : hovered ? Color.FromArgb(90, 92, 120) : Color.FromArgb(51, 52, 74);
                    if (selected) using (SolidBrush fill = new SolidBrush(Color.FromArgb(14, 42, 48))) { g.FillPath(fill, outline); text = ThemeManager.NeonCyan; }
                    using (Pen pen = new Pen(border)) g.DrawPath(pen, outline);
                }
            // Tab text is drawn 1 px higher than plain-button text.
            TextRenderer.DrawText(g, Text, Font, new Rectangle(0, IsTab ? -1 : 0, Width, Height), text, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }
    }
}
