// Stands in for Windows.UI.Xaml.Input (WinRT): the tap and pointer events' arguments and handlers.
namespace Windows.UI.Xaml.Input
{
    public sealed class TappedRoutedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);

    public sealed class PointerRoutedEventArgs : RoutedEventArgs { }

    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);
}
