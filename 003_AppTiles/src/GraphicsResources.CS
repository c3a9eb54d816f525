using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using LORRIMEX;
using LORRIMEX.Properties;
using Toolkit;
#pragma warning disable
namespace App.Tiles
{
    public class GraphicsResources
    {

        public static Font Font8Bold;
        public static Font Font8Regular;
        public static Font Font9Bold;
        public static Font Font9Regular;
        public static Font Font10Bold;
        public static Font Font10Regular;
        public static Font Font11Bold;
        public static Font Font11Regular;
        public static Font Font12Bold;
        public static Font Font12Regular;
        public static Font Font14Bold;
        public static Font Font14Regular;
        public static Font Font16Bold;
        public static Font Font16Regular;
        public static Font MonospaceFont10;
        public static SolidBrush BlackBrush;
        public static SolidBrush GrayBrush;
        public static SolidBrush LightGrayBrush;
        public static SolidBrush WhiteBrush;
        public static SolidBrush BlueBrush;
        public static SolidBrush RedBrush;
        public static SolidBrush GreenBrush;
        public static SolidBrush YellowBrush;
        public static Pen BlackPen;
        public static Pen GrayPen;
        public static Pen LightGrayPen;
        public static Pen WhitePen;
        public static Pen BluePen;
        public static Pen GreenPen;
        public static Pen RedPen;
        public static Pen YellowPen;
        public static System.Drawing.Text.PrivateFontCollection PrivateFonts;
        public static FontFamily PrimaryFamily;
        public static FontFamily SecondaryFamily;
        public static FontFamily BoldFamily;
        public static Font PrimaryFont8;
        public static Font SecondaryFont8;
        public static Font BoldFont8;
        public static Font PrimaryFont9;
        public static Font SecondaryFont9;
        public static Font BoldFont9;
        public static Font PrimaryFont10;
        public static Font SecondaryFont10;
        public static Font BoldFont10;
        public static Font PrimaryFont12;
        public static Font SecondaryFont12;
        public static Font BoldFont12;
        public static Font PrimaryFont16;
        public static Font SecondaryFont16;
        public static Font BoldFont16;
        public static Font PrimaryFont20;
        public static Font SecondaryFont20;
        public static Font BoldFont20;
        public static Font PrimaryFont24;
        public static Font SecondaryFont24;
        public static Font BoldFont24;

        
        static GraphicsResources()
        {
            Stopwatch sw = Stopwatch.StartNew();
            _ = new Rouge();
            Font8Bold = new Font("Tahoma", 8, FontStyle.Bold);
            Font8Regular = new Font("Tahoma", 8, FontStyle.Regular);
            Font9Bold = new Font("Tahoma", 9, FontStyle.Bold);
            Font9Regular = new Font("Tahoma", 9, FontStyle.Regular);
            Font10Bold = new Font("Tahoma", 10, FontStyle.Bold);
            Font10Regular = new Font("Tahoma", 10, FontStyle.Regular);
            Font11Bold = new Font("Tahoma", 11, FontStyle.Bold);
            Font11Regular = new Font("Tahoma", 11, FontStyle.Regular);
            Font12Bold = new Font("Tahoma", 12, FontStyle.Bold);
            Font12Regular = new Font("Tahoma", 12, FontStyle.Regular);
            Font14Bold = new Font("Tahoma", 14, FontStyle.Bold);
            Font14Regular = new Font("Tahoma", 14, FontStyle.Regular);
            Font16Bold = new Font("Tahoma", 16, FontStyle.Bold);
            Font16Regular = new Font("Tahoma", 16, FontStyle.Regular);
            MonospaceFont10 = new Font(FontFamily.GenericMonospace, 10, FontStyle.Regular);

            BlackBrush = new SolidBrush(Color.Black);
            GrayBrush = new SolidBrush(Color.Gray);
            LightGrayBrush = new SolidBrush(Color.LightGray);
            WhiteBrush = new SolidBrush(Color.White);
            BlueBrush = new SolidBrush(Color.Blue);
            RedBrush = new SolidBrush(Color.Red);
            GreenBrush = new SolidBrush(Color.Green);
            YellowBrush = new SolidBrush(Color.Yellow);

            BlackPen = new Pen(Color.Black);
            GrayPen = new Pen(Color.Gray);
            LightGrayPen = new Pen(Color.LightGray);
            WhitePen = new Pen(Color.White);
            BluePen = new Pen(Color.Blue);
            GreenPen = new Pen(Color.Green);
            RedPen = new Pen(Color.Red);
            YellowPen = new Pen(Color.Yellow);
            Logger.FromRisorsa("GDI init", sw.Elapsed);
        }
        public static Color ParseColor(string mcolore)
        {
            Color rt;
            if (mcolore == string.Empty) rt = Color.FromArgb(0, 0, 0);
            else
            {
                if (mcolore.StartsWith("0x") || mcolore.StartsWith("0X"))
                {
                    short nr = Convert.ToInt16(mcolore.Substring(2, 2), 16);
                    int ng = Convert.ToInt16(mcolore.Substring(4, 2), 16);
                    int nb = Convert.ToInt16(mcolore.Substring(6, 2), 16);
                    rt = Color.FromArgb(nr, ng, nb);
                }
                else rt = Color.FromName(mcolore);
            }
            return rt;
        }
        public static string FormatColor(Color mcolore)
        {
            string pr = Convert.ToString(mcolore.R, 16);
            if (pr.Length == 1) pr = Settings.Tz + pr;
            string pg = Convert.ToString(mcolore.G, 16);
            if (pg.Length == 1) pg = Settings.Tz + pg;
            string pb = Convert.ToString(mcolore.B, 16);
            if (pb.Length == 1) pb = Settings.Tz + pb;
            return Settings.Tx + pr + pg + pb;
        }

