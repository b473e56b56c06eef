/*
 * Level-select screen for one castle of 60 levels, shown as 15 rows of 4 buttons, with one
 * singleton reused across visits. ReInitialize picks the button sprites for the current game mode
 * and copies that castle's 60 star counts from MainPage. It works out how many levels are unlocked
 * and starts a tween that scrolls the grid into view. Each Update follows that tween until it
 * reaches its final Y, then lets vertical drags scroll the grid. Taps are read in updateLevel and
 * hit-tested in checkTapping, which starts GamePlay on an unlocked level. Draw paints the
 * background, the grid, the frame, the back button and the castle's star total.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace Roll_the_ball
{
    sealed class LevelPage : GameScreen
    {
        /// <summary>
        /// 15 rows by 4 columns gives 60 buttons. This matches the 60 entries of _starList and the
        /// stride of 60 levels per castle used in ReInitialize and checkTapping.
        /// </summary>
        private int NumberOfRow = 15;
        private int NumberOfColoumn = 4;

        private int button_height = 80;
        private int button_width = 80;
        private int noOfPages = 4;

        private int xGapBetweenButtons = 20;
        private int yGapBetweenButtons = 20;

        private int xGap = 4;
        private int ygap = 175;

        /// <summary>
        /// Stars earned on each level of the selected castle, at index level minus 1. DrawLevel
        /// draws 0 to 3 of them per button.
        /// </summary>
        private int[] _starList = new int[60];

        Vector2 levelButtonPosition = new Vector2();
        Vector2 tappingPosition = new Vector2();
        public static Texture2D[] star = new Texture2D[2];
        bool isTap = false;
        int lengthOfInt;
        /// <summary>
        /// Highest unlocked level inside the selected castle. ReInitialize caps it at 60, and
        /// DrawLevel turns 0 into 1.
        /// </summary>
        public static int actualLevel = 0;
        int temp;
        public string _worldString;
        int storer;
        int counter;
        string str1;
        int[] _backTile = new int[3] { 0, 29, 28 };
        private static LevelPage levelPage = null;

        public int selectedCastle;
        private int currentPage;
        public int initialNumber_of_page = 0;

        private int gestureCounter = 0;

        public Texture2D _levelPage; //level page Texture
        bool isUpdate_ycord = false;
        /// <summary>
        /// Vertical scroll offset added to every button's Y. It follows the tween at first and
        /// drags afterwards, and it is kept between -1030 and 0.
        /// </summary>
        private float CurrentYCord = 0;
        float _tweenFinalY;

        Rectangle[] _numbers = new Rectangle[10];

        private Color _temp = new Color(194, 158, 85);

        string _lock, _unlock;
        private TweenAccesors.TweenObject _tween = new TweenAccesors.TweenObject();

        int _starPerPack = 0;

        // Constructor
        private LevelPage()
        {
            // These flags set ad placement, and the gestures requested here are the two kinds that
            // updateLevel handles.
            isTopAddAvailable = false;
            isBottomAddAvailable = false;

            isBannerAvailable = true;
            myGestureType = GestureType.Tap | GestureType.VerticalDrag;

        }

        public static LevelPage Instance
        {
            get
            {
                if (levelPage == null)
                {
                    levelPage = new LevelPage();
                }
                return levelPage;
            }
        }

        public override void Initialize()
        {

            // A new tween object is made on every Initialize, using an exponential ease-out for
            // the scroll-in animation.
            _tween = new TweenAccesors.TweenObject();
            _tween.Equation = TweenEngine.TweenEquations.easeOutExpo;

            _numbers[0] = Rectangle(84, 82, 46, 77);
            _numbers[1] = Rectangle(221, 0, 30, 77);
            _numbers[2] = Rectangle(0, 82, 41, 78);
            _numbers[3] = Rectangle(132, 0, 41, 80);
            _numbers[4] = Rectangle(174, 0, 46, 78);
            _numbers[5] = Rectangle(42, 82, 41, 78);
            _numbers[6] = Rectangle(45, 0, 43, 81);
            _numbers[7] = Rectangle(131, 81, 38, 75);
            _numbers[8] = Rectangle(89, 0, 42, 80);
            _numbers[9] = Rectangle(0, 0, 44, 81);

            base.Initialize();
        }

        public override void SetAdRectangle()
        {
            // The ad area is 350 by 60 pixels, flush with the right edge at y 740. updateLevel
            // ignores taps that land on it.
            screenManager.adProviderRectangle = new Rectangle(Device_Width - 350, 740, 350, 60);
            base.SetAdRectangle();
        }

        public override void ReInitialize()
        {
            _starPerPack = 0;

            // Each mode reads its own slot of MainPage.LevelNumber (0 to 3) and its own star
            // array. The global level number has the castle offset taken off, so LevelNumber[0] =
            // 75 with selectedCastle = 1 gives actualLevel 15. The copy starts at index
            // selectedCastle * 60, so the mode's star array needs at least (selectedCastle + 1) *
            // 60 entries.
            switch (GamePlay.Instance.modeString)
            {
                case "Classic":
                    _lock = "lock_btn";
                    _unlock = "classic_unlock";
                    actualLevel = (MainPage.LevelNumber[0] - selectedCastle * 60);

                    for (int i = 0 + (selectedCastle * 60), j = 0; j < _starList.Length; ++j, ++i)
                    {
                        _starList[j] = MainPage._starClassicMode[i];
                        _starPerPack += _starList[j];
                    }
                    break;

                case "Star":
                    _lock = "lock_btn";
                    _unlock = "star_unlock";
                    actualLevel = (MainPage.LevelNumber[1] - selectedCastle * 60);

                    for (int i = 0 + (selectedCastle * 60), j = 0; j < _starList.Length; ++j, ++i)
                    {
                        _starList[j] = MainPage._starStarMode[i];
                        _starPerPack += _starList[j];
                    }
                    break;
                case "Rotation":
                    _lock = "lock_btn";
                    _unlock = "rotation_unlock";
                    actualLevel = (MainPage.LevelNumber[2] - selectedCastle * 60);

                    for (int i = 0 + (selectedCastle * 60), j = 0; j < _starList.Length; ++j, ++i)
                    {
                        _starList[j] = MainPage._starRotationMode[i];
                        _starPerPack += _starList[j];
                    }
                    break;
                case "Moving":
                    _lock = "lock_btn";
                    _unlock = "moving_unlock";
                    actualLevel = (MainPage.LevelNumber[3] - selectedCastle * 60);

                    for (int i = 0 + (selectedCastle * 60), j = 0; j < _starList.Length; ++j, ++i)
                    {
                        _starList[j] = MainPage._starMovingMode[i];
                        _starPerPack += _starList[j];
                    }
                    break;

                // An unrecognised mode unlocks only level 1 and shows no stars.
                default:
                    _lock = "lock_btn";
                    _unlock = "classic_unlock";
                    actualLevel = 1;

                    for (int j = 0; j < _starList.Length; ++j)
                    {
                        _starList[j] = 0;
                    }
                    break;
            }
            // A castle only has 60 buttons, so a larger global progress number unlocks all of
            // them.
            if (actualLevel > 60)
                actualLevel = 60;

            counter = 0;
            isTap = false;
            GamePlay.isTimerMode = false;

            currentPage = 1;

            initialNumber_of_page = 0;

            isUpdate_ycord = false;
            // The scroll-in distance depends on the unlocked level, clamped to between 4 and 40.
            // For actualLevel 20: max = 20, _row = 4, _rowheight = 320 + 60 + 180 = 560. The tween
            // starts at Y 180, and _tweenFinalY = -380. For actualLevel 1: max = 4, _row = 0,
            // _rowheight = -20 + 180 = 160, and _tweenFinalY = 20.
            int max = 1;
            if (actualLevel >= 40)
            {
                max = 40;
            }
            else
                max = actualLevel;

            if (max < 4)
                max = 4;

            int _row = (max / 4) - 1;
            float _rowheight = button_height * _row + (_row - 1) * yGapBetweenButtons + 180;
            _tween.Location = new Vector2(0, 180);
            _tweenFinalY = 180 - _rowheight;
            screenManager.UpdateTween(_tween, TweenAccesors.Vector2Accessor.Y, 0.5f, -_rowheight);

            base.ReInitialize();
        }

        public override void LoadContent()
        {

            _levelPage = LoadAsset<Texture2D>(@"Game\levelPage");

            // Centres the four columns, which are 4 * 80 + 3 * 20 = 380 pixels wide, then shifts
            // them 3 pixels right. For a width of 480, xGap = 50 + 3 = 53.
            xGap = ((Device_Width) - ((button_width * NumberOfColoumn) + (xGapBetweenButtons * (NumberOfColoumn - 1)))) / 2 + 3;

            base.LoadContent();
        }


        public override void Draw(GameTime gameTime)
        {


            spriteBatch.Begin();

            // The background is drawn before the grid, and the frame pieces after it. This lets
            // the frame cover buttons that have scrolled under the top and bottom edges.
            spriteBatch.Draw(GamePlay.Instance._assets[8], Vector2((Device_Width - GamePlay.Instance._assets[8].Width) / 2, (Device_Height - GamePlay.Instance._assets[8].Height) / 2), Color.White);

            DrawLevel();

            spriteBatch.Draw(GamePlay.Instance._assets[7], Vector2((Device_Width - GamePlay.Instance._assets[7].Width) / 2, 0), Color.White);
            spriteBatch.Draw(GamePlay.Instance._assets[7], Vector2((Device_Width - GamePlay.Instance._assets[7].Width) / 2, 675), null, Color.White, 0, Vector2(0, 0), 1.0f, SpriteEffects.FlipVertically, 0);
            // Back button at (30, 710). updateLevel hit-tests this same position and the size of
            // asset 18.
            spriteBatch.Draw(GamePlay.Instance._assets[18], Vector2(30, 710), null, Color.White, 0, Vector2(0, 0), 1.0f, SpriteEffects.FlipHorizontally, 0);

            MainPage.Instance.DrawMultiLingualStringUsingFont(_worldString, Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont(_worldString, 0.7f)) / 2, 75), _temp, 0.7f);


            // The pack total is shown out of 180, which is 60 levels times 3 stars. The text is
            // right-aligned 10 pixels from the screen edge, and the star icon sits 20 pixels
            // further left.
            MainPage.Instance.DrawMultiLingualStringUsingFont((_starPerPack.ToString() + "/180"), Vector2(Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont((_starPerPack + "/180"), .37f) - 10, 80), _temp, .37f);
            spriteBatch.Draw(_levelPage, Vector2(Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont((_starPerPack + "/180"), 0.37f) - 30, 70), GamePlay.Instance._sprites["levelStar"]._source, Color.White, GamePlay.Instance._sprites["levelStar"].angle, GamePlay.Instance._sprites["levelStar"].center, 0.45f, SpriteEffects.None, 0f);

            spriteBatch.End();

            base.Draw(gameTime);

        }

        public override void Update(GameTime gameTime)
        {
            // While the intro tween runs, the scroll offset copies the tween's Y. Once that Y
            // exactly equals _tweenFinalY, the flag switches control to drag input for good. Any
            // other final value would leave drags disabled.
            if (!isUpdate_ycord)
            {
                if (_tween.Location.Y == _tweenFinalY)
                {
                    isUpdate_ycord = true;
                }
                CurrentYCord = _tween.Location.Y;
            }
            // Gestures are read before checkTapping, so a tap recorded in this frame is resolved
            // in the same frame.
            updateLevel(gameTime);
            checkTapping();

            base.Update(gameTime);
        }


        public void DrawLevel()
        {

            for (int row = 0; row < NumberOfRow; ++row)//current 15 row is available
            {
                 for (int coloumn = 0; coloumn < NumberOfColoumn; ++coloumn)//current 4 coloumn is available
                {
                    // Button positions come from grid slot, gaps and scroll. Row 2, column 1 lands
                    // at X = xGap + 100 and Y = 175 + 200 + CurrentYCord. checkTapping repeats
                    // this formula, so the two must stay in step.
                    levelButtonPosition.X = (xGap) + (button_width + xGapBetweenButtons) * coloumn;
                    levelButtonPosition.Y = (ygap) + (button_height + yGapBetweenButtons) * row + CurrentYCord;

                    // Level number for the slot. With initialNumber_of_page at 0 (set in
                    // ReInitialize), row 2, column 1 gives 4 * 2 + 1 + 1 = 10, which indexes
                    // _starList[9].
                    temp = initialNumber_of_page + ((NumberOfColoumn) * row + coloumn + 1);
                    str1 = Convert.ToString(temp);
                    lengthOfInt = str1.Length;

                    // Makes sure the first level is always shown unlocked, even when the saved
                    // progress is 0.
                    if (actualLevel == 0) actualLevel = 1;

                    if (actualLevel >= temp)
                    {
                        spriteBatch.Draw(_levelPage, levelButtonPosition, GamePlay.Instance._sprites[_unlock]._source, Color.White);
                        float x1 = (button_width - MainPage.Instance.GetMultiLingualStringLengthFont(str1, 0.45f)) / 2;
                        MainPage.Instance.DrawMultiLingualStringUsingFont(str1, Vector2(levelButtonPosition.X + x1, levelButtonPosition.Y + 30), _temp, 0.45f);

                        // One, two or three small stars go at x offsets 18.6, 40.6 and 63.6 below
                        // the number. Any other count draws no stars.
                        switch (_starList[temp - 1])
                        {
                            case 1:
                                spriteBatch.Draw(_levelPage, Vector2(levelButtonPosition.X + 18.6f, levelButtonPosition.Y + 54), GamePlay.Instance._sprites["levelStar"]._source, Color.White, GamePlay.Instance._sprites["levelStar"].angle, GamePlay.Instance._sprites["levelStar"].center, 0.28f, SpriteEffects.None, 0f);
                                break;
                            case 2:
                                spriteBatch.Draw(_levelPage, Vector2(levelButtonPosition.X + 18.6f, levelButtonPosition.Y + 54), GamePlay.Instance._sprites["levelStar"]._source, Color.White, GamePlay.Instance._sprites["levelStar"].angle, GamePlay.Instance._sprites["levelStar"].center, 0.28f, SpriteEffects.None, 0f);
                                spriteBatch.Draw(_levelPage, Vector2(levelButtonPosition.X + 40.6f, levelButtonPosition.Y + 54), GamePlay.Instance._sprites["levelStar"]._source, Color.White, GamePlay.Instance._sprites["levelStar"].angle, GamePlay.Instance._sprites["levelStar"].center, 0.28f, SpriteEffects.None, 0f);
                                break;
                            case 3:
                                spriteBatch.Draw(_levelPage, Vector2(levelButtonPosition.X + 18.6f, levelButtonPosition.Y + 54), GamePlay.Instance._sprites["levelStar"]._source, Color.White, GamePlay.Instance._sprites["levelStar"].angle, GamePlay.Instance._sprites["levelStar"].center, 0.28f, SpriteEffects.None, 0f);
                                spriteBatch.Draw(_levelPage, Vector2(levelButtonPosition.X + 40.6f, levelButtonPosition.Y + 54), GamePlay.Instance._sprites["levelStar"]._source, Color.White, GamePlay.Instance._sprites["levelStar"].angle, GamePlay.Instance._sprites["levelStar"].center, 0.28f, SpriteEffects.None, 0f);
                                spriteBatch.Draw(_levelPage, Vector2(levelButtonPosition.X + 63.6f, levelButtonPosition.Y + 54), GamePlay.Instance._sprites["levelStar"]._source, Color.White, GamePlay.Instance._sprites["levelStar"].angle, GamePlay.Instance._sprites["levelStar"].center, 0.28f, SpriteEffects.None, 0f);
                                break;
                        }
                    }
                    else
                    {
                        // Locked buttons show their number larger, in light gray and lower down,
                        // with no stars.
                        spriteBatch.Draw(_levelPage, levelButtonPosition, GamePlay.Instance._sprites[_lock]._source, Color.White);
                        float x = (button_width - MainPage.Instance.GetMultiLingualStringLengthFont(str1, 0.55f)) / 2;
                        MainPage.Instance.DrawMultiLingualStringUsingFont(str1, Vector2(levelButtonPosition.X + x, levelButtonPosition.Y + 48), Color.LightGray, 0.55f);
                    }
                }
            }
        }

        public void updateLevel(GameTime gameTime)
        {

            if (!TouchPanel.IsGestureAvailable)
                gestureCounter = 0;

            // Drains every queued gesture each frame, so several drags in one frame add up and
            // only the first tap is kept.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();

                switch (gesture.GestureType)
                {
                    case GestureType.VerticalDrag:
                        if (isUpdate_ycord)
                        {
                            // Dragging is only applied after the intro tween has finished. The
                            // offset is clamped between 0 (grid at its top) and -1030 (fully
                            // scrolled).
                            CurrentYCord += gesture.Delta.Y;
                            if (CurrentYCord > 0)
                            {
                                CurrentYCord = 0;
                            }
                            if (CurrentYCord < -1030)
                            {
                                CurrentYCord = -1030;

                            }



                        }
                        break;
                    case GestureType.Tap:
                        // Taps on the ad area are ignored. A tap on the back tile returns to the
                        // castle screen. Any other tap is stored for checkTapping, and later taps
                        // are ignored while one is pending.
                        if (!screenManager.isClickOnAdd())
                        {
                            if (screenManager.checkPoints(Vector2(30, 710), GamePlay.Instance._assets[18].Width, GamePlay.Instance._assets[18].Height))
                            {
                                AudioManager.PlaySound("click");
                                screenManager.setCurrentScreen(CastleScreen.Instance, false, false);//back tile
                            }
                            else
                            {
                                if (!isTap)
                                {
                                    isTap = true;
                                    tappingPosition = gesture.Position;
                                    counter = 0;
                                }
                            }
                        }
                        break;
                }
            }
        }

        public void checkTapping()
        {
            if (isTap)
            {
                // Every one of the 60 button rectangles is tested against the stored tap, using
                // the current scroll offset.
                for (int row = 0; row < NumberOfRow; ++row)
                {
                    for (int coloumn = 0; coloumn < NumberOfColoumn; ++coloumn)
                    {
                        levelButtonPosition.X = (xGap) + (button_width + xGapBetweenButtons) * coloumn;
                        levelButtonPosition.Y = (ygap) + (button_height + yGapBetweenButtons) * row + CurrentYCord;


                        counter++;
                        if (new Rectangle((Convert.ToInt32(levelButtonPosition.X)), (Convert.ToInt32(levelButtonPosition.Y)), button_width, button_height).Contains(Convert.ToInt32(tappingPosition.X), Convert.ToInt32(tappingPosition.Y)))
                        {
                            // The click plays for locked and unlocked buttons alike, but only an
                            // unlocked level starts play.
                            AudioManager.PlaySound("click");
                            int j = initialNumber_of_page + ((NumberOfColoumn) * row + coloumn + 1);

                            if (actualLevel >= j)
                            {
                                // Converts back to a global level number, so castle 2 and button 5
                                // give GamePlay level 125. The number within the castle goes to
                                // GameSummary.numericValue[1].
                                GamePlay.Instance.actualLevel = selectedCastle * 60 + j;
                                GameSummary.numericValue[1] = j;

                                screenManager.setCurrentScreen(GamePlay.Instance, false, false);
                            }
                            
                            counter = 0;
                            isTap = false;
                        }
                        if (counter > NumberOfRow * NumberOfColoumn)
                        {
                            counter = 0;
                            isTap = false;
                        }
                    }
                }
                // Clears the pending tap after the full scan, so a tap that misses every button is
                // dropped.
                isTap = false;
            }
        }

        /// <summary>
        /// The hardware back key goes to the same castle screen as the back tile, but without the
        /// click sound.
        /// </summary>
        public void onBackKey()
        {
            screenManager.setCurrentScreen(CastleScreen.Instance, false, false);
        }
    }
}
