/*
 * Carries an interstitial's raw image bytes to handlers.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class InterstitialImageLoadedEventArgs
    {
        public byte[] ImageData
        {
            get;
            private set;
        }

        /// <summary>
        /// Keeps the caller's array reference, so later changes to that array show through
        /// ImageData.
        /// </summary>
        public InterstitialImageLoadedEventArgs(byte[] imageData)
        {
            this.ImageData = imageData;
        }

        public override string ToString()
        {
            return typeof(InterstitialImageLoadedEventArgs).ToString();
        }
    }
}
