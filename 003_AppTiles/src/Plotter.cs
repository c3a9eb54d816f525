/*
 * Draws in world units on a GDI+ Graphics. Each method negates Y before drawing, so positive Y
 * points up on screen. DrawGrid clears to white and draws 1-unit light-gray lines, 10-unit gray
 * lines and black axes, then optionally the origin marker. The polygon and polyline helpers
 * connect each point to the next.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Tiles
{
    /// <summary>
    /// Static class that submits basic operation on objects
    /// </summary>
    public class Plotter
    {
        public static void DrawGrid(Graphics graphics, bool showOrigin)
        {
            // Clearing first means the grid replaces whatever was drawn before, so call it before
            // other shapes.
            graphics.Clear(Color.White);
            Pen axisPen = new Pen(Brushes.Black, 0.1F);
            Pen majorPen = new Pen(Brushes.Gray, 0.1F);
            Pen minorPen = new Pen(Brushes.LightGray, 0.1F);

            // The loops stop below 200, so lines run from -200 to 199.
            for (int x = -200; x < 200; x += 1)
            {
                graphics.DrawLine(minorPen, x, -200, x, 200);
            }

            for (int y = -200; y < 200; y += 1)
            {
                graphics.DrawLine(minorPen, -200, y, 200, y);
            }

            for (int majorX = -200; majorX < 200; majorX += 10)
            {
                graphics.DrawLine(majorPen, majorX, -2000, majorX, 200);
            }

            for (int majorY = -200; majorY < 200; majorY += 10)
            {
                graphics.DrawLine(majorPen, -200, majorY, 200, majorY);
            }


            // The axes extend to ±1000, beyond the ±200 grid.
            graphics.DrawLine(axisPen, -1000, 0, 1000, 0);
            graphics.DrawLine(axisPen, 0, -1000, 0, 1000);

            if (showOrigin) Point2D.Origin().Draw(graphics, showOrigin);
        }

        /// <summary>
        /// Метод отображения массива точек в виде GraphicsPath,
        /// аргументы - графика, массив точек, разрешение выводить числа рядом
        /// </summary>
        public static void FillPolygon(Graphics graphics, Point2D[] points, Brush brush, bool showLabels)
        {
            GraphicsPath path = new GraphicsPath();
            // n points add n - 1 segments to one path. Fewer than two points leave the path empty.
            for (int i = 0; i < points.Length - 1; i++)
            {
                path.AddLine((float)points[i].X, (float)(-points[i].Y), (float)points[i + 1].X, (float)(-points[i + 1].Y));
            }

            graphics.FillPath(brush, path);
        }

        /// <summary>
        /// Метод отображения массива точек в виде GraphicsPath,
        /// аргументы - графика, массив точек, разрешение выводить числа рядом
        /// </summary>
        public static void FillPolygon(Graphics graphics, List<Point2D> points, Brush brush, bool showLabels)
        {
            // Same as the array overload, reading a List instead.
            GraphicsPath path = new GraphicsPath();
            for (int i = 0; i < points.Count - 1; i++)
            {
                path.AddLine((float)points[i].X, (float)(-points[i].Y), (float)points[i + 1].X, (float)(-points[i + 1].Y));
            }

            graphics.FillPath(brush, path);
        }


        /// <summary>
        /// Метод отображения массива точек в виде ломаной линии,
        /// аргументы - графика, массив точек, разрешение выводить числа рядом
        /// </summary>
        public static void DrawPolyline(Graphics graphics, List<Point2D> points, Color color, bool showLabels)
        {
            Pen pen = new Pen(color, 0.1F);

            // Draws n - 1 separate segments from point i to i + 1, with no closing segment.
            for (int i = 0; i < points.Count - 1; i++)
            {
                graphics.DrawLine(pen, (float)points[i].X, (float)(-points[i].Y), (float)points[i + 1].X, (float)(-points[i + 1].Y));
            }

        }

        public static void DrawScaledPolyline(Graphics graphics, float scale, List<Point2D> points, Color color, bool showLabels)
        {
            Pen pen = new Pen(color, 0.1F);

            for (int i = 0; i < points.Count - 1; i++)
            {
                // The scale multiplies coordinates only, after the float cast and Y negation. The
                // 0.1 pen width stays unscaled.
                graphics.DrawLine(pen, (float)points[i].X*scale, (float)(-points[i].Y)*scale, (float)points[i + 1].X*scale, (float)(-points[i + 1].Y)*scale);
            }

        }

    }
}
