/*
 * Fill settings a canvas reads: colour, visibility and its own gradient object.
 */
using Xamarin.Forms;

namespace Steema.TeeChart.Drawing
{
    public class ChartBrush
    {
        public Color Color { get; set; } = Color.White;
        public bool Visible { get; set; } = true;
        public Gradient Gradient { get; set; } = new Gradient();
    }
}
