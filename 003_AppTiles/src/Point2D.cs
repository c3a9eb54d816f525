/*
 * Mutable 2D point with public X and Y. It is the base of GeoPoint and the coordinate type used by
 * Circle and Line. It provides distances, angles in radians anticlockwise from +X, moves by
 * mathematical angle or by compass bearing in degrees, rotations about the origin and a labelled
 * cross marker drawn with Y negated. SolveTangentPoint chooses a point on the angle bisector at
 * this vertex by building a Circle around the vertex and meeting it with the bisector.
 */
using System;
using System.Drawing;

namespace App.Tiles
{
    /// <summary>
    /// Класс - двухмерная точка
    /// </summary>
    public class Point2D
    {
        /// <summary>
        /// Public and mutable, and Circle and GeoPoint read them directly.
        /// </summary>
        public double X, Y;

        public Point2D()
        {
            this.X = 0;
            this.Y = 0;
        }

        public Point2D(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public Point2D MirrorX()
        {
            return new Point2D(-this.X, this.Y);
        }

        public Point2D MirrorY()
        {
            return new Point2D(this.X, -this.Y);
        }

        public PointF ToPointF()
        {
            return new PointF((float)X, (float)Y);
        }
        public Point ToPoint()
        {
            // The int casts truncate toward zero: (2.7, -2.7) becomes (2, -2).
            return new Point((int)X, (int)Y);
        }

        public static Point2D Origin()
        {
            return new Point2D(0, 0);
        }

        #region Auxilar functions

        /// <summary>
        /// Проверка равенства точек
        /// </summary>
        public bool IsSameAs(Point2D other)
        {
            // Exact double comparison with no tolerance.
            if (other.X == this.X && other.Y == this.Y)
                return true;
            return false;
        }
        /// <summary>
        /// Функция возвращает расстояние между двумя точками.
        /// </summary>
        public double DistanceTo(Point2D other)
        {
            double dx = this.X - other.X;
            double dy = this.Y - other.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
        /// <summary>
        /// Функция возвращает кратчайшее расстояние между двумя точками.
        /// </summary>
        public double DistanceTo2(Point2D other)
        {
            // Same formula as DistanceTo.
            double dx = this.X - other.X;
            double dy = this.Y - other.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
        /// <summary>
        /// Метод выдает расстояние от точки до луча
        /// определенного двумя точками
        /// </summary>
        public double DistanceToLine(Line line)
        {
            // Measured as the distance to the foot of the perpendicular dropped on the line.
            Line perpendicular = line.PerpendicularThrough(this);
            Point2D foot = line.IntersectWith(perpendicular);
            return foot.DistanceTo(this);
        }

        /// <summary>
        /// Метод получения средней точки
        /// </summary>
        public Point2D MidpointWith(Point2D other)
        {
            double midX = (this.X + other.X) / 2;
            double midY = (this.Y + other.Y) / 2;
            return new Point2D(midX, midY);
        }
        /// <summary>
        /// Метод, вычисляющий угол поворота относительно
        /// оси 0x?
        /// </summary>
        public double AngleTo(Point2D other)
        {
            // Equal X is handled separately because the slope would divide by zero. An identical
            // point falls into the 3π/2 branch.
            if (other.X == this.X)
            {
                if (other.Y > this.Y) return Math.PI / 2;
                return 3 * Math.PI / 2;
            }
            // atan returns values in (-π/2, π/2). Adding π when other is to the left gives a full
            // range of (-π/2, 3π/2). Example: from (0, 0) to (-1, -1), atan(1) = π/4, plus π gives
            // 5π/4.
            double angle = Math.Atan((other.Y - this.Y) / (other.X - this.X));
            if (other.X < this.X) angle += Math.PI;
            return angle;
        }

        public double AngleToDegrees(Point2D other)
        {
            double angle = 0;
            if (other.X == this.X)
            {
                if (other.Y > this.Y) angle = Math.PI / 2;
                else angle = 3 * Math.PI / 2;
            }
            else
            {
                angle = Math.Atan((other.Y - this.Y) / (other.X - this.X));
                if (other.X < this.X) angle += Math.PI;                

            }
            // Same branch logic as AngleTo, converted to degrees, so the range is (-90, 270).
            angle = angle * 180 / Math.PI;
            return angle;
        }


        /// <summary>
        /// Метод получения точки по заданным полярным координатам относительно текущей точки
        /// </summary>
        public Point2D MoveByPolar(double angle, double distance)
        {
            // angle is in degrees anticlockwise from +X.
            double newX = this.X + distance * Math.Cos(angle / 180 * Math.PI);
            double newY = this.Y + distance * Math.Sin(angle / 180 * Math.PI);
            return new Point2D(newX, newY);
        }
        /// <summary>
        /// Overloaded method
        /// </summary>
        public Point2D MoveByBearing(double bearing, double distance)
        {
            // Converts a clockwise-from-north bearing to a mathematical angle. Bearing 0 → 450° →
            // +Y, and bearing 90 → 360° → +X.
            double angle = 450 - bearing;
            double newX = this.X + distance * Math.Cos(angle / 180 * Math.PI);
            double newY = this.Y + distance * Math.Sin(angle / 180 * Math.PI);
            return new Point2D(newX, newY);
        }
        #endregion
        #region Graphical functions
        /// <summary>
        /// Метод отображения точки на графике
        /// showLabel - true - выводить значения координат рядом с точкой       
        /// showLabel - false - не выводить значения координат рядом с точкой       
        /// </summary>
        public void Draw(Graphics graphics, bool showLabel)
        {
            Pen pen = new Pen(Brushes.Blue, 0.1F);
            // Draws a blue cross 8 units wide, centred on the point with Y negated.
            graphics.DrawLine(pen, (float)this.X, (float)(-this.Y - 4), (float)this.X, (float)(-this.Y + 4));
            graphics.DrawLine(pen, (float)(this.X - 4), (float)(-this.Y), (float)(this.X + 4), (float)(-this.Y));
            if (showLabel)
            {
                // Multiplying by 100 and casting to int truncates to two decimals: 3.14159 becomes
                // 314, then 3.14.
                float scaledX = (int)(this.X * 100);
                float scaledY = (int)(this.Y * 100);
                String textX = (scaledX / 100f).ToString() ?? Resources.Strings.GetString0();
                // A comma decimal separator from the current culture is shown as a dot.
                textX = textX.Replace(',', '.');
                String textY = (scaledY / 100f).ToString() ?? Resources.Strings.GetString0();
                textY = textY.Replace(',', '.');
                graphics.DrawString(Resources.Strings.GetString41() + textX + Resources.Strings.GetString57() + textY + Resources.Strings.GetString93(), new Font(Resources.Strings.GetString94(), 3), Brushes.Blue, (int)this.X + 2, (int)(-this.Y) + 2);
            }
        }
        #endregion graphical functions

        /// <summary>
        /// Метод поворота точки по лучу
        /// </summary>
        /// <param name="first">другая точка луча</param>
        /// <param name="second">вторая точка луча</param>
        /// <param name="radius">радиус центра вращения</param>
        /// <param name="reference">центр вращения</param>
        public Point2D SolveTangentPoint(Point2D first, Point2D second, double radius, Point2D reference)
        {
            bool inverted = false;
            // A negative radius is taken as its magnitude, and the sign only reverses which
            // candidate is chosen below.
            if (radius < 0)
            {
                radius = -radius;
                inverted = true;
            }
            Line firstLine = new Line(this, first);
            Point2D result;
            Line secondLine = new Line(this, second);
            // Angles of the perpendiculars at this vertex to the lines toward first and second.
            double firstAngle = firstLine.PerpendicularThrough(this).AngleRadians();
            double secondAngle = secondLine.PerpendicularThrough(this).AngleRadians();
            // If the two angles differ by more than about π/2, one is turned half a circle so that
            // their average lies between them rather than opposite.
            if (firstAngle - secondAngle > 1.5708 || secondAngle - firstAngle > 1.5708)
            {
                firstAngle += Math.PI;
            }
            double bisectorAngle = (firstAngle + secondAngle) / 2;

            Line bisector;
            // tan is unbounded at ±π/2, so a vertical bisector is built separately with
            // Line.CreateVertical(this.X).
            if (bisectorAngle == (Math.PI / 2) || bisectorAngle == (-Math.PI / 2))
            {
                bisector = Line.CreateVertical(this.X);
            }
            else
            {
                bisector = new Line(this, Math.Tan(bisectorAngle));
            }
            // The bisector passes through the circle's centre, so a positive radius yields two
            // candidates.
            Circle circle = new Circle(this, radius);
            Point2D[] candidates = circle.IntersectLine(bisector);
            double firstDistance = reference.DistanceTo(candidates[0]);
            double secondDistance = reference.DistanceTo(candidates[1]);
            // By default the candidate farther from reference is returned; with a negative radius
            // the nearer one is.
            if (inverted)
            {
                if (firstDistance < secondDistance)
                {
                    result = candidates[0];
                }
                else result = candidates[1];
            }
            else if (firstDistance < secondDistance)
            {
                result = candidates[1];
            }
            else result = candidates[0];
            return result;
        }

        /// <summary>
        /// Метод - вращение точки вокруг нуля координат
        /// против часовой стрелки
        /// </summary>
        public Point2D RotateVector(Point2D vector, double angle)
        {
            Point2D result = new Point2D();
            // Standard anticlockwise rotation matrix with angle in degrees, applied to vector, not
            // to this. Example: (1, 0) at 90° gives about (0, 1).
            result.X = vector.X * Math.Cos(angle * Math.PI / 180) - vector.Y * Math.Sin(angle * Math.PI / 180);
            result.Y = vector.X * Math.Sin(angle * Math.PI / 180) + vector.Y * Math.Cos(angle * Math.PI / 180);
            return result;
        }

        /// <summary>
        /// Метод - вращение точки по заданным координатам вокруг нуля координат
        /// против часовой стрелки
        /// </summary>
        public Point2D RotatedFrom(float x, float y, double angle)
        {
            Point2D result = new Point2D();
            // Same rotation applied to the given float coordinates, which are widened to double.
            result.X = x * Math.Cos(angle * Math.PI / 180) - y * Math.Sin(angle * Math.PI / 180);
            result.Y = x * Math.Sin(angle * Math.PI / 180) + y * Math.Cos(angle * Math.PI / 180);
            return result;
        }

        /// <summary>
        /// Метод - вращение текущей точки вокруг нуля координат на заданный угол
        /// против часовой стрелки
        /// </summary>
        public Point2D Rotate(double angle)
        {
            Point2D result = new Point2D();
            // Same rotation applied to this point. A new point is returned and this is left
            // unchanged.
            result.X = this.X * Math.Cos(angle * Math.PI / 180) - this.Y * Math.Sin(angle * Math.PI / 180);
            result.Y = this.X * Math.Sin(angle * Math.PI / 180) + this.Y * Math.Cos(angle * Math.PI / 180);
            return result;
        }

    }
}
