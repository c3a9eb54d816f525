/*
 * Draws a rounded card with a gradient accent bar and an upper-case title, and places fields in a
 * two-column table inside it: a fixed-width caption column and a value column that fills the rest.
 * AddLabeledField puts a caption and a control on a new row and remembers the pair, so SetVisible
 * and SetLabelText can later act on both. AddField spreads a control across both columns with no
 * caption. The card width is fixed and its height follows the table through auto-size. Theme
 * changes arrive through ApplyTheme or the IPacketSink handler, while OnPaint reads the active
 * palette each time it runs.
 */
using App;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ModbusTester.Views
{
    public class FormSection : Panel, IPacketSink
    {
        private readonly TableLayoutPanel table;
        private string title;
        /// <summary>
        /// Maps each labeled control to its caption. Only AddLabeledField fills this map, so
        /// controls added with AddField get no label handling from SetVisible or SetLabelText.
        /// </summary>
        private readonly Dictionary<Control, Label> labels = new Dictionary<Control, Label>();
        public const int DefaultWidth = 318;
        public string Title
        {
            get => title;
            set { title = value; Invalidate(); }
        }
        public FormSection(string title, int width = DefaultWidth, int labelWidth = 100)
        {
            this.title = title;
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Minimum and maximum size both use this width with zero height, so auto-size can
            // change only the height.
            Width = width;
            MinimumSize = new Size(width, 0);
            MaximumSize = new Size(width, 0);
            // The 40 px top padding leaves room for the painted title and accent bar; the table is
            // placed at the same 14,40 offset.
            Padding = new Padding(14, 40, 14, 12);
            Margin = new Padding(0, 0, 0, 12);
            table = new TableLayoutPanel
            {
                ColumnCount = 2,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Location = new Point(14, 40),
                Margin = Padding.Empty,
                Padding = Padding.Empty,
                Tag = StringCache.CachedText334()
            };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, labelWidth));
            // The value column takes the card width minus the 28 px of left and right padding and
            // minus the label column; with the defaults that is 318 - 28 - 100 = 190.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, width - 28 - labelWidth));
            base.Controls.Add(table);
        }
        public T AddLabeledField<T>(string text, T control) where T : Control
        {
            Label caption = new Label
            {
                Text = text,
                AutoSize = false,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Tag = StringCache.CachedText333(),
                Margin = new Padding(0, 3, 6, 3),
                Font = ThemeManager.CaptionFont
            };
            control.Dock = DockStyle.Fill;
            var isInput = ((control is TextBox) || (control is NumericUpDown));
            control.Margin = isInput ? ThemeManager.DefaultPadding : new Padding(0, 3, 0, 3);
            // RowCount++ returns the old count as the new row index, so rows are appended in call
            // order starting at 0.
            int row = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.Controls.Add(caption, 0, row);
            table.Controls.Add(control, 1, row);
            labels[control] = caption;
            return control;
        }
        public T AddField<T>(T control) where T : Control
        {
            control.Dock = DockStyle.Fill;
            int row = table.RowCount++;
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.Controls.Add(control, 0, row);
            table.SetColumnSpan(control, 2);
            return control;
        }

        // Mostra/nasconde un controllo insieme alla label associata.
        public void SetVisible(Control control, bool visible)
        {
            control.Visible = visible;
            if (labels.TryGetValue(control, out Label label))
                label.Visible = visible;
        }

        // Aggiorna il testo della label associata a un controllo.
        public void SetLabelText(Control control, string text)
        {
            if (labels.TryGetValue(control, out Label label))
                label.Text = text;
        }

        // Ridipinge bg e host al cambio tema.
        public void ApplyTheme(ThemePalette palette)
        {
            // The corners outside the rounded path show BackColor, so it copies the parent's
            // background to blend in, while the table takes the content color.
            BackColor = Parent?.BackColor ?? palette.WindowBackground;
            table.BackColor = palette.ContentBackground;
            Invalidate();
        }
        void IPacketSink.Handle(ThemePalette palette) => ApplyTheme(palette);

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            // Keeps the corner area matching the parent when the parent's color changes outside a
            // theme pass.
            BackColor = Parent?.BackColor ?? ThemeManager.GetActivePalette().WindowBackground;
        }

        // Card: fondo, bordo sottile e titolo maiuscolo con accent a gradiente.
        protected override void OnPaint(PaintEventArgs e)
        {
            ThemePalette palette = ThemeManager.GetActivePalette();
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The half-pixel inset puts the one-pixel border on whole pixels inside the client
            // area.
            using (GraphicsPath body = ThemeManager.CreateRoundedPath(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f), 10f))
            {
                using (SolidBrush fill = new SolidBrush(palette.ContentBackground)) graphics.FillPath(fill, body);
                using (Pen border = new Pen(palette.BorderColor)) graphics.DrawPath(border, body);
            }
            var accentBar = new RectangleF(14, 15, 3, 14);
            // The brush rectangle (y 14, height 16) encloses the bar (y 15, height 14), so the
            // whole bar falls inside the cyan-to-violet ramp.
            using (var accent = new LinearGradientBrush(new RectangleF(14, 14, 3, 16), ThemeManager.NeonCyan, ThemeManager.SoftViolet, LinearGradientMode.Vertical))
            using (GraphicsPath bar = ThemeManager.CreateRoundedPath(accentBar, 1.5f)) graphics.FillPath(accent, bar);
            TextRenderer.DrawText(graphics, title.ToUpperInvariant(), ThemeManager.GridHeaderFont, new Point(24, 14), palette.TextPrimary, TextFormatFlags.NoPadding);
        }
    }
}
