/*
 * Holds at most one prepared interstitial ad, with its info and loaded image, in a process-wide
 * slot. Cache overwrites whatever is in the slot. GetAd hands the ad out and empties the slot
 * under the same lock, so each cached ad is taken at most once. IsAdAvailable and ValidInSeconds
 * only read the slot.
 */
using System;
using Windows.UI.Xaml.Media.Imaging;
using TelvoVan.Universal.WinPhone.WinRT.Models;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal static class InterstitialAdCacher
    {
        #region Fields

        static readonly object ThisLock = new object();
        private static InterstitialCachedAd _cachedAd = null;

        #endregion Fields

        #region Methods

        public static InterstitialCachedAd GetAd()
        {
            lock (ThisLock)
            {
                var adAvailable = _cachedAd;
                _cachedAd = null;
                return adAvailable;
            }
        }

        public static void Cache(
          InterstitialAdInfo2 interstitialAdInfo,
          BitmapImage bitmapImage
          )
        {
            lock (ThisLock)
            {
                _cachedAd = new InterstitialCachedAd
                {
                    AdInfo = interstitialAdInfo,
                    CachedOn = DateTimeOffset.Now,
                    Image = bitmapImage
                };
            }
        }

        public static bool IsAdAvailable()
        {
            // Read once: GetAd on another thread may clear the field meanwhile.
            var cachedAd = _cachedAd;
            if (cachedAd == null)
                return false;

            // Freshness is fixed at 120 seconds after caching, whatever refresh interval callers
            // use. For example, an ad cached at time t stops counting as available at t+120s.
            var validUntil = cachedAd.CachedOn.AddSeconds(120);

            if (DateTimeOffset.Now.CompareTo(validUntil) >= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Needs an ad in the slot, because it reads _cachedAd without a null check. It returns the
        /// seconds left until CachedOn plus refreshInterval, truncated toward zero and floored at
        /// 0. For example, an ad cached 25.7 s ago with a refreshInterval of 60 gives 34.
        /// </summary>
        public static int ValidInSeconds(int refreshInterval)
        {
            var validIn = _cachedAd.CachedOn
              .AddSeconds(refreshInterval) - DateTimeOffset.Now;

            int validInSeconds = (int)validIn.TotalSeconds;

            if (validInSeconds <= 0)
                return 0;

            return validInSeconds;
        }

        #endregion Methods
    }
}
