// Does the host's part, as iOS and the chart would: a context made UIKit's current one, a canvas on
// a chart, then a small chart drawn through the canvas. Prints what the context recorded.
using System;
using CoreGraphics;
using Steema.TeeChart;
using Steema.TeeChart.Drawing;
using UIKit;
using Xamarin.Forms;

// The context is made UIKit's current before anything draws, since text and bezier strokes go to
// the current context rather than to canvas.g.
var g = new CGContext();
UIGraphics.PushContext(g);
var chart = new Chart();
var bounds = new Rectangle(0, 0, 320, 200);
var canvas = new IOSCanvas(chart);
canvas.InitWindow(Aspect.AspectFit, bounds, 0);
// g is set after InitWindow; lines, fills and gradients paint into it.
canvas.g = g;

canvas.Brush.Color = Color.White;
canvas.Gradient.Visible = true;
canvas.Gradient.StartColor = Color.LightBlue;
canvas.Gradient.EndColor = Color.White;
// The pen is hidden so that the gradient background gets no outline.
canvas.Pen.Visible = false;
canvas.Rectangle(bounds);

// Each ChartPen is a new object that replaces Pen as a whole.
canvas.Pen = new ChartPen(Color.Black) { Width = 2 };
canvas.Line(40, 170, 300, 170);
canvas.Line(new Point(40, 170), new Point(40, 30));

canvas.Gradient.Visible = false;
canvas.Brush.Color = Color.SteelBlue;
canvas.Pen = new ChartPen(Color.Navy) { Style = DashStyle.Dash };
canvas.Rectangle(new Rectangle(60, 110, 30, 60));
canvas.Rectangle(new Rectangle(110, 80, 30, 90));
canvas.Rectangle(new Rectangle(160, 130, 30, 40));

canvas.Pen = new ChartPen(Color.Red) { Width = 2 };
canvas.Polyline(new Point(75, 100), new Point(125, 70), new Point(175, 120), new Point(225, 60));
canvas.Brush.Color = Color.Red;
// An 8 by 8 dot centred on 225,60, the polyline's last point.
canvas.Ellipse(221, 56, 229, 64);
canvas.Arc(240, 40, 290, 90, 0, 270);
canvas.Brush.Color = Color.Orange;
canvas.Polygon(new Point(250, 150), new Point(290, 150), new Point(270, 120));

canvas.Font = new ChartFont { Name = "Segoe UI", Size = 14, Color = Color.Black };
string title = "Sales";
Size size = canvas.MeasureString(canvas.Font, title);
canvas.TextAlign = TextAlignment.Center;
// Centres the title on x = 320 / 2 = 160, and its middle on y = 20 by lifting it half its measured
// height.
canvas.TextOut(bounds.Width / 2, 20 - size.Height / 2, title);
canvas.Font.Size = 10;
canvas.RotateLabel(20, 100, "Units", 90);

// Each line is one painting call with the state it was painted with.
foreach (string line in g.Drawn)
    Console.WriteLine(line);
