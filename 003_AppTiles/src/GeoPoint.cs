/*
 * Extends Point2D with latitude, longitude and altitude in degrees and metres. It keeps the
 * inherited X/Y as Mercator-projected metres, filled in by MercatorProjection in each constructor.
 * Great-circle work (HaversineDistance, BearingTo, Destination, CrossTrackDistance) uses a sphere
 * of radius 6371000 m. The offset helpers use a flat 111120 m per degree, scaled by cos(latitude)
 * for longitude. The corner methods combine the two: they build Line objects on the projected X/Y,
 * take bearings and 50 m bisector points from the spherical formulas, and measure radii with
 * HaversineDistance.
 */
using System;

namespace App.Tiles
{
    /// <summary>
    /// Класс - координаты в градусах
    /// </summary>
    public class GeoPoint : Point2D
    {
        /// <summary>
        /// Широта в градусах
        /// </summary>
        public double Latitude;

        /// <summary>
        /// Долгота в градусах
        /// </summary>
        public double Longitude;

        /// <summary>
        /// Высота в метрах
        /// </summary>
        public double Altitude;


        public override string ToString()
        {
            // Builds its text from resource strings around latitude, longitude and the projected X
            // and Y.
            return Resources.Strings.GetString113() + Latitude.ToString() + Resources.Strings.GetString114() + Longitude.ToString() + Resources.Strings.GetString115() + X.ToString() + Resources.Strings.GetString116() + Y.ToString();
        }
        /// <summary>
        /// Конструктор по умолчанию из метрических координат
        /// </summary>
        public GeoPoint(double x, double y)
        {
            X = x;
            Y = y;
            // Degrees come from the inverse ellipsoidal Mercator, so this keeps X/Y and
            // latitude/longitude describing the same place.
            Latitude = MercatorProjection.YToLatitude(y);
            Longitude = MercatorProjection.XToLongitude(x);
        }
        /// <summary>
        /// Метод для перевода координат
        /// </summary>
        public GeoPoint(Point2D point)
        {
            // Only X and Y are read. Passing a GeoPoint therefore drops its altitude and
            // recomputes its degrees from the projection.
            X = point.X;
            Y = point.Y;
            Latitude = MercatorProjection.YToLatitude(point.Y);
            Longitude = MercatorProjection.XToLongitude(point.X);
        }

        /// <summary>
        /// Конструктор по умолчанию из градусов
        /// </summary>
        public GeoPoint(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            // LatitudeToY clamps to ±89.5°, so for a latitude outside that range Y matches ±89.5°
            // while Latitude keeps the given value.
            Y = MercatorProjection.LatitudeToY(latitude);
            X = MercatorProjection.LongitudeToX(longitude);
            Altitude = altitude;
        }

        public double GetLatitude()
        {
            return Latitude;
        }

        public double GetLongitude()
        {
            return Longitude;
        }



        public double HaversineDistance(GeoPoint other)
        {
            // Angles are converted to radians before the haversine formula. Example: a 1° step
            // along a meridian gives a central angle of 0.017453 rad, about 111195 m.
            double earthRadius = 6371000.0; // Earth’s mean radius in meter
            double lat1 = Latitude * Math.PI / 180.0;
            double lat2 = other.Latitude * Math.PI / 180.0;
            double deltaLat = (other.Latitude - Latitude) * Math.PI / 180.0;
            double deltaLon = (other.Longitude - Longitude) * Math.PI / 180.0;
            double haversine = Math.Sin(deltaLat / 2.0) * Math.Sin(deltaLat / 2.0) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(deltaLon / 2.0) * Math.Sin(deltaLon / 2.0);
            double centralAngle =  2 * Math.Atan2(Math.Sqrt(haversine), Math.Sqrt(1 - haversine));
            return earthRadius * centralAngle;
        }

