using Xamarin.Forms;

namespace Steema.TeeChart.Drawing
{
    /// <summary>
    /// Hidden at first. MiddleColor is used only when UseMiddle is set.
    /// </summary>
    public class Gradient
    {
        public bool Visible { get; set; }
        public Color StartColor { get; set; } = Color.White;
        public Color MiddleColor { get; set; } = Color.Gray;
        public Color EndColor { get; set; } = Color.Black;
        public bool UseMiddle { get; set; }
        public GradientDirection Direction { get; set; } = GradientDirection.TopBottom;
    }
}
