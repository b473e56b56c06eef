/*
 * Carries a freshly loaded interstitial ad to handlers; NewAd is read-only outside the class and
 * set once by the constructor, with null allowed.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class InterstitialAdLoadedEventArgs
    {
        public InterstitialAdInfo NewAd
        {
            get;
            private set;
        }

        public InterstitialAdLoadedEventArgs(InterstitialAdInfo newAd)
        {
            this.NewAd = newAd;
        }

        public override string ToString()
        {
            return typeof(InterstitialAdLoadedEventArgs).ToString();
        }
    }
}
