using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Candy_Frenzy_2_WP81;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Roll_the_ball;
using Roll_the_ball.Class_Files;
using Roll_the_ball.Helpers;
using Stubs.Host;
using TelvoVan.Universal.Controls.WinPhone.XAML;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Xunit;
using static Tests.Games.GameDriver;

namespace Tests.Games
{
    // The game's own ads and prompts against the stand-in servers: promotion banner, version check, full-screen promotion,
    // video-ad offer, rating prompt. GamePage.Adtimer (1 s) is driven through its own tick handler.
    [Collection("Host")]
    public class AdsAndPromptsTests
    {
        // The user at the phone's message dialogs: answers each by its title (the last one printed), as the test sets.
        sealed class User : TextReader
        {
            public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
            public int Answered;

            public override string ReadLine()
            {
                string shown = Output.ToString();
                string title = shown.Substring(shown.LastIndexOf("MessageDialog: ") + 15).Split('\n')[0].TrimEnd('\r');
                string choice;
                lock (Answers) Answers.TryGetValue(title, out choice);
                Interlocked.Increment(ref Answered);
                return choice ?? "";
            }
        }

        readonly User user = new User();
        readonly int mark;

        public AdsAndPromptsTests()
        {
            Menu();
            Console.SetIn(user);
            mark = Output.ToString().Length;
        }

        string Printed() => Output.ToString().Substring(mark);

        // Runs the code on the UI thread's dispatcher in the next frame, where the app's own code runs (awaits come back there).
        static void OnUi(Action code)
        {
            GamePage.Instance.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => code());
            Step();
        }

