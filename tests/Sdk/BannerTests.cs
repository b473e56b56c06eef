using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Xunit;
using static Tests.Sdk.SdkApp;

namespace Tests.Sdk
{
    // The banner (issue 7) in an app on the phone host, against the stand-in ad server.
    [Collection("Host")]
    public class BannerTests
    {
        const string Image102 = "https://su-x.adserver.example/Serve2/img/ad102.png";
        static readonly string Web101 = Ad(101, "Text", "Web ad", "http://www.advertiser.example/page", "");

        // What is drawn where the banner lies (the bottom 80 of the window), topmost first.
        static List<UIElement> Shown() => VisualTreeHelper.FindElementsInHostCoordinates(new Rect(0, 720, 480, 80), Window.Current.Content).ToList();

        static DispatcherTimer Timer(AdControl banner, string name) =>
            (DispatcherTimer)typeof(AdControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(banner);

        [HostFact]
        public void TextAndImageAdsAreShownInTurnEveryRefreshInterval()
        {
            var loaded = new List<string>();
            string clicked = null;
            var banner = Launch(Data(Web101, Ad(102, "Image", "", "http://www.advertiser.example/image", "", Image102)),
                b => { b.RefreshInterval = 5; b.AdLoaded += (s, e) => loaded.Add(e.NewAd.Id); b.AdClick += (s, e) => clicked = e.Ad.ClickUrl; });
            Assert.True(StepUntil(() => loaded.Count == 1));
            Assert.Contains(Shown().OfType<TextBlock>(), t => t.Text == "Web ad");

            // Away from the page and back: the banner goes on rotating.
            var page = (Grid)banner.Parent;
            page.Children.Remove(banner);
            page.Children.Add(banner);

            // 5 s is raised to 20 s. Rather than wait 20 s, the cached ad is made 20 s older and the timer due now.
            var timer = Timer(banner, "_loadingTimer");
            Assert.Equal(TimeSpan.FromSeconds(20), timer.Interval);
            ((CachedAd)typeof(AdCacher).GetField("_cachedAd", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).CachedOn -= TimeSpan.FromSeconds(20);
            timer.Interval = TimeSpan.Zero;
            Assert.True(StepUntil(() => loaded.Count == 2));
            Assert.Equal(new[] { "101", "102" }, loaded);
            Assert.DoesNotContain(Shown().OfType<TextBlock>(), t => t.Text == "Web ad");
            Assert.Contains(Shown().OfType<Image>(), i => i.ActualWidth == 480);
            Assert.Equal(TimeSpan.FromSeconds(20), timer.Interval);

            // Once the transition is over, a tap opens the new ad's link.
            StepFor(2.1);
            Tap(240, 750);
            Assert.Equal("http://www.advertiser.example/image", clicked);
        }

        [HostFact]
        public void StillValidCachedAdIsShownWithoutARequest()
        {
            int loaded = 0;
            string data = Data(Web101, Ad(103, "Text", "Other ad", "http://www.advertiser.example/other", ""));
            Launch(data, b => b.AdLoaded += (s, e) => loaded++);
            Assert.True(StepUntil(() => loaded == 1));

            Launch(data, b => b.AdLoaded += (s, e) => loaded++, restart: false);
            Assert.True(StepUntil(() => loaded == 2));
            StepFor(0.5);
            Assert.Contains(Shown().OfType<TextBlock>(), t => t.Text == "Web ad");
            Assert.Equal(0, Requests("/GetAd"));
        }

        [HostFact]
        public void NoAdAndServerErrorRaiseTheirEventsAndCollapseOnErrorCollapses()
        {
            string noAd = null;
            Exception error = null;
            string data = Data("{\"Status\":\"noAd\"}", "\"Wait\"");
            var banner = Launch(data, b => b.NoAd += (s, e) => noAd = e.Message);
            Assert.True(StepUntil(() => noAd != null));
            Assert.Equal("No ad is currently available", noAd);
            Assert.Equal(Visibility.Visible, banner.Visibility);

            // The next reply is shorter than 10 bytes: the server's "too soon".
            banner = Launch(data, b => { b.CollapseOnError = true; b.AdLoadingError += (s, e) => error = e.Error; }, restart: false);
            Assert.True(StepUntil(() => error != null));
            Assert.StartsWith("Server returned an error", error.Message);
            Assert.Equal(Visibility.Collapsed, banner.Visibility);
        }

        [HostFact]
        public void ImpressionIsLoggedOncePerNetworkAdWhileVisible()
        {
            int errors = 0;
            Launch(Data(Web101), b => b.AdLoadingError += (s, e) => errors++);
            Assert.True(StepUntil(() => Requests("/LogAdImpression") == 1, 6));
            StepFor(3.5);
            Assert.Equal(1, Requests("/LogAdImpression"));
            Assert.Contains(TestServers.Server.Requests, r => r.Contains("/LogAdImpression?") && r.Contains("adId=101&"));
            Assert.Equal(0, errors);
        }

        // Hidden, faint (through an ancestor's opacity) or covered: not counted, an error on each check; visible again: counted.
        [HostFact]
        public void HiddenFaintOrCoveredAdIsNotCounted()
        {
            int errors = 0;
            FrameworkElement culprit = null;
            var banner = Launch(Data(Web101), b =>
            {
                b.AdLoadingError += (s, e) => errors++;
                b.AdCovered += (s, e) => culprit = e.CulpritElement;
                // Hidden before the first check, which comes every 0.1 s here instead of every 3 s.
                b.AdLoaded += (s, e) => { b.Visibility = Visibility.Collapsed; Timer(b, "_loggingTimer").Interval = TimeSpan.FromSeconds(0.1); };
            });
            var page = (Grid)banner.Parent;
            Assert.True(StepUntil(() => errors > 0));

            banner.Visibility = Visibility.Visible;
            page.Opacity = 0.5;
            int before = errors;
            Assert.True(StepUntil(() => errors > before));
            Assert.Null(culprit);

            page.Opacity = 1;
            var cover = new Border { Background = new SolidColorBrush(Colors.Black), Width = 20, Height = 20, Margin = new Thickness(460, 780, 0, 0) };
            page.Children.Add(cover);
            before = errors;
            Assert.True(StepUntil(() => errors > before && culprit != null));
            Assert.Same(cover, culprit);
            Assert.Equal(0, Requests("/LogAdImpression"));

            page.Children.Remove(cover);
            Assert.True(StepUntil(() => Requests("/LogAdImpression") == 1));
            before = errors;
            StepFor(0.3);
            Assert.Equal(before, errors);
        }

        [HostFact]
        public void TapsOpenTheAdTheStoreAndTheNetworksPage()
        {
            int loaded = 0;
            string data = Data(Web101, Ad(102, "Image", "", "", "app-102", Image102));
            Launch(data, b => b.AdLoaded += (s, e) => loaded++);
            Assert.True(StepUntil(() => loaded == 1));
            Assert.Contains("Launcher: http://www.adnetwork.example/?utm_source=win8sdkxaml&utm_medium=logo&utm_campaign=win8sdk", Tap(470, 793));
            StepFor(1.1);   // a second launch within 1 s is dropped
            Assert.Matches("Launcher: https://su-x.adserver.example/Serve2/LogAdClick\\?.*textAdId=101&adType=Text", Tap(240, 750));

            // A store ad opens the store; the click is saved, reported on the next load (here after a restart), then cleared.
            Launch(data, b => b.AdLoaded += (s, e) => loaded++);
            Assert.True(StepUntil(() => loaded == 2));
            Assert.Contains("Launcher: ms-windows-store:PDP?PFN=app-102", Tap(240, 750));
            Assert.Equal(102, SettingsManager.GetSettings("8.1.0.0", false).ClickedAdId);
            Assert.Equal(0, Requests("/LogAdClick"));

            Launch(data);
            Assert.True(StepUntil(() => SettingsManager.GetSettings("8.1.0.0", false).ClickedAdId == null));
            Assert.Contains(TestServers.Server.Requests, r => r.Contains("/LogAdClick?") && r.Contains("textAdId=102&"));
        }

        // A first start in which the player taps a store ad: the installation flag and the saved click are both kept.
        [HostFact]
        public void StartTrackingReportsTheInstallationOnceAcrossRestarts()
        {
            // A new installation: nothing reported yet.
            var settings = SettingsManager.GetSettings("8.1.0.0", false);
            settings.IsInstallationReported = null;
            settings.ClickedAdId = null;
            SettingsManager.SaveSettings(settings);
            int loaded = 0;
            string data = Data(Ad(102, "Text", "Store ad", "", "app-102"));
            Launch(data, b => b.AdLoaded += (s, e) => loaded++);
            Assert.True(StepUntil(() => loaded == 1 && SettingsManager.GetSettings("8.1.0.0", false).IsInstallationReported == true));
            Assert.Equal(InitializationStatus.INITIALIZED, TelvoVanClient.Status);
            Assert.Contains("Launcher: ms-windows-store:PDP?PFN=app-102", Tap(240, 750));
            StepFor(0.5);
            Assert.Equal(1, Requests("/LogInstallation"));
            Assert.True(SettingsManager.GetSettings("8.1.0.0", false).IsInstallationReported);

            // Restarts: the click is reported once, then cleared; the installation is not reported again.
            for (int start = 1; start <= 2; start++)
            {
                Launch(data);
                Assert.True(StepUntil(() => Requests("/GetAd") == 1));
                StepFor(0.5);
                Assert.Equal(0, Requests("/LogInstallation"));
                Assert.Equal(start == 1 ? 1 : 0, Requests("/LogAdClick"));
                Assert.Null(SettingsManager.GetSettings("8.1.0.0", false).ClickedAdId);
            }
        }
    }
}
