/*
 * Arguments for image-loaded callbacks that carry the raw image bytes. ReadOnlyArray marks the
 * array as input-only for Windows Runtime callers.
 */
using System.Runtime.InteropServices.WindowsRuntime;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    ///     Arguments for ImageLoaded callback methods
    /// </summary>
    internal sealed class ImageLoadedEventArgs
    {
        public ImageLoadedEventArgs([ReadOnlyArray] byte[] imageData)
        {
            ImageData = imageData;
        }

        public byte[] ImageData { get; private set; }
    }
}
