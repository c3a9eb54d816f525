using LORRIMEX.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
#pragma warning disable
namespace LORRIMEX
{
    public class LogForm : Form
    {
        static readonly Color ColoreSfondo = Color.FromArgb(32, 32, 32);
        static readonly Color ColoreDefault = Color.Gainsboro;

        static readonly Regex AnsiSeq = new(@"\x1b\[([0-9;]*)m");
        class Segment
        {
            public string Text = string.Empty;
            public Color Color = ColoreDefault;
            public bool IsBold = false;
        }
        class Line
        {
            public List<Segment> Segments = [];
        }
        void Logform_Load(object? sender, EventArgs e)
        {
        }
        static Line ParseRiga(string msg)
        {
            Line r = new();
            if (msg == null) msg = string.Empty;
            if (msg.IndexOf('\u001b') < 0)
            {
                r.Segments.Add(new Segment {
                    Text = msg,
                    Color = ColoreDefault,
                    IsBold = false
                });
                return r;
            }
            Color col = ColoreDefault;
            bool bold = false;
            int last = 0;
            foreach (Match m in AnsiSeq.Matches(msg))
            {
                if (m.Index > last)
                    r.Segments.Add(new Segment {
                        Text = msg.Substring(last, m.Index - last),
                        Color = col,
                        IsBold = bold
                    });
                last = m.Index + m.Length;
                string[] codes = m.Groups[1].Value.Split(';');
                for (int i = 0; i < codes.Length; i++)
                {
                    int code;
                    if (!int.TryParse(codes[i], out code)) continue;
                    if (code == 0) { col = ColoreDefault; bold = false; }
                    else if (code == 1) bold = true;
                    else if (code == 30) col = ColoreDefault;
                    else if (code == 31) col = Color.Tomato;
                    else if (code == 32) col = Color.LimeGreen;
                    else if (code == 33) col = Color.Gold;
                    else if (code == 34) col = Color.DeepSkyBlue;
                    else if (code == 35) col = Color.Magenta;
                    else if (code == 36) col = Color.Cyan;
                    else if (code == 37) col = Color.White;
                    else if (code == 38 && i + 4 < codes.Length && codes[i + 1] == "2")
                    {
                        int r2, g2, b2;
                        if (int.TryParse(codes[i + 2], out r2) && int.TryParse(codes[i + 3], out g2) && int.TryParse(codes[i + 4], out b2))
                            col = Color.FromArgb(r2, g2, b2);
                        i += 4;
                    }
                }
            }
            if (last < msg.Length)
                r.Segments.Add(new Segment {
                    Text = msg.Substring(last),
                    Color = col,
                    IsBold = bold
                });
            return r;
        }
        static public LogForm Istanza = new LogForm();
        public void add(string msg)
        {
            righe.Add(ParseRiga(msg));
            if (righe.Count > maxrighe)
                righe.RemoveAt(0);
            update = true;
        }
        public void add(string[] msg)
        {
            int n = msg.Length;
            for (int i = 0; i < n; i++)
            {
                righe.Add(ParseRiga(msg[i]));
            }
            if (righe.Count > maxrighe)
                righe.RemoveRange(0, righe.Count - maxrighe);
            update = true;
        }
        List<Line> righe = [];
        int maxrighe = 1000;
        int first = 0;
        int righe_page = 50;
        public string label = string.Empty;
        Graphics g;
        bool update = false;
        public void rinfresca()
        {

            if (update)
            {
                g.Clear(ColoreSfondo);
                Font fontfr = new(FontFamily.GenericMonospace, 8);
                Font fontfb = new(FontFamily.GenericMonospace, 8, FontStyle.Bold);
                StringFormat zested = new(StringFormat.GenericTypographic);
                zested.FormatFlags |= StringFormatFlags.NoClip;

                for (int i = first; i < first + righe_page; i++)
                {
                    if (i < righe.Count)
                    {
                        float y = (i - first) * 12;
                        float x = 0;
                        Line rr = righe[i];
                        for (int j = 0; j < rr.Segments.Count; j++)
                        {
                            Segment f = rr.Segments[j];
                            if (f.Text.Length == 0) continue;
                            Font ff = fontfr;
                            if (f.IsBold) ff = fontfb;
                            using (SolidBrush bb = new(f.Color))
                            {
                                g.DrawString(f.Text, ff, bb, x, y, zested);
                            }
                            x += g.MeasureString(f.Text, ff, PointF.Empty, zested).Width;
                        }
                    }
                }
                zested.Dispose();
                fontfr.Dispose();
                fontfb.Dispose();
                pictureBox1.Refresh();
                update = false;
                Text = label + " (" + righe.Count.ToString() + " row)";
            }
        }
        public LogForm()
        {

            InitializeComponent();
            timer1.Interval = 20;
            timer1.Start();
            SetSize(800, 600);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            rinfresca();
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            first = vScrollBar1.Value;
            update = true;
        }
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(LogForm));
            vScrollBar1 = new VScrollBar();
            timer1 = new System.Windows.Forms.Timer(components);
            pictureBox1 = new PictureBox();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // vScrollBar1
            // 
            vScrollBar1.Location = new Point(800, 0);
            vScrollBar1.Name = "vScrollBar1";
            vScrollBar1.Size = new Size(20, 600);
            vScrollBar1.TabIndex = 0;
            vScrollBar1.Scroll += vScrollBar1_Scroll;
            // 
            // timer1
            // 
            timer1.Tick += timer1_Tick;
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = Color.FromArgb(32, 32, 32);
            pictureBox1.Location = new Point(0, 0);
            pictureBox1.Margin = new Padding(4, 3, 4, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(800, 600);
            pictureBox1.TabIndex = 1;
            pictureBox1.TabStop = false;
            // 
            // LogForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(32, 32, 32);
            ClientSize = new Size(821, 602);
            Controls.Add(pictureBox1);
            Controls.Add(vScrollBar1);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LogForm";
            Text = "LogForm";
            Load += Logform_Load;
            Resize += LogForm_Resize;
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }
        public void SetSize(int width, int height)
        {
            Width = width + 36;
            Height = height + 40;
            vScrollBar1.Left = width;
            vScrollBar1.Height = height;
            pictureBox1.Width = width;
            pictureBox1.Height = height;
            righe_page = height / 12;
            vScrollBar1.Maximum = maxrighe - righe_page + 10;
            pictureBox1.Image = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            g = Graphics.FromImage(pictureBox1.Image);
            update = true;
            rinfresca();
        }
        private void LogForm_Resize(object? sender, EventArgs e)
        {
            SetSize(Width - 36, Height - 40);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Hide();
        }


        private VScrollBar vScrollBar1;
        private System.Windows.Forms.Timer timer1;
        private PictureBox pictureBox1;
        private IContainer? components;
    }
}
