/*
 * Shows the pack-selection screen for the current game mode: a vertically scrollable column of
 * pack buttons, each unlocked or locked by the player's progress and labelled with its star total.
 * ReInitialize rebuilds the pack list and per-pack star sums from GamePlay.Instance.modeString and
 * the MainPage progress arrays, then slides the list in with a tween. Update follows the tween
 * until it reaches zero and only then accepts taps and drags. A tap on an unlocked pack runs a
 * short grow animation and a pause before handing that pack to LevelPage.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using TweenAccesors;
using TweenEngine;

namespace Roll_the_ball
{
    public class CastleScreen : GameScreen
    {
        /// <summary>
        /// Number of leading packs that are unlocked; packs with an index below it are drawn and
        /// tappable as open.
        /// </summary>
        int currentCastleOpen;
        static CastleScreen Page;
        List<string> _packs = new List<string>();
        /// <summary>
        /// Vertical scroll offset added to every row's y. After the intro tween it stays between
        /// -downBoundary and 0.
        /// </summary>
        private float CurrentYCord;
        /// <summary>
        /// False while the intro tween runs; gestures are read but ignored until the tween's y
        /// reaches 0.
        /// </summary>
        private bool isUpdate_ycord;
        public int _textColor;
        TweenAccesors.TweenObject _tween = new TweenAccesors.TweenObject();
        /// <summary>
        /// Largest upward scroll: 108 pixels for each pack beyond the first four.
        /// </summary>
        float downBoundary;
        public int backGroundIndex;
        Color _temp = new Microsoft.Xna.Framework.Color(194, 158, 85);
        string _modeString;
        /// <summary>
        /// Star totals for each run of 60 levels in the mode's star array, indexed like _packs.
        /// </summary>
        List<int> _starperPack = new List<int>();
        /// <summary>
        /// Frame counter shared by the press animation and the pause that follows it.
        /// </summary>
        int delay;
        string _lockString, _unlockString;
        public Color[] _color = { new Color(103, 73, 128), new Color(161, 91, 53), new Color(48, 93, 130), new Color(17, 120, 84) };
        bool isButtonClicked;
        /// <summary>
        /// Index of the tapped pack waiting to open, or -1 for none.
        /// </summary>
        int buttonSelect=-1;
        /// <summary>
        /// Pixels the pressed button grows on each side, from 0 to 3.
        /// </summary>
        int buttonScale;

        /// <summary>
        /// Private, so the screen is only ever created through Instance; it turns off top and
        /// bottom ads and turns on the banner.
        /// </summary>
        private CastleScreen()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = false;
            isBannerAvailable = true;
        }

        /// <summary>
        /// Created on first access and reused, so fields carry over between visits until
        /// ReInitialize resets them.
        /// </summary>
        public static CastleScreen Instance
        {
            get
            {
                if (Page == null)
                {
                    Page = new CastleScreen();
                }
                return Page;
            }
        }

        public override void Initialize()
        {
            // A fresh tween on each Initialize, eased so the slide-in decelerates towards its end.
            _tween = new TweenObject();
            _tween.Equation = TweenEngine.TweenEquations.easeOutExpo;
            base.Initialize();
        }

        public override void SetAdRectangle()
        {
            screenManager.adProviderRectangle = Rectangle(Device_Width - 350, 740, 350, 60);
            base.SetAdRectangle();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Runs on each entry: clears timer mode, restarts the slide-in from y 180, rebuilds packs
        /// and stars, and clears any pending press.
        /// </summary>
        public override void ReInitialize()
        {
            #region Addvertiasing

            GamePlay.isTimerMode = false;
            #endregion      
            isUpdate_ycord = false;
            myGestureType = GestureType.Tap | GestureType.DragComplete | GestureType.VerticalDrag;
            _tween.Location = Vector2(0, 180);
            screenManager.UpdateTween(_tween, Vector2Accessor.Y, 0.5f, -180);
            // Must come before the boundary loop below, which reads the rebuilt pack count.
            UpdateModeStrings();
            downBoundary = 0;
            // Twenty Classic packs give 16 × 108 = 1728. With four or fewer packs the loop does
            // not run and scrolling stays locked at 0.
            for (int i = 0; i < _packs.Count - 4; i++)
            {
                downBoundary += 108;
            }
            delay = 0;
            buttonSelect = -1;
            isButtonClicked = false;
            buttonScale = 0;
            base.ReInitialize();
        }

        /// <summary>
        /// Clears and refills packs and star sums for the mode named in
        /// GamePlay.Instance.modeString; an unrecognised name leaves both lists empty, so nothing
        /// is drawn or tappable. Each branch sets its own button sprites, background index and
        /// title. Each branch also reads a different progress entry: Classic reads LevelNumber[0],
        /// Star [1], Rotation [2] and Moving [3].
        /// </summary>
        private void UpdateModeStrings()
        {
            _packs.Clear();
            _starperPack.Clear();
            currentCastleOpen = 0;
            if (GamePlay.Instance.modeString == "Classic")
            {
                _textColor = 0;
                _lockString = "btn0";
                _unlockString = "btn1";
                backGroundIndex = 11;
                _modeString = "CLASSIC MODE";
                _packs.Add("Classic-A");
                _packs.Add("Classic-B");
                _packs.Add("Classic-C");
                _packs.Add("Classic-D");
                _packs.Add("Classic-E");
                _packs.Add("Classic-F");
                _packs.Add("Classic-G");
                _packs.Add("Classic-H");
                _packs.Add("Classic-I");
                _packs.Add("Classic-J");
                _packs.Add("Classic-K");
                _packs.Add("Classic-L");
                _packs.Add("Classic-M");
                _packs.Add("Classic-N");
                _packs.Add("Classic-O");
                _packs.Add("Classic-P");
                _packs.Add("Classic-Q");
                _packs.Add("Classic-R");
                _packs.Add("Classic-S");
                _packs.Add("Classic-T");
                // Each pack covers 60 levels, and a pack unlocks when its first level (1, 61, 121,
                // …) is at most the progress value. With LevelNumber[0] = 75, the packs starting
                // at 1 and 61 open and currentCastleOpen is 2; with 0, none open.
                int indexOfWorld = 1;
                for (int i = 1; i <= _packs.Count; i++)
                {
                    if (indexOfWorld > MainPage.LevelNumber[0]) break;
                    currentCastleOpen += 1;
                    indexOfWorld += 60;
                }

                // Sums stars in runs of 60 and appends each total when i hits a multiple of 60; a
                // trailing partial run is dropped. Draw reads _starperPack[i] for every open pack,
                // so the array needs at least currentCastleOpen full runs.
                int starCount = 0;
                for (int i = 1; i <= MainPage._starClassicMode.Length; i++)
                {
                    if (i % 60 == 0)
                    {
                        starCount += MainPage._starClassicMode[i - 1];
                        _starperPack.Add(starCount);
                        starCount = 0;
                    }
                    else
                    {
                        starCount += MainPage._starClassicMode[i - 1];
                    }
                }
            }
            else if (GamePlay.Instance.modeString == "Moving")
            {
                _textColor = 2;
                _lockString = "btn6";
                _unlockString = "btn7";
                backGroundIndex = 12;
                _modeString = "MOVING MODE";
                _packs.Add("Moving-A");
                _packs.Add("Moving-B");
                _packs.Add("Moving-C");
                _packs.Add("Moving-D");
                _packs.Add("Moving-E");
                _packs.Add("Moving-F");
                _packs.Add("Moving-G");
                _packs.Add("Moving-H");
                _packs.Add("Moving-I");
                _packs.Add("Moving-J");
                int indexOfWorld = 1;
                for (int i = 1; i <= _packs.Count; i++)
                {
                    if (indexOfWorld > MainPage.LevelNumber[3]) break;
                    currentCastleOpen += 1;
                    indexOfWorld += 60;
                }
                int starCount = 0;
                for (int i = 1; i <= MainPage._starMovingMode.Length; i++)
                {
                    if (i % 60 == 0)
                    {
                        starCount += MainPage._starMovingMode[i - 1];
                        _starperPack.Add(starCount);
                        starCount = 0;
                    }
                    else
                    {
                        starCount += MainPage._starMovingMode[i - 1];
                    }
                }
            }
            else if (GamePlay.Instance.modeString == "Rotation")
            {
                _textColor = 3;
                _lockString = "btn4";
                _unlockString = "btn5";
                backGroundIndex = 14;
                _modeString = "ROTATE MODE";
                _packs.Add("Rotate-A");
                _packs.Add("Rotate-B");
                _packs.Add("Rotate-C");
                _packs.Add("Rotate-D");
                _packs.Add("Rotate-E");
                int indexOfWorld = 1;
                for (int i = 1; i <= _packs.Count; i++)
                {
                    if (indexOfWorld > MainPage.LevelNumber[2]) break;
                    currentCastleOpen += 1;
                    indexOfWorld += 60;
                }
                int starCount = 0;
                for (int i = 1; i <= MainPage._starRotationMode.Length; i++)
                {
                    if (i % 60 == 0)
                    {
                        starCount += MainPage._starRotationMode[i - 1];
                        _starperPack.Add(starCount);
                        starCount = 0;
                    }
                    else
                    {
                        starCount += MainPage._starRotationMode[i - 1];
                    }
                }
            }
            else if (GamePlay.Instance.modeString == "Star")
            {
                _textColor = 1;
                _lockString = "btn2";
                _unlockString = "btn3";
                backGroundIndex = 13;
                _modeString = "STAR MODE";
                _packs.Add("Star-A");
                _packs.Add("Star-B");
                _packs.Add("Star-C");
                _packs.Add("Star-D");
                _packs.Add("Star-E");
                _packs.Add("Star-F");
                _packs.Add("Star-G");
                _packs.Add("Star-H");
                _packs.Add("Star-I");
                _packs.Add("Star-J");
                _packs.Add("Star-K");
                _packs.Add("Star-L");
                _packs.Add("Star-M");
                _packs.Add("Star-N");
                _packs.Add("Star-O");
                _packs.Add("Star-P");
                _packs.Add("Star-Q");
                _packs.Add("Star-R");
                _packs.Add("Star-S");
                int indexOfWorld = 1;
                for (int i = 1; i <= _packs.Count; i++)
                {
                    if (indexOfWorld > MainPage.LevelNumber[1]) break;
                    currentCastleOpen += 1;
                    indexOfWorld += 60;
                }
                int starCount = 0;
                for (int i = 1; i <= MainPage._starStarMode.Length; i++)
                {
                    if (i % 60 == 0)
                    {
                        starCount += MainPage._starStarMode[i - 1];
                        _starperPack.Add(starCount);
                        starCount = 0;
                    }
                    else
                    {
                        starCount += MainPage._starStarMode[i - 1];
                    }
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            // The offset tracks the tween's y, and input opens on the frame that y equals 0
            // exactly.
            if (!isUpdate_ycord)
            {
                if (_tween.Location.Y == 0) isUpdate_ycord = true;
                CurrentYCord = _tween.Location.Y;
            }

            // Press animation: buttonScale grows by 1 every second frame up to 3, then resets,
            // which takes eight frames. The branch below then waits four more frames before
            // UpdteButtons opens the pack, about twelve frames after the tap.
            if (isButtonClicked)
            {
                if (delay < 1)
                {
                    delay += 1;
                }
                else
                {
                    delay = 0;
                    if (buttonScale < 3)
                    {
                        buttonScale += 1;
                    }
                    else 
                    {
                        buttonScale = 0;
                        isButtonClicked = false;
                    }
                }
            }
            else if (buttonSelect != -1)
            {
                if (delay < 3) { delay += 1; }
                else
                {
                    delay = 0;
                    UpdteButtons(buttonSelect);
                    buttonSelect = -1;
                }
            }

            // Gestures are drained every frame even before input opens, so taps during the
            // slide-in are discarded rather than queued.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();

                if (isUpdate_ycord)
                {
                    switch (gesture.GestureType)
                    {
                        case GestureType.Tap:
                            // Taps that land on the ad area are ignored.
                            if (!screenManager.isClickOnAdd())
                            {

                                // Hit test matches where Draw puts the home button, at (30, 710)
                                // with asset 18's size.
                                if (screenManager.checkPoints(Vector2(30, 710), GamePlay.Instance._assets[18].Width, GamePlay.Instance._assets[18].Height))
                                {
                                    AudioManager.PlaySound("click");
                                    screenManager.setCurrentScreen(MainPage.Instance, false,false);
                                    break;
                                }
                                // Pack taps are ignored while one is pending, so a second tap
                                // cannot change the selection mid-animation.
                                if (buttonSelect == -1)
                                {
                                    int x = (Device_Width - GamePlay.Instance._sprites[_unlockString]._source.Width) / 2;
                                    int y = 150 ;
                                    for (int i = 0; i < _packs.Count; i++)
                                    {
                                        // Row i is tested from y 165 + 108·i plus the scroll
                                        // offset; for example, row 2 scrolled by -108 is tested at
                                        // y 273.
                                        if (screenManager.checkPoints(Vector2(x + 7, y + 15 + i * 108 + CurrentYCord), GamePlay.Instance._sprites[_unlockString]._source.Width, GamePlay.Instance._sprites[_unlockString]._source.Height))
                                        {
                                            if (i < currentCastleOpen)
                                            {
                                                AudioManager.PlaySound("click");
                                                buttonSelect = i;
                                                isButtonClicked = true;
                                            }
                                            // The loop stops at the first row hit, locked or not;
                                            // a locked row plays no sound and selects nothing.
                                            break;
                                        }
                                    }
                                }
                            }
                            break;

                        case GestureType.VerticalDrag:
                            // Drag moves the list by the finger's delta, then clamps it to the
                            // range -downBoundary to 0.
                            CurrentYCord += gesture.Delta.Y;

                            if (CurrentYCord > 0) CurrentYCord = 0;
                            if (CurrentYCord < -downBoundary) CurrentYCord = -downBoundary;
                            break;
                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Hands the chosen index and pack name to the shared LevelPage instance and switches to
        /// it.
        /// </summary>
        void UpdteButtons(int buttonNumber)
        {
            LevelPage.Instance.selectedCastle = buttonNumber;
            LevelPage.Instance._worldString = _packs[buttonNumber];
            screenManager.setCurrentScreen(LevelPage.Instance, false,false);
        }

        /// <summary>
        /// Draws the background, then the rows, then the header and footer on top, so rows scrolled
        /// under either strip are hidden. The title and home button come last.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(GamePlay.Instance._assets[8],
             Vector2((Device_Width - GamePlay.Instance._assets[8].Width) / 2, (Device_Height - GamePlay.Instance._assets[8].Height) / 2), Color.White);
            //-----------------------DrawPacks---------------------
            int x = (Device_Width - GamePlay.Instance._sprites[_lockString]._source.Width) / 2;
            int y = 150 ;
            for (int i = 0; i < _packs.Count; i++)
            {
                
                if (i < currentCastleOpen)
                {
                    // The pressed button fills a rectangle widened by buttonScale on each side, so
                    // scale 2 makes it 4 pixels wider and taller around its usual position.
                    if (isButtonClicked && i == buttonSelect)
                    {
                        spriteBatch.Draw(MainPage.Instance._buttons, Rectangle(x - buttonScale, (int)(y + 15 + i * 108 + CurrentYCord - buttonScale), GamePlay.Instance._sprites[_unlockString]._source.Width + 2 * buttonScale, GamePlay.Instance._sprites[_unlockString]._source.Height + 2 * buttonScale),
                            GamePlay.Instance._sprites[_unlockString]._source, Color.White);
                        MainPage.Instance.DrawMultiLingualStringUsingFont((_starperPack[i]) + "/180", Vector2(x + 165, y + 90 + i * 108 + CurrentYCord), _temp, 0.3f);
                    }
                    else
                    {
                        spriteBatch.Draw(MainPage.Instance._buttons, Vector2(x, y + 15 + i * 108 + CurrentYCord),
                            GamePlay.Instance._sprites[_unlockString]._source, Color.White);
                        MainPage.Instance.DrawMultiLingualStringUsingFont((_starperPack[i]) + "/180", Vector2(x + 165, y + 90 + i * 108 + CurrentYCord), _temp, 0.3f);
                    }
                }
                else spriteBatch.Draw(MainPage.Instance._buttons, Vector2(x, y + 15 + i * 108 + CurrentYCord),
                          GamePlay.Instance._sprites[_lockString]._source, Color.White);
                // The pack name is centred on the button by its measured width at scale 0.35 and
                // is drawn for locked and unlocked packs alike.
                MainPage.Instance.DrawMultiLingualStringUsingFont(_packs[i], Vector2(x + (GamePlay.Instance._sprites[_lockString]._source.Width - MainPage.Instance.GetMultiLingualStringLengthFont(_packs[i], 0.35f)) / 2, y + 52 + i * 108 + CurrentYCord), _temp, 0.35f);
            }
            //----------------------Header & Footer---------------------
            spriteBatch.Draw(GamePlay.Instance._assets[7],
                Vector2((Device_Width - GamePlay.Instance._assets[7].Width) / 2, 0), Color.White);
            // The header image flipped vertically serves as the footer at y 675.
            spriteBatch.Draw(GamePlay.Instance._assets[7],
                Vector2((Device_Width - GamePlay.Instance._assets[7].Width) / 2, 675), null, Color.White, 0f, Vector2(0, 0), 1f, SpriteEffects.FlipVertically, 0);
            //----------------------Home Button---------------------
            spriteBatch.Draw(GamePlay.Instance._assets[18],
                Vector2(30, 710), null, Color.White, 0f, Vector2(0, 0), 1f, SpriteEffects.FlipHorizontally, 0);

            // The mode title is centred horizontally at y 75.
            MainPage.Instance.DrawMultiLingualStringUsingFont(_modeString,
                Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont(_modeString, 0.7f)) / 2, 75), _temp, 0.7f);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