        static void Tick(int times = 1) => OnUi(() =>
        {
            for (int i = 0; i < times; i++)
                typeof(GamePage).GetMethod("Adtimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GamePage.Instance, new object[] { null, null });
        });

        // Shows a dialog on the next tick (or call) and waits until the user has answered it.
        void Answer(string title, string choice, Action show)
        {
            int answered = user.Answered;
            lock (user.Answers) user.Answers[title] = choice;
            show();
            Await(() => user.Answered > answered, title);
            Step(5);
        }

        // Steps frames until done, for up to 15 s (network replies and the dialog's reader come from other threads).
        static void Await(Func<bool> done, string what)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < 15) Step();
            Assert.True(done(), what);
        }

        static Visibility XamlBanner => Get<AdControl>(GamePage.Instance, "telvovan").Visibility;

        [HostFact]
        public void PromotionBanner_IsDrawnOnTheMenuAndItsTapOpensItsGamesDownloadPage()
        {
            Tick(31);
            Step(2);
            Rectangle strip = GamePage._bannerAd._image_source;
            var drawn = new Color[1];
            var sheet = new Color[1];
            PhoneHost.Game.GraphicsDevice.GetBackBufferData(new Rectangle(300, 770, 1, 1), drawn, 0, 1);
            Screens.promotion_sprite_sheet.GetData(0, new Rectangle(240, strip.Y + 40, 1, 1), sheet, 0, 1);
            Assert.Equal(sheet[0], drawn[0]);

            Tap(300, 770);
            Step(3);
            string game = Get<string[]>(GamePage._bannerAd, "gameNames")[strip.Y / 80];
            Assert.Contains("Launcher: http://www.puzzlehub.example/Download.aspx?game=" + game + "\n", Printed());
        }

        [HostFact]
        public void VersionCheck_AboveTenAsksToUpdate_NotAboveTenDoesNot()
        {
            string data = Directory.CreateTempSubdirectory().FullName;
            string reply = Path.Combine(data, "www.puzzlehub.example", "CheckNewVersionUpdate.aspx");
            Directory.CreateDirectory(Path.GetDirectoryName(reply));
            TestServers.Server.DataDir = data;
            GamePage.Instance.Adtimer.Stop();   // its ticks are given here one by one
            try
            {
                // Each start checks once (the first reply read); a check as on a new start, with the server's version given.
                void Check(string version)
                {
                    File.WriteAllText(reply, version + "#0");
                    AdRequest.CheckForVersion = ScreenManager.isNewVersionAvailable = false;
                    Tick(31);
                    Await(() => AdRequest.CheckForVersion, "version");
                }

                Check("10");
                Tick(2);
                Step(5);
                Assert.Contains("GET http://www.puzzlehub.example/CheckNewVersionUpdate.aspx?game=Roll%20the%20ball&level=" + string.Join(".", MainPage.LevelNumber), TestServers.Server.Requests);
                Assert.DoesNotContain("Update Available", Printed());

                Check("11");
                Answer("Update Available", "2", () => Tick());
                Assert.DoesNotContain("Launcher:", Printed());

                Check("11");
                Answer("Update Available", "1", () => Tick());
                Await(() => Printed().Contains("Launcher: http://www.games-update.example/NewVersion.aspx?game=Roll the ball\n"), "update page");
            }
            finally
            {
                TestServers.Server.DataDir = Servers.ProxyServer.DefaultData;
                GamePage.Instance.Adtimer.Start();
            }
        }

        [HostFact]
        public void FullScreenPromotion_AfterAFifthLevel_ClosesAndRecordsItsDownload()
        {
            var ad = ScreenManager._fullScreenAds;
            // Its clock, as elapsed game time: the list after 10 s, then an image every 30 s.
            if (Get<string[]>(ad, "_download_game_names") == null)
            {
                OnUi(() => ad.Update(PhoneHost.Game.GraphicsDevice, new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(11))));
                Await(() => Get<string[]>(ad, "_download_game_names") != null, "list");
            }
            void Load()
            {
                OnUi(() => ad.Update(PhoneHost.Game.GraphicsDevice, new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(31))));
                Await(() => ad.Is_ad_loaded, "image");
            }
            Load();
            Assert.Contains("GET http://ads.example/Interstitial/Roll_the_ball.txt", TestServers.Server.Requests);
            Assert.Contains("GET http://ads.example/Interstitial/" + ad.Game_name.ToLower().Replace(" ", "_") + ".jpg", TestServers.Server.Requests);

            Level(0, 5);
            Slide(0, 0, 0, 1);
            Slide(0, 1, 1, 0);
            Slide(1, 0, 1, 0);
            Slide(2, 0, 0, 1);
            Wait(GameSummary.Instance, () => Get<bool>(GameSummary.Instance, "canDetectTouch"), 900);
            Tick();
            Assert.True(ad.Is_show_ad);
            Assert.Equal(Visibility.Collapsed, XamlBanner);
            Tap(410, 70);
            Assert.False(ad.Is_show_ad);
            Assert.Equal(Visibility.Visible, XamlBanner);

            // Shown again as after another fifth level (GamePlay sets showAd): Back closes it, the summary stays.
            Load();
            GamePage.showAd = true;
            Tick();
            Assert.True(ad.Is_show_ad);
            Back();
            Assert.False(ad.Is_show_ad);
            Assert.Same(GameSummary.Instance, Current);

            Load();
            GamePage.showAd = true;
            Tick();
            Tap(240, 740);
            Assert.False(ad.Is_show_ad);
            Assert.Contains("Launcher: http://www.games.example/Download.aspx?game=" + ad.Game_name + "\n", Printed());
            Assert.Equal("1", new DatabaseHelperClass().ReadOtherInformation()[0].Language);
        }

        [HostFact]
        public void FullScreenPromotion_TakesEachNameOfItsListAndOutlastsAnUnreachableServer()
        {
            var ad = ScreenManager._fullScreenAds;
            string data = Directory.CreateTempSubdirectory().FullName;
            string list = Path.Combine(data, "ads.example", "Interstitial", "Roll_the_ball.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            TestServers.Server.DataDir = data;
            var proxy = HttpClient.DefaultProxy;
            // A request falls due: the list when there is none, else the next name's image.
            void Due() => OnUi(() => ad.Update(PhoneHost.Game.GraphicsDevice, new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(31))));
            try
            {
                // One name without '#'; then two names beside an empty and a one-character piece, taken in turn.
                foreach (var (names, images) in new[] { ("Solo Game", new[] { "Solo Game" }), ("Ab#x##Cd#", new[] { "Cd", "Ab" }) })
                {
                    File.WriteAllText(list, names);
                    Set(ad, "_download_game_names", null);
                    Due();
                    Await(() => Get<string[]>(ad, "_download_game_names") != null, "list");
                    foreach (string image in images)
                    {
                        ad.Is_ad_loaded = false;
                        Due();
                        Await(() => ad.Is_ad_loaded, "image");
                        Assert.Equal(image, ad.Game_name);
                    }
                }

                // No server reachable (a proxy port where nothing listens): the list, then an image, is missed and the game goes on.
                void Missed() { Due(); for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 1;) Step(); }
                HttpClient.DefaultProxy = new WebProxy("127.0.0.1", 1);
                Set(ad, "_download_game_names", null);
                Missed();
                Assert.Null(Get<string[]>(ad, "_download_game_names"));
                Set(ad, "_download_game_names", new[] { "Ab" });
                ad.Is_ad_loaded = false;
                Missed();
                Assert.False(ad.Is_ad_loaded);
            }
            finally
            {
                TestServers.Server.DataDir = Servers.ProxyServer.DefaultData;
                HttpClient.DefaultProxy = proxy;
            }
        }

        [HostFact]
        public void VideoAdOffer_AtAFifthLevel_PlaysTheAdAndItsEndBringsBackMusicAndTimer()
        {
            if (MainPage.settingArray[1] != 0) MainPage.Instance.UpdteButtons(4, -1);
            MainPage.LevelNumber[0] = Math.Max(MainPage.LevelNumber[0], 5);
            Pack(0);
            Wait(LevelPage.Instance, () => Get<bool>(LevelPage.Instance, "isUpdate_ycord"));
            Tap(92, 335);
            Wait(WatchAd.Instance, () => Get<bool>(WatchAd.Instance, "is_detect_touch"));
            Back();
            Assert.Same(WatchAd.Instance, Current);

            // Timer and music are read as the ad ends: one step may run several updates, and with them the game's restart of both.
            bool timerDuringAd = true;
            var musicDuringAd = MediaState.Playing;
            EventHandler<VungleSDK.AdEndEventArgs> adEnd = (s, e) => { timerDuringAd = GamePage.Instance.Adtimer.IsEnabled; musicDuringAd = MediaPlayer.State; };
            GamePage.Instance.sdkInstance.OnAdEnd += adEnd;
            PhoneHost.Touch(TouchLocationState.Pressed, 240, 535);
            PhoneHost.Touch(TouchLocationState.Released, 240, 535);
            Assert.True(Until(() => Printed().Contains("Vungle: playing ad"), 10));
            GamePage.Instance.sdkInstance.OnAdEnd -= adEnd;
            Assert.False(timerDuringAd);
            Assert.NotEqual(MediaState.Playing, musicDuringAd);
            Step();
            Assert.Same(Play, Current);
            Assert.True(GamePage.Instance.Adtimer.IsEnabled);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [HostFact]
        public void RatingPrompt_AtLaunchCountsAndEvery25thLevel_YesIsKeptAcrossARestart()
        {
            MainPage.Instance.UpdateInfo(3, "0");
            MainPage.Instance.UpdateInfo(4, "2");
            // The third launch (what MainPage.Initialize runs at a start): No does nothing.
            Answer("Enjoying Roll the ball?", "2", () => OnUi(() => FeedbackHelper.Default.Initialise()));
            Assert.DoesNotContain("Launcher:", Printed());
            Assert.Equal(0, MainPage.settingArray[2]);

            Level(0, 24);
            Slide(1, 0, 1, 0);
            Slide(2, 0, 0, 1);
            Wait(GameSummary.Instance, () => Get<bool>(GameSummary.Instance, "canDetectTouch"), 900);
            Answer("Enjoying Roll the ball?", "1", () => Tap(340, 535));
            Await(() => Printed().Contains("Launcher: ms-windows-store:reviewapp?appid=YOUR_APP_ID\n"), "review link");

            // A restart (a new process: the helper starts inactive) before the fifth launch: reviewed is read back, no prompt.
            Restart();
            Assert.Equal(1, MainPage.settingArray[2]);
            FeedbackHelper.Default.State = FeedbackState.Inactive;
            MainPage.Instance.UpdateInfo(4, "4");
            int answered = user.Answered;
            OnUi(() => FeedbackHelper.Default.Initialise());
            Step(10);
            Assert.Equal(answered, user.Answered);
        }
    }
}
