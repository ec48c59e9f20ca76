// A stand-in for Xamarin.iOS's CoreGraphics, which this machine can't have: only the types and
// members that the canvas calls. It paints nothing. CGContext keeps CoreGraphics' state and writes
// each call that paints as one line of Drawn, with the state it was painted with. The clip is kept
// as the text of each rectangle and path clipped to, joined by &.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RectangleF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;

namespace CoreGraphics
{
    public enum CGPathDrawingMode { Fill, Stroke, FillStroke }
    public enum CGTextEncoding { MacRoman }
    public enum CGTextDrawingMode { Fill }
    public enum CGGradientDrawingOptions { DrawsAfterEndLocation }

    static class Format
    {
        // Three decimals at most; adding 0.0 turns a -0 from rounding into 0.
        internal static string F(double value) => (Math.Round(value, 3) + 0.0).ToString(CultureInfo.InvariantCulture);
        internal static string F(IEnumerable<nfloat> values) => string.Join(",", values.Select(v => F(v)));
    }

    public struct CGPoint
    {
        public nfloat X { get; set; }
        public nfloat Y { get; set; }

        public CGPoint(nfloat x, nfloat y) { X = x; Y = y; }

        public static implicit operator CGPoint(PointF p) => new CGPoint(p.X, p.Y);
        public override string ToString() => Format.F(X) + "," + Format.F(Y);
    }

    public struct CGSize
    {
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }

