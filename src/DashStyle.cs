/*
 * Pen line patterns, which a canvas turns into dash lengths when it strokes.
 */
namespace Steema.TeeChart.Drawing
{
    public enum DashStyle
    {
        Solid,
        Dash,
        DashDot,
        DashDotDot,
        Dot,
        Custom
    }
}
