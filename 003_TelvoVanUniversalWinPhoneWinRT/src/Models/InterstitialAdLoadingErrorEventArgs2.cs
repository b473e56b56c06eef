using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class InterstitialAdLoadingErrorEventArgs2 : IInterstitialAdLoadingErrorEventArgsClass
    {
        /// <summary>
        /// Stores the error through the interface cast for the full-screen loading error event.
        /// </summary>
        public InterstitialAdLoadingErrorEventArgs2(Exception error)
        {
            var temp = this as IInterstitialAdLoadingErrorEventArgsClass;
            temp.Error = error;
        }
    }
}
