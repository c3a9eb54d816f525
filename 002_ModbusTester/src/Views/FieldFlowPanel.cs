/*
 * Lays out a titled strip of controls that wraps onto new lines, docks to the top of its parent
 * and grows or shrinks to fit its content. Callers add controls through AddControl, or caption
 * labels through AddTitle.
 */
using App;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ModbusTester.Views
{
    public class FieldFlowPanel : FlowLayoutPanel
    {
        public FieldFlowPanel(string title)
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Dock = DockStyle.Top;
            WrapContents = true; Padding = new Padding(0, 0, 0, 6);
            Controls.Add(new Label { Text = title.ToUpperInvariant(), AutoSize = true, Font = ThemeManager.GridHeaderFont, Margin = new Padding(2, 12, 14, 0) });
        }

        // Impacchetta un controllo a altezza naturale.
        public T AddControl<T>(T control, int top = 4) where T : Control
        {
            // TextBox and NumericUpDown get 6 px on the left and 3 px more on top than other
            // controls, so their boxes line up with the labels beside them; for example, top = 4
            // gives an input a top margin of 7.
            control.Margin = control is TextBox || control is NumericUpDown ? new Padding(6, top + 3, 14, 0) : new Padding(0, top, 8, 0);
            Controls.Add(control);
            return control;
        }
        public Label AddTitle(string text, bool tagged = true) => AddControl(new Label { Text = text, AutoSize = true, Tag = tagged ? StringCache.CachedText333() : null, Font = ThemeManager.CaptionFont }, 11);
    }
}
