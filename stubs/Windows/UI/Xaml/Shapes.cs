// Stands in for Windows.UI.Xaml.Shapes (WinRT).
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        /// <summary>
        /// Fill alone decides hits here; WinRT also hit-tests a Stroke.
        /// </summary>
        internal override bool HasHitArea => Fill != null;
    }

    public sealed class Rectangle : Shape { }
}