        public double BearingTo(GeoPoint other)
        {
            double lat1 = Latitude * Math.PI / 180.0;
            double lat2 = other.Latitude * Math.PI / 180.0;
            double deltaLon = (other.Longitude - Longitude) * Math.PI / 180.0;
            double y = Math.Sin(deltaLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(deltaLon);
            // atan2 yields -180..180. Adding 360 and taking % 360 maps the result into [0, 360)
            // clockwise from north. Example: from (0, 0) to (0, 1) gives y = sin 1°, x = 0, so
            // 90°.
            return (Math.Atan2(y, x) * 180.0 / Math.PI + 360) % 360;
        }

        public static double CrossTrackDistance(GeoPoint start, GeoPoint end, GeoPoint point)
        {
            // The start-to-point ground distance is converted to an angle in radians on the same
            // 6371000 m sphere. The sign of the result follows sin(bearingToPoint - bearingToEnd),
            // so it is positive when the point lies clockwise (to the right) of the start→end
            // course by less than 180°.
            double angularDistance = start.HaversineDistance(point) / 6371000.0;
            double bearingToEnd = start.BearingTo(end);
            double bearingToPoint = start.BearingTo(point);
            return Math.Asin(Math.Sin(angularDistance) * Math.Sin(((bearingToPoint - bearingToEnd) / 180.0) * Math.PI)) * 6371000;
        }

        public static GeoPoint OffsetByComponents(GeoPoint origin, double bearing, double forwardAngle, double sideAngle, double distance)
        {
            // Each sine scales distance into a forward part along bearing and a side part along
            // bearing + 90°. These are split into east and north metres and turned into degrees at
            // 111120 m per degree, with longitude widened by 1/cos(latitude). The deltas are
            // subtracted. Example at the equator: bearing 0, forwardAngle 90, sideAngle 0,
            // distance 111120 → deltaLat = 1 → the result is 1° south of origin.
            double forward = distance * Math.Sin(forwardAngle / 180.0 * Math.PI);
            double side = distance * Math.Sin(sideAngle / 180 * Math.PI);
            double forwardEast = forward * Math.Sin(bearing / 180.0 * Math.PI);
            double forwardNorth = forward * Math.Cos(bearing / 180.0 * Math.PI);
            double sideEast = side * Math.Sin((bearing + 90.0) / 180.0 * Math.PI);
            double sideNorth = side * Math.Cos((bearing + 90.0) / 180.0 * Math.PI);
            double deltaLon = (forwardEast + sideEast) / (111120.0 * Math.Cos((origin.Latitude / 180.0) * Math.PI));
            double deltaLat = (forwardNorth + sideNorth) / 111120.0;
            // Rounding to 7 decimals holds degrees to about a centimetre of latitude.
            double latitude = Math.Round(origin.Latitude - deltaLat, 7);
            double longitude = Math.Round(origin.Longitude - deltaLon, 7);
            return new GeoPoint(latitude, longitude, origin.Altitude);
        }

        public static GeoPoint OffsetAlongBearing(GeoPoint origin, double bearing, double angle, double distance)
        {
            // Only the sideways component is used, directed along bearing + 90°. Example at the
            // equator: bearing 0, angle 90, distance 111120 → east 111120 m, north ≈ 0 → deltaLon
            // = 1, and because it is subtracted the longitude drops by 1°.
            double side = distance * Math.Sin(angle / 180.0 * Math.PI);
            double east = side * Math.Sin((bearing + 90.0) / 180 * Math.PI);
            double north = side * Math.Cos((bearing + 90.0) / 180 * Math.PI);
            double deltaLon = east / (111120.0 * Math.Cos((origin.Latitude / 180.0) * Math.PI));
            double deltaLat = north / 111120.0;
            double latitude = Math.Round(origin.Latitude - deltaLat, 7);
            double longitude = Math.Round(origin.Longitude - deltaLon, 7);
            return new GeoPoint(latitude, longitude, origin.Altitude);
        }

        public GeoPoint OffsetMeters(double bearing, double angle, double distance)
        {
            // Same arithmetic as OffsetAlongBearing, with this point as the origin.
            double side = distance * Math.Sin((angle / 180.0) * Math.PI);
            double east = side * Math.Sin(((bearing + 90.0) / 180.0) * Math.PI);
            double north = side * Math.Cos(((bearing + 90.0) / 180.0) * Math.PI);
            double deltaLon = east / (111120.0 * Math.Cos((this.Latitude / 180.0) * Math.PI));
            double deltaLat = north / 111120.0;
            double latitude = Math.Round(Latitude - deltaLat, 7);
            double longitude = Math.Round(Longitude - deltaLon, 7);
            return new GeoPoint(latitude, longitude, this.Altitude);
        }

        public GeoPoint Midpoint(GeoPoint other)
        {
            // A plain average of the degree values, not a great-circle midpoint. Example: (10, 20,
            // 0) and (12, 24, 100) → (11, 22, 50).
            double latitude = (Latitude + other.Latitude) / 2d;
            double longitude = (Longitude + other.Longitude) / 2d;
            double altitude = (Altitude + other.Altitude) / 2d;
            return new GeoPoint(latitude, longitude, altitude);
        }

        /// <summary>
        /// Метод получения точки по заданному азимуту и расстоянию
        /// </summary>
        /// <param name="origin">точка</param>
        /// <param name="bearing">азимут на метрической системе</param>
        /// <param name="distance">дистанция на метрической системе</param>
        /// <returns>координата в градусах</returns>
        public static GeoPoint Destination(GeoPoint origin, double bearing, double distance)
        {
            double lat1 = origin.Latitude * Math.PI / 180;
            double lon1 = origin.Longitude * Math.PI / 180;
            double bearingRad = bearing * Math.PI / 180;
            double earthRadius = 6371000.0;
            // Spherical destination formula: the angular distance d/R is swept from lat1 along the
            // bearing. The resulting longitude is not wrapped into ±180. Example: from (0, 0),
            // bearing 90, 111195 m → about (0, 1).
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(distance / earthRadius) + Math.Cos(lat1) * Math.Sin(distance / earthRadius) * Math.Cos(bearingRad));
            double lon2 = lon1 + Math.Atan2(Math.Sin(bearingRad) * Math.Sin(distance / earthRadius) * Math.Cos(lat1), Math.Cos(distance / earthRadius) - Math.Sin(lat1) * Math.Sin(lat2));
            return new GeoPoint((lat2 * 180 / Math.PI), (lon2 * 180 / Math.PI), origin.Altitude);
        }

