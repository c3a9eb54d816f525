/*
 * 2D triangle whose ContainsPoint reports whether a point lies strictly inside it.
 */
namespace App.Tiles
{
    //三角形
    public class Triangle
    {
        public Point2D VertexA; public Point2D VertexB; public Point2D VertexC;
        public Triangle(Point2D vertexA, Point2D vertexB, Point2D vertexC)
        {
            this.VertexA = vertexA;
            this.VertexB = vertexB;
            this.VertexC = vertexC;
        }

        //内含
        public bool ContainsPoint(Point2D point)
        {
            // Same test as Triangle3D.ContainsPoint: the ratios are cross products over the signed
            // area, so vertex order does not matter, and points on an edge or vertex, as well as
            // zero-area triangles, give false.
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
    }
}
