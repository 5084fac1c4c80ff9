/*
 * A mutable pair of double coordinates, set through properties or the two-argument constructor.
 */
namespace DemoApp.ArcGIS
{
    public class PointD
    {
        public PointD() { }

        public PointD(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double Y { get; set; }

        public double X { get; set; }
    }
}
