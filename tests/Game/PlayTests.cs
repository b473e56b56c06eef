/*
 * Drives the running game through its screens and checks each play mode end to end, then tests
 * single rules directly: path completion, star scoring against par, tint tweening and how saved
 * level results merge. The tests read and change game and page state through static fields and the
 * reflection helpers Get and Set. Stored reads saved results back from the tblStar table. Each
 * scenario begins with Menu and FreshProgress so progress left by earlier tests cannot change
 * which levels are open. Most scenarios end back at Menu so the next one starts from the same
 * screen.
 */
using System.Linq;
using System.Reflection;
using Candy_Frenzy_2_WP81;
using Microsoft.Xna.Framework;
using Roll_the_ball;
using SQLite;
using Xunit;
using static Tests.Games.GameDriver;

namespace Tests.Games
{
    // Issue 5: each mode played as its code sets out (levels from Content/*.txt, cells row,col from 0), then the rules beneath.
    [Collection("Host")]
    public class PlayTests
    {
        /// <summary>
        /// Looks up the saved row for one mode and level. It returns null when the level was never
        /// stored, which the failed moving level relies on. SingleOrDefault throws if two rows
        /// share the same pair.
        /// </summary>
        static tblStar Stored(string mode, int level) => new DatabaseHelperClass().ReadLevelInformation().SingleOrDefault(s => s.Mode == mode && s.Level == level);

        /// <summary>
        /// Raises the highest open level of a mode by writing tblScore directly, where World holds
        /// the mode name. The game then restarts so it comes back up from the edited row.
        /// </summary>
        static void SetHighest(string mode, int level)
        {
            using (var db = new SQLiteConnection(App.DB_PATH)) db.Execute("update tblScore set Level = ? where World = ?", level, mode);
            Restart();
        }

        [HostFact]
        public void ClassicLevelSolvedScoresMovesAgainstParStoresAndUnlocksTheNext()
        {
            Menu();
            FreshProgress();
            // Level 4 must already be open before its button in the first pack can be tapped.
            SetHighest("Classic", 4);
            Pack(0);
            Tap(393, 235);   // level 4: 2~None,EndCU,None#StartCR,None,None#MovableLU,None,None
            Wait(Play, () => Play.canDetectTouch);
            Slide(2, 0, 0, 1);
            Slide(2, 1, 0, 1);
            Slide(2, 2, 0, -1);
            Slide(2, 1, -1, 0);   // the corner joins start and end: 4 moves, par 2
            Summary();
            Assert.True(GameSummary.isLevelComplete);
            // 4 moves against par 2 still earn 2 stars, because up to par + 10 moves gives 2, as
            // StarsFollowTheMovesAgainstThePar pins down.
            Assert.Equal((4, 2), (Play.moves, Play.starCount));
            Assert.Equal((2, 4), (Stored("Classic", 4).Star, Stored("Classic", 4).BestMoves));
            Tap(340, 535);   // Next
            Playing();
            // Next opens the following level directly, so actualLevel goes from 4 to 5.
            Assert.Equal(5, Play.actualLevel);
            Menu();
            // The restart shows the unlock and the stars were saved, not only held in memory,
            // since LevelNumber[0] reads back as 5.
            Restart();
            Assert.Equal(5, MainPage.LevelNumber[0]);
            Packs(0);
            Assert.Equal(2, Get<System.Collections.Generic.List<int>>(CastleScreen.Instance, "_starperPack")[0]);   // "2/180"
            PackA();
            // _starList is indexed from 0, so slot 3 holds level 4's stars.
            Assert.Equal((5, 2), (LevelPage.actualLevel, Get<int[]>(LevelPage.Instance, "_starList")[3]));
            Tap(393, 235);
            Wait(Play);
            Assert.Equal((4, 2, 4), (Play.actualLevel, Play.starCount, Play._bestMoves));   // the header's stars and best
            Menu();
        }

        [HostFact]
        public void StarLevelCountsTheStarsTheBallRollsOver()
        {
            Menu();
            FreshProgress();
            // Level takes a mode index and a level number. Mode 1 stores under "Star", as the
            // check on Stored shows.
            Level(1, 9);   // 2~None,EndCL,MovableLD#StartCR,None,FixedLU#MovableH,None,None~0,2#1,2#2,0
            Slide(2, 0, 0, 1);
            Slide(2, 1, -1, 0);   // the H piece takes its star onto the path
            Summary();
            // The three stars come from the stars on the rolled path, not from moves against par.
            Assert.Equal(3, Play.starCount);
            Assert.Equal(3, Stored("Star", 9).Star);
            Tap(240, 535);   // Retry
            Playing();
            Assert.Equal((9, 0, 0), (Play.actualLevel, Play.moves, Play.starCount));
            // Retry puts the star back at cell 2,0, where the H piece carried it from, and resets
            // moves and stars to zero.
            Assert.True(Play._starMatrix[2, 0]);
            Menu();
        }

