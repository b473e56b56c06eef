/*
 * Cache entry for a full-screen ad that keeps its bitmap image next to the ad info and the time it
 * was cached.
 */
using System;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class InterstitialCachedAd
    {
        public DateTimeOffset CachedOn { get; set; }
        public InterstitialAdInfo2 AdInfo { get; set; }
        public BitmapImage Image { get; set; }
    }
}
