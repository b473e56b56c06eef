// Stands in for Windows.Graphics.Display (WinRT): the display facts of a 480x800 (768x1280 pixels) phone in portrait.
using System;
using Windows.Foundation;

namespace Windows.Graphics.Display
{
    [Flags]
    public enum DisplayOrientations { None = 0, Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public enum ResolutionScale { Invalid = 0, Scale100Percent = 100, Scale160Percent = 160 }

    public sealed class DisplayInformation
    {
        private static readonly DisplayInformation Current = new DisplayInformation();

        public static DisplayInformation GetForCurrentView() => Current;

        public DisplayOrientations CurrentOrientation => DisplayOrientations.Portrait;
        public double RawPixelsPerViewPixel => 1.6;
        public ResolutionScale ResolutionScale => ResolutionScale.Scale160Percent;
        public float RawDpiX => 332f;

        // The phone is not turned, so this is never raised.
        public event TypedEventHandler<DisplayInformation, object> OrientationChanged;
    }
}
