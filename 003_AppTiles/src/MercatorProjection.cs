/*
 * Projects between degrees and metres with the ellipsoidal Mercator on the WGS84 major and minor
 * radii. Longitude maps linearly. Latitude goes through the eccentricity-corrected isometric
 * latitude, which the inverse in YToLatitude recovers by fixed-point iteration. GeoPoint calls the
 * four conversion methods to keep its degrees and projected X/Y in step.
 */
using System;
using System.Linq;

namespace App.Tiles
{
    /// <summary>
    /// Clase - operaciones con coordenadas
    /// </summary>
    class MercatorProjection
    {

        #region statics

        /// <summary>
        /// Semi-major and semi-minor axes in metres.
        /// </summary>
        private static readonly double RadiusMajor = 6378137;
        private static readonly double RadiusMinor = 6356752.3142;

        /* WGS84 ellipsoid parameters */
        private static readonly double Ratio =  RadiusMinor / RadiusMajor;
        /// <summary>
        /// Static readonly fields initialise in textual order, so Ratio and Eccentricity are
        /// computed only after both radii are set. e = √(1 - (b/a)²) ≈ 0.0818.
        /// </summary>
        private static readonly double Eccentricity =  Math.Sqrt(1 - Ratio * Ratio);
        private static readonly double Com =  0.5 * Eccentricity;

        /* pi constant */
        private static readonly double

        DegToRad = 0.01745329251994329577,
        RadToDeg = 57.2957795130823208768,
        HalfPi = 1.5707963267948966192313216916398;

        /// <summary>
        /// The result is ordered [x, y], with longitude first.
        /// </summary>
        public static double[] Project(double longitude, double latitude)
        {
            return new[] { LongitudeToX(longitude), LatitudeToY(latitude) };
        }
        /// <summary>
        /// The result is ordered [longitude, latitude], matching Project's order.
        /// </summary>
        public static double[] Unproject(double x, double y)
        {
            return new[] { XToLongitude(x), YToLatitude(y) };
        }

        #endregion
        /// <param name="longitude">Долгота в градусах</param>
        /// <returns>Долгота в метрах</returns>
        public static double LongitudeToX(double longitude)
        {
            // Linear: 1° becomes 6378137 · 0.0174533 ≈ 111319.5 m.
            return RadiusMajor * DegreesToRadians(longitude);
        }

        public static double LatitudeToY(double latitude)
        {
            // Clamping to ±89.5° keeps tan(π/4 - φ/2) above zero, so Math.Log stays finite. At 90°
            // the tan would be 0 and the log -∞.
            latitude = Math.Min(89.5, Math.Max(latitude, -89.5));
            double phi = DegreesToRadians(latitude);
            double sinPhi = Math.Sin(phi);
            double con = Eccentricity * sinPhi;
            con = Math.Pow(((1 - con) / (1 + con)), Com);
            // ts is tan(π/4 - φ/2) divided by ((1 - e·sinφ)/(1 + e·sinφ))^(e/2), and y =
            // -a·ln(ts). At the equator ts = 1, so y = 0.
            double ts = Math.Tan(0.5 * (HalfPi - phi)) / con;
            return 0 - RadiusMajor * Math.Log(ts);
        }

        public static double XToLongitude(double x)
        {
            // Multiplication commutes, so this equals (x / a) converted to degrees.
            return RadiansToDegrees(x) / RadiusMajor;
        }
        public static double YToLatitude(double y)
        {
            // The spherical inverse gives the first estimate. Each pass applies the eccentricity
            // term again until the change is at most 1e-9 rad or 15 passes have run. dphi starts
            // at 1 so the loop runs at least once. Example: y = 0 → ts = 1, φ = 0, dphi = 0 → 0°.
            double ts = Math.Exp(-y / RadiusMajor);
            double phi = HalfPi - 2 * Math.Atan(ts);
            double dphi = 1d;

            for (int i = 0; Math.Abs(dphi) > 1e-9 && i < 15; i++)
            {
                double con = Eccentricity * Math.Sin(phi);
                dphi = HalfPi - 2 * Math.Atan(ts * Math.Pow((1 - con) / (1 + con), Com)) - phi;
                phi += dphi;
            }
            return RadiansToDegrees(phi);
        }

        private static double RadiansToDegrees(double radians)
        {
            return radians * RadToDeg;
        }
        private static double DegreesToRadians(double degrees)
        {
            return degrees * DegToRad;
        }

    }
}
