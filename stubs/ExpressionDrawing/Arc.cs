// Stand-in for Microsoft.Expression.Drawing (Blend's shape library, xmlns "http://schemas.microsoft.com/expression/2010/drawing"):
// only the Arc shape the progress gauges use. It draws the ring segment from StartAngle to EndAngle (degrees, clockwise
// from the top) with the thickness ArcThickness, inside the space the shape is given.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    public sealed class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArcThicknessProperty = DependencyProperty.Register("ArcThickness", typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double radius = Math.Max(0, Math.Min(RenderSize.Width, RenderSize.Height) / 2 - StrokeThickness / 2);
                double inner = Math.Max(0, radius - ArcThickness);
                Point center = new Point(RenderSize.Width / 2, RenderSize.Height / 2);
                double sweep = Math.Min(359.99, Math.Abs(EndAngle - StartAngle));
                double end = StartAngle + sweep;

                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(PointAt(center, radius, StartAngle), ArcThickness > 0, ArcThickness > 0);
                    context.ArcTo(PointAt(center, radius, end), new Size(radius, radius), 0, sweep > 180, SweepDirection.Clockwise, true, false);
                    if (ArcThickness > 0)
                    {
                        context.LineTo(PointAt(center, inner, end), true, false);
                        context.ArcTo(PointAt(center, inner, StartAngle), new Size(inner, inner), 0, sweep > 180, SweepDirection.Counterclockwise, true, false);
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private static Point PointAt(Point center, double radius, double degrees)
        {
            double radians = degrees * Math.PI / 180;
            return new Point(center.X + radius * Math.Sin(radians), center.Y - radius * Math.Cos(radians));
        }
    }
}
