/*
 * Stores a 3D point or vector with public coordinates and gives exact equality, distance to
 * another point and distance to a Plane.
 */
using System;
using Resources;
using System.Windows.Forms;

namespace App.Tiles
{
    /// <summary>
    /// Класс, описывающий трехмерный вектор
    /// </summary>
    public class Point3D
    {
        public double X;   //x
        public double Y;    //y
        public double Z;    //z
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point2D ToPoint2D()
        {
            return new Point2D(X, Y);
        }

        /// <summary>
        /// Метод - проверка равенства двух векторов
        /// </summary>
        public bool IsSameAs(Point3D other)
        {
            // Exact double comparison with no tolerance.
            if (other.X == X && other.Y == Y && other.Z == Z)
                return true;
            return false;
        }
        /// <summary>
        /// Статическая функция возвращается точка {0,0,0}.
        /// </summary>
        public static Point3D Origin()
        {
            return new Point3D(0, 0, 0);
        }
        /// <summary>
        /// Функция возвращает расстояние между двумя точками.
        /// </summary>
        public double DistanceTo(Point3D other)
        {
            double dx = X - other.X;
            double dy = Y - other.Y;
            double dz = Z - other.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public double DistanceToPlane(Plane plane)
        {
            // |A·x + B·y + C·z + D| divided by the normal's length. Example: the plane z = 0 (0,
            // 0, 1, 0) and point (5, 5, 3) give 3. A zero normal divides by zero.
            return Math.Abs(plane.NormalX * X + plane.NormalY * Y + plane.NormalZ * Z + plane.Offset) / Math.Sqrt(plane.NormalX * plane.NormalX + plane.NormalY * plane.NormalY + plane.NormalZ * plane.NormalZ);
        }

        public override string ToString()
        {
            // Wraps X, Y and Z in resource strings.
            return Resources.Strings.GetString95() + X.ToString() + Resources.Strings.GetString96() + Y.ToString() + Resources.Strings.GetString97() + Z.ToString() + Resources.Strings.GetString98();
        }

    }
}
