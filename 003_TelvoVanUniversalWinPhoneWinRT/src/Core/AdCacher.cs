using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using System.Diagnostics.CodeAnalysis;
using Windows.UI.Core;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    ///<summary>
    /// Saves ad in memory in app runtime
    ///</summary>
    internal static class AdCacher
    {
		/// <summary>
		/// Guards _cachedAd for the reads and writes that take the lock.
		/// </summary>
		private static readonly object ThisLock = new object();
		private static CachedAd _cachedAd;

        /// <summary>
        /// Returns the cached ad
        /// </summary>
        public static TextAdInfo GetAd()
        {
            lock (ThisLock)
            {
                // Throws NullReferenceException if nothing has been cached yet; call IsAdAvailable
                // first.
                return _cachedAd.AdInfo;
            }
        }

        /// <summary>
        /// Saves the ad to the cache
        /// </summary>
        /// <param name="textAdInfo"></param>
        /// <param name="size"></param>
        public static void Cache(TextAdInfo textAdInfo, AdSize size)
        {
            lock (ThisLock)
            {
                // Each call replaces the single cached ad; there is only ever one entry.
                _cachedAd = new CachedAd { Size = size, AdInfo = textAdInfo, CachedOn = DateTimeOffset.Now };
            }
        }

        /// <summary>
        /// Returns true if at least one valid ad if available
        /// </summary>
        /// <param name="refreshInterval">Refresh interval in seconds</param>
        /// <param name="adSize">Needed ad size</param>
        public static bool IsAdAvailable(int refreshInterval, AdSize adSize)
        {
            if (_cachedAd == null)
            {
                return false;
            }

            // The ad counts as valid one second short of the full refresh interval.
            var cacheValidTill = _cachedAd.CachedOn.AddSeconds(refreshInterval - 1);
            // Looking 3 seconds ahead adds a margin, so an ad about to expire counts as
            // unavailable.
            var dateCompare = DateTimeOffset.Now.AddSeconds(3);

            // Example: refreshInterval 30 and cached at t=0 gives valid till t=29; from t=26 on,
            // now+3 is past it and this returns false.
            if (0 < dateCompare.CompareTo(cacheValidTill))
            {
                return false;
            }

            // A fresh ad of another size counts as unavailable.
            return _cachedAd.Size == adSize;
        }

        public static int ValidInSeconds(int refreshInterval)
        {
            // Uses the full interval, without the 1 s and 3 s margins IsAdAvailable applies, so a
            // positive result here does not mean IsAdAvailable is true.
            var timeDiff = _cachedAd.CachedOn.AddSeconds(refreshInterval) - DateTimeOffset.Now;

            var seconds = (int)timeDiff.TotalSeconds;
            // Clamps to 0, so an expired ad never gives a negative count.
            if (seconds <= 0)
            {
                return 0;
            }

            return seconds;
        }
    }
}
