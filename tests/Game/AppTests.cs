/*
 * Runs the app end to end through the host harness. Each test calls Menu() from GameDriver, then
 * feeds taps at screen coordinates and Back presses, and checks the screen singletons, fields read
 * through Get, audio states and the SQLite file at App.DB_PATH. The Host collection keeps these
 * tests from running in parallel, because they share one game, its screens and its database. A
 * test that swaps shared state, such as the click sound, the word list or the exit flag, puts it
 * back in a finally block or at its end, so the tests after it see the game as before.
 */
using System.Collections.Generic;
using System.Linq;
using Candy_Frenzy_2_WP81;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Roll_the_ball;
using SQLite;
using Stubs.Host;
using Xunit;
using static Tests.Games.GameDriver;

namespace Tests.Games
{
    // Issue 4: the program's own joining, App → GamePage → Start → ScreenManager → screens, driven by touch and Back.
    [Collection("Host")]
    public class AppTests
    {
        /// <summary>
        /// Lists each tblScore row as its Id followed by its World, then the tblInfo row count and
        /// how many of the three table names exist in sqlite_master. That way one string compares
        /// the whole seeded state, and a missing or doubled seed changes it.
        /// </summary>
        static string Database()
        {
            using var db = new SQLiteConnection(App.DB_PATH);
            return string.Join(",", db.Table<tblScore>().ToList().Select(s => s.Id + s.World)) + " info " + db.Table<tblInfo>().Count()
                + " tables " + db.ExecuteScalar<int>("select count(*) from sqlite_master where name in ('tblStar', 'tblScore', 'tblInfo')");
        }

        [HostFact]
        public void LaunchShowsSplashThenMenuAndCreatesTheDatabaseOnce()
        {
            Menu();
            Assert.Equal(new GameScreen[] { SplashScreen.Instance, MainPage.Instance }, Seen);
            // The back buffer must come out as 480 by 800, a portrait phone screen.
            var buffer = PhoneHost.Game.GraphicsDevice.PresentationParameters;
            Assert.Equal((480, 800), (buffer.BackBufferWidth, buffer.BackBufferHeight));
            Assert.Contains("Analytics: view GamePage", Output.ToString());
            Assert.True(DatabaseWasAbsent);
            Assert.Equal("1Classic,2Star,3Rotation,4Moving,5Mode5 info 1 tables 3", Database());
            new App();   // a later start finds the database and keeps it
            Assert.Equal("1Classic,2Star,3Rotation,4Moving,5Mode5 info 1 tables 3", Database());
        }

        [HostFact]
        public void MenuLeadsToEachModesPacksAndGridAndHomeAndBackLeadBack()
        {
            Menu();
            FreshProgress();
            string[] modes = { "Classic", "Star", "Rotation", "Moving" }, packA = { "Classic-A", "Star-A", "Rotate-A", "Moving-A" };
            // Pack counts per mode, in the same order as modes: Classic has 20 and Moving has 10.
            int[] packs = { 20, 19, 5, 10 };
            for (int mode = 0; mode < 4; mode++)
            {
                Packs(mode);
                Assert.Equal(modes[mode], Play.modeString);
                Assert.Equal(packs[mode], Get<List<string>>(CastleScreen.Instance, "_packs").Count);
                Assert.Equal(1, Get<int>(CastleScreen.Instance, "currentCastleOpen"));   // pack A open, the others locked
                Assert.All(Get<List<int>>(CastleScreen.Instance, "_starperPack"), stars => Assert.Equal(0, stars));   // "0/180"
                PackA();
                Assert.Equal((packA[mode], 1), (LevelPage.Instance._worldString, LevelPage.actualLevel));   // level 1 open
                Tap(193, 235);   // level 2 is locked
                // Still being on LevelPage a few steps after tapping the locked level shows the
                // tap was refused.
                Step(3);
                Assert.Same(LevelPage.Instance, Current);
                // Even modes leave LevelPage by Back and leave CastleScreen by the home tap, and
                // odd modes do the reverse. Over the four modes both ways out of both screens are
                // covered.
                if (mode % 2 == 0) Back(); else Tap(60, 715);   // home (flipped Next) at (30, 710)
                // The next input waits until CastleScreen reports isUpdate_ycord, so the home tap
                // or Back is not sent too early.
                Wait(CastleScreen.Instance, () => Get<bool>(CastleScreen.Instance, "isUpdate_ycord"));
                if (mode % 2 == 0) Tap(60, 715); else Back();
                Menu();
                // Back on the menu, no screen may be left faded behind it.
                Assert.Null(ScreenManager.fadedGameScreen);
            }
        }

