// A stand-in for Xamarin.iOS's Foundation, which this machine can't have: only the members that
// the canvas calls. Text is measured as half the font size wide a character and one font size
// high, and drawn into UIKit's current context, in its fill colour.
using CoreGraphics;
using UIKit;

namespace Foundation
{
    public class NSString
    {
        readonly string text;

        public NSString(string text)
        {
            this.text = text;
        }

        public CGSize StringSize(UIFont font) => new CGSize(text.Length * font.PointSize / 2, font.PointSize);

        public void DrawString(CGRect rect, UIFont font, UILineBreakMode mode, UITextAlignment alignment) =>
            UIGraphics.Current.Record($"Text \"{text}\" in {rect} font {font.Name} {Format.F(font.PointSize)} {alignment}");
    }
}
