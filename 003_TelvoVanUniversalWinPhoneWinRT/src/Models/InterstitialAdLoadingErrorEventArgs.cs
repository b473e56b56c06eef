/*
 * Reports why an interstitial ad failed to load by carrying its exception; Error is set once in
 * the constructor, with no null check.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class InterstitialAdLoadingErrorEventArgs
    {
        public Exception Error
        {
            get;
            private set;
        }

        public InterstitialAdLoadingErrorEventArgs(Exception error)
        {
            this.Error = error;
        }

        public override string ToString()
        {
            return typeof(InterstitialAdLoadingErrorEventArgs).ToString();
        }
    }
}
