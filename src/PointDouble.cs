namespace Steema.TeeChart.Drawing
{
    public struct PointDouble
    {
        public double X { get; set; }
        public double Y { get; set; }

        public PointDouble(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
