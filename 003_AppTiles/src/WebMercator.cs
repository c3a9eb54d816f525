using System;

namespace App.Tiles
{
    class WebMercator
    {
        #region Статические поля        
        const double R = 6378137.0;

        #endregion

        #region Функции-утилиты

        /// <summary>
        /// преобразование метры в градусы по долготе.        
        /// </summary>
        /// <param name="x">долгота</param>
        /// <returns>долгота, градусы</returns>
        public static double MetersToDegrees(double x)
        {
            // This uses the spherical radius R. For example, x = π·R ≈ 20037508.34 m gives 180°.
            return x / R * 180 / Math.PI; 
        }

        /// <summary>
        /// преобразование градусов по широте в метры
        /// </summary>
        /// <param name="y">широта в градусах</param>
        /// <returns>широта в метрах</returns>
        public static double DegreesToMeters(double y)
        {
            // This is the inverse of MetersToDegrees: 180° gives π·R ≈ 20037508.34 m.
            return y / 180 * Math.PI * R;
        }
        /// <summary>
        /// преобразование метров по оси Y в градусы широты
        /// </summary>
        /// <param name="y">координата Y в метрах</param>
        /// <returns>широта в градусах</returns>
        public static double InverseMercatorY(double y)
        {
            // This is the inverse of MercatorY: 0 m gives 0°, and π·R ≈ 20037508.34 m gives about
            // 85.05°.
            return (2 * Math.Atan(Math.Exp(y / R)) - Math.PI / 2) * 180d / Math.PI;
        }

        /// <summary>
        /// Преобразование градусов по широте в метры
        /// </summary>
        /// <param name="latitude">широта в градусах</param>
        /// <returns>широта в метрах</returns>
        public static double MercatorY(double latitude)
        {
            // This computes ln(tan(π/4 + lat/2))·R. The equator maps to 0, and ±90° maps to an
            // infinite value.
            return Math.Log(Math.Tan((((latitude + 90) / 360d) * Math.PI))) * R;
        }

        #endregion
    }
}
