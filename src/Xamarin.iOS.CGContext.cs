/*
 * Implements the chart library's Graphics3D drawing surface on an iOS Core Graphics context held
 * in g, turning lines, arcs, ellipses, rectangles, polygons, text and clips into CGContext calls.
 * Filled shapes set the fill colour through SetDrawingBrush; when a gradient is visible they clip
 * to the shape and call DrawGradient, which paints a CGGradient built by GetGradientBrush.
 * Outlines go through SetDrawingPen, which sends g only the pen colour, width and dash that differ
 * from its record in OldPen, so OldPen has to match g's real pen state. The clip methods save g's
 * state and leave it saved until UnClip restores it. MeasureString caches text sizes by a hash of
 * text and font.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Foundation;
using CoreGraphics;
using UIKit;
using Steema.TeeChart;
using RectangleF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;

namespace Steema.TeeChart.Drawing
{
    public class IOSCanvas : Graphics3D
    {
        /// <summary>
        /// The Core Graphics context every drawing call writes to; nothing in this class assigns
        /// it, so it must be set before any drawing method runs.
        /// </summary>
        public CGContext g;

        /// <summary>
        /// The colour, width and style that SetDrawingPen last sent to g; null until the first
        /// SetDrawingPen call creates it.
        /// </summary>
        ChartPen OldPen;

        /// <summary>
        /// Dash patterns as alternating painted and unpainted lengths in user-space units;
        /// SetDrawingPen passes each with a count equal to its length, except Solid, which passes
        /// count 0 so dashing is turned off.
        /// </summary>
        nfloat[] dash = new nfloat[] { 6.0f, 5.0f };
        nfloat[] normal = new nfloat[] { 1.0f };
        nfloat[] dashdot = new nfloat[] { 3.0f, 1.0f, 1.0f, 1.0f };
        nfloat[] dashdotdot = new nfloat[] { 3.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };
        nfloat[] dot = new nfloat[] { 1.0f, 1.0f };

        public IOSCanvas(Chart chart) : base(chart) { }

        /// <summary>
        /// Cache for MeasureString, keyed by GetHashCode(text, font) rather than by the text
        /// itself, so pairs whose hashes coincide share one entry; entries are only ever added.
        /// </summary>
        Dictionary<int, Xamarin.Forms.Size> fontstrings = new Dictionary<int, Xamarin.Forms.Size>();

        public override void InitWindow(Aspect a, Rectangle r, int MaxDepth)
        {
            base.InitWindow(a, r, MaxDepth);
        }

        /// <summary>
        /// Starts a fresh path in g so that a following LineTo strokes from this point.
        /// </summary>
        public override void MoveTo(double x, double y)
        {
            g.BeginPath();
            g.MoveTo((float)x, (float)y);
        }

        /// <summary>
        /// Strokes a circular arc centred in the box x1..x2, y1..y2, starting at startAngle degrees
        /// and ending at startAngle + sweepAngle. The radius is half the box width, so the height
        /// only moves the centre. Example: x1 = 10, x2 = 50, y1 = 20, y2 = 60 gives Wi = 40, Hi =
        /// 40, centre (30, 40) and radius 20; startAngle 30 with sweepAngle 90 ends at 120 degrees,
        /// both converted to radians for AddArc.
        /// </summary>
        public override void Arc(double x1, double y1, double x2, double y2,
            float startAngle, float sweepAngle)
        {
            if (Pen.Visible)
            {
                g.SetAllowsAntialiasing(true);
                SetDrawingPen();
                int Wi = Utils.Round(x2 - x1);
                int Hi = Utils.Round(y2 - y1);

                double mCenterX = Wi * 0.5 + x1;
                double mCenterY = Hi * 0.5 + y1;
                float xr = ((float)x2 - (float)x1) / 2;

                if (!(g.IsPathEmpty()))
                    g.ClosePath();

                 // The pen is set before SaveState, so RestoreState keeps it in g and OldPen stays
                 // accurate.
                 g.SaveState();

                g.BeginPath();
                g.AddArc((float)mCenterX, (float)mCenterY, xr, (float)Utils.DegreesToRadians(startAngle),
                    (float)Utils.DegreesToRadians(sweepAngle + startAngle), false);
                g.DrawPath(CGPathDrawingMode.Stroke);

                g.RestoreState();
             
            }

        }

        /// <summary>
        /// Strokes the arc of the box's circle that runs from the direction of point (x3, y3) to
        /// the direction of point (x4, y4). The nested subtractions reduce to y1 + y2 - y3 -
        /// mCenterY, which is about mCenterY - y3, the height of point 3 above the centre. Example:
        /// box 0..100 on both axes, point 3 at (50, 0): atan2(50, 0) is 90 degrees, so A = 270,
        /// which in g's downward-growing y axis points to the top of the box. A ranges over [180,
        /// 540), which is equivalent once converted to radians.
        /// </summary>
        public override void Arc(double x1, double y1, double x2, double y2, double x3, double y3,
                                                    double x4, double y4)
        {
            if (Pen.Visible)
            {
                g.SetAllowsAntialiasing(true);
                SetDrawingPen();
                int Wi = Utils.Round(x2) - Utils.Round(x1);
                int Hi = Utils.Round(y2) - Utils.Round(y1);
                double mCenterX = Wi * 0.5 + x1;
                double mCenterY = Hi * 0.5 + y1;



                float A = (360 - (float)Utils.Rad2Deg(Math.Atan2(y2 - mCenterY - (y3 - mCenterY - (y1 - mCenterY)), x3 - mCenterX)));

                float A1 = (float)(360 - Utils.Rad2Deg(Math.Atan2(y2 - mCenterY - (y4 - mCenterY - (y1 - mCenterY)), x4 - mCenterX)));


                // As in the other Arc, only the width sets the radius.
                float xr = (float)(x2 - x1) / 2;

                if (!g.IsPathEmpty())
                    g.ClosePath();

                g.SaveState();

                g.BeginPath();
                g.AddArc((float)mCenterX, (float)mCenterY, xr, (float)Utils.DegreesToRadians(A),
                    (float)Utils.DegreesToRadians(A1), false);
                g.DrawPath(CGPathDrawingMode.Stroke);

                g.RestoreState();
            }

        }

        /// <summary>
        /// Fills the ellipse inscribed in x1..x2, y1..y2 with the brush colour, or with the
        /// gradient clipped to the ellipse, then strokes its outline with the pen.
        /// </summary>
        public override void Ellipse(double x1, double y1, double x2, double y2)
        {
            if (Brush.Visible)
            {
                SetDrawingBrush();

                CGPath tmppath = new CGPath();

                // BeginPath drops any path pending in g, so only tmppath is filled or clipped.
                g.BeginPath();
                tmppath.AddEllipseInRect(new CGRect((nfloat)x1, (nfloat)y1, (nfloat)(x2 - x1), (nfloat)(y2 - y1)));

                // The state saved here is restored at the end of the brush block, which removes
                // the ellipse clip before the outline is stroked.
                g.SaveState();

                g.AddPath(tmppath);
                // A plain fill consumes g's path, so the clip below only happens when a gradient
                // is visible and the path is still in place.
                if (!(Gradient.Visible))
                    g.DrawPath(CGPathDrawingMode.Fill);

               

                if (!(g.IsPathEmpty()))
                {               
                    g.ClosePath();
                    g.Clip();
                }

                if (Gradient.Visible)
                {
                   
                    // The gradient is painted over the ellipse's bounding box and the clip trims
                    // it to the ellipse.
                    var box = tmppath.PathBoundingBox;
                    RectangleF r = new RectangleF((float)box.X, (float)box.Y, (float)box.Width, (float)box.Height);
                    DrawGradient(r);
                    g.DrawPath(CGPathDrawingMode.Stroke);
                }

                g.RestoreState();
               
            }

            // Stroked after RestoreState, so the outline is not clipped and the pen set here stays
            // in g as OldPen records it.
            if (Pen.Visible)
            {
                SetDrawingPen();
                g.StrokeEllipseInRect(new RectangleF(new PointF((float)x1, (float)y1), new SizeF((float)(x2 - x1), (float)(y2 - y1))));
            }
        }

        /// <summary>
        /// Draws only the outline of the ellipse, with no fill, whatever the brush settings.
        /// </summary>
        public override void TransparentEllipse(double x1, double y1, double x2, double y2)
        {              
            if (Pen.Visible)
            {
                SetDrawingPen();
                g.StrokeEllipseInRect(new RectangleF((float)x1, (float)y1, (float)(x2 - x1), (float)(y2 - y1)));
            }
        }


        public override void EraseBackground(int left, int top, int right, int bottom)
        {

        }
	
        /// <summary>
        /// Unlike SetDrawingPen, keeps no record, so the fill colour is sent to g on every call.
        /// </summary>
        void SetDrawingBrush()
        {
            if (Brush.Visible)
            {
                AssignFillColor(Brush.Color);
            }
        }

        /// <summary>
        /// Brings g's stroke colour, width and dash in line with Pen, sending each only when it
        /// differs from OldPen. Example: two lines drawn in a red pen of width 2 send colour and
        /// width for the first line and nothing for the second.
        /// </summary>
        void SetDrawingPen()
        {
            // On first use OldPen starts from black, so later comparisons begin from that colour.
            if (OldPen == null)
            {
                OldPen = new ChartPen(new Color(0, 0, 0)); 
            }
            if (Pen.Color != OldPen.Color)
            {
                // Xamarin.Forms colour components lie in 0..1, the same range Core Graphics
                // expects.
                g.SetStrokeColor((nfloat)Pen.Color.R, (nfloat)Pen.Color.G, (nfloat)Pen.Color.B, (nfloat)Pen.Color.A);
                OldPen.Color = Pen.Color;
            }

            if (Pen.Width != OldPen.Width)
            {
                g.SetLineWidth((float)Pen.Width);
                OldPen.Width = Pen.Width;
            }
            if (Pen.Style != OldPen.Style)
            {
                // A style with no case here leaves g's dash as it was, while OldPen still records
                // the new style.
                switch (Pen.Style)
                {
                    case DashStyle.Solid: g.SetLineDash(0, normal, 0); break;
                    case DashStyle.Dash: g.SetLineDash(0, dash, 2); break;
                    case DashStyle.DashDot: g.SetLineDash(0, dashdot, 4); break;
                    case DashStyle.DashDotDot: g.SetLineDash(0, dashdotdot, 6); break;
                    case DashStyle.Dot: g.SetLineDash(0, dot, 2); break;
                    case DashStyle.Custom: g.SetLineDash(0, dash, 2); break;
                }
                OldPen.Style = Pen.Style;

            }

           
        }

        /// <summary>
        /// Builds an RGB gradient with two stops, or three when UseMiddle is set, from the four
        /// RGBA components of each colour.
        /// </summary>
        CGGradient GetGradientBrush()
        {
            var cs = CGColorSpace.CreateDeviceRGB();

            nfloat[] colors;
            if (Gradient.UseMiddle)
            {
                colors = new nfloat[]{
                                (nfloat)Gradient.StartColor.R, (nfloat)Gradient.StartColor.G, (nfloat)Gradient.StartColor.B, (nfloat)Gradient.StartColor.A,
                                 (nfloat)Gradient.MiddleColor.R, (nfloat)Gradient.MiddleColor.G, (nfloat)Gradient.MiddleColor.B, (nfloat)Gradient.MiddleColor.A,
                                  (nfloat)Gradient.EndColor.R, (nfloat)Gradient.EndColor.G, (nfloat)Gradient.EndColor.B, (nfloat)Gradient.EndColor.A
                            };

            
            }

            else
            {

                colors = new nfloat[]{
                                (nfloat)Gradient.StartColor.R, (nfloat)Gradient.StartColor.G, (nfloat)Gradient.StartColor.B, (nfloat)Gradient.StartColor.A,
                                 (nfloat)Gradient.EndColor.R, (nfloat)Gradient.EndColor.G, (nfloat)Gradient.EndColor.B, (nfloat)Gradient.EndColor.A
                            };

            }

            nfloat[] locations;
            // Right, BottomTop, FromBottomRight and FromTopRight give locations 1 then 0, which
            // puts the start colour at the far end of the axis DrawGradient picks; every other
            // direction gives 0 then 1. With a middle colour, Right becomes 1, 0.5, 0.
            switch (Gradient.Direction)
            {
                case GradientDirection.Left:
                    locations = new nfloat[] { 0.0f, 1.0f }; break;
                case GradientDirection.Right:
                    locations = new nfloat[] { 1.0f, 0.0f }; break;

                case GradientDirection.TopBottom:
                    locations = new nfloat[] { 0.0f, 1.0f }; break;
                case GradientDirection.BottomTop:
                    locations = new nfloat[] { 1.0f, 0.0f }; break;

                case GradientDirection.FromBottomLeft:
                    locations = new nfloat[] { 0.0f, 1.0f }; break;
                case GradientDirection.FromBottomRight:
                    locations = new nfloat[] { 1.0f, 0.0f }; break;

                case GradientDirection.FromCenter:
                    locations = new nfloat[] { 0.0f, 1.0f }; break;
                case GradientDirection.FromTopLeft:
                    locations = new nfloat[] { 0.0f, 1.0f }; break;
                case GradientDirection.FromTopRight:
                    locations = new nfloat[] { 1.0f, 0.0f, };break;
                default:
                    locations = new nfloat[] { 0.0f, 1.0f }; break;
            }
            // The middle colour lies halfway between the two ends.
            if (Gradient.UseMiddle)
                locations = new nfloat[] { locations[0], 0.5f, locations[1] };

            CGGradient myGradient = new CGGradient(cs, colors, locations);

            return myGradient;

        }
        /// <summary>
        /// Fills the rectangle with the brush colour and, when a gradient is visible, paints the
        /// gradient over that fill, then strokes the outline.
        /// </summary>
        public override void Rectangle(Rectangle r)
        {          
            if (Brush.Visible)
            {
                SetDrawingBrush();

                g.FillRect(new RectangleF(new PointF((float)r.X, (float)r.Y), new SizeF((float)r.Width, (float)r.Height)));

                if (Gradient.Visible)
                {

                    // The int casts truncate the gradient area to whole units: X 10.7 becomes 10.
                    DrawGradient(new RectangleF((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height));

                }
            }

            if (Pen.Visible)
            {
                SetDrawingPen();
                g.StrokeRect(new RectangleF(new PointF((float)r.X, (float)r.Y), new SizeF((float)r.Width, (float)r.Height)));
                }
        }
        
        /// <summary>
        /// Paints the current gradient clipped to r between SaveState and RestoreState, so the clip
        /// ends when the method returns. Every direction except FromBottomRight runs along the
        /// vertical centre line from top to bottom; FromBottomRight runs from the top-left corner
        /// to the bottom centre. Example: r = (0, 0, 100, 40) gives StartPoint (50, 0) and EndPoint
        /// (50, 40), or (0, 0) to (50, 40) for FromBottomRight.
        /// </summary>
        void DrawGradient(RectangleF r)
        {
            
            g.SaveState();

            g.ReplacePathWithStrokedPath();

            g.ClipToRect(r);

            var topLeft = new PointF(r.Left, r.Top);
            var endPoint1 = new PointF(r.Left + (r.Width / 2), r.Top);

            var endPoint2 = new PointF(r.Left + (r.Width / 2), r.Top + r.Height);

            PointF StartPoint;
            PointF EndPoint;

            switch (Gradient.Direction)
            {
                case GradientDirection.Left:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
                case GradientDirection.Right:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
                case GradientDirection.TopBottom:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
                case GradientDirection.BottomTop:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
                case GradientDirection.FromBottomLeft:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
                case GradientDirection.FromBottomRight:
                    StartPoint = topLeft;
                    EndPoint = endPoint2;
                    break;
                case GradientDirection.FromCenter:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
                case GradientDirection.FromTopLeft:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
                case GradientDirection.FromTopRight:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
                default:
                    StartPoint = endPoint1;
                    EndPoint = endPoint2;
                    break;
            }
            

            // A new CGGradient is built on each call; DrawsAfterEndLocation extends the end colour
            // past EndPoint within the clip.
            g.DrawLinearGradient(GetGradientBrush(), StartPoint, EndPoint, CGGradientDrawingOptions.DrawsAfterEndLocation);

            g.RestoreState();

        }

        public override void Draw(double x, double y, Xamarin.Forms.Image image)
        {
        }

        public override void Draw(Rectangle destRect, Rectangle srcRect, Xamarin.Forms.Image image, bool transparent)
        {
        }

        public override void Draw(Rectangle destRect, Rectangle srcRect, Xamarin.Forms.Image image, int transparency)
        {
        }

        /// <summary>
        /// Fills and outlines the polygon through the points in p; the point list is not closed
        /// itself, so ClosePath closes it before the clip and before the stroke.
        /// </summary>
        public override void Polygon(params PointDouble[] p)
        {
            CGPath tmppath = new CGPath();
            var count = p.Length;
            CGPoint[] Points = new CGPoint[count];

            for (int i = 0; i <= (count - 1); i++)
            {
                Points[i] = new CGPoint((float)p[i].X, (float)p[i].Y);
            }
            tmppath.AddLines(Points);

            if (Brush.Visible)
            {
                SetDrawingBrush();
                // BeginPath runs before SaveState and drops any path left in g, so only the
                // polygon is filled or clipped.
                g.BeginPath();

                g.SaveState();

                g.AddPath(tmppath);

                // With no gradient, the path is filled here. With a gradient, the path stays in
                // place to become the clip below.
                if (!(Gradient.Visible))
                {
                    g.DrawPath(CGPathDrawingMode.Fill);
                }

                if (!(g.IsPathEmpty()))
                {
                  
                    g.ClosePath();
                    g.Clip();
                }

                if (Gradient.Visible)
                {
                   
                    // The gradient covers the polygon's bounding box. Example: points (0, 0),
                    // (100, 0), (50, 80) give box (0, 0, 100, 80), so DrawGradient runs its axis
                    // from (50, 0) to (50, 80) and the clip trims it to the triangle.
                    var box = tmppath.PathBoundingBox;
                    RectangleF r = new RectangleF((float)box.X, (float)box.Y, (float)box.Width, (float)box.Height);
                    DrawGradient(r);
                }

                g.RestoreState();
            }

            // The outline is stroked closed after RestoreState, so it is not limited by the clip
            // and the pen stays set in g as OldPen records it.
            if (Pen.Visible)
            {
                SetDrawingPen();
                g.AddPath(tmppath);
                g.ClosePath();
                g.DrawPath(CGPathDrawingMode.Stroke);
            }
        }

		  /// <summary>
		  /// Same fill-then-outline scheme as the PointDouble overload, but the path is closed by
		  /// repeating the first point. The state is saved around the whole brush block.
		  /// </summary>
		  public override void Polygon(params Xamarin.Forms.Point[] p) {
			  CGPath tmppath = new CGPath();
			  
			  // One extra slot holds a copy of the first point: three points give four entries,
			  // the last equal to the first, so the stroke below returns to the start without
			  // ClosePath.
			  var count = p.Length + 1;
			  
			  
			  
			  CGPoint[] Points = new CGPoint[count];
			  
			  for (int i = 0; i < p.Length; i++) {
				  Points[i] = new CGPoint((float)p[i].X, (float)p[i].Y);
			  }
			  
			  Points[Points.Length - 1] = new CGPoint(Points[0].X, Points[0].Y);
			  
			  tmppath.AddLines(Points);
			  g.SaveState();
			  
			  if (Brush.Visible) {
				  SetDrawingBrush();
				  g.AddPath(tmppath);                
				  
				  if (!(Gradient.Visible)) {
					  g.DrawPath(CGPathDrawingMode.Fill);
					  
				  }
				  
				  if (!(g.IsPathEmpty())) {
					  
					  g.ClosePath();
					  g.Clip();
				  }
				  
				  if (Gradient.Visible) {
					  var box = tmppath.BoundingBox;
					  var r = new RectangleF((float)box.X, (float)box.Y, (float)box.Width, (float)box.Height);
					  DrawGradient(r);
				  }
			  }
			  
			  g.RestoreState();
			  
			  // The outline is stroked after RestoreState, so it is not limited by the clip and the
			  // pen stays set in g as OldPen records it.
			  if (Pen.Visible) {
				  SetDrawingPen();
				  g.AddPath(tmppath);
				  g.DrawPath(CGPathDrawingMode.Stroke);
			  }
			  
		  }
		  
        /// <summary>
        /// Draws text at (x, y) aligned by TextAlign, using the measured size of the text as the
        /// drawing box.
        /// </summary>
        protected override void DoDrawString(double x, double y, string text, ChartBrush aBrush)
        {
           
            g.SelectFont(Font.Name, (float)Font.Size, CGTextEncoding.MacRoman);

            g.SetFillColor((nfloat)Font.Color.R, (nfloat)Font.Color.G, (nfloat)Font.Color.B, (nfloat)Font.Color.A);

            g.SetTextDrawingMode(CGTextDrawingMode.Fill);
            g.SetShouldSmoothFonts(true);          

            NSString MyString = new NSString(text);

            // CheckFontName runs before the UIFont lookups below, so they use any replacement
            // name; SelectFont above has already used the name as it was.
            CheckFontName(Font);

            CGSize D = MyString.StringSize(UIFont.FromName(Font.Name, (float)Font.Size));

            // The box is raised by one eighth of the text height and shifted left by the full or
            // half width. Example: width 80, height 16, x = 100, y = 50 with Center gives origin
            // (60, 48). A TextAlign with no case here draws nothing.
            switch (TextAlign)
            {
				case TextAlignment.Center:
				  MyString.DrawString(new CGRect(new CGPoint((float)(x - 0.5 * D.Width), (float)(y - (float)D.Height / 8.0f)),
					  D), UIFont.FromName(Font.Name, (float)Font.Size), UILineBreakMode.WordWrap, UITextAlignment.Center);
				  break;
				case TextAlignment.Start:
				  MyString.DrawString(new CGRect(new CGPoint((float)x, (float)(y - (float)D.Height / 8.0f)),
					  D), UIFont.FromName(Font.Name, (float)Font.Size), UILineBreakMode.WordWrap, UITextAlignment.Left);
				  break;
				case TextAlignment.End:
				  MyString.DrawString(new CGRect(new CGPoint((float)(x - D.Width), (float)(y - (float)D.Height / 8.0f)),
					  D), UIFont.FromName(Font.Name, (float)Font.Size), UILineBreakMode.WordWrap, UITextAlignment.Right);
				  break;
            }
        }

        /// <summary>
        /// Sets g's fill colour from the 0..1 components; used for brush fills and rotated labels.
        /// </summary>
        public void AssignFillColor(Color c)
        {
            g.SetFillColor((float)c.R, (float)c.G, (float)c.B, (float)c.A);
        }

        /// <summary>
        /// Draws text turned about (x, y) by moving the origin there and rotating by minus
        /// rotDegree degrees: 90 becomes -π/2 radians. The size D is measured with Font.Name at
        /// Font.Size, while drawing uses the system font at FontHeight. SaveState and RestoreState
        /// undo the translation, rotation and fill colour afterwards.
        /// </summary>
        public override void RotateLabel(double x, double y, string text, double rotDegree)
        {
            g.SaveState();

            AssignFillColor(Font.Color);

            g.TranslateCTM((float)x, (float)y);
            g.RotateCTM((float)(Math.PI * -rotDegree / 180));

            NSString MyString = new NSString(text);
            CGSize InternalD = MyString.StringSize(UIFont.FromName(Font.Name, (nfloat)Font.Size));
            SizeF D = new SizeF((float)InternalD.Width, (float)InternalD.Height);
            switch (TextAlign)
            {
                // Each box is placed relative to the new origin: Center centres the text on (x,
                // y), Start begins at x two units above it, End ends at x raised by half of
                // FontHeight.
                case TextAlignment.Center:

                    MyString.DrawString(new RectangleF(new PointF(-D.Width / 2, -D.Height / 2),
                     D), UIFont.SystemFontOfSize(FontHeight), UILineBreakMode.WordWrap, UITextAlignment.Center);
                    break;
                case TextAlignment.Start:
                    MyString.DrawString(new RectangleF(new PointF(0, -2),
                                            D), UIFont.SystemFontOfSize(FontHeight), UILineBreakMode.WordWrap, UITextAlignment.Left);
                    break;
                case TextAlignment.End:
                    MyString.DrawString(new RectangleF(new PointF(-D.Width, -FontHeight / 2),
                                            D), UIFont.SystemFontOfSize(FontHeight), UILineBreakMode.WordWrap, UITextAlignment.Right);
                    break;
            }


            g.RestoreState();
        }

        /// <summary>
        /// Cache key for MeasureString: the string's hash rotated left by 2 bits, XORed with the
        /// font's hash. Example: string hash 0x40000001 rotates to 0x00000005 before the XOR.
        /// </summary>
        public int GetHashCode(string s, ChartFont f)
        {
            return ShiftAndWrap(s.GetHashCode(), 2) ^ f.GetHashCode();
        }

        int ShiftAndWrap(int value, int positions)
        {
            // Masking keeps positions in 0..31, so 32 acts as 0. With 0 the shift by 32 below is
            // taken by C# as a shift by 0, and the value comes back unchanged.
            positions = positions & 0x1F;
            // Save the existing bit pattern, but interpret it as an unsigned integer.
            uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            // Preserve the bits to be discarded.
            uint wrapped = number >> (32 - positions);
            // Shift and wrap the discarded bits.
            return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
        }

        /// <summary>
        /// Changes the ChartFont passed in, so the replacement name stays on the caller's font.
        /// Names containing "Segoe" or "Microsoft" become Arial and exactly "DS-Digital" becomes
        /// Verdana; the matches are case-sensitive, and a null Name throws.
        /// </summary>
        void CheckFontName(ChartFont f)
        {
            if (f.Name.Contains("Segoe")) f.Name = "Arial";
            if (f.Name == "DS-Digital") f.Name = "Verdana";
            if (f.Name.Contains("Microsoft")) f.Name = "Arial";
        }

        /// <summary>
        /// Returns the size of text in font f, taking it from fontstrings when the key is already
        /// there and otherwise measuring it through UIKit and storing it. Null or empty text gives
        /// Size.Zero and is not cached. CheckFontName runs first, so the measurement uses the
        /// replacement name.
        /// </summary>
        public override Size MeasureString(ChartFont f, string text)
        {
            CheckFontName(f);
            Xamarin.Forms.Size Result;

            if (Utils.IsNullOrEmpty(text))
            {
                Result = Xamarin.Forms.Size.Zero;
            }
            else if (!fontstrings.TryGetValue(GetHashCode(text, f), out Result))
            {
                // Selecting the font also changes g's current font as a side effect of measuring.
                g.SelectFont(f.Name, (float)f.Size, CGTextEncoding.MacRoman);

                NSString MyString = new NSString(text);

                SizeF Temp = new SizeF((float)MyString.StringSize(UIFont.FromName(f.Name, (float)f.Size)).Width,
                    (float)MyString.StringSize(UIFont.FromName(f.Name, (float)f.Size)).Height);

                Result = new Xamarin.Forms.Size(Temp.Width, Temp.Height);
                // Add cannot meet a duplicate key here, since TryGetValue has just missed it.
                fontstrings.Add(GetHashCode(text, f), Result);
            }
            return Result;
        }

        /// <summary>
        /// Saves g's state and narrows the clip to the ellipse without restoring it; the clip lasts
        /// until UnClip, and nested clips need one UnClip each. Core Graphics intersects a new clip
        /// with the current one.
        /// </summary>
        public override void ClipEllipse(Rectangle r)
        {
            g.SaveState();
            CGPath tmppath = new CGPath();
            tmppath.AddEllipseInRect(new CGRect((nfloat)r.X, (nfloat)r.Y, (nfloat)r.Width, (nfloat)r.Height));
            g.AddPath(tmppath);
            g.Clip();
        }

        /// <summary>
        /// Same saved-state pattern as ClipEllipse, for the polygon through p; clipping fills the
        /// path, which closes it implicitly.
        /// </summary>
        public override void ClipPolygon(params Point[] p)
        {
            CGPath tmppath = new CGPath();

            var count = p.Length;
            CGPoint[] Points = new CGPoint[count];

            for (int i = 0; i < p.Length; i++)
            {
                Points[i] = new CGPoint((float)p[i].X, (float)p[i].Y);
            }
            tmppath.AddLines(Points);
            g.SaveState();
            g.AddPath(tmppath);
            g.Clip();

        }

        /// <summary>
        /// Saves g's state and intersects the clip with r until UnClip restores it.
        /// </summary>
        public override void ClipRectangle(Rectangle r)
        {
            g.SaveState();
            g.ClipToRect(new RectangleF((float)r.X, (float)r.Y, (float)r.Width, (float)r.Height));
        }

        public override void SetClipRegion(Geometry region)
        {
        }

        public override void SetClipRegion(Geometry region, bool intersect)
        {
        }

        public override void Polyline(params Point[] p)
        {
            // Needs at least two points; the whole line is one path, stroked once with the current
            // pen.
            if (Pen.Visible && p.Length > 1)
            {
                SetDrawingPen();
                CGPath tmppath = new CGPath();
                var count = p.Length;
                tmppath.MoveToPoint(new CGPoint((float)p[0].X, (float)p[0].Y));
                for (int i = 0; i < count; i++)
                {
                    tmppath.AddLineToPoint(new CGPoint((float)p[i].X, (float)p[i].Y));
                }

                g.AddPath(tmppath);
                g.DrawPath(CGPathDrawingMode.Stroke);
            }

        }

        /// <summary>
        /// Restores the state that the last ClipEllipse, ClipPolygon or ClipRectangle saved, so
        /// its clip ends.
        /// </summary>
        public override void UnClip()
        {
            g.RestoreState();
            // RestoreState also brings back the pen that g held at the clip, which OldPen no
            // longer records; a pen that no real one matches makes SetDrawingPen send the next one.
            OldPen = new ChartPen(Color.Default) { Width = -1, Style = (DashStyle)(-1) };
        }

        public override void ClearClipRegions()
        {
        }

        /// <summary>
        /// BeginPath drops anything pending in g, so only this segment is stroked.
        /// </summary>
        public override void Line(double x0, double y0, double x1, double y1)
        {
            if (Pen.Visible)
            {
                SetDrawingPen();
                g.BeginPath();
                g.MoveTo((float)x0, (float)y0);
                g.AddLineToPoint((float)x1, (float)y1);
                g.DrawPath(CGPathDrawingMode.Stroke);
            }
        }

        public override void Pixel(double x, double y, double z, Xamarin.Forms.Color color)
        {
        }

        public override void VerticalLine(double x, double top, double bottom)
        {
            if (Pen.Visible)
            {
                SetDrawingPen();
                // Calls g.MoveTo directly rather than this class's MoveTo, so no new path is
                // begun; LineTo then strokes from bottom up to top.
                g.MoveTo((float)x, (float)bottom);
                LineTo(x, top);
            }

        }

        /// <summary>
        /// Strokes from g's current point, set by MoveTo or a previous LineTo, to (x, y). Stroking
        /// clears the path and the current point, so the MoveTo after it lets the next LineTo
        /// continue from here. Example: MoveTo(0, 0), LineTo(10, 0), LineTo(10, 10) strokes two
        /// segments that meet at (10, 0).
        /// </summary>
        public override void LineTo(double x, double y)
        {
            if (Pen.Visible)
            {
                SetDrawingPen();
                g.AddLineToPoint((float)x, (float)y);
                g.DrawPath(CGPathDrawingMode.Stroke);
                g.MoveTo((float)x, (float)y);
            }

        }

        public override void HorizontalLine(double left, double right, double y)
        {
            if (Pen.Visible)
            {
                SetDrawingPen();
                // BeginPath drops anything pending, so only this segment is stroked.
                g.BeginPath();
                g.MoveTo((float)left, (float)y);
                g.AddLineToPoint((float)right, (float)y);
                g.DrawPath(CGPathDrawingMode.Stroke);
            }
        }

        /// <summary>
        /// Builds a UIBezierPath of straight segments from p[0] through each later point and calls
        /// Stroke after each one is added; p must hold at least one point, since p[0] is read
        /// without a length check.
        /// </summary>
        public override void DrawBeziers(params Point[] p)
        {
           
            if (Pen.Visible)
            {
                SetDrawingPen();

                UIBezierPath path = new UIBezierPath();
                path.MoveTo(new CGPoint((float)p[0].X, (float)p[0].Y));

                for (int index = 1; index < p.Length; index++)
                {
                    path.AddLineTo(new CGPoint((float)p[index].X, (float)p[index].Y));
                    path.Stroke();
                }
                if (!(g.IsPathEmpty()))
                 path.ClosePath();

            
            }

       }

        public override void PrepareDrawImage()
        {
        }

		 /// <summary>
		 /// Pen is swapped for p only while SetDrawingPen runs, so g and OldPen take p's settings
		 /// while the Pen property keeps its own value; the next call with Pen then differs from
		 /// OldPen and resends it.
		 /// </summary>
		 protected override void Line(ChartPen p, Point a, Point b)
      {
           if (p.Visible)
            {
                ChartPen tmpPen = Pen;
                Pen = p;
                SetDrawingPen();
                Pen = tmpPen;
                g.BeginPath();
                g.MoveTo((float)a.X, (float)a.Y);
                g.AddLineToPoint((float)b.X, (float)b.Y);
                g.DrawPath(CGPathDrawingMode.Stroke);
            }
      }
    }
}
