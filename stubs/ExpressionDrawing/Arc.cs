// Stand-in for Microsoft.Expression.Drawing (Blend's shape library, xmlns "http://schemas.microsoft.com/expression/2010/drawing"):
// only the Arc shape the project's XAML places (named, with no property set). It draws what Blend's Arc draws with its
// defaults: the quarter circle clockwise from the top, inside the space the shape is given.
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
        protected override Geometry DefiningGeometry
        {
            get
            {
                double radius = Math.Max(0, Math.Min(RenderSize.Width, RenderSize.Height) / 2 - StrokeThickness / 2);
                Point center = new Point(RenderSize.Width / 2, RenderSize.Height / 2);

                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(new Point(center.X, center.Y - radius), false, false);
                    context.ArcTo(new Point(center.X + radius, center.Y), new Size(radius, radius), 0, false, SweepDirection.Clockwise, true, false);
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
