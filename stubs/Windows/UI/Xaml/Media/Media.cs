// Stands in for Windows.UI.Xaml.Media (WinRT): brushes, transforms, geometry and VisualTreeHelper over the stand-in's layout.
using System;
using System.Collections.Generic;
using Windows.Foundation;

namespace Windows.UI.Xaml.Media
{
    public class Brush : DependencyObject { }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public sealed class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class ImageSource : DependencyObject { }

    public enum Stretch { None = 0, Fill = 1, Uniform = 2, UniformToFill = 3 }

    // Scale then offset, all the stand-in's layout makes.
    public class GeneralTransform : DependencyObject
    {
        internal readonly double ScaleX, ScaleY, OffsetX, OffsetY;

        internal GeneralTransform(double scaleX, double scaleY, double offsetX, double offsetY)
        {
            ScaleX = scaleX; ScaleY = scaleY; OffsetX = offsetX; OffsetY = offsetY;
        }

        public Point TransformPoint(Point point) => new Point(point.X * ScaleX + OffsetX, point.Y * ScaleY + OffsetY);

        public Rect TransformBounds(Rect rect)
        {
            Point a = TransformPoint(new Point(rect.Left, rect.Top)), b = TransformPoint(new Point(rect.Right, rect.Bottom));
            return new Rect(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y));
        }
    }

    public class Transform : DependencyObject { }

    /// <summary>
    /// WinRT's CompositeTransform also has rotation, skew and center properties, which this stub
    /// lacks.
    /// </summary>
    public sealed class CompositeTransform : Transform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
    }

    public class Geometry : DependencyObject { }

    public sealed class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) => (reference as UIElement)?.VisualParent;

        // The elements of the subtree under the rectangle (in the subtree's coordinates), topmost first.
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Rect intersectingRect, UIElement subtree)
        {
            var hits = new List<UIElement>();
            // WinRT reads the rectangle in window coordinates, but this stub measures it against
            // the subtree's origin.
            subtree.HitTest(subtree, intersectingRect, hits);
            return hits;
        }
    }
}
