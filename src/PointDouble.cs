/*
 * A point with double coordinates, taken by one of the two Polygon overloads.
 */
namespace Steema.TeeChart.Drawing
{
    public struct PointDouble
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
