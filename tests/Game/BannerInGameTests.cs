using Roll_the_ball;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using Windows.UI.Xaml;
using Xunit;
using static Tests.Games.GameDriver;

namespace Tests.Games
{
    [Collection("Host")]
    public class BannerInGameTests
    {
        // GamePage's ad timer shows the TelvoVan banner on screens with a bottom ad and hides it on the others.
        [HostFact]
        public void XamlBannerShowsOnlyOnScreensWithABottomAd()
        {
            Menu();
            var banner = Get<AdControl>(GamePage.Instance, "telvovan");
            Assert.True(Until(() => banner.Visibility == Visibility.Collapsed, 120));
            Level(0, 1);
            Assert.True(Until(() => banner.Visibility == Visibility.Visible, 120));
            Assert.Equal(80, banner.ActualHeight);
            Menu();
            Assert.True(Until(() => banner.Visibility == Visibility.Collapsed, 120));
        }
    }
}
