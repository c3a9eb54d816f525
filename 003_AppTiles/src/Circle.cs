/*
 * Models a circle as centre coordinates plus radius and links that form to the general equation x²
 * + y² + Dx + Ey + F = 0 through SetFromCoefficients, GetCoefficientX, GetCoefficientY and
 * PowerAtOrigin. Intersections are built in layers: GetRadicalLine turns two circles into one
 * line, IntersectLine meets that line with this circle, and IntersectCircles joins the two steps.
 * TangentLines and TangentPoints reuse IntersectCircles with a helper circle centred on the
 * outside point. Draw and Fill render in world units and negate Y, so positive Y points up on
 * screen.
 */
using System;
using System.Drawing;

namespace App.Tiles
{
    /// <summary>
    /// Клас - круг
    /// </summary>
    public class Circle
    {
        /// <summary>
        /// Координата Х центра круга
        /// </summary>
        public double CenterX;

        /// <summary>
        /// Координата У центра круга
        /// </summary>
        public double CenterY;

        /// <summary>
        /// Радиус круга
        /// </summary>
        public double Radius;
        /// <summary>
        /// Copies the centre's coordinates into the fields, so later changes to the passed point do
        /// not move the circle.
        /// </summary>
        public Circle(Point2D center, double radius)
        {
            CenterX = center.X;
            CenterY = center.Y;
            Radius = radius;
        }
        /// <summary>
        /// Метод вычисления центра круга
        /// и радиуса по коэффициентам уравнения
        /// </summary>
        public void SetFromCoefficients(double coefD, double coefE, double coefF)
        {
            // For x² + y² + Dx + Ey + F = 0 the centre is (-D/2, -E/2) and r² = cx² + cy² - F.
            // Example: D = -4, E = 0, F = 3 gives centre (2, 0) and radius √(4 - 3) = 1. If cx² +
            // cy² < F, Math.Sqrt returns NaN.
            CenterX = -coefD/2;
            CenterY = -coefE/2;
            Radius = Math.Sqrt(CenterX*CenterX+CenterY*CenterY-coefF);
        }

        /// <summary>
        /// Inverse of SetFromCoefficients: D = -2·cx.
        /// </summary>
        public double GetCoefficientX()
        {
            return -2*CenterX;
        }

        /// <summary>
        /// Inverse of SetFromCoefficients: E = -2·cy.
        /// </summary>
        public double GetCoefficientY()
        {
            return -2*CenterY;
        }

        /// <summary>
        /// Equals the F coefficient of the general equation and the power of the origin. It is
        /// negative inside the circle, zero on it and positive outside. Example: centre (3, 4) and
        /// radius 5 give 9 + 16 - 25 = 0, so the origin lies on the circle.
        /// </summary>
        public double PowerAtOrigin()
        {
            return CenterX*CenterX+CenterY*CenterY-Radius*Radius;
        }

        public Point2D CenterPoint()
        {
            return new Point2D(CenterX, CenterY);
        }

