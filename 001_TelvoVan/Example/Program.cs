/*
 * Drives an example run of the ad SDK on the phone host. Launching the app runs OnLaunched, which
 * puts an AdControl banner in a Grid as the window content, logs the banner's events to the
 * console and starts tracking. Main then advances host frames and taps the banner. After that it
 * creates an interstitial, polls its load frame by frame, shows it, taps it and closes it, with a
 * console line marking each stage.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Input.Touch;
using Stubs.Host;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using TelvoVan.Universal.Controls.WinPhone.XAML.Tracking;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace TelvoVanExample
{
    // An app that hosts the banner at the bottom of its page and starts the SDK as an app does in OnLaunched.
    sealed class ExampleApp : Application
    {
        /// <summary>
        /// Assigned in OnLaunched; null until the app has been launched.
        /// </summary>
        public static AdControl Banner;

        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            Banner = new AdControl();
            // Each handler only writes to the console, so the output shows which banner events
            // fire and in what order.
            Banner.AdLoaded += (s, e) => Console.WriteLine("AdControl: AdLoaded " + e.NewAd.Id);
            Banner.NoAd += (s, e) => Console.WriteLine("AdControl: NoAd " + e.Message);
            Banner.AdLoadingError += (s, e) => Console.WriteLine("AdControl: AdLoadingError " + e.Error.Message);
            Banner.AdClick += (s, e) => Console.WriteLine("AdControl: AdClick " + e.Ad.Id);
            var page = new Grid();
            page.Children.Add(Banner);
            Window.Current.Content = page;
            Window.Current.Activate();
            // Tracking starts only after the window holding the banner has been activated.
            TelvoVanTrackingSDK.StartTracking("example-app-key");
        }
    }

    static class Program
    {
        static void Main()
        {
            Application.Launch(p => new ExampleApp());
            Console.WriteLine("Example: banner");
            // The banner gets 300 host steps before the tap at (240, 760) and 60 more afterwards
            // to react.
            PhoneHost.Step(300);
            Tap(240, 760);
            PhoneHost.Step(60);

            Console.WriteLine("Example: interstitial");
            var interstitial = new InterstitialAd2("example-ad-unit");
            interstitial.AdLoaded += (s, e) => Console.WriteLine("InterstitialAd2: AdLoaded " + e.NewAd.Id);
            interstitial.AdLoadingError += (s, e) => Console.WriteLine("InterstitialAd2: AdLoadingError " + e.Error.Message);
            interstitial.AdClicked += (s, e) => Console.WriteLine("InterstitialAd2: AdClicked " + e.Ad.Id);
            interstitial.AdClosed += (s, e) => Console.WriteLine("InterstitialAd2: AdClosed");
            // The load is polled one host step at a time rather than blocked on, so the host keeps
            // advancing while it runs. ShowAd follows as soon as the task completes, whether it
            // succeeded or faulted.
            var load = interstitial.LoadAdAsync().AsTask();
            while (!load.IsCompleted) PhoneHost.Step(1);
            interstitial.ShowAd();
            PhoneHost.Step(120);
            Tap(240, 400);
            PhoneHost.Step(30);
            // Close comes straight after the tap's 30 steps and is followed by 30 more.
            interstitial.Close();
            PhoneHost.Step(30);
        }

        // A finger press and release at (x, y), in separate frames, as the phone's touch screen gives them.
        static void Tap(float x, float y)
        {
            Console.WriteLine($"Example: tap at {x},{y}");
            PhoneHost.Touch(TouchLocationState.Pressed, x, y);
            PhoneHost.Touch(TouchLocationState.Released, x, y);
        }
    }
}
