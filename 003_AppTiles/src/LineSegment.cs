/*
 * Represents a segment from Start to End. IntersectWith extends both segments to Line objects,
 * intersects them, and keeps the point only if it lies within both segments' coordinate ranges.
 * Angle gives the direction from Start to End in radians, and IsCounterclockwiseOf and
 * OffsetParallel both build on it. Draw passes coordinates unchanged, without the y negation that
 * Line.Draw and Rectangle.Draw apply.
 */
using System;
using System.Drawing;
using System.Linq;

namespace App.Tiles
{
    //线段
    public class LineSegment
    {
        public Point2D Start;
        public Point2D End;

        public LineSegment(Point2D start, Point2D end)//两个点
        {
            this.Start = start;
            this.End = end;
        }
        /// <summary>
        /// The angle is in degrees from +X toward +Y. Example: start (1,1), length 2 and 90 degrees
        /// end near (1, 3), with x off only by the rounding of cos 90°.
        /// </summary>
        public LineSegment(Point2D start, double length, double angleDegrees)
        {
            this.Start = start;
            double endX = start.X + length * Math.Cos(angleDegrees / 180.0 * Math.PI);
            double endY = start.Y + length * Math.Sin(angleDegrees / 180.0 * Math.PI);
            this.End = new Point2D(endX, endY);
        }

        public void Draw(Graphics graphics, bool flag)
        {
            this.Draw(graphics, Brushes.Black, 0.1f, flag);
        }

        public void Draw(Graphics graphics, Brush brush,float width,bool flag)
        {
            Pen pen = new Pen(brush, width);
            graphics.DrawLine(pen, (float)this.Start.X, (float)this.Start.Y, (float)this.End.X, (float)this.End.Y);
        }

        // 交点P
        public Point2D IntersectWith(LineSegment other)
        {
            // Parallel or collinear segments return null even when they overlap, because
            // Line.IntersectWith returns null for equal slopes. Contains is inclusive, so a
            // crossing exactly at an endpoint counts.
            Line thisLine = new Line(this.Start, this.End);
            Line otherLine = new Line(other.Start, other.End);
            Point2D intersection = thisLine.IntersectWith(otherLine);
            if (intersection != null && this.Contains(intersection) && other.Contains(intersection))
            {
                return intersection;
            }

            return null;
        }

        /// <summary>
        /// Tests only the axis-aligned box spanned by Start and End, inclusive on every side, and
        /// returns false as soon as X or Y falls outside. Example: the segment (0,0)-(2,2) accepts
        /// (2,0). IntersectWith calls it only for points already on the segment's line.
        /// </summary>
        public bool Contains(Point2D point)
        {
            bool withinX = false;
            bool withinY = false;
            if (this.Start.X <= this.End.X)
            {
                if (point.X >= this.Start.X && point.X <= this.End.X)
                {
                    withinX = true;
                }
                else
                {
                    return false;
                }
            }
            else if (point.X >= this.End.X && point.X <= this.Start.X)
            {
                withinX = true;
            }
            else
            {
                return false;
            }
            if (this.Start.Y <= this.End.Y)
            {
                if (point.Y >= this.Start.Y && point.Y <= this.End.Y)
                {
                    withinY = true;
                }
                else
                {
                    return false;
                }
            }
            else if (point.Y >= this.End.Y && point.Y <= this.Start.Y)
            {
                withinY = true;
            }
            else
            {
                return false;
            }
            bool result;
            if (withinX && withinY)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        //方位角
        public double Angle()
        {
            // A near-vertical segment, whose x change is zero or under 1/10000 of Start.X, returns
            // π/2 or -π/2.
            if (this.Start.X == this.End.X || Math.Abs((this.Start.X - this.End.X) / this.Start.X * 10000.0) < 1.0)
            {
                // Identical endpoints also land here and return -π/2. When Start.X is 0 the ratio
                // is infinite, so only an exact X match counts as vertical.
                if (this.Start.Y < this.End.Y)
                {
                    return Math.PI / 2;
                }
                return -Math.PI / 2;
            }
            double dy = this.End.Y - this.Start.Y;
            double dx = this.End.X - this.Start.X;
            // baseAngle lies in [0, π/2), and the signs of dx and dy move it into its quadrant,
            // giving results in [0, 2π). Example: dx = -1 and dy = -1 give π/4 and then π + π/4 =
            // 5π/4; dx = 1 and dy = -1 give 7π/4. Downward vertical segments return -π/2 from the
            // branch above instead.
            double baseAngle = Math.Atan(Math.Abs(dy / dx));
            double result;
            if (dx > 0.0 && dy >= 0.0)
            {
                result = baseAngle;
            }
            else if (dx < 0.0 && dy >= 0.0)
            {
                result = Math.PI - baseAngle;
            }
            else if (dx < 0.0 && dy < 0.0)
            {
                result = Math.PI + baseAngle;
            }
            else
            {
                result = 2 * Math.PI - baseAngle;
            }
            return result;
        }

        // 下一条线段是否在此线段右侧 true
        public bool IsCounterclockwiseOf(LineSegment other)
        {
            // The angle difference is wrapped into [-π, π), so the result is true when this
            // segment's direction lies less than π counterclockwise from other's. Example: other
            // at 350° and this at 10° differ by -340°, which wraps to +20°, so true; exactly
            // opposite directions wrap to -π and give false. The wrap also absorbs the -π/2 that
            // Angle returns for downward vertical segments.
            double otherAngle = other.Angle();
            double difference = this.Angle() - otherAngle;
            if (difference >= Math.PI)
            {
                difference -= 2 * Math.PI;
            }
            if (difference < -Math.PI)
            {
                difference += 2 * Math.PI;
            }
            bool result;
            if (difference > 0.0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        //向左/右平移距离为distance的线段
        public LineSegment OffsetParallel(bool toLeft, double distance)
        {
            // Shifts both endpoints by distance along the direction turned 90° counterclockwise
            // (toLeft) or clockwise, which keeps length and direction. Example: (0,0)-(1,0),
            // toLeft, distance 2 gives (0,2)-(1,2); a negative distance moves the segment to the
            // other side.
            double angle = this.Angle() * 180.0 / Math.PI;
            if (toLeft)
            {
                angle += 90.0;
            }
            else
            {
                angle -= 90.0;
            }
            double startX = this.Start.X + distance * Math.Cos(angle / 180.0 * Math.PI);
            double startY = this.Start.Y + distance * Math.Sin(angle / 180.0 * Math.PI);
            Point2D newStart = new Point2D(startX, startY);
            double endX = this.End.X + distance * Math.Cos(angle / 180.0 * Math.PI);
            double endY = this.End.Y + distance * Math.Sin(angle / 180.0 * Math.PI);
            Point2D newEnd = new Point2D(endX, endY);
            return new LineSegment(newStart, newEnd);
        }
    }

}
