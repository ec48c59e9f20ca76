using Xamarin.Forms;

namespace Steema.TeeChart.Drawing
{
    /// <summary>
    /// A new pen is visible, 1 wide and solid, as CoreGraphics' default stroke is.
    /// </summary>
    public class ChartPen
    {
        public Color Color { get; set; }
        public int Width { get; set; } = 1;
        public DashStyle Style { get; set; } = DashStyle.Solid;
        public bool Visible { get; set; } = true;

        public ChartPen(Color color)
        {
            Color = color;
        }
    }
}
