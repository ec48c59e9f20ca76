/*
 * Holds the state a chart hands its canvas (pen, brush, font, text alignment and window) and
 * declares each primitive a platform canvas must supply. Pen, Brush and Font are plain replaceable
 * objects, so a change made before a call reaches the next primitive drawn. TextOut and
 * Line(Point, Point) only forward, with the current Brush or Pen, to the protected DoDrawString
 * and Line(ChartPen, Point, Point), which a subclass implements. InitWindow stores the aspect,
 * rectangle and depth in protected fields that a subclass can read.
 */
using Xamarin.Forms;

namespace Steema.TeeChart.Drawing
{
    /// <summary>
    /// The canvas a chart draws through. Each platform's canvas turns the current Pen, Brush and
    /// Font into its own drawing calls.
    /// </summary>
    public abstract class Graphics3D
    {
        /// <summary>
        /// Kept from the constructor and never reassigned here.
        /// </summary>
        protected Chart chart;
        protected Aspect aspect;
        protected Rectangle bounds;
        protected int maxDepth;

        protected Graphics3D(Chart chart)
        {
            this.chart = chart;
        }

        /// <summary>
        /// Defaults are a black pen 1 wide, a white brush and an 8 point Arial font.
        /// </summary>
        public ChartPen Pen { get; set; } = new ChartPen(Color.Black);
        /// <summary>
        /// Replacing Brush also replaces what Gradient returns, since Gradient reads Brush.Gradient
        /// on each access.
        /// </summary>
        public ChartBrush Brush { get; set; } = new ChartBrush();
        public ChartFont Font { get; set; } = new ChartFont();
        /// <summary>
        /// Starts at TextAlignment's first value, Start, until set.
        /// </summary>
        public TextAlignment TextAlign { get; set; }

        /// <summary>
        /// The brush's gradient.
        /// </summary>
        public Gradient Gradient => Brush.Gradient;

        /// <summary>
        /// The current font's size, rounded.
        /// </summary>
        public int FontHeight => Utils.Round(Font.Size);

        /// <summary>
        /// Keeps the aspect, the chart's rectangle and the depth that the chart hands on.
        /// </summary>
        public virtual void InitWindow(Aspect a, Rectangle r, int MaxDepth)
        {
            // Only stores the values; nothing is drawn or checked here.
            aspect = a;
            bounds = r;
            maxDepth = MaxDepth;
        }

        /// <summary>
        /// Draws text at (x, y) with the Font, aligned by TextAlign.
        /// </summary>
        public void TextOut(double x, double y, string text)
        {
            // The current Brush is handed on with the text; x and y are the anchor that TextAlign
            // is applied to.
            DoDrawString(x, y, text, Brush);
        }

        public void Line(Point a, Point b)
        {
            // Uses whatever Pen holds at the moment of the call.
            Line(Pen, a, b);
        }

        public abstract void MoveTo(double x, double y);
        public abstract void LineTo(double x, double y);
        public abstract void Line(double x0, double y0, double x1, double y1);
        /// <summary>
        /// Lets a subclass stroke with a pen other than the current one.
        /// </summary>
        protected abstract void Line(ChartPen p, Point a, Point b);
        public abstract void HorizontalLine(double left, double right, double y);
        public abstract void VerticalLine(double x, double top, double bottom);
        public abstract void Polyline(params Point[] p);
        public abstract void DrawBeziers(params Point[] p);
        public abstract void Arc(double x1, double y1, double x2, double y2, float startAngle, float sweepAngle);
        public abstract void Arc(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4);
        public abstract void Ellipse(double x1, double y1, double x2, double y2);
        public abstract void TransparentEllipse(double x1, double y1, double x2, double y2);
        public abstract void Rectangle(Rectangle r);
        public abstract void Polygon(params PointDouble[] p);
        /// <summary>
        /// Points with double coordinates use the PointDouble overload above.
        /// </summary>
        public abstract void Polygon(params Point[] p);
        public abstract void Pixel(double x, double y, double z, Color color);
        public abstract void EraseBackground(int left, int top, int right, int bottom);
        /// <summary>
        /// Receives the brush explicitly rather than reading Brush itself.
        /// </summary>
        protected abstract void DoDrawString(double x, double y, string text, ChartBrush aBrush);
        public abstract void RotateLabel(double x, double y, string text, double rotDegree);
        /// <summary>
        /// Measures with the given font, not necessarily the current Font.
        /// </summary>
        public abstract Size MeasureString(ChartFont f, string text);
        public abstract void ClipEllipse(Rectangle r);
        public abstract void ClipPolygon(params Point[] p);
        public abstract void ClipRectangle(Rectangle r);
        public abstract void SetClipRegion(Geometry region);
        public abstract void SetClipRegion(Geometry region, bool intersect);
        public abstract void UnClip();
        public abstract void ClearClipRegions();
        public abstract void PrepareDrawImage();
        public abstract void Draw(double x, double y, Image image);
        public abstract void Draw(Rectangle destRect, Rectangle srcRect, Image image, bool transparent);
        public abstract void Draw(Rectangle destRect, Rectangle srcRect, Image image, int transparency);
    }
}
