/*
 * Runs the game's main menu and holds, in static members, the progress and settings that other
 * screens read. GetCScoreList fills LevelNumber, the per-mode star arrays and settingArray from
 * DatabaseHelperClass; until it runs they hold zeros, and the store and update methods write
 * changes back. Instance gives the one MainPage. ReInitialize starts a tween whose offset
 * ButtonPosition adds to both drawing and hit-testing. Update turns taps into UpdteButtons calls,
 * which open a mode's pack list or flip sound and music. Draw paints the background, title,
 * buttons and toggle icons with GamePlay.Instance's sprites and textures.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Candy_Frenzy_2_WP81;
using Roll_the_ball.Helpers;

namespace Roll_the_ball
{
    /// <summary>
    /// Main menu: the four mode buttons and the sound and music toggles. Also holds the progress
    /// and settings read from the database, shared by every screen.
    /// </summary>
    public class MainPage : GameScreen
    {
        /// <summary>
        /// Created lazily by Instance and then reused; the private constructor leaves Instance as
        /// the only way to get a MainPage.
        /// </summary>
        static MainPage Page;
        static DatabaseHelperClass database = new DatabaseHelperClass();
        /// <summary>
        /// World names as stored in the database. A name's index here is its slot in LevelNumber,
        /// and UpdteButtons uses the same index to pick GamePlay's modeString. Mode5 has a level
        /// slot but no menu button.
        /// </summary>
        static string[] _worlds = { "Classic", "Star", "Rotation", "Moving", "Mode5" };
        /// <summary>
        /// Parallel to _modeButtons: entry i is the label drawn on the button whose sprite frame is
        /// _modeButtons[i], with buttons placed top to bottom by i.
        /// </summary>
        string[] _modeNames = { "CLASSIC MODE", "STAR MODE", "ROTATE MODE", "MOVING MODE" };
        string[] _modeButtons = { "btn37", "btn38", "btn39", "btn40" };

        /// <summary>
        /// Highest unlocked level per mode: 0 Classic, 1 Star, 2 Rotation, 3 Moving, 4 Mode5.
        /// </summary>
        public static int[] LevelNumber = new int[5];
        /// <summary>
        /// tblInfo in column order: 0 Sound, 1 Music (0 = on), 2 Review, 3 Launch, 4 Language.
        /// </summary>
        public static int[] settingArray = new int[5];
        /// <summary>
        /// Stars per level, indexed by level number minus one; the array sizes (1200, 1140, 300,
        /// 600) bound the level numbers each mode can store.
        /// </summary>
        public static int[] _starClassicMode = new int[1200];
        public static int[] _starStarMode = new int[1140];
        public static int[] _starRotationMode = new int[300];
        public static int[] _starMovingMode = new int[600];
        public static Random ran = new Random();
        public static int BestScore;

        public Texture2D _buttons;
        /// <summary>
        /// Glyph bounds in gameFont's texture, indexed by character code below 256. LoadContent
        /// fills them; codes the font lacks stay as empty rectangles.
        /// </summary>
        public Rectangle[] _fontCharacter3 = new Rectangle[256];
        TweenAccesors.TweenObject _tween = new TweenAccesors.TweenObject();
        /// <summary>
        /// Colour of the title and of the Sound and Music captions.
        /// </summary>
        Color _temp = new Color(194, 158, 85);

        /// <summary>
        /// The main menu shows the banner ad but neither the top nor the bottom ad.
        /// </summary>
        private MainPage()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = false;
            isBannerAvailable = true;
        }

        public static MainPage Instance
        {
            get
            {
                if (Page == null)
                {
                    Page = new MainPage();
                }
                return Page;
            }
        }

        /// <summary>
        /// Reloads unlocked levels, stars and settings from the database.
        /// </summary>
        public static void GetCScoreList()
        {
            // Each row's World must be one of _worlds, and its position there picks the
            // LevelNumber slot; for example, a Rotation row sets LevelNumber[2].
            foreach (tblScore world in database.ReadWorldInformation())
                LevelNumber[Array.IndexOf(_worlds, world.World)] = world.Level;
            // Levels are numbered from 1, so level 1's stars go to index 0 of the array that Stars
            // picks from the mode name.
            foreach (tblStar level in database.ReadLevelInformation())
                Stars(level.Mode)[level.Level - 1] = level.Star;
            // Only the first tblInfo row is used. Its fields are strings parsed to ints in column
            // order, and int.Parse throws on a field that is not numeric.
            tblInfo info = database.ReadOtherInformation()[0];
            settingArray = new[] { info.Sound, info.Music, info.Review, info.Launch, info.Language }.Select(int.Parse).ToArray();
        }

        /// <summary>
        /// Any mode other than Classic, Star or Rotation, Mode5 included, maps to the Moving array.
        /// </summary>
        static int[] Stars(string mode)
        {
            switch (mode)
            {
                case "Classic": return _starClassicMode;
                case "Star": return _starStarMode;
                case "Rotation": return _starRotationMode;
                default: return _starMovingMode;
            }
        }

        public static int GetBestMoves(string mode, int actualLevel)
        {
            return database.GetBestMoves(mode, actualLevel);
        }

        /// <summary>
        /// The first clear of a level adds its row; later clears keep the best stars and moves.
        /// </summary>
        public static void storeStarAndLevelScore(string mode, int actualLevel, int starCount)
        {
            // Reads every star row to choose between update and insert. Both paths take the move
            // count from GamePlay.Instance.moves, so it has to hold the finished level's moves at
            // call time.
            if (database.ReadLevelInformation().Any(s => s.Mode == mode && s.Level == actualLevel))
                database.UpdateLevelInfo(mode, actualLevel, starCount, GamePlay.Instance.moves);
            else
                database.Insert(new tblStar(mode, actualLevel, starCount, GamePlay.Instance.moves));
        }

        public static void storeLevelAndTotalScore(string mode, int modeNumber)
        {
            database.storeLevelAndTotalScore(mode, modeNumber);
        }

        /// <summary>
        /// index is DatabaseHelperClass.UpdateInfo's column number (0 Sound, 1 Music, 3 Review,
        /// 4 Launch, 5 Language); settingArray has no slot 2 gap, so later columns move down one.
        /// </summary>
        public void UpdateInfo(int index, string value)
        {
            database.UpdateInfo(index, value);
            // Example: UpdateInfo(3, "1") writes the Review column and sets settingArray[2], while
            // index 1 stays at slot 1. Convert.ToInt32 runs after database.UpdateInfo, so a
            // non-numeric value throws only once the database call has been made.
            settingArray[index < 2 ? index : index - 1] = Convert.ToInt32(value);
        }

        /// <summary>
        /// Launch counting and the rating prompt's texts are set up once, when the menu first
        /// opens.
        /// </summary>
        public override void Initialize()
        {
            // easeOutExpo makes the buttons' slide start fast and settle slowly.
            _tween.Equation = TweenEngine.TweenEquations.easeOutExpo;
            screenManager.readXml("FeedbackHelper", ref FeedbackHelper.wordsList);
            FeedbackHelper.Default.Initialise();
            base.Initialize();
        }

        public override void LoadContent()
        {
            _buttons = LoadAsset<Texture2D>(@"Game\Buttons");
            foreach (var glyph in gameFont.GetGlyphs().Where(g => g.Key < 256))
                _fontCharacter3[glyph.Key] = glyph.Value.BoundsInTexture;
            base.LoadContent();
        }

        public override void SetAdRectangle()
        {
            // Places a 350 by 60 ad area flush with the right edge at y 740; with Device_Width 480
            // it spans x 130 to 480.
            screenManager.adProviderRectangle = Rectangle(Device_Width - 350, 740, 350, 60);
            base.SetAdRectangle();
        }

        public override void ReInitialize()
        {
            myGestureType = GestureType.Tap;
            // The buttons slide up 180 px into place.
            _tween.Location = Vector2(0, 180);
            // The change of -180 brings Location.Y from 180 to 0, where the buttons rest;
            // ButtonPosition reads the value every frame.
            screenManager.UpdateTween(_tween, TweenAccesors.Vector2Accessor.Y, 0.5f, -180);
            base.ReInitialize();
        }

        Vector2 ButtonPosition(int i)
        {
            Rectangle source = GamePlay.Instance._sprites[_modeButtons[i]]._source;
            // Centres the frame horizontally and spaces buttons 120 apart starting at 190. For
            // example, button 2 rests at y 430 but starts at 610 while the tween is at 180. Update
            // hit-tests with the same position, so taps follow the sliding buttons.
            return Vector2((Device_Width - source.Width) / 2, 190 + i * 120 + _tween.Location.Y);
        }

        public override void Update(GameTime gameTime)
        {
            // Drains every queued gesture; non-taps and taps inside the ad area are skipped.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType != GestureType.Tap || screenManager.isClickOnAdd())
                    continue;
                for (int i = 0; i < _modeButtons.Length; i++)
                {
                    Rectangle source = GamePlay.Instance._sprites[_modeButtons[i]]._source;
                    if (screenManager.checkPoints(ButtonPosition(i), source.Width, source.Height))
                    {
                        // Opening a pack list returns at once, which skips base.Update for this
                        // frame and leaves any gestures still queued for the next reader.
                        UpdteButtons(0, i);
                        return;
                    }
                }
                // These hit areas match the 48 by 48 sound and music icons drawn at (20, 700) and
                // (76, 700).
                if (screenManager.checkPoints(Vector2(20, 700), 48, 48))
                    UpdteButtons(3, -1);
                else if (screenManager.checkPoints(Vector2(76, 700), 48, 48))
                    UpdteButtons(4, -1);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// 0 opens the pack list of mode modeNumber; 3 toggles sound, 4 toggles music.
        /// </summary>
        public void UpdteButtons(int buttonNumber, int modeNumber)
        {
            AudioManager.PlaySound("click");
            switch (buttonNumber)
            {
                case 0:
                    // The mode name is set on GamePlay before CastleScreen becomes the current
                    // screen.
                    GamePlay.Instance.modeString = _worlds[modeNumber];
                    screenManager.setCurrentScreen(CastleScreen.Instance, false, false);
                    break;
                case 3:
                    // Computing 1 minus the value flips between 0 and 1: sound on (0) becomes off
                    // (1), and the reverse.
                    UpdateInfo(0, "" + (1 - settingArray[0]));
                    break;
                case 4:
                    UpdateInfo(1, "" + (1 - settingArray[1]));
                    // UpdateInfo has already stored the new value, so 0 here means music was just
                    // switched on; the bg track then plays looping.
                    if (settingArray[1] == 0)
                        AudioManager.PlayMusic("bg", true);
                    else
                        AudioManager.StopMusic();
                    break;
            }
        }

        public void DrawMultiLingualStringUsingFont(string text, Vector2 position, Color color, float scale)
        {
            spriteBatch.DrawString(gameFont, text, position, color, 0, Vector2(0, 0), scale, SpriteEffects.None, 0);
        }

        public float GetMultiLingualStringLengthFont(string text, float scale)
        {
            // Width of the text at the given scale; for example, text 200 wide at scale 0.37
            // measures 74.
            return gameFont.MeasureString(text).X * scale;
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            // The background texture is centred on the screen, and asset 7 frames it at the top
            // and, flipped vertically, at y 675.
            spriteBatch.Draw(GamePlay.Instance._assets[8],
                Vector2((Device_Width - GamePlay.Instance._assets[8].Width) / 2, (Device_Height - GamePlay.Instance._assets[8].Height) / 2), Color.White);
            spriteBatch.Draw(GamePlay.Instance._assets[7], Vector2((Device_Width - GamePlay.Instance._assets[7].Width) / 2, 0), Color.White);
            spriteBatch.Draw(GamePlay.Instance._assets[7],
                Vector2((Device_Width - GamePlay.Instance._assets[7].Width) / 2, 675), null, Color.White, 0f, Vector2(0, 0), 1f, SpriteEffects.FlipVertically, 0);
            string title = ScreenManager.Game_Name.ToUpper();
            DrawMultiLingualStringUsingFont(title, Vector2((Device_Width - GetMultiLingualStringLengthFont(title, 0.7f)) / 2, 75), _temp, 0.7f);
            for (int i = 0; i < _modeButtons.Length; i++)
            {
                SpriteReader.SpriteFrame frame = GamePlay.Instance._sprites[_modeButtons[i]];
                Vector2 position = ButtonPosition(i);
                spriteBatch.Draw(_buttons, position, frame._source, Color.White);
                // Centres the label inside its button: horizontally by the measured width,
                // vertically by the font's line spacing scaled by 0.37.
                DrawMultiLingualStringUsingFont(_modeNames[i], Vector2(position.X + (frame._source.Width - GetMultiLingualStringLengthFont(_modeNames[i], 0.37f)) / 2, position.Y + (frame._source.Height - gameFont.LineSpacing * 0.37f) / 2), Color.White, 0.37f);
            }
            // The sound icon shows settingArray's on (0) or off (1) state; the music toggle uses the same pair.
            spriteBatch.Draw(GamePlay.Instance._assets[settingArray[0]], Rectangle(20, 700, 48, 48), Color.White);
            spriteBatch.Draw(GamePlay.Instance._assets[settingArray[1]], Rectangle(76, 700, 48, 48), Color.White);
            DrawMultiLingualStringUsingFont("Sound", Vector2(20, 752), _temp, 0.2f);
            DrawMultiLingualStringUsingFont("Music", Vector2(76, 752), _temp, 0.2f);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
