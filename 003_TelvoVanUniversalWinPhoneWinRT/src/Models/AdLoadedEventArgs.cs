/*
 * Passes a newly loaded ad to handlers; NewAd is fixed by the constructor, which stores whatever
 * it gets, null included.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class AdLoadedEventArgs
    {
        public AdInfo NewAd
        {
            get;
            private set;
        }

        public AdLoadedEventArgs(AdInfo newAd)
        {
            this.NewAd = newAd;
        }

        public override string ToString()
        {
            return typeof(AdLoadedEventArgs).ToString();
        }
    }
}
