using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Stubs.Host;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using Xunit;
using static Tests.Sdk.SdkApp;

namespace Tests.Sdk
{
    // The interstitial (issue 8) in an app that started tracking, against the stand-in ad server's default ad s-55 (the banner
    // gets no ad, so it stays quiet).
    [Collection("Host")]
    public class InterstitialTests
    {
        readonly List<string> loaded = new List<string>(), clicked = new List<string>();
        int closed;

        InterstitialAd2 Initialised(string data = null)
        {
            Launch(data ?? Data("{\"Status\":\"noAd\"}"));
            Assert.True(StepUntil(() => TelvoVanClient.Status == InitializationStatus.INITIALIZED));
            var ad = new InterstitialAd2("test-ad-unit");
            ad.AdLoaded += (s, e) => loaded.Add(e.NewAd.Id);
            ad.AdClicked += (s, e) => clicked.Add(e.Ad.Id);
            ad.AdClosed += (s, e) => closed++;
            return ad;
        }

        // A data folder whose interstitial GetAd.json serves these entries in turn.
        static string Interstitials(params string[] getAd) =>
            Serve(Data("{\"Status\":\"noAd\"}"), Path.Combine("serve.ads-network.example", "ServeInt"), getAd);

        static string S55(string image) =>
            $"{{\"SizedAdId\":\"s-55\",\"ImageURL\":\"{image}\",\"Url\":\"http://www.advertiser.example/interstitial\",\"MarketplaceAppId\":\"\",\"Hash\":\"h55\",\"UpdatedOn\":\"2024-01-01T00:00:00\",\"Time\":\"1700000200\"}}";

        static T Await<T>(Task<T> task)
        {
            Assert.True(StepUntil(() => task.IsCompleted));
            return task.Result;
        }

        // Closes the popup one way and checks that AdClosed came once and the next interstitial may show.
        void Close(Action close)
        {
            int before = closed;
            close();
            Assert.True(StepUntil(() => closed > before));
            StepFor(0.2);
            Assert.Equal(before + 1, closed);
            Assert.False(TelvoVanClient.IsInterstitialShowing);
        }

        // LoadAd and LoadAdAsync each cache the ad with its image: the show that follows asks the server for nothing.
        [HostFact]
        public void LoadedAdIsCachedWithItsImageForTheNextShow()
        {
            var ad = Initialised();
            ad.LoadAd();
            Assert.True(StepUntil(() => ad.IsFreshInterstitialAvailable));
            Assert.Equal(new[] { "s-55" }, loaded);
            TestServers.Server.Requests.Clear();
            ad.ShowAd();
            Close(ad.Close);
            Assert.Equal(0, Requests("/ServeInt/GetAd"));

            Assert.Equal("s-55", Await(ad.LoadAdAsync().AsTask()).Id);
            Assert.Equal(new[] { "s-55", "s-55" }, loaded);
            TestServers.Server.Requests.Clear();
            Assert.Equal("s-55", Await(ad.ShowAdAsync().AsTask()).Id);
            Close(ad.Close);
            Assert.Equal(0, Requests("/ServeInt/GetAd"));
        }

        // An ad whose image can't be downloaded is neither cached nor reported as loaded.
        [HostFact]
        public void AdWhoseImageFailsIsNeitherCachedNorLoaded()
        {
            int errors = 0;
            var ad = Initialised(Interstitials(S55("http://serve.ads-network.example/ServeInt/img/gone")));
            ad.AdLoadingError += (s, e) => errors++;
            Assert.Null(Await(ad.LoadAdAsync().AsTask()));
            Assert.False(ad.IsFreshInterstitialAvailable);
            Assert.Empty(loaded);
            Assert.NotEqual(0, errors);
        }

