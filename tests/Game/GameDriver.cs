using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Roll_the_ball;
using Stubs.Host;
using Windows.UI.Xaml;
using Xunit;

namespace Tests.Games
{
    // Drives the game of this test process as its user does (the host's touch and Back key, frame by frame) and reads what its
    // code computed. The game is launched once per process, through App as Main does but without the blocking run loop: a second
    // launch fails (the screens are singletons whose content loads again, and SplashScreen then adds its sprite frames twice).
    // Every test starts from the main menu (Menu) and leaves the game there.
    static class GameDriver
    {
        public static readonly StringWriter Output = new StringWriter();
        public static readonly List<GameScreen> Seen = new List<GameScreen>();   // the screens current during the launch, in turn
        public static bool DatabaseWasAbsent;
        public static ScreenManager Screens => GamePage.screenManager;
        public static GameScreen Current => ScreenManager.updateableGameScreen;
        public static GamePlay Play => GamePlay.Instance;

        static readonly Lazy<bool> launched = new Lazy<bool>(() =>
        {
            _ = TestServers.Server;
            Console.SetOut(Output);
            DatabaseWasAbsent = !File.Exists(App.DB_PATH);
            Application.Launch(p => new App());
            return Until(() => { if (Current != null && !Seen.Contains(Current)) Seen.Add(Current); return Current == MainPage.Instance; }, 300);
        });

        // Launches on first use; puts the game's page back in the window if another test's launch replaced it; returns to the main
        // menu the way the summary's Menu does if a test left the game elsewhere; waits for the menu's buttons to settle.
        public static void Menu()
        {
            Assert.True(launched.Value);
            if (Window.Current.Content != GamePage.Instance) { Window.Current.Content = GamePage.Instance; GamePage.Instance.Adtimer.Start(); }
            if (ScreenManager._fullScreenAds.Is_show_ad) Back();
            if (Current != MainPage.Instance || ScreenManager.fadedGameScreen != null)
            {
                GamePlay.isGameSummaryPage = GameSummary.isLevelComplete = false;
                Screens.setCurrentScreen(MainPage.Instance);
            }
            Wait(MainPage.Instance, () => Get<TweenAccesors.TweenObject>(MainPage.Instance, "_tween").Location.Y == 0);
        }

        public static void Step(int frames = 1) => PhoneHost.Step(frames);

        public static bool Until(Func<bool> done, int frames = 600)
        {
            for (int i = 0; i < frames && !done(); i++) Step();
            return done();
        }

        // Waits until the screen is current and ready for touch.
        public static void Wait(GameScreen screen, Func<bool> ready = null, int frames = 600) =>
            Assert.True(Until(() => Current == screen && (ready == null || ready()), frames), screen.GetType().Name + " not reached, at " + Current?.GetType().Name);

        public static T Get<T>(object target, string field) =>
            (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(target);

        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).SetValue(target, value);

        public static void Tap(float x, float y)
        {
            PhoneHost.Touch(TouchLocationState.Pressed, x, y);
            PhoneHost.Touch(TouchLocationState.Released, x, y);
            Step(3);
        }

        public static void Drag(float x, float y, float dx, float dy)
        {
            PhoneHost.Touch(TouchLocationState.Pressed, x, y);
            for (int i = 1; i <= 3; i++) PhoneHost.Touch(TouchLocationState.Moved, x + dx * i / 3, y + dy * i / 3);
            PhoneHost.Touch(TouchLocationState.Released, x + dx, y + dy);
            Step(6);
        }

        public static void Back()
        {
            PhoneHost.Back(true);
            PhoneHost.Back(false);
            Step(3);
        }

        // Main menu: mode 0 Classic, 1 Star, 2 Rotation, 3 Moving: its pack list.
        public static void Packs(int mode)
        {
            Tap(240, 230 + mode * 120);
            Wait(CastleScreen.Instance, () => Get<bool>(CastleScreen.Instance, "isUpdate_ycord"));
        }

        // The level grid of pack A.
        public static void Pack(int mode)
        {
            Packs(mode);
            PackA();
        }

        public static void PackA()
        {
            Tap(240, 215);
            Wait(LevelPage.Instance, () => Get<bool>(LevelPage.Instance, "isUpdate_ycord"));
        }

        // Opens a level from the grid of pack A as LevelPage does on a tap.
        public static void Level(int mode, int level)
        {
            Pack(mode);
            Play.actualLevel = level;
            GameSummary.numericValue[1] = (level - 1) % 60 + 1;
            Screens.setCurrentScreen(Play, false, false);
            Playing();
        }

        // Waits until the level takes touches, first taking the video offer that opens on every fifth level (SHOW VIDEO; the ad's
        // end closes it).
        public static void Playing()
        {
            var offer = Roll_the_ball.Class_Files.WatchAd.Instance;
            Until(() => Current == offer || Current == Play && Play.canDetectTouch);
            if (Current == offer)
            {
                Wait(offer, () => Get<bool>(offer, "is_detect_touch"));
                Tap(240, 535);
            }
            Wait(Play, () => Play.canDetectTouch);
        }

        public static void Paused() =>
            Wait(MessageBox.Instance, () => Get<TweenAccesors.TweenTexture2D[]>(MessageBox.Instance, "_tweenAnimations")[3].getScale() == Vector2.One);

        // Slides the piece of cell (row, col) one cell along (dRow, dCol) and waits until the slide is over.
        public static void Slide(int row, int col, int dRow, int dCol)
        {
            Drag(GamePlay.leftGap + col * GamePlay.imageWidth + GamePlay.imageWidth / 2, GamePlay.upperGap + row * GamePlay.imageHeight + GamePlay.imageHeight / 2, dCol * 38, dRow * 38);
            Until(() => !Get<bool>(Play, "isTargetFound"), 60);
        }

        public static void TapCell(int row, int col)
        {
            Tap(GamePlay.leftGap + col * GamePlay.imageWidth + GamePlay.imageWidth / 2, GamePlay.upperGap + row * GamePlay.imageHeight + GamePlay.imageHeight / 2);
            Until(() => !Get<bool>(Play, "isRotatePiece"), 60);
        }

        // Waits for the summary to take touches; a full-screen promotion shown over it (at every fifth level) is closed with Back.
        public static void Summary(int frames = 900)
        {
            Wait(GameSummary.Instance, () => Get<bool>(GameSummary.Instance, "canDetectTouch"), frames);
            Step(5);
            if (ScreenManager._fullScreenAds.Is_show_ad) Back();
        }

        // Progress as on a first start: no level played, level 1 of each mode the highest unlocked; read again as on a start.
        public static void FreshProgress()
        {
            using (var db = new SQLite.SQLiteConnection(App.DB_PATH))
            {
                db.Execute("delete from tblStar");
                db.Execute("update tblScore set Level = 1");
            }
            Restart();
        }

        // What a restart of the program reads again: the stored progress and settings (MainPage.GetCScoreList, as ScreenManager's
        // constructor calls it), into emptied arrays.
        public static void Restart()
        {
            foreach (var stars in new[] { MainPage._starClassicMode, MainPage._starStarMode, MainPage._starRotationMode, MainPage._starMovingMode })
                Array.Clear(stars);
            Array.Clear(MainPage.LevelNumber);
            MainPage.settingArray = new int[5];
            MainPage.GetCScoreList();
        }
    }
}
