/*
 * Gives click handlers the interstitial ad that was clicked; Ad is set only in the constructor,
 * and ToString returns the type name.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class InterstitialAdClickEventArgs
    {
        public InterstitialAdInfo Ad
        {
            get;
            private set;
        }

        public InterstitialAdClickEventArgs(InterstitialAdInfo ad)
        {
            this.Ad = ad;
        }

        public override string ToString()
        {
            return typeof(InterstitialAdClickEventArgs).ToString();
        }
    }
}
