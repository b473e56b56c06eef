using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class InterstitialAdLoadingErrorEventArgs2 : IInterstitialAdLoadingErrorEventArgsClass
    {
        /// <summary>
        /// Stores the error for the full-screen loading error event.
        /// </summary>
        public InterstitialAdLoadingErrorEventArgs2(Exception error)
        {
            Error = error;
        }
    }
}
