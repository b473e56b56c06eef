/*
 * Sizes and shows an interstitial panel when the control loads. It measures the window, removes
 * the phone status bar's strip on whichever side the current orientation puts it, and sets the
 * content grid to five-sixths of the remaining width and height. Margins center the grid and
 * include the status bar offset on that side. The close-button grid then follows the image's
 * rendered size, and the show animation starts. Taps on the close grid or the ad are passed on as
 * CloseTapped and AdTapped.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
using Windows.Graphics.Display;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls.Primitives;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using global::Windows.UI.Xaml;
using global::Windows.UI.Xaml.Controls;
using global::Windows.UI.Xaml.Controls.Primitives;

namespace TelvoVan.Universal.Controls.WinPhone.XAML {
    sealed partial class InterstitialUserControl {
        private void InterstitialUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var dimension = GetScreenSize();
            var statusBar = StatusBar.GetForCurrentView();
            var thickness = new Thickness();
            var controlSize = new Size();

            // The status bar is treated as hidden when its occluded rectangle is all zeros, so no
            // space is reserved for it.
            if (IsStatusBarVisible(statusBar))
            {
                switch (DisplayInformation.GetForCurrentView().CurrentOrientation)
                {
                    // None and any unlisted orientation leave the size and margins untouched, as
                    // if no status bar were present.
                    case DisplayOrientations.None:
                        break;
                    case DisplayOrientations.Landscape:
                        dimension.Width -= statusBar.OccludedRect.Width;
                        thickness.Left = statusBar.OccludedRect.Width;
                        break;
                    case DisplayOrientations.LandscapeFlipped:
                        dimension.Width -= statusBar.OccludedRect.Width;
                        thickness.Right = statusBar.OccludedRect.Width;
                        break;
                    case DisplayOrientations.Portrait:
                        dimension.Height -= statusBar.OccludedRect.Height;
                        thickness.Top = statusBar.OccludedRect.Height;
                        break;
                    case DisplayOrientations.PortraitFlipped:
                        dimension.Height -= statusBar.OccludedRect.Height;
                        thickness.Bottom = statusBar.OccludedRect.Height;
                        break;
                    default:
                        break;
                }
            }

            // Example: a 480x800 portrait window with a 32-high status bar gives 480x768, then a
            // 400x640 grid, with margins of 40 left and right, 96 at the top (32 + 64) and 64 at
            // the bottom.
            controlSize.Width = dimension.Width * .8333333333333334;
            controlSize.Height = dimension.Height * .8333333333333334;
            thickness.Left += (dimension.Width -  controlSize.Width )/2;
            thickness.Top  += (dimension.Height - controlSize.Height)/2;
            thickness.Right += (dimension.Width -  controlSize.Width )/2;
            thickness.Bottom += (dimension.Height - controlSize.Height)/2;

            ContentGrid.Width = controlSize.Width;
            ContentGrid.Height = controlSize.Height;
            ContentGrid.Margin = thickness;
            // Hooked here rather than set once, because the image's final size is only known after
            // layout, and the close grid must match it.
            Image.SizeChanged += image_SizeChanged;
            ShowUserControl2.Begin();
        }

        private void image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CloseButtonGrid.Width = Image.ActualWidth; 
            CloseButtonGrid.Height = Image.ActualHeight; 
        }

        /// <summary>
        /// Every branch copies Window.Current.Bounds unchanged, so the result is the current window
        /// size in any orientation.
        /// </summary>
        private static Size GetScreenSize()
        {
            var result = Window.Current.Bounds;
            var orientation = DisplayInformation.GetForCurrentView().CurrentOrientation;
            var size = new Size();
            switch (orientation)
            {
                case DisplayOrientations.Portrait:
                    size.Width = result.Width;
                    size.Height = result.Height;
                    break;
                case DisplayOrientations.Landscape:
                    size.Width = result.Width;
                    size.Height = result.Height;
                    break;
                case DisplayOrientations.LandscapeFlipped:
                    size.Width = result.Width;
                    size.Height = result.Height;
                    break;
                case DisplayOrientations.PortraitFlipped:
                    size.Width = result.Width;
                    size.Height = result.Height;
                    break;
                default:
                    size.Width = result.Width;
                    size.Height = result.Height;
                    break;
            }
            return size;
        }

        /// <summary>
        /// CloseTapped event
        /// </summary>
        internal event TappedEventHandler CloseTapped;
        private void OnClosedGridTapped(object sender, TappedRoutedEventArgs e)
        {
            // Copying the event to a local means a handler removed between the null check and the
            // call cannot cause a null invocation. Handlers receive null sender and args, so they
            // cannot rely on either.
            var handler = CloseTapped;
            if (handler != null)
                handler(null, null);
        }

        /// <summary>
        /// When Ad is tapped
        /// </summary>
        internal event TappedEventHandler AdTapped;
        private void OnAdTapped(object sender, TappedRoutedEventArgs e)
        {
            var handler = AdTapped;
            if (handler != null)
                handler(null, null);
        }

        /// <summary>
        /// check if status bar is visible
        /// </summary>
        private static bool IsStatusBarVisible(StatusBar statusBar)
        {
            // Any edge of the occluded rectangle more than 0.1 from zero counts as visible, which
            // tolerates tiny floating-point values on a hidden bar.
            const float eps = .1f;
            var rect = statusBar.OccludedRect;
            return Math.Abs(rect.Left) > eps || Math.Abs(rect.Right) > eps || Math.Abs(rect.Bottom) > eps || Math.Abs(rect.Top) > eps;
        }
    }
}
