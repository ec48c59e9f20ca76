/*
 * Checks the iOS canvas by letting it draw into a recording CGContext and comparing that context's
 * Drawn lines, each one painting call followed by the fill, stroke, width, dash and clip it used.
 * The constructor makes the context UIKit's current one, so that text and bezier strokes are
 * recorded there as well, then gives the canvas a 200 by 100 window and the context. Each test
 * sets pen, brush, font or clip state, draws, and asserts the exact sequence of lines, so the
 * order of expected entries matters.
 */
using System.Linq;
using System.Numerics;
using CoreGraphics;
using Steema.TeeChart;
using Steema.TeeChart.Drawing;
using UIKit;
using Xamarin.Forms;
using Xunit;

// One class, so that no two tests share UIKit's current context at once.
public class CanvasTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with an empty Drawn.
    /// </summary>
    readonly CGContext g = new CGContext();
    readonly IOSCanvas canvas;

    public CanvasTests()
    {
        // Pushed first, because bezier strokes and text record into UIKit's current context rather
        // than into canvas.g.
        UIGraphics.PushContext(g);
        canvas = new IOSCanvas(new Chart());
        canvas.InitWindow(Aspect.AspectFit, new Rectangle(0, 0, 200, 100), 0);
        canvas.g = g;
    }

    // A line that the context records: what was painted, then the state it was painted with.
    static string Drawn(string what, string stroke = "0,0,0,1", string width = "1", string dash = "none",
        string fill = "0,0,0,1", string clip = "none")
    {
        // Follows the context's record format, defaulting to a black stroke and fill, width 1, no
        // dash and no clip; a transform is left out, so callers append it.
        return $"{what} | fill {fill} stroke {stroke} width {width} dash {dash} clip {clip}";
    }

    [Fact]
    public void LinesAreStrokedWithThePen()
    {
        // Width 2 and Dash should reach every stroke below as width 2 and dash 6,5.
        canvas.Pen = new ChartPen(Color.Red) { Width = 2, Style = DashStyle.Dash };
        canvas.Line(0, 0, 10, 10);
        canvas.Line(new Point(1, 1), new Point(2, 2));
        canvas.HorizontalLine(0, 10, 5);
        // HorizontalLine(0, 10, 5) is expected as 0,5 to 10,5, and VerticalLine(3, 0, 10) from the
        // bottom 3,10 up to 3,0.
        canvas.VerticalLine(3, 0, 10);
        canvas.MoveTo(0, 0);
        canvas.LineTo(5, 5);
        canvas.Polyline(new Point(0, 0), new Point(1, 1), new Point(2, 0));
        // The pen is not sent again while it is unchanged, so g's own colour is used.
        g.SetStrokeColor(0, 0, 1, 1);
        canvas.Line(0, 0, 1, 1);
        // Changing only the colour of the same pen object is still noticed: the last line is
        // stroked 1,0,0,0.5.
        canvas.Pen.Color = Color.Red.MultiplyAlpha(0.5);
        canvas.Line(0, 0, 1, 1);

        Assert.Equal(new[]
        {
            Drawn("Stroke M 0,0 L 10,10", "1,0,0,1", "2", "6,5"),
            Drawn("Stroke M 1,1 L 2,2", "1,0,0,1", "2", "6,5"),
            Drawn("Stroke M 0,5 L 10,5", "1,0,0,1", "2", "6,5"),
            Drawn("Stroke M 3,10 L 3,0", "1,0,0,1", "2", "6,5"),
            Drawn("Stroke M 0,0 L 5,5", "1,0,0,1", "2", "6,5"),
            // LineTo leaves its end point as the path, which the polyline moves on from.
            Drawn("Stroke M 5,5 M 0,0 L 0,0 L 1,1 L 2,0", "1,0,0,1", "2", "6,5"),
            Drawn("Stroke M 0,0 L 1,1", "0,0,1,1", "2", "6,5"),
            Drawn("Stroke M 0,0 L 1,1", "1,0,0,0.5", "2", "6,5"),
        }, g.Drawn);
    }

    [Fact]
    public void HiddenPenDrawsNoLine()
    {
        canvas.Pen.Visible = false;
        // With the pen hidden, lines, polylines and transparent ellipses record nothing.
        canvas.Line(0, 0, 10, 10);
        canvas.Polyline(new Point(0, 0), new Point(1, 1));
        canvas.TransparentEllipse(0, 0, 1, 1);
        Assert.Empty(g.Drawn);
    }

    [Fact]
    public void DashPatternsFollowThePenStyle()
    {
        var expected = new[]
        {
            (DashStyle.Dash, "6,5"), (DashStyle.DashDot, "3,1,1,1"), (DashStyle.DashDotDot, "3,1,1,1,1,1"),
            (DashStyle.Dot, "1,1"), (DashStyle.Custom, "6,5"), (DashStyle.Solid, "none"),
        };
        // Solid comes last so the loop also checks that a dashed context is set back to no dash;
        // Custom is expected to give Dash's 6,5.
        foreach (var (style, dash) in expected)
        {
            canvas.Pen.Style = style;
            canvas.Line(0, 0, 1, 1);
            Assert.Equal(Drawn("Stroke M 0,0 L 1,1", dash: dash), g.Drawn.Last());
        }
    }

    [Fact]
    public void BeziersStrokeTheGrowingPathIntoTheCurrentContext()
    {
        canvas.Pen = new ChartPen(Color.Blue);
        // Three points yield two strokes, each of the whole path so far, so the first segment is
        // stroked twice.
        canvas.DrawBeziers(new Point(0, 0), new Point(10, 0), new Point(10, 10));
        Assert.Equal(new[]
        {
            Drawn("Bezier M 0,0 L 10,0", "0,0,1,1"),
            Drawn("Bezier M 0,0 L 10,0 L 10,10", "0,0,1,1"),
        }, g.Drawn);
    }

    [Fact]
    public void RectangleIsFilledShadedAndOutlined()
    {
        canvas.Brush.Color = Color.Red;
        canvas.Gradient.Visible = true;
        // The fill keeps x = 10.7 but the gradient's clip starts at 10; the axis runs through that
        // clip's centre, 10 + 30 / 2 = 25, from top 20 to bottom 60, and the outline is recorded
        // with no clip.
        canvas.Rectangle(new Rectangle(10.7, 20, 30, 40));
        Assert.Equal(new[]
        {
            Drawn("FillRect 10.7,20,30,40", fill: "1,0,0,1"),
            Drawn("LinearGradient colors 1,1,1,1 0,0,0,1 locations 0,1 from 25,20 to 25,60 DrawsAfterEndLocation",
                fill: "1,0,0,1", clip: "10,20,30,40"),
            Drawn("StrokeRect 10.7,20,30,40", fill: "1,0,0,1"),
        }, g.Drawn);
    }

    [Fact]
    public void GradientLocationsFollowTheDirection()
    {
        canvas.Gradient.Visible = true;
        canvas.Pen.Visible = false;
        // Every direction is expected to shade top to bottom through x = 5 of the 10 by 20
        // rectangle; only the order of the locations changes, and FromBottomRight also starts at
        // 0,0.
        foreach (GradientDirection direction in System.Enum.GetValues(typeof(GradientDirection)))
        {
            canvas.Gradient.Direction = direction;
            canvas.Rectangle(new Rectangle(0, 0, 10, 20));
            bool reversed = direction is GradientDirection.BottomTop or GradientDirection.Right
                or GradientDirection.FromBottomRight or GradientDirection.FromTopRight;
            string from = direction == GradientDirection.FromBottomRight ? "0,0" : "5,0";
            Assert.Contains($"locations {(reversed ? "1,0" : "0,1")} from {from} to 5,20 ", g.Drawn.Last());
        }
        // A middle colour gets its own location, and each colour keeps its own alpha.
        canvas.Gradient.UseMiddle = true;
        canvas.Gradient.Direction = GradientDirection.Right;
        canvas.Gradient.StartColor = Color.Red;
        canvas.Gradient.MiddleColor = Color.Lime.MultiplyAlpha(0.5);
        canvas.Gradient.EndColor = Color.Blue.MultiplyAlpha(0.25);
        // Right is a reversed direction, so the locations come out 1, 0.5, 0 while the colours
        // stay start, middle, end.
        canvas.Rectangle(new Rectangle(0, 0, 10, 20));
        Assert.Contains("colors 1,0,0,1 0,1,0,0.5 0,0,1,0.25 locations 1,0.5,0 ", g.Drawn.Last());
    }

    [Fact]
    public void EllipseIsFilledOrShadedInsideItsClipThenOutlined()
    {
        // Without a gradient the ellipse is filled with the default white brush and outlined with
        // the default black pen.
        canvas.Ellipse(0, 0, 20, 10);
        canvas.Gradient.Visible = true;
        // With a gradient the clip is the ellipse path, then its rectangle, and the axis runs
        // through x = 20 / 2 = 10 from 0 to 10.
        canvas.Ellipse(0, 0, 20, 10);
        // Only outlined, 5 - 1 = 4 wide and 6 - 2 = 4 high.
        canvas.TransparentEllipse(1, 2, 5, 6);
        Assert.Equal(new[]
        {
            Drawn("Fill E 0,0,20,10", fill: "1,1,1,1"),
            Drawn("StrokeEllipse 0,0,20,10", fill: "1,1,1,1"),
            Drawn("LinearGradient colors 1,1,1,1 0,0,0,1 locations 0,1 from 10,0 to 10,10 DrawsAfterEndLocation",
                fill: "1,1,1,1", clip: "E 0,0,20,10 Z & 0,0,20,10"),
            Drawn("StrokeEllipse 0,0,20,10", fill: "1,1,1,1"),
            Drawn("StrokeEllipse 1,2,4,4", fill: "1,1,1,1"),
        }, g.Drawn);
    }

    [Fact]
    public void TextIsAlignedInTheFontColourWithMappedFontNames()
    {
        canvas.Font = new ChartFont { Name = "Segoe UI", Size = 10, Color = Color.Red };
        canvas.TextAlign = TextAlignment.Center;
        // "Hi" at size 10 is 2 × 10 / 2 = 10 wide and 10 high, so centring on 100 gives x = 95;
        // every alignment is expected to put y at 48.75.
        canvas.TextOut(100, 50, "Hi");
        canvas.Font.Name = "DS-Digital";
        canvas.TextAlign = TextAlignment.Start;
        canvas.TextOut(100, 50, "Hi");
        canvas.Font.Name = "Microsoft Sans Serif";
        canvas.TextAlign = TextAlignment.End;
        // End is recorded as right alignment, so x = 100 - 10 = 90.
        canvas.TextOut(100, 50, "Hi");
        Assert.Equal(new[]
        {
            Drawn("Text \"Hi\" in 95,48.75,10,10 font Arial 10 Center", fill: "1,0,0,1"),
            Drawn("Text \"Hi\" in 100,48.75,10,10 font Verdana 10 Left", fill: "1,0,0,1"),
            Drawn("Text \"Hi\" in 90,48.75,10,10 font Arial 10 Right", fill: "1,0,0,1"),
        }, g.Drawn);
    }

    [Fact]
    public void MeasureStringCachesAndGivesZeroForEmptyText()
    {
        var font = new ChartFont { Name = "Microsoft Sans Serif", Size = 12 };
        // 4 characters × 12 / 2 = 24 wide and 12 high; the call is also expected to rewrite the
        // font's Name to its mapped one.
        Assert.Equal(new Size(24, 12), canvas.MeasureString(font, "abcd"));
        Assert.Equal("Arial", font.Name);
        // With g cleared, measuring the same font and text must still give 24 by 12.
        canvas.g = null;
        Assert.Equal(new Size(24, 12), canvas.MeasureString(font, "abcd"));
        Assert.Equal(Size.Zero, canvas.MeasureString(font, ""));
        Assert.Equal(Size.Zero, canvas.MeasureString(font, null));
    }

    [Fact]
    public void RotatedLabelIsCentredOnItsAnchor()
    {
        canvas.Font.Size = 10;
        canvas.TextAlign = TextAlignment.Center;
        // The text rectangle -5,-5,10,10 is centred on the origin; the transform 0,-1,1,0,50,60 is
        // a move to the anchor 50,60 then a rotation with sine -1 and cosine 0, that is -90
        // degrees for the given 90.
        canvas.RotateLabel(50, 60, "Hi", 90);
        // Recorded without a transform, so the rotation is gone before the next draw.
        canvas.Line(0, 0, 1, 1);
        Assert.Equal(new[]
        {
            Drawn("Text \"Hi\" in -5,-5,10,10 font System 10 Center") + " transform 0,-1,1,0,50,60",
            Drawn("Stroke M 0,0 L 1,1"),
        }, g.Drawn);
    }

    [Fact]
    public void ArcsAreStrokedWithThePenAndLeaveNoPath()
    {
        canvas.Pen = new ChartPen(Color.Red);
        // The box 10 to 31 gives centre 20.5 and radius 21 / 2 = 10.5; a start of 30 degrees is
        // 0.524 radians and the end, 30 + 60 = 90 degrees, is 1.571.
        canvas.Arc(10, 10, 31, 31, 30, 60);
        // Expected with centre 0,0 and radius 10, starting at 6.283 for the point 10,0 and ending
        // at 4.712 for the point 0,-10.
        canvas.Arc(-10, -10, 10, 10, 10, 0, 0, -10);
        // The polyline begins at its own first point, so neither arc is left in its path.
        canvas.Polyline(new Point(0, 0), new Point(5, 5));
        Assert.Equal(new[]
        {
            Drawn("Stroke A 20.5,20.5 10.5 0.524 1.571", "1,0,0,1"),
            Drawn("Stroke A 0,0 10 6.283 4.712", "1,0,0,1"),
            Drawn("Stroke M 0,0 L 0,0 L 5,5", "1,0,0,1"),
        }, g.Drawn);
    }

    [Fact]
    public void PolygonsAreFilledThenOutlinedClosedWithThePen()
    {
        canvas.Pen = new ChartPen(Color.Red);
        // Filled without closing, then stroked with a Z that closes it.
        canvas.Polygon(new PointDouble(), new PointDouble { X = 10 }, new PointDouble { Y = 10 });
        canvas.Line(0, 0, 1, 1);
        canvas.Brush.Visible = false;
        canvas.Pen = new ChartPen(Color.Blue);
        // With the brush hidden only the stroke is recorded, closed by repeating the first point
        // rather than by Z.
        canvas.Polygon(new Point(0, 0), new Point(10, 0), new Point(0, 10));
        canvas.Brush.Visible = true;
        canvas.Gradient.Visible = true;
        // The clip is the path closed with Z and then its bounding box 0,0,10,10, and the axis
        // runs through x = 5.
        canvas.Polygon(new Point(0, 0), new Point(10, 0), new Point(0, 10));
        Assert.Equal(new[]
        {
            Drawn("Fill M 0,0 L 10,0 L 0,10", fill: "1,1,1,1"),
            Drawn("Stroke M 0,0 L 10,0 L 0,10 Z", "1,0,0,1", fill: "1,1,1,1"),
            Drawn("Stroke M 0,0 L 1,1", "1,0,0,1", fill: "1,1,1,1"),
            Drawn("Stroke M 0,0 L 10,0 L 0,10 L 0,0", "0,0,1,1", fill: "1,1,1,1"),
            Drawn("LinearGradient colors 1,1,1,1 0,0,0,1 locations 0,1 from 5,0 to 5,10 DrawsAfterEndLocation",
                "0,0,1,1", fill: "1,1,1,1", clip: "M 0,0 L 10,0 L 0,10 L 0,0 Z & 0,0,10,10"),
            Drawn("Stroke M 0,0 L 10,0 L 0,10 L 0,0", "0,0,1,1", fill: "1,1,1,1"),
        }, g.Drawn);
    }

    [Fact]
    public void ClipsHoldUntilUnClipWhichKeepsThePenRight()
    {
        canvas.ClipRectangle(new Rectangle(0, 0, 50, 50));
        // Clips pile up, joined by &; the rectangle 1,2,3,4 gives an ellipse 3 wide and 4 high.
        canvas.ClipEllipse(new Rectangle(1, 2, 3, 4));
        canvas.Pen = new ChartPen(Color.Red);
        canvas.Line(new Point(0, 0), new Point(1, 1));
        // One UnClip drops only the last clip, so the polygon clip below is added onto the first
        // rectangle.
        canvas.UnClip();
        canvas.ClipPolygon(new Point(0, 0), new Point(10, 0), new Point(0, 20));
        canvas.VerticalLine(5, 0, 10);
        canvas.UnClip();
        // This one clears the rectangle too; the last line is unclipped yet still red, so the pen
        // set while clipped carries over.
        canvas.UnClip();
        canvas.Line(0, 0, 1, 1);
        Assert.Equal(new[]
        {
            Drawn("Stroke M 0,0 L 1,1", "1,0,0,1", clip: "0,0,50,50 & E 1,2,3,4"),
            Drawn("Stroke M 5,10 L 5,0", "1,0,0,1", clip: "0,0,50,50 & M 0,0 L 10,0 L 0,20"),
            Drawn("Stroke M 0,0 L 1,1", "1,0,0,1"),
        }, g.Drawn);
    }

    [Fact]
    public void TextHashRotatesLeftByTwoBeforeTheFontHash()
    {
        var font = new ChartFont();
        // The text's hash is cast to uint before rotating, so its top two bits wrap round to the
        // bottom, and the font's hash is then XORed in.
        int expected = (int)BitOperations.RotateLeft((uint)"abcd".GetHashCode(), 2) ^ font.GetHashCode();
        Assert.Equal(expected, canvas.GetHashCode("abcd", font));
    }
}