        public CGSize(nfloat width, nfloat height) { Width = width; Height = height; }
    }

    public struct CGRect
    {
        public nfloat X { get; set; }
        public nfloat Y { get; set; }
        public nfloat Width { get; set; }
        public nfloat Height { get; set; }

        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height) { X = x; Y = y; Width = width; Height = height; }
        public CGRect(CGPoint location, CGSize size) : this(location.X, location.Y, size.Width, size.Height) { }

        public static implicit operator CGRect(RectangleF r) => new CGRect(r.X, r.Y, r.Width, r.Height);
        public override string ToString() => Format.F(new[] { X, Y, Width, Height });
    }

    public class CGColorSpace
    {
        public static CGColorSpace CreateDeviceRGB() => new CGColorSpace();
    }

    /// <summary>
    /// RGBA components, four a colour, and one location a colour.
    /// </summary>
    public class CGGradient
    {
        readonly nfloat[] components, locations;

        public CGGradient(CGColorSpace colorspace, nfloat[] components, nfloat[] locations)
        {
            this.components = components;
            this.locations = locations;
        }

        public override string ToString() =>
            "colors " + string.Join(" ", components.Chunk(4).Select(Format.F)) + " locations " + Format.F(locations);
    }

    /// <summary>
    /// Written as M (move), L (line), E (ellipse in a rectangle), A (arc: centre, radius, start
    /// and end angles in radians) and Z (close).
    /// </summary>
    public class CGPath
    {
        readonly List<string> parts = new List<string>();
        readonly List<CGPoint> extent = new List<CGPoint>();

        public void MoveToPoint(CGPoint p) => Add("M " + p, p);
        public void AddLineToPoint(CGPoint p) => Add("L " + p, p);

        public void AddLines(CGPoint[] points)
        {
            for (int i = 0; i < points.Length; i++)
                Add((i == 0 ? "M " : "L ") + points[i], points[i]);
        }

        public void AddEllipseInRect(CGRect r) =>
            Add("E " + r, new CGPoint(r.X, r.Y), new CGPoint(r.X + r.Width, r.Y + r.Height));

        internal void AddArc(nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise) =>
            Add($"A {Format.F(new[] { x, y })} {Format.F(radius)} {Format.F(startAngle)} {Format.F(endAngle)}{(clockwise ? " cw" : "")}",
                new CGPoint(x - radius, y - radius), new CGPoint(x + radius, y + radius));

        internal void CloseSubpath() => parts.Add("Z");

        internal void AddPath(CGPath path)
        {
            parts.AddRange(path.parts);
            extent.AddRange(path.extent);
        }

        internal void Clear()
        {
            parts.Clear();
            extent.Clear();
        }

        internal bool IsEmpty => parts.Count == 0;

        /// <summary>
        /// The smallest rectangle holding every point, ellipse and whole circle of the path's arcs.
        /// </summary>
        public CGRect BoundingBox
        {
            get
            {
                if (extent.Count == 0)
                    return new CGRect();
                nfloat left = extent.Min(p => p.X), top = extent.Min(p => p.Y);
                return new CGRect(left, top, extent.Max(p => p.X) - left, extent.Max(p => p.Y) - top);
            }
        }

        public CGRect PathBoundingBox => BoundingBox;

        public override string ToString() => string.Join(" ", parts);

        void Add(string part, params CGPoint[] points)
        {
            parts.Add(part);
            extent.AddRange(points);
        }
    }

    public class CGContext
    {
        class State
        {
            public nfloat[] Fill = { 0, 0, 0, 1 }, Stroke = { 0, 0, 0, 1 }, Dash = { };
            public nfloat Width = 1;
            public string Clip;
            public nfloat[] Transform = { 1, 0, 0, 1, 0, 0 };

            public State Copy() => (State)MemberwiseClone();
        }

        State state = new State();
        readonly Stack<State> saved = new Stack<State>();
        readonly CGPath path = new CGPath();

        /// <summary>
        /// One line a painting call: what was painted, its figures, then the state it was painted
        /// with.
        /// </summary>
        public List<string> Drawn { get; } = new List<string>();

        public void SaveState()
        {
            saved.Push(state);
            state = state.Copy();
        }

        public void RestoreState() => state = saved.Pop();

        public void SetFillColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => state.Fill = new[] { red, green, blue, alpha };
        public void SetStrokeColor(nfloat red, nfloat green, nfloat blue, nfloat alpha) => state.Stroke = new[] { red, green, blue, alpha };
        public void SetLineWidth(nfloat width) => state.Width = width;
        public void SetLineDash(nfloat phase, nfloat[] lengths, int count) => state.Dash = lengths.Take(count).ToArray();

        public void TranslateCTM(nfloat tx, nfloat ty)
        {
            var t = state.Transform;
            state.Transform = new[] { t[0], t[1], t[2], t[3], tx * t[0] + ty * t[2] + t[4], tx * t[1] + ty * t[3] + t[5] };
        }

        public void RotateCTM(nfloat angle)
        {
            var t = state.Transform;
            nfloat cos = nfloat.Cos(angle), sin = nfloat.Sin(angle);
            state.Transform = new[] { cos * t[0] + sin * t[2], cos * t[1] + sin * t[3], cos * t[2] - sin * t[0], cos * t[3] - sin * t[1], t[4], t[5] };
        }

        public void ClipToRect(CGRect r) => state.Clip = (state.Clip == null ? "" : state.Clip + " & ") + r;

        public void Clip()
        {
            state.Clip = (state.Clip == null ? "" : state.Clip + " & ") + path;
            path.Clear();
        }

        public void BeginPath() => path.Clear();
        public void MoveTo(nfloat x, nfloat y) => path.MoveToPoint(new CGPoint(x, y));
        public void AddLineToPoint(nfloat x, nfloat y) => path.AddLineToPoint(new CGPoint(x, y));
        public void AddArc(nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise) =>
            path.AddArc(x, y, radius, startAngle, endAngle, clockwise);
        public void ClosePath() => path.CloseSubpath();
        public void AddPath(CGPath other) => path.AddPath(other);
        public bool IsPathEmpty() => path.IsEmpty;

        /// <summary>
        /// Paints and uses up the current path; an empty path paints nothing.
        /// </summary>
        public void DrawPath(CGPathDrawingMode mode)
        {
            if (!path.IsEmpty)
                Record(mode + " " + path);
            path.Clear();
        }

        /// <summary>
        /// Would replace the path by the outline of its stroke; the stand-in keeps the path.
        /// </summary>
        public void ReplacePathWithStrokedPath() { }

        public void FillRect(CGRect r) => Record("FillRect " + r);
        public void StrokeRect(CGRect r) => Record("StrokeRect " + r);
        public void StrokeEllipseInRect(CGRect r) => Record("StrokeEllipse " + r);

        public void DrawLinearGradient(CGGradient gradient, CGPoint startPoint, CGPoint endPoint, CGGradientDrawingOptions options) =>
            Record($"LinearGradient {gradient} from {startPoint} to {endPoint} {options}");

        // Text and smoothing settings change nothing that the stand-in records.
        public void SetAllowsAntialiasing(bool allow) { }
        public void SelectFont(string name, nfloat size, CGTextEncoding encoding) { }
        public void SetTextDrawingMode(CGTextDrawingMode mode) { }
        public void SetShouldSmoothFonts(bool shouldSmoothFonts) { }

        internal void Record(string what)
        {
            string transform = state.Transform.SequenceEqual(new nfloat[] { 1, 0, 0, 1, 0, 0 }) ? "" : " transform " + Format.F(state.Transform);
            Drawn.Add($"{what} | fill {Format.F(state.Fill)} stroke {Format.F(state.Stroke)} width {Format.F(state.Width)}" +
                $" dash {(state.Dash.Length == 0 ? "none" : Format.F(state.Dash))} clip {state.Clip ?? "none"}{transform}");
        }
    }
}
