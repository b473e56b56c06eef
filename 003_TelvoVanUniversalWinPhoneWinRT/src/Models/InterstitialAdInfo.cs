/*
 * Holds an interstitial ad's id, image address and click address as strings that only this
 * assembly can set; ToString shows the type name.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.ApplicationModel.Core;
using Windows.Storage;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class InterstitialAdInfo
    {
        public string Id
        {
            get;
            internal set;
        }
        public string ImageUrl
        {
            get;
            internal set;
        }
        public string ClickUrl
        {
            get;
            internal set;
        }
        public override string ToString()
        {
            return typeof(InterstitialAdInfo).ToString();
        }
    }
}
