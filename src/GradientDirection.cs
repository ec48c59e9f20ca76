/*
 * Directions a gradient can be shaded in, read by a canvas when it shades a fill.
 */
namespace Steema.TeeChart.Drawing
{
    public enum GradientDirection
    {
        TopBottom,
        BottomTop,
        Left,
        Right,
        FromTopLeft,
        FromTopRight,
        FromBottomLeft,
        FromBottomRight,
        FromCenter
    }
}