        [HostFact]
        public void RotationLevelSolvedByTurningAMarkedPiece()
        {
            Menu();
            FreshProgress();
            // Mode 2 is Rotation, and the trailing 1,0 names the cell that turns on a tap.
            Level(2, 9);   // 2~StartCD,None,None#FixedLD,EndCR,None#None,None,None~1,0
            TapCell(1, 0);
            // One tap turns FixedLD into FixedLU, so a second tap is needed to reach the corner
            // that links start and end.
            Assert.Equal("FixedLU", GamePlay.virtualMatrix[1, 0]);
            TapCell(1, 0);   // UR: from the start above to the end on the right
            Summary();
            // Each tap counts as a move, so two taps give 2 moves.
            Assert.Equal((2, 3), (Play.moves, Play.starCount));
            Tap(140, 535);   // Menu
            Wait(MainPage.Instance);
            // Leaving through the summary's Menu button clears isGameSummaryPage.
            Assert.False(GamePlay.isGameSummaryPage);
        }

        [HostFact]
        public void MovingLevelCompletedAfterStartWhileTheBallRolls()
        {
            Menu();
            FreshProgress();
            Level(3, 8);   // 2~MovableDR,None,EndCR#StartCU,None,MovableH#None,None,None
            // Mode 3 opens in timer mode with a countdown that has not run out yet.
            Assert.InRange(Play.timer, 1, 20);
            Step(5);
            Assert.True(Play.timer < 20);   // the countdown runs
            // START ends the countdown early and sets the ball rolling, which clears isTimerMode.
            Tap(80, 215);   // START
            Assert.False(GamePlay.isTimerMode);
            Slide(1, 2, 0, -1);
            Slide(1, 1, -1, 0);   // in front of the rolling ball
            Summary();
            Assert.True(GameSummary.isLevelComplete);
            // Moves made while the ball rolls still count, and 2 of them earn 3 stars.
            Assert.Equal((2, 3), (Play.moves, Play.starCount));
            Menu();
        }

        [HostFact]
        public void MovingLevelFailsWhenTheBallRunsIntoAGap()
        {
            Menu();
            FreshProgress();
            Level(3, 8);
            Tap(80, 215);   // START
            // A second tap on the same button raises the ball speed to 5, so the untouched board
            // fails sooner.
            Tap(80, 215);   // fast
            Assert.Equal(5, Play._ballSpeed);
            Summary(300);
            Assert.False(GameSummary.isLevelComplete);
            // A failed level writes no tblStar row.
            Assert.Null(Stored("Moving", 8));
            Tap(290, 535);   // Retry
            Playing();
            Assert.InRange(Play.timer, 19, 20);   // the countdown again
            Menu();
        }

        [HostFact]
        public void TutorialAcceptsOnlyTheHintedMoves()
        {
            Menu();
            FreshProgress();
            Level(0, 2);   // 3~FixedNone,StartCD,FixedNone,EndCU#FixedNone,FixedV,FixedNone,FixedV#MovableUR,FixedV,MovableV,None#None,None,FixedH,FixedLU
            Slide(2, 2, 0, 1);   // not hinted yet
            // An unhinted slide is ignored entirely: no move is counted and the piece stays at
            // 2,2.
            Assert.Equal((0, "MovableV"), (Play.moves, GamePlay.virtualMatrix[2, 2]));
            Slide(2, 0, 1, 0);
            Slide(3, 0, 0, 1);
            // The same slide that was refused first is accepted once its hint comes up in order.
            Slide(2, 2, 0, 1);
            Summary();
            Assert.Equal((3, 3), (Play.moves, Play.starCount));
            Menu();
        }

        [HostFact]
        public void RestartAndPauseByButtonAndBackResumeRestartOrLeave()
        {
            Menu();
            FreshProgress();
            Level(0, 4);
            Slide(2, 0, 0, 1);
            // The restart button sets moves back to 0 without leaving the level.
            Tap(454, 38);   // restart
            Playing();
            Assert.Equal(0, Play.moves);
            Slide(2, 0, 0, 1);
            Tap(400, 38);   // pause
            Paused();
            Tap(340, 535);   // play on
            Wait(Play);
            // Resuming keeps the move made before the pause and leaves the slid piece at 2,1.
            Assert.Equal((1, "MovableLU"), (Play.moves, GamePlay.virtualMatrix[2, 1]));
            Back();
            Paused();
            Tap(240, 535);   // restart
            Playing();
            // The pause menu's restart moves the piece back to 2,0 and sets moves to zero.
            Assert.Equal((0, "MovableLU"), (Play.moves, GamePlay.virtualMatrix[2, 0]));
            Back();
            Paused();
            Tap(140, 535);   // to the pack list
            Wait(CastleScreen.Instance);
            Menu();
        }

        [HostFact]
        public void NextAfterAPacksLastLevelShowsThePackListWithTheNextPackOpen()
        {
            Menu();
            FreshProgress();
            // Level 60 must be open before it can be entered directly.
            SetHighest("Classic", 60);
            Level(0, 60);   // 4~MovableH,None,None#EndCU,MovableUR,MovableH#None,None,StartCL
            Slide(1, 1, 1, 0);
            Slide(2, 1, 0, -1);
            Slide(1, 2, 0, -1);
            Slide(1, 1, 1, 0);
            Summary();
            Tap(340, 535);   // Next
            Wait(CastleScreen.Instance);
            // Finishing level 60 unlocks 61. Next then shows the pack list with currentCastleOpen
            // at 2 instead of starting level 61.
            Assert.Equal((61, 2), (MainPage.LevelNumber[0], Get<int>(CastleScreen.Instance, "currentCastleOpen")));
            Menu();
        }

