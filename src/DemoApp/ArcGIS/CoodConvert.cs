using System;

namespace DemoApp.ArcGIS
{
    /// <summary>
    /// Converts between WGS-84 (GPS) and GCJ-02 (the offset used by maps in China). X is the
    /// longitude and Y the latitude; points outside China are returned unchanged.
    /// </summary>
    public static class CoodConvert
    {
        // Krasovsky 1940 ellipsoid: semi-major axis and first eccentricity squared.
        private const double a = 6378245.0;
        private const double ee = 0.00669342162296594323;

        public static PointD GPS84ToGCJ02(PointD point)
        {
            double lng = point.X, lat = point.Y;
            if (OutOfChina(lng, lat))
            {
                return new PointD(lng, lat);
            }
            double dLat = TransformLat(lng - 105.0, lat - 35.0);
            double dLng = TransformLng(lng - 105.0, lat - 35.0);
            double radLat = lat / 180.0 * Math.PI;
            double magic = Math.Sin(radLat);
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * Math.PI);
            dLng = (dLng * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * Math.PI);
            return new PointD(lng + dLng, lat + dLat);
        }

        /// <summary>
        /// One-step inverse: p - (f(p) - p), within a few metres of the true WGS-84 point.
        /// </summary>
        public static PointD GCJ02ToGPS84(PointD point)
        {
            var shifted = GPS84ToGCJ02(point);
            return new PointD(point.X * 2 - shifted.X, point.Y * 2 - shifted.Y);
        }

        private static bool OutOfChina(double lng, double lat)
        {
            return lng < 72.004 || lng > 137.8347 || lat < 0.8293 || lat > 55.8271;
        }

        private static double TransformLat(double x, double y)
        {
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * Math.PI) + 40.0 * Math.Sin(y / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * Math.PI) + 320 * Math.Sin(y * Math.PI / 30.0)) * 2.0 / 3.0;
            return ret;
        }

        private static double TransformLng(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * Math.PI) + 20.0 * Math.Sin(2.0 * x * Math.PI)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * Math.PI) + 40.0 * Math.Sin(x / 3.0 * Math.PI)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * Math.PI) + 300.0 * Math.Sin(x / 30.0 * Math.PI)) * 2.0 / 3.0;
            return ret;
        }
    }
}