        // A show that ended (shown from the network by ShowAdAsync, or failed in ShowAd) leaves nothing pending: the next
        // LoadAd caches its ad and shows nothing.
        [HostFact]
        public void LoadAfterAnEndedShowOnlyCaches()
        {
            string s55 = S55("http://serve.ads-network.example/ServeInt/img/s-55.jpg");
            var ad = Initialised(Interstitials(s55, s55, "\"Wait\"", s55));
            Assert.Equal("s-55", Await(ad.ShowAdAsync().AsTask()).Id);
            Close(ad.Close);
            ad.LoadAd();
            Assert.True(StepUntil(() => ad.IsFreshInterstitialAvailable));
            Assert.False(TelvoVanClient.IsInterstitialShowing);

            InterstitialAdCacher.GetAd();
            ad.ShowAd();
            Assert.False(TelvoVanClient.IsInterstitialShowing);
            ad.LoadAd();
            Assert.True(StepUntil(() => ad.IsFreshInterstitialAvailable));
            Assert.False(TelvoVanClient.IsInterstitialShowing);
        }

        // Shown from the network (ShowAd) and from the cache (ShowAdAsync): the impression is logged once, a second show does nothing.
        [HostFact]
        public void ShownAdLogsOneImpressionAndBlocksASecondShow()
        {
            var ad = Initialised();
            ad.ShowAd();
            Assert.True(StepUntil(() => Requests("/ServeInt/LogAd ") == 1));
            ad.ShowAd();
            StepFor(1.2);
            Assert.Equal(1, Requests("/ServeInt/GetAd"));
            Assert.Equal(1, Requests("/ServeInt/LogAd "));
            Tap(240, 400);
            Assert.Equal(new[] { "s-55" }, clicked);
            Close(ad.Close);

            Await(ad.LoadAdAsync().AsTask());
            Assert.Equal("s-55", Await(ad.ShowAdAsync().AsTask()).Id);
            Assert.Null(Await(ad.ShowAdAsync().AsTask()));
            Assert.True(StepUntil(() => Requests("/ServeInt/LogAd ") == 2));
            Tap(240, 400);
            Assert.Equal(new[] { "s-55", "s-55" }, clicked);
            Close(ad.Close);
        }

        [HostFact]
        public void TapAfterTheFirstSecondOpensTheClickUrl()
        {
            var ad = Initialised();
            Await(ad.LoadAdAsync().AsTask());
            ad.ShowAd();
            Tap(240, 400);
            Assert.Empty(clicked);
            StepFor(1.1);
            string printed = Tap(240, 400);
            Assert.Equal(new[] { "s-55" }, clicked);
            Assert.Matches("Launcher: http://serve.ads-network.example/ServeInt/LogClick\\?appKey=test-app-key&hostAppId=test-ad-unit&.*s-55", printed);
            Close(ad.Close);
        }

        // The close glyph sits at the top right of the image area: 400x640 at (40, 96) below the 32 high status bar.
        [HostFact]
        public void GlyphBackAndCloseEachCloseThePopupOnce()
        {
            var ad = Initialised();
            ad.ShowAd();
            Assert.True(TelvoVanClient.IsInterstitialShowing);
            Close(() => Tap(436, 100));

            ad.ShowAd();
            Close(() => { PhoneHost.Back(true); PhoneHost.Back(false); });

            ad.ShowAd();
            Close(ad.Close);
        }

        // Before TelvoVanClient.Initialize has finished, showing throws the message that tells the app what to do.
        [HostFact]
        public void ShowingBeforeInitialisationThrows()
        {
            var status = TelvoVanClient.Status;
            try
            {
                var ad = new InterstitialAd2("test-ad-unit");
                TelvoVanClient.Status = InitializationStatus.NOT_INITIALIZED;
                Assert.StartsWith("Not initialized. You need to call TelvoVanClient.Initialize", Assert.Throws<Exception>(() => ad.ShowAd()).Message);
                TelvoVanClient.Status = InitializationStatus.IN_PROGRESS;
                Assert.StartsWith("TelvoVanClient has not finished initializing yet", Assert.Throws<Exception>(() => ad.ShowAd()).Message);
            }
            finally
            {
                TelvoVanClient.Status = status;
            }
        }
    }
}
