/*
 * Checks two pieces of shared SDK state. The ad cache hands back a cached ad only for the size it
 * was cached under and only while the given interval leaves room. The settings store keeps
 * installation and click data between reads and resets the reported flag when the control version
 * changes. Both act on process-wide state, so the class joins the Host collection, and xUnit does
 * not run tests of one collection in parallel.
 */
using System;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Xunit;

namespace Tests.Sdk
{
    [Collection("Host")]
    public class CacheAndSettingsTests
    {
        [HostFact]
        public void CachedAdIsValidForItsSizeUntilNearTheInterval()
        {
            AdCacher.Cache(new TextAdInfo { AdId = 1 }, AdSize.BannerWP);
            Assert.True(AdCacher.IsAdAvailable(30, AdSize.BannerWP));
            Assert.Equal(1, AdCacher.GetAd().AdId);
            // A different size finds nothing even though an ad is cached.
            Assert.False(AdCacher.IsAdAvailable(30, AdSize.Banner300x250));
            // The same ad counts as unavailable against an interval of 4, while an interval of 30
            // left it available.
            Assert.False(AdCacher.IsAdAvailable(4, AdSize.BannerWP));
        }

        [HostFact]
        public void SettingsKeepTheInstallationAndTheClickedAdAcrossReads()
        {
            // Settings stored by an older version: the reset starts a new installation.
            SettingsManager.SaveSettings(new ControlSettings { InstallationId = Guid.NewGuid(), ControlVersion = "8.0.0.0", IsInstallationReported = true });
            // Reading with a newer version and true drops the IsInstallationReported value written
            // under the older version.
            var first = SettingsManager.GetSettings("8.1.0.0", true);
            Assert.Null(first.IsInstallationReported);
            first.ClickedAdId = 101;
            first.ViewMode = "Portrait";
            SettingsManager.SaveSettings(first);

            var again = SettingsManager.GetSettings("8.1.0.0", false);
            Assert.Equal(first.InstallationId, again.InstallationId);
            Assert.Equal(101, again.ClickedAdId);
            Assert.Equal("Portrait", again.ViewMode);
            // The cleared flag stays cleared through later reads until it is set and saved again.
            Assert.Null(again.IsInstallationReported);

            // Saving null clears ClickedAdId rather than keeping the old 101.
            again.ClickedAdId = null;
            again.IsInstallationReported = true;
            SettingsManager.SaveSettings(again);
            var last = SettingsManager.GetSettings("8.1.0.0", false);
            Assert.Null(last.ClickedAdId);
            Assert.True(last.IsInstallationReported);
            Assert.Equal(first.InstallationId, last.InstallationId);
        }
    }
}
