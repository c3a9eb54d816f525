/*
 * Stores a plane as A·x + B·y + C·z + D = 0 and builds it from three points;
 * Point3D.DistanceToPlane reads the same coefficients.
 */
namespace App.Tiles
{
    /// <summary>
    /// Класс плоскостей
    /// </summary>
    public class Plane
    {
        /// <summary>
        /// Коэффициенты при переменных x,y,z соответственно
        /// Ax+By+Cz+D=0
        /// </summary>
        public double NormalX, NormalY, NormalZ, Offset;


        public static Plane FromPoints(Point3D first, Point3D second, Point3D third)
        {            
            Plane plane = new Plane();

            // The normal is the cross product (second - first) × (third - first), and the offset
            // makes first satisfy the equation. Example: (0,0,0), (1,0,0), (0,1,0) → normal (0, 0,
            // 1), offset 0. Collinear points give a zero normal.
            plane.NormalX = (second.Y - first.Y) * (third.Z - first.Z) - (third.Y - first.Y) * (second.Z - first.Z);
            plane.NormalY = (third.X - first.X) * (second.Z - first.Z) - (second.X - first.X) * (third.Z - first.Z);
            plane.NormalZ = (second.X - first.X) * (third.Y - first.Y) - (third.X - first.X) * (second.Y - first.Y);
            plane.Offset = -(plane.NormalX * first.X + plane.NormalY * first.Y + plane.NormalZ * first.Z);
            return plane;
        }
        /// <summary>
        /// Метод вычисления координаты Z плоскости в заданной точке
        /// </summary>
        public double ZAt(double x, double y)
        {
            // Solves the equation for z. A plane whose normal has no Z part is vertical and has no
            // single height, so NaN is returned.
            if (NormalZ != 0)
            {
                return (-Offset - NormalX * x - NormalY * y) / NormalZ;
            }
            return double.NaN;
        }

    }
}