        [HostTheory]
        [InlineData("StartCR,FixedH,EndCR", true)]   // straight into the end's open side
        [InlineData("StartCR,FixedH,EndCL", false)]   // into its closed side
        [InlineData("StartCR,None,EndCR", false)]   // a gap
        [InlineData("StartCR,FixedLD#EndCL,FixedLU", true)]   // round two corners
        [InlineData("StartCR,FixedLU#EndCL,FixedLD", false)]   // corners turned the wrong way
        [InlineData("StartCD,None#MovableUR,EndCR", true)]   // a movable piece carries it too
        public void PathRunsFromTheStartThroughOpenSidesIntoTheEnd(string board, bool complete)
        {
            // Rows are split on '#' and cells on ','. Every row is taken to be as wide as the
            // first, so cols comes from cells[0].
            var cells = board.Split('#').Select(row => row.Split(',')).ToArray();
            // The real board size is saved for the finally block, and the board is resized to the
            // case so the search sees only its cells.
            int rows = GamePlay.rows, cols = GamePlay.cols;
            (GamePlay.rows, GamePlay.cols) = (cells.Length, cells[0].Length);
            for (int i = 0; i < cells.Length; i++)
                for (int j = 0; j < cells[0].Length; j++) GamePlay.virtualMatrix[i, j] = cells[i][j];
            // Flags and the block list left by other tests are cleared so that only this board
            // decides the result.
            Set(Play, "isMoving", false);
            Set(Play, "isPathComplete", false);
            Play._listOfBlocks.Clear();
            try
            {
                // CheckForPathComplete is private, so it is invoked by reflection from cell 0,0,
                // where every case puts its Start, with the argument "L". Its boxed bool is
                // compared with complete.
                Assert.Equal(complete, typeof(GamePlay).GetMethod("CheckForPathComplete", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Play, new object[] { 0, 0, "L" }));
            }
            finally
            {
                (GamePlay.rows, GamePlay.cols) = (rows, cols);
                // virtualMatrix keeps the case's cells afterwards; only the size, the completion
                // flag and the block list are restored.
                Set(Play, "isPathComplete", false);
                Play._listOfBlocks.Clear();
            }
        }

        [HostTheory]
        [InlineData(2, 3)]   // par
        [InlineData(12, 2)]   // par + 10
        [InlineData(13, 1)]
        public void StarsFollowTheMovesAgainstThePar(int moves, int stars)
        {
            Menu();
            FreshProgress();
            Level(0, 4);   // par 2
            // Setting moves and the completion flags directly skips playing, so the next Step
            // scores the level. With par 2, 2 moves give 3 stars, 12 (par + 10) still give 2, and
            // 13 drop to 1.
            Play.moves = moves;
            Set(Play, "isPathComplete", true);   // the ball has rolled to the end
            Set(Play, "islevelComplete", true);
            Step();
            Assert.Equal(stars, Play.starCount);
            Assert.Equal(stars, Stored("Classic", 4).Star);
            Menu();
        }

        [HostFact]
        public void TintTweenOfAHalfTransparentSpriteRunsFromItsTintAndKeepsItsAlpha()
        {
            Menu();
            var sprite = new TweenAccesors.TweenTexture2D(Screens.blank, Vector2.Zero, Vector2.One, 0, new Color(200, 100, 50));
            // The transparency is set before the tween so the test can show the tween leaves it
            // alone.
            sprite.setTransparency(0.5f);
            var tweens = new TweenEngine.TweenManager();
            TweenEngine.Tween.to(sprite, TweenAccesors.SpriteAccessor.TINT, 1f).target(100, 50, 0).ease(TweenEngine.TweenEquations.easeNone).start(tweens);
            // The tint runs from 200,100,50 to 100,50,0 over 1 second with no easing. After 0.5 it
            // is halfway, at 150,75,25.
            tweens.update(0.5f);
            // XNA's Color times a float scales all four channels, so the expected value is the
            // halfway tint with alpha scaled by 0.5.
            Assert.Equal(new Color(150, 75, 25) * 0.5f, sprite.getColor());
        }

        [HostFact]
        public void StoredLevelKeepsTheMostStarsAndTheFewestMoves()
        {
            Menu();
            FreshProgress();
            var database = new DatabaseHelperClass();
            // Each update keeps the higher star count and the lower move count separately. The
            // result is 3 stars from the first update and 20 moves from the second, though no
            // single play had both.
            database.Insert(new tblStar("Moving", 600, 2, 30));
            database.UpdateLevelInfo("Moving", 600, 3, 35);
            database.UpdateLevelInfo("Moving", 600, 1, 20);
            Assert.Equal((3, 20), (Stored("Moving", 600).Star, Stored("Moving", 600).BestMoves));
        }
    }
}
