/*
 * Estimates the physical screen diagonal in inches. The view-pixel bounds are scaled to raw
 * pixels, each side is divided by the display's raw DPI, and Pythagoras combines the two sides.
 */
using System;
using Windows.Foundation;
using Windows.Graphics.Display;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal static class ScreenHelper
    {
        #region Methods

        public static double GetDiagonal(Rect bounds,
          double rawPixelsPerViewPixels)
        {
            var width = GetWidth(bounds,
              rawPixelsPerViewPixels);

            var height = GetHeight(bounds,
              rawPixelsPerViewPixels);

            // The horizontal DPI is used for both axes. For example, 480x800 raw pixels at 240 DPI
            // gives sides of 2 and 3.33 inches, for a diagonal of about 3.89.
            var dpi = GetDPI();

            return Math.Sqrt(Math.Pow(width / dpi, 2) +
              Math.Pow(height / dpi, 2));
        }

        public static double GetWidth(Rect bound,
          double rawPixelsPerViewPixels)
        {
            return rawPixelsPerViewPixels * bound.Width;
        }

        public static double GetHeight(Rect bound,
          double rawPixelsPerViewPixelss)
        {
            return rawPixelsPerViewPixelss * bound.Height;
        }

        public static double GetDPI()
        {
            // GetForCurrentView reads the view of the calling thread, so this has to run on a
            // thread that has a current view.
            return DisplayInformation
              .GetForCurrentView().RawDpiX;
        }

        #endregion Methods
    }
}