        public GeoPoint DestinationPoint(double bearing, double distance)
        {
            if (bearing < 0)
            {
                // Adding 360 once turns e.g. -90 into 270. Sine and cosine give the same direction
                // either way.
                bearing += 360;
            }
            double lat1 = Latitude * Math.PI / 180;
            double lon1 = Longitude * Math.PI / 180;
            double bearingRad = bearing * Math.PI / 180;
            double earthRadius = 6371000.0;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(distance / earthRadius) + Math.Cos(lat1) * Math.Sin(distance / earthRadius) * Math.Cos(bearingRad));
            double lon2 = lon1 + Math.Atan2(Math.Sin(bearingRad) * Math.Sin(distance / earthRadius) * Math.Cos(lat1), Math.Cos(distance / earthRadius) - Math.Sin(lat1) * Math.Sin(lat2));
            return new GeoPoint((lat2 * 180 / Math.PI), (lon2 * 180 / Math.PI), this.Altitude);
        }


        /// <summary>
        /// Метод поворота точки по лучу
        /// </summary>
        /// <param name="a1">точка 1 луча</param>
        /// <param name="a2">точка 2 луча</param>
        /// <param name="b1">точка 1 второго луча</param>
        /// <param name="b2">точка 2 второго луча</param>
        /// <param name="intersection">точка пересечения двух лучей</param>
        public static void ComputeRoundedCorner(GeoPoint a1, GeoPoint a2, GeoPoint b1, GeoPoint b2, ref GeoPoint intersection, ref GeoPoint center, ref double radius, ref GeoPoint tangent)
        {
            // The casts select the inherited projected X/Y, so both lines and their intersection
            // are planar Mercator geometry.
            Line firstLine = new Line((Point2D)a1, (Point2D)a2);
            Line secondLine = new Line((Point2D)b1, (Point2D)b2);
            intersection = new GeoPoint(firstLine.IntersectWith(secondLine));

            // The first direction is taken from a2 back towards a1, and the second from b1 onward
            // to b2.
            double firstBearing = a2.BearingTo(a1);
            double secondBearing = b1.BearingTo(b2);
            double turn = secondBearing - firstBearing;
            // Folding the difference into [-180, 180] keeps the half-angle on the correct side.
            // Example: 350° and 10° give -340 → 20 → bisector bearing 360°.
            if (turn < -180) turn += 360;
            if (turn > 180) turn -= 360;
            // A turn near ±180° means the legs almost reverse, so the bisector construction is
            // replaced by the midpoint of a2 and b1 as centre.
            if (turn > -170 && turn < 170)
            {
                double bisectorBearing;
                bisectorBearing = firstBearing + turn / 2;
                GeoPoint bisectorPoint;
                // A point 50 m along the bisector bearing only fixes the bisector's direction
                // through intersection.
                bisectorPoint = GeoPoint.Destination(intersection, bisectorBearing, 50);
                Line bisector;
                bisector = new Line((Point2D)intersection, (Point2D)bisectorPoint);
                Line firstPerpendicular;
                firstPerpendicular = firstLine.PerpendicularThrough((Point2D)a2);
                // The centre is where the perpendicular to the first line at a2 meets the
                // bisector. radius is the ground (haversine) distance from a2, although the centre
                // itself comes from projected lines.
                center = new GeoPoint(firstPerpendicular.IntersectWith(bisector));
                radius = a2.HaversineDistance(center);
                Line secondPerpendicular;
                secondPerpendicular = secondLine.PerpendicularThrough((Point2D)center);
                // tangent is the foot of the perpendicular from the centre onto the second line.
                tangent = new GeoPoint(secondPerpendicular.IntersectWith(secondLine));
            }
            else
            {
                center = a2.Midpoint(b1);
                radius = a2.HaversineDistance(center);
                Line perpendicular;
                perpendicular = secondLine.PerpendicularThrough((Point2D)center);
                tangent = new GeoPoint(perpendicular.IntersectWith(secondLine));
            }
        }

