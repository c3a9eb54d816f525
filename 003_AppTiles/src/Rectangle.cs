/*
 * Axis-aligned rectangle stored as its edges plus its size, built from two corners or from a
 * center and size; Draw and Fill map it onto a Graphics surface with y negated.
 */
using System;
using System.Drawing;

namespace App.Tiles
{
    public class Rectangle// 矩形
    {
        public double Width; public double Height; public double Left; public double Bottom; public double Right; public double Top;
        /// <summary>
        /// Nothing is sorted: first gives Left and Bottom and second gives Right and Top, while
        /// Width and Height are absolute, so corners in other order leave Left &gt; Right or Bottom
        /// &gt; Top with a positive size.
        /// </summary>
        public Rectangle(Point2D first, Point2D second)//实例化对角点
        {
            this.Left = first.X;
            this.Bottom = first.Y;
            this.Right = second.X;
            this.Top = second.Y;
            this.Width = Math.Abs(second.X - first.X);
            this.Height = Math.Abs(second.Y - first.Y);
        }

        public Rectangle(Point2D center, double width, double height)//中心点构建
        {
            this.Width = width;
            this.Height = height;
            this.Left = center.X - this.Width / 2.0;
            this.Bottom = center.Y - this.Height / 2.0;
            this.Right = center.X + this.Width / 2.0;
            this.Top = center.Y + this.Height / 2.0;
        }

        public Point2D Center()//中心点
        {
            return new Point2D((this.Left + this.Right) / 2.0, (this.Bottom + this.Top) / 2.0);
        }

        public void Draw(Graphics graphics, bool flag)//默认黑色
        {
            Pen pen = new Pen(Brushes.Black, 0.1f);
            // GDI+ takes the top-left corner, which with y negated is (Left, -Bottom - Height).
            // Example: Bottom 1 and Height 2 give -3, that is -Top.
            graphics.DrawRectangle(pen, (float)this.Left, (float)(-(float)this.Bottom) - (float)this.Height, (float)this.Width, (float)this.Height);
        }

        public void Fill(Graphics graphics, Brush brush,bool flag)//颜色传入
        {
            // Uses the same corner mapping as Draw.
            graphics.FillRectangle(brush, (float)this.Left, (float)(-(float)this.Bottom) - (float)this.Height, (float)this.Width, (float)this.Height);
        }
    }
}
