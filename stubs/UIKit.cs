// A stand-in for Xamarin.iOS's UIKit, which this machine can't have: only the types and members
// that the canvas calls. Bezier paths draw into the current context, which the host sets with
// PushContext, as iOS does before a view draws.
using CoreGraphics;

namespace UIKit
{
    public enum UILineBreakMode { WordWrap }
    public enum UITextAlignment { Left, Center, Right }

    public static class UIGraphics
    {
        internal static CGContext Current;

        public static void PushContext(CGContext context) => Current = context;
    }

    public class UIFont
    {
        public string Name { get; }
        public nfloat PointSize { get; }

        UIFont(string name, nfloat size)
        {
            Name = name;
            PointSize = size;
        }

        public static UIFont FromName(string name, nfloat size) => new UIFont(name, size);
        public static UIFont SystemFontOfSize(nfloat size) => new UIFont("System", size);
    }

    public class UIBezierPath
    {
        readonly CGPath path = new CGPath();

        public void MoveTo(CGPoint point) => path.MoveToPoint(point);
        public void AddLineTo(CGPoint point) => path.AddLineToPoint(point);
        public void ClosePath() => path.CloseSubpath();

        /// <summary>
        /// Strokes the whole path with the current context's stroke state.
        /// </summary>
        public void Stroke() => UIGraphics.Current.Record("Bezier " + path);
    }
}
