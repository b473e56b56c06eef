namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class InterstitialAdClickEventArgs2 : IInterstitialAdClickEventArgsClass
    {
        /// <summary>
        /// Sets Ad through the interface cast on the full-screen click arguments.
        /// </summary>
        public InterstitialAdClickEventArgs2(InterstitialAdInfo2 ad)
        {
            var temp = this as IInterstitialAdClickEventArgsClass;
            temp.Ad = ad;
        }
    }
}