        /// <summary>
        /// Метод - вычисление линии, проходящей через точки пересечения окружностей
        /// </summary>
        public Line GetRadicalLine(Circle other)
        {
            // A line is produced only when the circles meet or touch, that is |r1 - r2| ≤ d ≤ r1 +
            // r2. In every other case the result is null, which IntersectCircles passes on to its
            // callers.
            double distance = CenterPoint().DistanceTo(other.CenterPoint());
            if (distance <= Radius + other.Radius && distance >= Math.Abs(Radius - other.Radius))
            {
                // Subtracting one circle equation from the other removes x² and y². What remains,
                // A·x + B·y + C = 0, is a line that holds for every common point. Concentric
                // circles with equal radii pass the test above and give A = B = C = 0.
                double coefA = -2 * (CenterX - other.CenterX);
                double coefB = -2 * (CenterY - other.CenterY);
                double coefC = CenterX * CenterX - other.CenterX * other.CenterX + (CenterY * CenterY - other.CenterY * other.CenterY) - Radius * Radius + other.Radius * other.Radius;
                return new Line(coefA, coefB, coefC);
            }
            else
                return null;
        }
        /// <summary>
        /// The circumcentre lies on both perpendicular bisectors, of first–second and of
        /// second–third. Their intersection is taken as the centre, and the radius is the distance
        /// from that centre back to first.
        /// </summary>
        public static Circle FromThreePoints(Point2D first, Point2D second, Point2D third)
        {
            Line firstBisector = Line.CreatePerpendicularBisector(first, second);
            Line secondBisector = Line.CreatePerpendicularBisector(second, third);
            Point2D center = firstBisector.IntersectWith(secondBisector);
            double radius = first.DistanceTo(center);
            return new Circle(center, radius);
        }
        /// <summary>
        /// Метод, определяющий истинность того:
        /// лежит ли точка в круге
        /// </summary>
        public bool Contains(Point2D point)
        {
            // The test is strict, so a point exactly on the circle returns false.
            if (Math.Sqrt((point.X - CenterX) * (point.X - CenterX) + (point.Y - CenterY) * (point.Y - CenterY)) < Radius)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Метод - вычисление точек пересечения с линией
        /// </summary>
        public Point2D[] IntersectLine(Line line)
        {
            // Three cases follow, chosen by the distance from the centre to the line: two points
            // when it is below the radius, one point when it equals the radius, and none
            // otherwise.
            double distance = line.DistanceTo(CenterPoint());
            if (distance < Radius)
            {
                // The foot of the perpendicular from the centre is the midpoint of the chord.
                // Pythagoras then gives the half-chord length. The two points lie that far either
                // way along the line's direction angle. Example: centre (0, 0), r = 5, horizontal
                // line y = 3 with angle 0 → foot (0, 3), half-chord 4, points (4, 3) and (-4, 3).
                Point2D foot = line.PerpendicularThrough(CenterPoint()).IntersectWith(line);
                double footDistance = foot.DistanceTo(CenterPoint());
                double halfChord = Math.Sqrt(Radius * Radius - footDistance * footDistance);
                double angle = line.AngleRadians();
                double x1 = foot.X + halfChord * Math.Cos(angle);
                double x2 = foot.X - halfChord * Math.Cos(angle);
                double y1 = foot.Y + halfChord * Math.Sin(angle);
                double y2 = foot.Y - halfChord * Math.Sin(angle);
                Point2D[] twoPoints = { new Point2D(x1, y1), new Point2D(x2, y2) };
             
                return twoPoints;
            }
            else if (distance==Radius)
            {
                Line perpendicular = line.PerpendicularThrough(CenterPoint());
                Point2D[] onePoint = {   perpendicular.IntersectWith(line) };
                
                return onePoint;
            }
            else
            {
                // A missed line gives an empty array, not null.
                Point2D[] noPoints = {};
              
                return noPoints;
            }
        }
        /// <summary>
        /// Метод вычисления точек пересечения 
        /// а не пересекает Null
        /// </summary>
        public Point2D[] IntersectCircles(Circle other)
        {
           // The return value is null when the circles do not meet. It is the IntersectLine array
           // when they do, so callers must handle both null and the array's length.
           Line radicalLine = GetRadicalLine(other);
            if (radicalLine != null) return IntersectLine(radicalLine); else return null;
        }

        /// <summary>
        /// Метод вычисления касательных
        /// из точки, которая находится вне окружности.
        /// Если точка внутри окружности, то функция возвращает
        /// пустой массив
        /// </summary>
        public Line[] TangentLines(Point2D point)
        {
            // From an outside point the tangent length is √(d² - r²). The touch points are where a
            // circle of that radius around the point crosses this circle, because the radius meets
            // the tangent at a right angle. Example: centre (0, 0), r = 3, point (5, 0) → length 4
            // → touch points (1.8, ±2.4).
            double distance = point.DistanceTo(CenterPoint());
            if (distance > Radius)
            {
                double tangentLength = Math.Sqrt(distance * distance - Radius * Radius);
                Circle helper = new Circle(point, tangentLength);
                Point2D[] touchPoints = IntersectCircles(helper);
                // Indexes 0 and 1 rely on IntersectCircles returning two points for an outside
                // point.
                Line firstTangent = new Line(touchPoints[0], point);
                Line secondTangent = new Line(touchPoints[1], point);
                Line[] twoLines = {   firstTangent,   secondTangent  };
            
                return twoLines;
            }
            else if (distance == Radius)
            {
                // On the circle the only tangent is the perpendicular to the radius at the point
                // itself.
                Line radiusLine = new Line(CenterPoint(), point);
                Line[] oneLine = {   radiusLine.PerpendicularThrough(point) };
           
                return oneLine;
            }
            else
            {
                Line[] noLines = {};
            
                return noLines;
            }
        }

        /// <summary>
        /// Метод вычисления точек касания касательных
        /// из точки, которая находится вне окружности.
        /// Если точка внутри окружности, то функция возвращает
        /// пустой массив.
        /// </summary>
        public Point2D[] TangentPoints(Point2D point)
        {
            // Uses the same helper-circle construction as TangentLines but returns the touch
            // points themselves. The outside-point result is the array from IntersectCircles.
            double distance = point.DistanceTo(CenterPoint());
            if (distance > Radius)
            {
                double tangentLength = Math.Sqrt(distance * distance - Radius * Radius);
                Circle helper = new Circle(point, tangentLength);
                Point2D[] touchPoints = IntersectCircles(helper);
             
                return touchPoints;
            }
            else if (distance == Radius)
            {
           // A point on the circle is its own touch point.
           Point2D[] onePoint = {   point };
      
                return onePoint;
            }
            else
            {
                Point2D[] noPoints = {};
          
                return noPoints;
            }
        }

        public void Draw(Graphics graphics, bool showLabel)
        {
            Pen pen = new Pen(Brushes.Black, 0.1F);
            // DrawEllipse takes the bounding box's top-left corner. Y is negated for screen space,
            // so the corner is (cx - r, -cy - r) with width and height 2r.
            graphics.DrawEllipse(pen, (float)(CenterX - Radius), (float)(-CenterY - Radius), (float)(2 * Radius), (float)(2 * Radius));
            if (showLabel)
            {
                CenterPoint().Draw(graphics, showLabel);
                // The label sits at the centre truncated to int, plus 4 right and 8 down in screen
                // units, with a font of size 2.
                graphics.DrawString(Resources.Strings.GetString92() + Radius.ToString() + Resources.Strings.GetString93(), new Font(Resources.Strings.GetString94(), 2), Brushes.Black, (int)CenterX + 4, (int)(-CenterY) + 8);
            }
        }

        public void Fill(Graphics graphics, Brush brush, bool showLabel)
        {
            // Uses the same negated-Y bounding box as Draw, filled with the caller's brush instead
            // of outlined.
            graphics.FillEllipse(brush, (float)(CenterX - Radius), (float)(-CenterY - Radius), (float)(2 * Radius), (float)(2 * Radius));
            if (showLabel)
            {
                CenterPoint().Draw(graphics, showLabel);
                graphics.DrawString(Resources.Strings.GetString92() + Radius.ToString() + Resources.Strings.GetString93(), new Font(Resources.Strings.GetString94(), 2), Brushes.Black, (int)CenterX + 4, (int)(-CenterY) + 8);
            }
        }
    }
}
