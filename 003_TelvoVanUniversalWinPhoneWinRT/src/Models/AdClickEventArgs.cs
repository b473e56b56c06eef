/*
 * Hands the clicked ad to click handlers; Ad is set only by the constructor, which accepts null,
 * and ToString gives just the type name.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class AdClickEventArgs
    {
        public AdInfo Ad
        {
            get;
            private set;
        }

        public AdClickEventArgs(AdInfo ad)
        {
            this.Ad = ad;
        }

        public override string ToString()
        {
            return typeof(AdClickEventArgs).ToString();
        }
    }
}