        [HostFact]
        public void SoundAndMusicTogglesAreObeyedAndKeptAfterARestart()
        {
            Menu();
            MainPage.Instance.UpdateInfo(0, "0");   // both on, as on a first start
            MainPage.Instance.UpdateInfo(1, "0");
            var click = AudioManager.soundBank["click"];
            // 88200 bytes of 16-bit mono at 44100 Hz is 44100 samples, one second. That keeps the
            // instance in Playing long enough for its State to be read right after a tap.
            var heard = AudioManager.soundBank["click"] = new SoundEffect(new byte[88200], 44100, AudioChannels.Mono).CreateInstance();   // 1 s long
            try
            {
                Tap(44, 710);   // sound off: its own click is still heard
                Assert.Equal(SoundState.Playing, heard.State);
                // Stopping it here means the next check sees only whether the music toggle plays
                // the click.
                heard.Stop();
                Tap(100, 710);   // music off: its click is not heard
                Assert.Equal(SoundState.Stopped, heard.State);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                Restart();
                // After both toggles are turned off, each setting is 1 after the restart, so 1
                // stands for off and it was saved.
                Assert.Equal(new[] { 1, 1 }, MainPage.settingArray.Take(2));
                Tap(44, 710);
                Tap(100, 710);   // both on again
                Assert.Equal(SoundState.Playing, heard.State);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
            finally
            {
                // The real click goes back into the shared sound bank for the tests that follow.
                AudioManager.soundBank["click"] = click;
            }
        }

        [HostFact]
        public void LongTextIsLaidOutInLinesBrokenAtASpaceElseCutAtTheLineEnd()
        {
            Menu();
            var texts = MainPage.Instance.wordsList;
            var starts = new List<int>();
            try
            {
                // Ten letters a line; the "\\n" of the texts parts the lines.
                MainPage.Instance.wordsList = new List<string> { "  Hi\\n   \\none two three four\\nabcdefghijklmnopqrstuvwxy" };
                // A width of 10.5 times the width of "s" lets ten letters fit on a line but not
                // eleven.
                ScreenManager.AutoAdjustmentOfText(0, (int)(GameScreen.gameFont.MeasureString("s").X * 10.5f), 1, ref starts);
                // Leading spaces go, and the blank line stays as an empty entry. "one two three
                // four" breaks at the last space that fits, giving "one two" and "three four" of
                // ten characters. The 25-letter run has no space, so it is cut at each line end:
                // 10, 10 and 5 letters.
                Assert.Equal(new[] { "Hi", "", "one two", "three four", "abcdefghij", "klmnopqrst", "uvwxy" }, MainPage.Instance.wordsList);
            }
            finally
            {
                // The original texts go back, since the other tests share MainPage's word list.
                MainPage.Instance.wordsList = texts;
            }
        }

        [HostFact]
        public void BackOnTheMenuAsksToQuitNoStaysYesExits()
        {
            Menu();
            // Back on the menu opens the quit MessageBox over the menu, which stays as the faded
            // screen until an answer is given.
            Back();
            Wait(MessageBox.Instance);
            Assert.Same(MainPage.Instance, ScreenManager.fadedGameScreen);
            Tap(240, 495);   // No
            Wait(MainPage.Instance);
            Assert.Null(ScreenManager.fadedGameScreen);
            Back();
            Wait(MessageBox.Instance);
            // The platform object is taken before Yes, so its exit flag can be read and reset
            // afterwards.
            var platform = Get<object>(PhoneHost.Game, "Platform");
            Tap(240, 415);   // Yes: Game.Exit, handed to the platform at the end of the frame (its run loop then ends)
            Assert.Equal(1, Get<int>(platform, "_isExiting"));
            Set(platform, "_isExiting", 0);   // this process's other tests go on with the game
        }
    }
}
