/*
 * Text settings a canvas reads: face name, point size and colour.
 */
using Xamarin.Forms;

namespace Steema.TeeChart.Drawing
{
    public class ChartFont
    {
        public string Name { get; set; } = "Arial";
        public double Size { get; set; } = 8;
        public Color Color { get; set; } = Color.Black;
    }
}
