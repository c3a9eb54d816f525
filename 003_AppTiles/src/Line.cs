/*
 * Models a 2D line in the general form xCoefficient*x + yCoefficient*y + constant = 0. The point
 * and slope constructors store non-vertical lines with yCoefficient -1, so xCoefficient is then
 * the slope and constant the y-intercept; vertical lines are stored as (1, 0, -x). Queries such as
 * IntersectWith, DistanceTo and PerpendicularThrough test the coefficients against zero first,
 * because YAtX, XAtY and Slope divide by them. Draw renders the line across x from -1000 to 1000
 * with y negated.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Resources;

namespace App.Tiles
{
    public class Line// 直线 xCoefficient*x+yCoefficient*y+constant=0 一般式
    {
        public override string ToString()
        {
            // Slope and YIntercept return double.MaxValue or double.MinValue for a vertical line,
            // so those values appear in the text instead of an exception.
            return Strings.GetString99() + this.xCoefficient.ToString() + Strings.GetString100() + this.yCoefficient.ToString() + Strings.GetString101() + this.constant.ToString() + Strings.GetString102() + Slope().ToString() + Strings.GetString103() + YIntercept().ToString() + Strings.GetString104() + AngleDegrees().ToString();
        }

        /// <summary>
        /// The coefficients are never normalized: (2, -2, 0) and (1, -1, 0) describe the same line,
        /// and every method here compares them with exact zero.
        /// </summary>
        private double xCoefficient;
        private double yCoefficient;
        private double constant;

        public static Line CreateHorizontal()//y=0
        {
            return new Line(0, 1, 0);
        }

        public static Line CreateVertical()//x=0
        {
            return new Line(1, 0, 0);
        }

        public static Line CreateHorizontal(double value)//y=value
        {
            return new Line(0, 1, -value);
        }

        public static Line CreateVertical(double value)//x=value
        {
            return new Line(1, 0, -value);
        }

        /// <summary>
        /// Example: (0,1) and (2,5) give xCoefficient 2, constant 1 and yCoefficient -1, that is y
        /// = 2x + 1. Equal X values, including two identical points, produce the vertical line x =
        /// start.X.
        /// </summary>
        public Line(Point2D start, Point2D end)
        {
            if (end.X != start.X)
            {
                xCoefficient = (end.Y - start.Y) / (end.X - start.X);
                constant = start.Y - start.X * xCoefficient;
                yCoefficient = -1;
            }
            else
            {
                xCoefficient = 1;
                yCoefficient = 0;
                constant = -start.X;
            }
        }

        /// <summary>
        /// Stores y = slope*x + intercept as slope*x - y + intercept = 0.
        /// </summary>
        public Line(double slope, double intercept)
        {
            xCoefficient = slope;
            constant = intercept;
            yCoefficient = -1;
        }

        /// <summary>
        /// constant is chosen so that point.Y = slope*point.X + constant, which puts the point on
        /// the line.
        /// </summary>
        public Line(Point2D point, double slope)
        {
            xCoefficient = slope;
            constant = point.Y - point.X * xCoefficient;
            yCoefficient = -1;
        }

        public Line(double xCoefficient, double yCoefficient, double constant)
        {
            this.xCoefficient = xCoefficient;
            this.yCoefficient = yCoefficient;
            this.constant = constant;
        }

        /// <summary>
        /// Exact test on yCoefficient; a line built with both x and y coefficients zero counts as
        /// vertical and horizontal at once.
        /// </summary>
        public bool IsVertical()// 竖直线
        {
            bool result;
            if (yCoefficient == 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public bool IsHorizontal()// 水平线
        {
            bool result;
            if (xCoefficient == 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The second point comes from point.MoveByPolar(distance, 2); if it has the same X as
        /// point, the two-point constructor yields a vertical line.
        /// </summary>
        public static Line CreateOffsetLine(float distance, Point2D point)
        {
            Point2D moved = point.MoveByPolar(distance, 2);
            return new Line(point, moved);
        }

        /// <summary>
        /// Example: (0,0) and (2,0) give the horizontal line y = 0, whose perpendicular through the
        /// midpoint (1,0) is x = 1. Identical points give a vertical line, so the result is then
        /// horizontal through that point.
        /// </summary>
        public static Line CreatePerpendicularBisector(Point2D first, Point2D second)//中垂线
        {
            Line line = new Line(first, second);
            Point2D middle = new Point2D((first.X + second.X) / 2d, (first.Y + second.Y) / 2d);
            return line.PerpendicularThrough(middle);
        }

        /// <summary>
        /// A vertical line takes its x from XAtY(0), since x is the same at every y, and the other
        /// line supplies y; otherwise x solves slope1*x + b1 = slope2*x + b2. Example: y = 2x + 1
        /// and y = -x + 4 give x = 3/3 = 1 and y = 3. Parallel lines, coincident lines and two
        /// vertical lines all return null, and slopes are compared exactly.
        /// </summary>
        public Point2D IntersectWith(Line other)//直线交点
        {
            Point2D intersection;
            if (IsVertical())
            {
                if (!other.IsVertical())
                {
                    double x = XAtY(0);
                    double y = other.YAtX(x);
                    Point2D point = new Point2D(x, y);
                    intersection = point;
                }
                else
                {
                    intersection = null;
                }
            }
            else if (other.IsVertical())
            {
                if (!IsVertical())
                {
                    double x = other.XAtY(0);
                    double y = YAtX(x);
                    Point2D point = new Point2D(x, y);
                    intersection = point;
                }
                else
                {
                    intersection = null;
                }
            }
            else if (Slope() != other.Slope())
            {
                double x = (other.YIntercept() - YIntercept()) / (Slope() - other.Slope());
                double y = Slope() * x + YIntercept();
                Point2D point = new Point2D(x, y);
                intersection = point;
            }
            else
            {
                intersection = null;
            }
            return intersection;
        }

        /// <summary>
        /// The perpendicular slope is yCoefficient/xCoefficient, the negative reciprocal of
        /// -xCoefficient/yCoefficient. Example: y = 2x + 1, stored as (2, -1, 1), gives slope -0.5
        /// through the point. A horizontal line gives the vertical x = point.X, and a vertical line
        /// gives slope 0.
        /// </summary>
        public Line PerpendicularThrough(Point2D point)//P点垂线
        {
            Line result;
            if (xCoefficient != 0)
            {
                result = new Line(point, yCoefficient / xCoefficient);
            }
            else
            {
                result = new Line(1, 0, -point.X);
            }
            return result;
        }

        /// <summary>
        /// Intersects the perpendicular through the origin with a circle of radius |distance| about
        /// the origin, then returns the line through the chosen point that is perpendicular to that
        /// perpendicular, hence parallel to this line. Positive distance takes points[0] and zero
        /// or negative takes points[1], so the side depends on the order in which
        /// Circle.IntersectLine returns its points.
        /// </summary>
        public Line PointAtDistance(double distance)// 与原点距离为|distance|的平行线
        {
            double radius = Math.Abs(distance);
            Line perpendicular = this.PerpendicularThrough(Point2D.Origin());
            Circle circle = new Circle(Point2D.Origin(), radius);
            Point2D[] points = circle.IntersectLine(perpendicular);
            if (distance > 0)
            {
                return perpendicular.PerpendicularThrough(points[0]);
            }
            else
            {
                return perpendicular.PerpendicularThrough(points[1]);
            }

        }

        /// <summary>
        /// Keeps the slope -xCoefficient/yCoefficient through the point; a vertical line gives the
        /// vertical x = point.X.
        /// </summary>
        public Line ParallelThrough(Point2D point)//P点平行线
        {
            Line result;
            if (yCoefficient != 0)
            {
                result = new Line(point, -xCoefficient / yCoefficient);
            }
            else
            {
                result = new Line(1, 0, -point.X);
            }
            return result;
        }

        /// <summary>
        /// Vertical and horizontal lines are handled first by comparing single coordinates, which
        /// also keeps YAtX from throwing on a vertical line. A point whose x gives exactly its y
        /// returns 0. Otherwise IntersectWith finds the foot of the perpendicular and the result is
        /// foot.DistanceTo2(point). Example: y = x and (0,2) give the perpendicular y = -x + 2 and
        /// the foot (1,1).
        /// </summary>
        public double DistanceTo(Point2D point)//点线距离
        {
            double result;
            if (IsVertical())
            {
                result = Math.Abs(-this.constant / this.xCoefficient - point.X);
            }
            else if (IsHorizontal())
            {
                result = Math.Abs(-this.constant / this.yCoefficient - point.Y);
            }
            else if (YAtX(point.X) == point.Y)
            {
                result = 0;
            }
            else
            {
                Line perpendicular = PerpendicularThrough(point);
                Point2D foot = IntersectWith(perpendicular);
                result = foot.DistanceTo2(point);
            }
            return result;
        }

        /// <summary>
        /// For a vertical line this returns double.MaxValue, or double.MinValue when xCoefficient
        /// is negative, so two vertical lines can report different slopes.
        /// </summary>
        public double Slope()// 斜率
        {
            double result;
            if (this.yCoefficient != 0)
            {
                result = -this.xCoefficient / this.yCoefficient;
            }
            else if (this.xCoefficient < 0)
            {
                result = double.MinValue;
            }
            else
            {
                result = double.MaxValue;
            }
            return result;
        }

        /// <summary>
        /// For a vertical line the sign of constant picks double.MinValue (negative) or
        /// double.MaxValue (zero or positive).
        /// </summary>
        public double YIntercept()// 直线与y轴交点y坐标
        {
            double result;
            if (this.yCoefficient != 0)
            {
                result = -this.constant / this.yCoefficient;
            }
            else if (this.constant < 0)
            {
                result = double.MinValue;
            }
            else
            {
                result = double.MaxValue;
            }
            return result;
        }

        //直线上任一点x坐标
        public double XAtY(double y)
        {
            // Solves the general form for x; a horizontal line has no single x, so it throws
            // ArithmeticException.
            double result;
            if (this.xCoefficient != 0)
            {
                result = (-this.yCoefficient * y - this.constant) / this.xCoefficient;
            }
            else
            {
                throw new ArithmeticException();
            }
            return result;
        }

        //直线上任一点y坐标
        public double YAtX(double x)
        {
            // Solves the general form for y and throws for a vertical line; IntersectWith and Draw
            // call it only on non-vertical lines.
            double result;
            if (this.yCoefficient != 0)
            {
                result = (-this.xCoefficient * x - this.constant) / this.yCoefficient;
            }
            else
            {
                throw new ArithmeticException();
            }
            return result;
        }

        // 直线与x轴正向夹角
        public double AngleRadians()
        {
            // Atan of the slope lies in (-π/2, π/2), so the two directions along a line are not
            // told apart; vertical lines get π/2. Example: slope -1 gives -π/4.
            double result;
            if (this.yCoefficient == 0)
            {
                result = Math.PI / 2;
            }
            else
            {
                result = Math.Atan(-this.xCoefficient / this.yCoefficient);
            }
            return result;
        }

        public double AngleDegrees()//具体角度
        {
            // Same angle as AngleRadians, in degrees: slope 1 gives 45 and vertical lines give 90.
            double result;
            if (this.yCoefficient == 0)
            {
                result = 90.0;
            }
            else
            {
                result = Math.Atan(-this.xCoefficient / this.yCoefficient) / Math.PI * 180.0;
            }
            return result;
        }

        public void Draw(Graphics graphics,bool flag)//默认黑色
        {
            // Forwards with a black brush and pen width 0.1.
            Draw(graphics, Brushes.Black, 0.1f, flag);
        }

        
        public void Draw(Graphics graphics, Brush brush,float width,bool flag)
        {
            // Coordinates go to the Graphics with y negated, so positive y is drawn upward on a
            // surface whose y grows downward. A horizontal line spans x from -1000 to 1000 at
            // height -constant/yCoefficient; a vertical one spans y from -1000 to 1000, where
            // negation changes nothing; any other line joins its points at x = -1000 and x = 1000.
            Pen pen = new Pen(brush, width);
            if (this.IsHorizontal())
            {
                double y = -this.constant / this.yCoefficient;
                graphics.DrawLine(pen, -1000f, (float)(-(float)y), 1000f, (float)(-(float)y));
            }
            else if (this.IsVertical())
            {
                double x = -this.constant / this.xCoefficient;
                graphics.DrawLine(pen, (float)x, -1000f, (float)x, 1000f);
            }
            else
            {
                double leftY = this.YAtX(-1000.0);
                double rightY = this.YAtX(1000.0);
                graphics.DrawLine(pen, -1000f,-(float)leftY, 1000f, -(float)rightY);
            }
        }
    }
}
