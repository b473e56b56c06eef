// Stands in for Windows.UI.ViewManagement (WinRT): a portrait view and the phone's status bar at the top.
using Windows.Foundation;

namespace Windows.UI.ViewManagement
{
    public enum ApplicationViewOrientation { Landscape = 0, Portrait = 1 }

    public sealed class ApplicationView
    {
        private static readonly ApplicationView Current = new ApplicationView();
        public static ApplicationView GetForCurrentView() => Current;
        public ApplicationViewOrientation Orientation => ApplicationViewOrientation.Portrait;
    }

    public sealed class StatusBar
    {
        private static readonly StatusBar Current = new StatusBar();
        public static StatusBar GetForCurrentView() => Current;
        public Rect OccludedRect => new Rect(0, 0, 480, 32);
    }
}