        public static void SeedRandom()
        {
            _ = new Rouge();
        }
        public static Color RandomColor()
        {
            return Color.FromArgb(Rouge.NextComponent(), Rouge.NextComponent(), Rouge.NextComponent());
        }
        public static SolidBrush RandomBrush()
        {
            return new SolidBrush(RandomColor());
        }
        public static Color ConsoleDarkColor(int ccolor)
        {
            switch (ccolor)
            {
                case 0:
                    return Color.Black;
                case 1:
                    return Color.DarkBlue;
                case 2:
                    return Color.DarkGreen;
                case 3:
                    return Color.DarkCyan;
                case 4:
                    return Color.DarkRed;
                case 5:
                    return Color.DarkMagenta;
                case 6:
                    return Color.FromArgb(139, 69, 19);
                case 7:
                    return Color.LightGray;
                case 8:
                    return Color.DarkGray;
                case 9:
                    return Color.Blue;
                case 10:
                    return Color.Green;
                case 11:
                    return Color.Cyan;
                case 12:
                    return Color.FromArgb(255, 190, 200);
                case 13:
                    return Color.Magenta;
                case 14:
                    return Color.Yellow;
                case 15:
                    return Color.White;
                case 16:
                    return Color.FromArgb(184, 130, 11);
                case 17:
                    return Color.Red;
            }
            return Color.Gray;
        }
        public static Color ConsoleLightColor(int ccolor)
        {
            switch (ccolor)
            {
                case 0:
                    return Color.Black;
                case 1:
                    return Color.LightBlue;
                case 2:
                    return Color.LightGreen;
                case 3:
                    return Color.LightCyan;
                case 4:
                    return Color.FromArgb(255, 190, 200);
                case 5:
                    return Color.FromArgb(255, 190, 255);
                case 6:
                    return Color.FromArgb(184, 130, 11);
                case 7:
                    return Color.LightGray;
                case 8:
                    return Color.DarkGray;
                case 9:
                    return Color.LightBlue;
                case 10:
                    return Color.LightGreen;
                case 11:
                    return Color.LightCyan;
                case 12:
                    return Color.FromArgb(255, 190, 200);
                case 13:
                    return Color.FromArgb(255, 190, 255);
                case 14:
                    return Color.Yellow;
                case 15:
                    return Color.White;
                case 16:
                    return Color.FromArgb(184, 130, 11);
                case 17:
                    return Color.Red;
            }
            return Color.Gray;
        }
        public static void LoadFonts()
        {
            if (PrivateFonts != null) return;
            PrivateFonts = new System.Drawing.Text.PrivateFontCollection();
            PrivateFonts.AddFontFile(AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar + Settings.ef);
            PrivateFonts.AddFontFile(AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar + Settings.eg);
            PrivateFonts.AddFontFile(AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar + Settings.eh);
            PrimaryFamily = PrivateFonts.Families[0];
            SecondaryFamily = PrivateFonts.Families[1];
            BoldFamily = PrivateFonts.Families[0];

            PrimaryFont8 = new(PrimaryFamily, 8, FontStyle.Regular);
            SecondaryFont8 = new(SecondaryFamily, 8, FontStyle.Regular);
            BoldFont8 = new(BoldFamily, 8, FontStyle.Bold);
            PrimaryFont9 = new(PrimaryFamily, 9, FontStyle.Regular);
            SecondaryFont9 = new(SecondaryFamily, 9, FontStyle.Regular);
            BoldFont9 = new(BoldFamily, 9, FontStyle.Bold);
            PrimaryFont10 = new(PrimaryFamily,10, FontStyle.Regular);
            SecondaryFont10 = new(SecondaryFamily,10, FontStyle.Regular);
            BoldFont10 = new(BoldFamily,10, FontStyle.Bold);
            PrimaryFont12 = new(PrimaryFamily,12, FontStyle.Regular);
            SecondaryFont12 = new(SecondaryFamily,12, FontStyle.Regular);
            BoldFont12 = new(BoldFamily,12, FontStyle.Bold);
            PrimaryFont16 = new(PrimaryFamily,16, FontStyle.Regular);
            SecondaryFont16 = new(SecondaryFamily,16, FontStyle.Regular);
            BoldFont16 = new(BoldFamily,16, FontStyle.Bold);
            PrimaryFont20 = new(PrimaryFamily,20, FontStyle.Regular);
            SecondaryFont20 = new(SecondaryFamily,20, FontStyle.Regular);
            BoldFont20 = new(BoldFamily,20, FontStyle.Bold);
            PrimaryFont24 = new(PrimaryFamily,24, FontStyle.Regular);
            SecondaryFont24 = new(SecondaryFamily,24, FontStyle.Regular);
            BoldFont24 = new(BoldFamily,24, FontStyle.Bold);
        }
    }
}
