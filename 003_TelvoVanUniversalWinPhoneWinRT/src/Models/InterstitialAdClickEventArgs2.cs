namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class InterstitialAdClickEventArgs2 : IInterstitialAdClickEventArgsClass
    {
        /// <summary>
        /// Sets Ad on the full-screen click arguments.
        /// </summary>
        public InterstitialAdClickEventArgs2(InterstitialAdInfo2 ad)
        {
            Ad = ad;
        }
    }
}
