using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input.Touch;
using Servers;
using Stubs.Host;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using TelvoVan.Universal.Controls.WinPhone.XAML.Tracking;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Tests.Sdk
{
    // An app as a program joins the SDK: its page holds the banner, and OnLaunched starts tracking.
    sealed class SdkApp : Application
    {
        public static AdControl Banner;
        public static Action<AdControl> Setup;

        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            Banner = new AdControl();
            Setup?.Invoke(Banner);
            var page = new Grid();
            page.Children.Add(Banner);
            Window.Current.Content = page;
            Window.Current.Activate();
            TelvoVanTrackingSDK.StartTracking("test-app-key");
        }

        // Launches the app with the server answering from the data folder. A restart is a new process: no ad in memory, the
        // stored settings read again; otherwise the page is shown again in the same process.
        public static AdControl Launch(string data, Action<AdControl> setup = null, bool restart = true)
        {
            TestServers.Server.DataDir = data;
            if (restart)
            {
                typeof(AdCacher).GetField("_cachedAd", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                typeof(TelvoVanClient).GetField("_adControlSettings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                InterstitialAdCacher.GetAd();
                TelvoVanClient.IsInterstitialShowing = false;
            }
            TestServers.Server.Requests.Clear();
            Setup = setup;
            Application.Launch(p => new SdkApp());
            return Banner;
        }

        // A data folder whose banner GetAd.json serves these entries in turn.
        public static string Data(params string[] getAd) =>
            Serve(Directory.CreateTempSubdirectory().FullName, Path.Combine("su-x.adserver.example", "Serve2"), getAd);

        // Makes the GetAd.json of the server path in the data folder serve these entries in turn; returns the folder.
        public static string Serve(string dir, string path, params string[] getAd)
        {
            string serve = Path.Combine(dir, path);
            Directory.CreateDirectory(serve);
            File.WriteAllText(Path.Combine(serve, "GetAd.json"), "[" + string.Join(",", getAd) + "]");
            return dir;
        }

        public static string Ad(int id, string type, string line1, string url, string store, string image = "") =>
            $"{{\"Status\":\"OK\",\"TextAdId\":{id},\"AdType\":\"{type}\",\"Line1\":\"{line1}\",\"Url\":\"{url}\",\"MarketplaceAppId\":\"{store}\",\"ImageURL\":\"{image}\",\"Hash\":\"h{id}\",\"Time\":\"1700000000\",\"ShowLogo\":true}}";

        public static bool StepUntil(Func<bool> done, double seconds = 5)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); !done(); PhoneHost.Step(1))
                if (DateTime.Now > end) return false;
            return true;
        }

        public static void StepFor(double seconds) => StepUntil(() => false, seconds);

        public static int Requests(string path) => TestServers.Server.Requests.Count(r => r.Contains(path));

        // A finger tap at (x, y); returns what the app printed meanwhile (the Launcher's lines).
        public static string Tap(float x, float y)
        {
            TextWriter output = Console.Out, printed = new StringWriter();
            Console.SetOut(printed);
            PhoneHost.Touch(TouchLocationState.Pressed, x, y);
            PhoneHost.Touch(TouchLocationState.Released, x, y);
            PhoneHost.Step(2);
            Console.SetOut(output);
            return printed.ToString();
        }
    }
}
