// Stands in for Windows.UI.Xaml.UIElement and FrameworkElement (WinRT), laid out without a renderer: an element sits at its
// parent's origin plus Margin (Center/Right/Bottom alignments measured from the parent's far side), sized by Width/Height or else
// by its parent (a TextBlock not stretched by its text); the root fills Window.Current.Bounds.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public class UIElement : DependencyObject
    {
        internal UIElement VisualParent;
        internal bool IsLoaded;

        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;
        public double Opacity { get; set; } = 1;
        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public RectangleGeometry Clip { get; set; }

        public event TappedEventHandler Tapped;
        public event PointerEventHandler PointerEntered;
        public event PointerEventHandler PointerExited;

        internal virtual IEnumerable<UIElement> VisualChildren => Enumerable.Empty<UIElement>();

        // Whether the element itself takes hits (a panel or border only with a Background, as on the phone).
        internal virtual bool HasHitArea => false;

        public void UpdateLayout() { }

        public GeneralTransform TransformToVisual(UIElement visual)
        {
            GeneralTransform from = ToRoot(), to = visual?.ToRoot() ?? new GeneralTransform(1, 1, 0, 0);
            return new GeneralTransform(from.ScaleX / to.ScaleX, from.ScaleY / to.ScaleY, (from.OffsetX - to.OffsetX) / to.ScaleX, (from.OffsetY - to.OffsetY) / to.ScaleY);
        }

        // From this element's coordinates to its tree root's: its place in the parent, then its RenderTransform's scale and translation.
        private GeneralTransform ToRoot()
        {
            var element = (FrameworkElement)this;
            var parent = VisualParent?.ToRoot() ?? new GeneralTransform(1, 1, 0, 0);
            var transform = RenderTransform as CompositeTransform ?? new CompositeTransform();
            double x = element.Slot(true).Offset + transform.TranslateX, y = element.Slot(false).Offset + transform.TranslateY;
            return new GeneralTransform(parent.ScaleX * transform.ScaleX, parent.ScaleY * transform.ScaleY, parent.OffsetX + parent.ScaleX * x, parent.OffsetY + parent.ScaleY * y);
        }

        // Topmost first: later children before earlier ones, children before their parent; a parent of a hit is listed too.
        internal void HitTest(UIElement root, Rect area, List<UIElement> hits)
        {
            if (Visibility != Visibility.Visible || !IsHitTestVisible) return;
            var count = hits.Count;
            foreach (var child in VisualChildren.Reverse()) child.HitTest(root, area, hits);
            var element = (FrameworkElement)this;
            var b = TransformToVisual(root).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            if (hits.Count > count || HasHitArea && b.Width > 0 && b.Height > 0 &&
                area.Left <= b.Right && b.Left <= area.Right && area.Top <= b.Bottom && b.Top <= area.Bottom)
                hits.Add(this);
        }

        // For the host: a tap at a window point goes to the topmost element under it (open popups first) and bubbles up through
        // its parents until handled. False when no element is there.
        internal static bool RaiseTapAt(Point point)
        {
            foreach (var root in Popup.Open.Select(p => p.Child).Reverse().Append(Window.Current.Content))
            {
                var hits = new List<UIElement>();
                root?.HitTest(root, new Rect(point.X, point.Y, 0, 0), hits);
                if (hits.Count == 0) continue;
                var args = new TappedRoutedEventArgs { OriginalSource = hits[0] };
                for (var e = hits[0]; e != null && !args.Handled; e = e.VisualParent) e.Tapped?.Invoke(e, args);
                return true;
            }
            return false;
        }

        internal void Adopt(UIElement child)
        {
            child.VisualParent = this;
            if (IsLoaded) FrameworkElement.RaiseLoadedTree(child);
        }

        internal void Release(UIElement child)
        {
            child.VisualParent = null;
            FrameworkElement.RaiseUnloadedTree(child);
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope;

        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public string Name { get; set; } = "";
        public DependencyObject Parent => VisualParent;
        public double ActualWidth => Slot(true).Size;
        public double ActualHeight => Slot(false).Size;

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event SizeChangedEventHandler SizeChanged;

        // The size the content asks for when not stretched; NaN takes the parent's.
        internal virtual double ContentSize(bool horizontal) => double.NaN;

        internal (double Offset, double Size) Slot(bool horizontal)
        {
            var parent = VisualParent as FrameworkElement;
            var space = horizontal ? parent?.ActualWidth ?? Window.Current.Bounds.Width : parent?.ActualHeight ?? Window.Current.Bounds.Height;
            double before = horizontal ? Margin.Left : Margin.Top, after = horizontal ? Margin.Right : Margin.Bottom;
            double own = horizontal ? Width : Height, fill = Math.Max(0, space - before - after);
            var align = horizontal ? (int)HorizontalAlignment : (int)VerticalAlignment;
            var size = !double.IsNaN(own) ? own : align == 3 || double.IsNaN(ContentSize(horizontal)) ? fill : Math.Min(fill, ContentSize(horizontal));
            return (align == 1 ? before + (fill - size) / 2 : align == 2 ? space - after - size : before, size);
        }

        public object FindName(string name)
        {
            for (UIElement e = this; e != null; e = e.VisualParent)
                if ((e as FrameworkElement)?.NameScope != null)
                    return ((FrameworkElement)e).NameScope.TryGetValue(name, out var found) ? found : null;
            return null;
        }

        // From Window.Activate, and for a subtree joining a loaded tree: templates are applied and Loaded raised, parents first.
        internal static void RaiseLoadedTree(UIElement root)
        {
            if (root == null || root.IsLoaded) return;
            (root as Controls.Control)?.ApplyTemplate();
            root.IsLoaded = true;
            (root as FrameworkElement)?.Loaded?.Invoke(root, new RoutedEventArgs { OriginalSource = root });
            foreach (var child in root.VisualChildren.ToArray()) RaiseLoadedTree(child);
        }

        internal static void RaiseUnloadedTree(UIElement root)
        {
            if (!root.IsLoaded) return;
            root.IsLoaded = false;
            (root as FrameworkElement)?.Unloaded?.Invoke(root, new RoutedEventArgs { OriginalSource = root });
            foreach (var child in root.VisualChildren.ToArray()) RaiseUnloadedTree(child);
        }
    }
}