        /// <summary>
        /// Метод - вычисление точек сопряжения двух отрезков
        /// по заданному расстоянию от вершины
        /// </summary>
        public static void ComputeTurnPoints(GeoPoint c1, GeoPoint c2, GeoPoint c3, double distance, ref GeoPoint start, ref double radius, ref GeoPoint center, ref GeoPoint end)
        {
            Line firstLine = new Line((Point2D)c1, (Point2D)c2);
            Line secondLine = new Line((Point2D)c2, (Point2D)c3);
            // Both bearings are measured from the vertex c2, so half the folded difference points
            // between the two legs.
            double backBearing = c2.BearingTo(c1);
            double turn = c2.BearingTo(c3) - backBearing;
            // Same ±180 folding as in ComputeRoundedCorner. Example: back bearing 170°, onward
            // bearing -170° mapped as 190° → difference 20 → bisector 180°.
            if (turn < -180) turn += 360;
            if (turn > 180) turn -= 360;
            double bisectorBearing = backBearing + turn / 2.0;
            GeoPoint bisectorPoint;
            bisectorPoint = Destination(c2, bisectorBearing, 50);
            Line bisector;
            bisector = new Line((Point2D)c2, (Point2D)bisectorPoint);
            // start lies distance metres back along the first leg. The centre is where the
            // perpendicular at start meets the bisector, and end is the foot of the perpendicular
            // from the centre on the second leg. radius is measured from start to the centre.
            start = Destination(c2, backBearing, distance);
            Line firstPerpendicular = firstLine.PerpendicularThrough((Point2D)start);
            center = new GeoPoint(firstPerpendicular.IntersectWith(bisector));
            radius = start.HaversineDistance(center);
            Line secondPerpendicular = secondLine.PerpendicularThrough((Point2D)center);
            end = new GeoPoint(secondPerpendicular.IntersectWith(secondLine));
        }

        /// <summary>
        /// Метод - вычисление точек смещения двух отрезков
        /// на заданное расстояние
        /// </summary>
        public static void ComputeJunctionPoints(GeoPoint c1, GeoPoint c2, GeoPoint c3, double offset, ref GeoPoint first, ref GeoPoint corner, ref GeoPoint last)
        {
            Line firstLine = new Line((Point2D)c1, (Point2D)c2);
            Line secondLine = new Line((Point2D)c2, (Point2D)c3);
            // Bearings are clockwise, so a positive folded turn is a right turn. In that case each
            // leg is shifted 90° to the right; otherwise, including a turn of exactly 0, it is
            // shifted to the left.
            double firstBearing = c1.BearingTo(c2);
            double secondBearing = c2.BearingTo(c3);
            double turn = secondBearing - firstBearing;
            if (turn < -180) turn += 360;
            if (turn > 180) turn -= 360;
            if (turn > 0)
            {
                // The shifted points lie offset metres from c2 perpendicular to each leg, and the
                // parallels through them are offset copies of the legs.
                GeoPoint firstShift = c2.DestinationPoint(firstBearing + 90, offset);
                GeoPoint secondShift = c2.DestinationPoint(secondBearing + 90, offset);
                Line firstParallel = firstLine.ParallelThrough((Point2D)firstShift);
                Line secondParallel = secondLine.ParallelThrough((Point2D)secondShift);
                // corner is where the offset legs cross. first and last are its perpendicular feet
                // on the original first and second legs.
                corner = new GeoPoint(firstParallel.IntersectWith(secondParallel));
                Line firstPerpendicular = firstLine.PerpendicularThrough((Point2D)corner);
                first = new GeoPoint(firstLine.IntersectWith(firstPerpendicular));
                Line secondPerpendicular = secondLine.PerpendicularThrough((Point2D)corner);
                last = new GeoPoint(secondLine.IntersectWith(secondPerpendicular));
            }
            else
            {
                GeoPoint firstShift = c2.DestinationPoint(firstBearing - 90, offset);
                GeoPoint secondShift = c2.DestinationPoint(secondBearing - 90, offset);
                Line firstParallel = firstLine.ParallelThrough((Point2D)firstShift);
                Line secondParallel = secondLine.ParallelThrough((Point2D)secondShift);
                corner = new GeoPoint(firstParallel.IntersectWith(secondParallel));
                Line firstPerpendicular = firstLine.PerpendicularThrough((Point2D)corner);
                first = new GeoPoint(firstLine.IntersectWith(firstPerpendicular));
                Line secondPerpendicular = secondLine.PerpendicularThrough((Point2D)corner);
                last = new GeoPoint(secondLine.IntersectWith(secondPerpendicular));
            }
        }
    }
}
