using System;
using System.Drawing;
using App.Tiles;
using Xunit;

namespace Tests.AppTiles
{
    public class GeometryTests
    {
        [Fact]
        public void LinesIntersect()
        {
            Point2D p = new Line(new Point2D(0, 1), new Point2D(2, 5)).IntersectWith(new Line(-1, 4));
            Assert.Equal(1, p.X, 9);
            Assert.Equal(3, p.Y, 9);
        }

        [Fact]
        public void CircleThroughThreePointsHasTangentsFromAnOutsidePoint()
        {
            Circle circle = Circle.FromThreePoints(new Point2D(0, 5), new Point2D(5, 0), new Point2D(-5, 0));
            Assert.Equal(0, circle.CenterX, 9);
            Assert.Equal(0, circle.CenterY, 9);
            Assert.Equal(5, circle.Radius, 9);

            var outside = new Point2D(0, 10);
            Point2D[] touches = circle.TangentPoints(outside);
            Line[] tangents = circle.TangentLines(outside);
            Assert.Equal(2, touches.Length);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(5, touches[i].DistanceTo(circle.CenterPoint()), 6);
                // The radius to a touch point is at a right angle to the tangent.
                double dot = touches[i].X * (outside.X - touches[i].X) + touches[i].Y * (outside.Y - touches[i].Y);
                Assert.Equal(0, dot, 6);
                Assert.Equal(5, tangents[i].DistanceTo(circle.CenterPoint()), 6);
                Assert.Equal(0, tangents[i].DistanceTo(outside), 6);
            }
        }

        [Fact]
        public void TriangleContainsOnlyInnerPoints()
        {
            var triangle = new Triangle(new Point2D(0, 0), new Point2D(4, 0), new Point2D(0, 4));
            Assert.True(triangle.ContainsPoint(new Point2D(1, 1)));
            Assert.False(triangle.ContainsPoint(new Point2D(3, 3)));
        }

        [Fact]
        public void PlaneGoesThroughItsThreePoints()
        {
            // z = 1 + x + 2y
            Plane plane = Plane.FromPoints(new Point3D(0, 0, 1), new Point3D(1, 0, 2), new Point3D(0, 1, 3));
            Assert.Equal(4, plane.ZAt(1, 1), 9);
            Assert.Equal(0, new Point3D(2, 3, 9).DistanceToPlane(plane), 9);
        }

        [Fact]
        public void HaversineDistanceBearingAndDestinationAgree()
        {
            var from = new GeoPoint(45.0, 9.0, 0);
            var to = new GeoPoint(46.2, 11.5, 0);
            GeoPoint reached = GeoPoint.Destination(from, from.BearingTo(to), from.HaversineDistance(to));
            Assert.Equal(to.Latitude, reached.Latitude, 6);
            Assert.Equal(to.Longitude, reached.Longitude, 6);
        }

        [Fact]
        public void RouteStripReachesHalfTheWidthOnEitherSide()
        {
            // A diagonal route of width 20 from (20, 20) to (80, 80) on screen (Y is negated).
            var route = new RouteSegment(new Point2D(20, -20), new Point2D(80, -80), 20);
            var bitmap = new Bitmap(100, 100);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                route.Draw(g, Brushes.Black, false);
            }
            // From the middle (50, 50), 9 px along the normal lies inside the strip, 12 px outside.
            double n = Math.Sqrt(0.5);
            Func<double, double, bool> filled = (dx, dy) => bitmap.GetPixel((int)Math.Round(50 + dx), (int)Math.Round(50 + dy)).R < 128;
            Assert.True(filled(9 * n, -9 * n));
            Assert.True(filled(-9 * n, 9 * n));
            Assert.False(filled(12 * n, -12 * n));
            Assert.False(filled(-12 * n, 12 * n));
        }
    }
}
