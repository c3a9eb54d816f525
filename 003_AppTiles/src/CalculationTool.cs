/*
 * Holds two geometry types that share no state. Triangle3D keeps three 3D vertices but tests
 * orientation and containment in the X-Y plane only. LinearTransform keeps a parametric line whose
 * coordinates are Start plus Delta times one parameter, filled either from a plane normal and a
 * point or from two points.
 */
using System;
using Resources;
using static System.Math;


namespace App.Tiles
{
    //三维三角形
    public class Triangle3D
    {
        public Point3D VertexA;
        public Point3D VertexB;
        public Point3D VertexC;
        public Triangle3D(Point3D vertexA, Point3D vertexB, Point3D vertexC)
        {
            this.VertexA = vertexA;
            this.VertexB = vertexB;
            this.VertexC = vertexC;
        }

        // 叉积法
        public int Orientation(Point3D first, Point3D second, Point3D third)
        {
            // Twice the signed area of the triangle formed by the X and Y of the three arguments,
            // reduced to its sign; Z and the instance's own vertices are not read. Example: (0,0),
            // (1,0), (0,1) gives 1 (counterclockwise with y up), the reverse order gives -1, and
            // collinear points give 0.
            int num = Math.Sign(first.X * (second.Y - third.Y) - first.Y * (second.X - third.X) + second.X * third.Y - third.X * second.Y);
            return num;
        }

        /// <summary>
        /// Splits P minus A into weights along AB (ratioC) and AC (ratioB) by dividing cross
        /// products by the signed area, so either vertex order works. Example: A(0,0), B(1,0),
        /// C(0,1), P(0.25,0.25) gives area 1 and both ratios 0.25, whose sum 0.5 is below 1, so
        /// true. The strict comparisons give false on an edge or vertex, and a zero-area triangle
        /// gives infinite or NaN ratios, which also fail.
        /// </summary>
        public bool ContainsPoint(Point2D point)
        {
            double crossC = (point.X - this.VertexA.X) * (this.VertexC.Y - this.VertexA.Y) -
                (point.Y - this.VertexA.Y) * (this.VertexC.X - this.VertexA.X);
            double crossB = (this.VertexA.X - point.X) * (this.VertexB.Y - this.VertexA.Y) -
                (this.VertexA.Y - point.Y) * (this.VertexB.X - this.VertexA.X);
            double area = (this.VertexB.X - this.VertexA.X) * (this.VertexC.Y - this.VertexA.Y) -
                (this.VertexB.Y - this.VertexA.Y) * (this.VertexC.X - this.VertexA.X);
            double ratioC = crossC / area;
            double ratioB = crossB / area;
            if (ratioC > 0 && ratioB > 0 && ratioC + ratioB < 1)
            {
                return (true);
            }
            return (false);
        }

        public override string ToString()
        {
            // The ?. operator turns a null vertex into no text instead of an exception; the fixed
            // pieces come from Strings.GetString105 to GetString107 and GetString98.
            return Strings.GetString105() + this.VertexA?.ToString() + Strings.GetString106() + this.VertexB?.ToString() + Strings.GetString107() + this.VertexC?.ToString() + Strings.GetString98();
        }
    }




    /// <summary>
    /// Parametric 3D line: each coordinate is Start plus Delta times one shared parameter t.
    /// </summary>
    public class LinearTransform	//参数直线
    {

        public double DeltaY;
        public double StartY;
        public double DeltaZ;
        public double StartZ;
        public double DeltaX;
        public double StartX;

        //由平面法向与点构建
        public static LinearTransform CreateFromPlane(Plane plane, Point3D point)
        {
            // With NormalX nonzero the direction is the normal divided by NormalX, so t equals x
            // and the starts put the point at t = point.X. Example: normal (2,4,6) and point
            // (1,1,1) give DeltaY 2 and StartY -1, so y is 1 at t = 1. With NormalX zero the line
            // runs along the X axis at the point's Y and Z.
            LinearTransform transform = new LinearTransform();
            if (plane.NormalX != 0)
            {
                transform.DeltaX = 1;
                transform.StartX = 0;
                transform.DeltaY = plane.NormalY / plane.NormalX; transform.StartY = (plane.NormalX * point.Y - plane.NormalY * point.X) / plane.NormalX;
                transform.DeltaZ = plane.NormalZ / plane.NormalX; transform.StartZ = (plane.NormalX * point.Z - plane.NormalZ * point.X) / plane.NormalX;
            }
            else
            {
                transform.DeltaX = 1;
                transform.StartX = 0;
                transform.DeltaY = 0;
                transform.StartY = point.Y;
                transform.DeltaZ = 0;
                transform.StartZ = point.Z;
            }
            return transform;
        }
        
        //输入两个点
        public static LinearTransform CreateFromPoints(Point3D start, Point3D end)
        {
            // t = 0 yields start and t = 1 yields end.
            return new LinearTransform
            {
                DeltaX = end.X - start.X,
                StartX = start.X,
                DeltaY = end.Y - start.Y,
                StartY = start.Y,
                DeltaZ = end.Z - start.Z,
                StartZ = start.Z
            };
        }
    }
}
