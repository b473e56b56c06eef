using System;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Xunit;

namespace Tests.Sdk
{
    public class CacheAndSettingsTests
    {
        [Fact]
        public void CachedAdIsValidForItsSizeUntilNearTheInterval()
        {
            AdCacher.Cache(new TextAdInfo { AdId = 1 }, AdSize.BannerWP);
            Assert.True(AdCacher.IsAdAvailable(30, AdSize.BannerWP));
            Assert.Equal(1, AdCacher.GetAd().AdId);
            Assert.False(AdCacher.IsAdAvailable(30, AdSize.Banner300x250));
            Assert.False(AdCacher.IsAdAvailable(4, AdSize.BannerWP));
        }
    }
}
