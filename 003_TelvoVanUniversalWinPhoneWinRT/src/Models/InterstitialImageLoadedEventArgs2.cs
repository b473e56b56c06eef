/*
 * Full-screen image-loaded arguments that keep the raw image bytes as ImageData. ReadOnlyArray
 * tells Windows Runtime callers that the array is passed in only.
 */
using System.Runtime.InteropServices.WindowsRuntime;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    ///     Arguments for ImageLoaded callback methods
    /// </summary>
    internal sealed partial class InterstitialImageLoadedEventArgs2 : IInterstitialImageLoadedEventArgsClass
    {
        public InterstitialImageLoadedEventArgs2([ReadOnlyArray] byte[] imageData)
        {
            ImageData = imageData;
        }
    }
}
