namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class InterstitialAdLoadedEventArgs2 : IInterstitialAdLoadedEventArgsClass
    {
        /// <summary>
        /// Sets NewAd for the full-screen loaded event.
        /// </summary>
        public InterstitialAdLoadedEventArgs2(InterstitialAdInfo2 newAd)
        {
            NewAd = newAd;
        }
    }
}
