/*
 * Computes pixel sizes for ad banners and for the logo drawn inside them, from an AdSize value and
 * an auto-scale flag. Fixed banner sizes map to their nominal dimensions. BannerWP either uses a
 * fixed size or, when auto-scaling, takes the current screen width and makes the height one sixth
 * of it. GetDeviceSize reads the window bounds and view orientation, swapping width and height in
 * landscape, and returns 400x66 in design mode. LogoConvert gives every fixed banner the same logo
 * size and scales the auto-scaled BannerWP logo from a 480x80 reference.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal static class AdSizeToSizeConverter
    {
        public static Size LogoConvert(AdSize adSize, bool isAutoScaleEnabled)
        {
            var newSize = new Size();

            // An AdSize value that matches no case leaves newSize at its default, so the caller
            // gets a 0x0 size.
            switch (adSize)
            {
                case AdSize.Banner160x600:
                    newSize.Width = 15.666;
                    newSize.Height = 10.66;
                    break;
                case AdSize.Banner250x125:
                    newSize.Width = 15.666;
                    newSize.Height = 10.66;
                    break;
                case AdSize.Banner250x250:
                    newSize.Width = 15.666;
                    newSize.Height = 10.66;
                    break;
                case AdSize.Banner292x60:
                    newSize.Width = 15.666;
                    newSize.Height = 10.66;
                    break;
                case AdSize.Banner300x250:
                    newSize.Width = 15.666;
                    newSize.Height = 10.66;
                    break;
                case AdSize.Banner500x130:
                    newSize.Width = 15.666;
                    newSize.Height = 10.66;
                    break;
                case AdSize.Banner728x90:
                    newSize.Width = 15.666;
                    newSize.Height = 10.66;
                    break;
                case AdSize.BannerWP:
                    if (isAutoScaleEnabled)
                    {
                        newSize = GetDeviceSize();
                        newSize.Height = newSize.Width/6;
                        newSize.Height = 10.66f*newSize.Height/80.0;
                        newSize.Width = 15.66f*newSize.Width/480.0;
                    }
                    else
                    {
                        newSize.Width = 9.79125f;
                        newSize.Height = 6.6625;
                    }
                    break;
            }

            return newSize;
        }

        public static Size Convert(AdSize adSize, bool isAutoScaleEnabled)
        {
            Size newSize = new Size();

            switch (adSize)
            {
                case AdSize.Banner160x600:
                    newSize = GetDeviceSize();
                    newSize.Width = 160;
                    newSize.Height = 600;
                    break;
                case AdSize.Banner250x125:
                    newSize.Width = 250;
                    newSize.Height = 125;
                    break;
                case AdSize.Banner250x250:
                    newSize.Width = 250;
                    newSize.Height = 250;
                    break;
                case AdSize.Banner292x60:
                    newSize.Width = 292;
                    newSize.Height = 60;
                    break;
                case AdSize.Banner300x250:
                    newSize.Width = 300;
                    newSize.Height = 250;
                    break;
                case AdSize.Banner500x130:
                    newSize.Width = 500;
                    newSize.Height = 130;
                    break;
                case AdSize.Banner728x90:
                    newSize.Width = 728;
                    newSize.Height = 90;
                    break;
                case AdSize.BannerWP:
                    if (isAutoScaleEnabled)
                    {
                        newSize = GetDeviceSize();
                        // The banner keeps a 6:1 ratio at full screen width, so a 480-wide screen
                        // gives 480x80 and a 360-wide screen gives 360x60.
                        newSize.Height = newSize.Width/6;
                    }
                    else
                    {
                        // Without auto-scaling, BannerWP has a fixed 300x50 size whatever the
                        // screen.
                        newSize = new Size(300, 50);
                    }
                    break;
            }

            return newSize;
		}

        private static Size GetDeviceSize()
        {
            var bounds = Window.Current.Bounds;

            // All sizes in design mode (Width is set to 400)
            if (DesignMode.DesignModeEnabled)
            {
                return new Size(400, 66);
            }

			var orientation = ApplicationView.GetForCurrentView().Orientation;
			var newSize = new Size();

			switch (orientation)
            {
                // In landscape the window bounds are read crosswise, so bounds of 640x360 give
                // Width 360 and Height 640. Convert then sizes an auto-scaled BannerWP to 360x60.
                case ApplicationViewOrientation.Landscape:
                    if (DesignMode.DesignModeEnabled)
                    {
                        newSize.Width = 400;
                    }
                    else
                    {
                        newSize.Width = bounds.Height;
                        newSize.Height = bounds.Width;
                    }
                    break;

                case ApplicationViewOrientation.Portrait:
                    if (DesignMode.DesignModeEnabled)
                    {
                        newSize.Width = 400;
                    }
                    else
                    {
                        newSize.Width = bounds.Width;
                        newSize.Height = bounds.Height;
                    }
                    break;

               default:
                    if (DesignMode.DesignModeEnabled)
                    {
                        newSize.Width = 400;
                    }
                    else
                    {
                        newSize.Width = bounds.Width;
                        newSize.Height = bounds.Height;
                    }
                    break;
            }

			return newSize;
        }
    }
}
