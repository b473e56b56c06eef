/*
 * Shows the end-of-level overlay. On a completed level it shows a sliding "Level Complete" panel
 * with three buttons and up to three animated stars. On a failed level it shows a fixed "Level
 * Failed" panel with two buttons. Initialize creates the slide tween once, and ReInitialize then
 * resets the slide, stars and click state for a new result. Update waits for the slide to finish,
 * reads taps into an action code, and a few frames later acts on it by moving to MainPage,
 * CastleScreen or back into GamePlay.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Collections.Generic;
using System;
using System.Net.Http;
using System.Xml.Linq;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Microsoft.Xna.Framework.Audio;

/* This screen is displayed when a game is over or a level is complete
 */

namespace Roll_the_ball
{
    sealed class GameSummary:GameScreen
    {
        public Texture2D gameSummaryImage;
        private bool isButtonClicked = false;
        public static int[] numericValue = new int[4];    
        /// <summary>
        /// Holds a pending action code, not a button index. A tap on menu stores 1, retry 2 and
        /// next 0, and onBackKey stores 3; -1 means nothing is pending. Update's delayed switch
        /// dispatches on these codes.
        /// </summary>
        public int buttonClicked = -1; //Variable value changes according to button is being clicked
        /// <summary>
        /// Set from outside before this screen is used. It picks the complete or failed panel and
        /// decides which buttons are hit-tested. It also decides whether Update waits for the slide
        /// before reading taps. Every button action clears it.
        /// </summary>
        public static bool isLevelComplete = false;  // Determines whether level is complete or not
        private static GameSummary gameSummary = null;
        private List<Star> _listOFStars = new List<Star>(); // Text Information
        /// <summary>
        /// Becomes true once the complete panel's slide offset reaches 0, or at once on a failed
        /// level. No gestures are read while it is false.
        /// </summary>
        private bool canDetectTouch = false; //It is set to false upto the end of displaying of the screen
        /// <summary>
        /// Location.X is a horizontal offset added to the complete panel, its caption, its buttons
        /// and its move text. ReInitialize starts it at -240.
        /// </summary>
        private TweenAccesors.TweenObject _tween;   //Object which is used to manage sliding of Message Box
        private float text_scaling;              //Fixed scaling of words in the screen is defined
        /// <summary>
        /// Private, so the only instance comes from Instance. It turns on the bottom ad slot and
        /// the banner, and limits TouchPanel's enabled gestures to taps.
        /// </summary>
        private GameSummary()
        {
            isBottomAddAvailable = true;
            isTopAddAvailable = false;
            isBannerAvailable = true;
            myGestureType = GestureType.Tap;
        }

        //--------It returns the existing instance only,it is a singleton so an object of this class can be made only once-----
        public static GameSummary Instance
        {
            get
            {
                // Created lazily on first access. Initialize must still run on it before
                // ReInitialize, because ReInitialize reads the tween that Initialize creates.
                if (gameSummary == null)
                    gameSummary = new GameSummary();
                return gameSummary;
            }
        }

        //------------Initializations of the variable which change according to language of the screen--------------
        public override void Initialize()
        {
            switch (ScreenManager.language)
            {
                case ScreenManager.Language.English:
                    text_scaling = 0.25f;
                    break;
                case ScreenManager.Language.NonEnglish:
                    text_scaling = (float)0.43;
                    break;
            }
            // The tween exists only after this call; ReInitialize and every draw and update path
            // read its Location.
            _tween = new TweenAccesors.TweenObject();
            base.Initialize();
        }

        //-----------Re initialization of parameters which are used each level is complete-----------
        public override void ReInitialize()
        {
            // Starts the panel shifted 240 pixels left, with an overshooting ease. Update starts
            // the stars and opens touch only when Location.X reads exactly 0, so the X tween set
            // up here has to finish on 0.
            _tween.Location = Vector2(-240, 0);
            _tween.Equation =  TweenEngine.TweenEquations.easeOutBack;
            screenManager.UpdateTween(_tween, TweenAccesors.Vector2Accessor.X, 1.5f, 240);
            isButtonClicked = false;
            if (isLevelComplete)
            {
                // Plays title0 or title1, since the upper bound of Random.Next is exclusive.
                AudioManager.PlaySound("title" + MainPage.ran.Next(0, 2));
                //-----Adding Stars according to the moves----

                if (GamePlay.Instance.moves > GamePlay.Instance.totalTurns)
                    starNumber = 27;
                else starNumber = 26;
                //------------------------------------------

                _listOFStars.Clear();
                // Places the three stars around the centre of the levelStar sprite. Each x is the
                // centred sprite's left edge plus half its width, then -76, 0 or +76. The outer
                // two sit 11 pixels lower, are tilted ±20 degrees and are scaled to 0.8. Example
                // with a 480-wide viewport and a 300-wide sprite: (480-300)/2 + 150 = 240, so the
                // stars sit at x 164, 240 and 316. Only the first GamePlay.starCount are started
                // and drawn, so starCount must stay within 0 to 3.
                _listOFStars.Add(new Star(Vector2(((Device_Width - GamePlay.Instance._sprites["levelStar"]._source.Width) / 2) + GamePlay.Instance._sprites["levelStar"]._source.Width / 2 - 76, 291 + GamePlay.Instance._sprites["levelStar"]._source.Height / 2), MathHelper.ToRadians(-20), 1, Vector2(0.8f, 0.8f), 1));
                _listOFStars.Add(new Star(Vector2(((Device_Width - GamePlay.Instance._sprites["levelStar"]._source.Width) / 2) + GamePlay.Instance._sprites["levelStar"]._source.Width / 2, 280 + GamePlay.Instance._sprites["levelStar"]._source.Height / 2), 0, 21, Vector2(1, 1), 2));
                _listOFStars.Add(new Star(Vector2(((Device_Width - GamePlay.Instance._sprites["levelStar"]._source.Width) / 2) + GamePlay.Instance._sprites["levelStar"]._source.Width / 2 + 76, 291 + GamePlay.Instance._sprites["levelStar"]._source.Height / 2), MathHelper.ToRadians(20), 41, Vector2(0.8f, 0.8f), 3));
            }
            // Restores the unpressed names that a tap replaced with the -pressed names.
            _btn[0] = "btn-menu";
            _btn[1] = "btn-retry";
            _btn[2] = "btn-next";
            // Drops leftover state from the previous result. The stars restart, taps wait for the
            // slide again, and any pending action code is discarded.
            start = false;
            canDetectTouch = false;
            buttonClicked = -1;
            MainPage.GetCScoreList();
            base.ReInitialize();
        }

       
        public string[] _btn = new string[3];

        //-------------Loads the resources------------
        public override void LoadContent()
        {
            base.LoadContent();
        }

        //------------All drawings are done below---------
        public override void Draw(GameTime gameTime)
        {
            // The constant lets the bool be switched on: true draws the complete panel and false
            // falls to the failed one.
            const bool complete = true;
            spriteBatch.Begin();

            //-------Background is drawn in this screen--------
            spriteBatch.Draw(screenManager.blank, Rectangle(0, 0, Device_Width, Device_Height), Microsoft.Xna.Framework.Color.Black * 0.7f);
            
            //if level is completed before completion of moves then it is a complete level else a failed level
            switch (isLevelComplete)
            {
                case complete:
                    //--draws a message which tells level complete
                    DrawCompleteAlertScreen();
                    break;
                default:
                    //--draws a message which tells level failed
                    DrawFailedAlertScreen();
                    break;
            }
            // The batch is ended before base.Draw because the base opens its own Begin/End pair
            // for the banner ad. SpriteBatch refuses Begin while a batch is open. The banner is
            // therefore drawn over the panel.
            spriteBatch.End();
            base.Draw(gameTime);
        }


        //------If the level is not completed and moves finished then this screen is drawn------
        private void DrawGameOver()
        {
            string s = wordsList[2]; // Game Over
            float fdrawPosition1 = (Device_Width - s.Length * 25 * (_tween.Location.X - (text_scaling + .04f))) / 2; //Gets position so that it is drawn in the center of height
            s = wordsList[3] + " : " + MainPage.BestScore; // Best: 2400
            float fdrawPosition2 = (Device_Width - s.Length * 25 * (_tween.Location.X - (text_scaling + .04f))) / 2; //Gets position so that it is drawn in the center of height
            s = wordsList[4] + " : " + GamePlay.Instance._score; // Score: 1000
            float fdrawPosition3 = (Device_Width - s.Length * 25 * (_tween.Location.X - (text_scaling + .04f))) / 2; //Gets position so that it is drawn in the center of height

        }
        public override void SetAdRectangle()
        {
            // Places a 400 by 60 ad strip at the top, 40 pixels in, which centres it on a 480-wide
            // viewport.
            screenManager.adProviderRectangle = Rectangle(40, 0, 400, 60);
            base.SetAdRectangle();
        }
        //------If the level is not completed and moves finished then this screen is drawn------
        private void DrawFailedAlertScreen()
        {
            // This 50% black layer on top of the 70% one from Draw darkens the game further behind
            // the panel.
            spriteBatch.Draw(screenManager.blank, Rectangle(0, 0, Device_Width, Device_Height), Microsoft.Xna.Framework.Color.Black * 0.5f);
            // The failed panel is centred and, unlike the complete panel, ignores the slide
            // offset.
            spriteBatch.Draw(GamePlay.Instance._assets[15], Vector2((Device_Width - GamePlay.Instance._assets[15].Width) / 2, (Device_Height - GamePlay.Instance._assets[15].Height) / 2), Color.White);
            // The caption is centred by subtracting its measured width at scale 0.37 from the
            // viewport width and halving the rest.
            MainPage.Instance.DrawMultiLingualStringUsingFont("Level Failed", Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("Level Failed", 0.37f)) / 2, 248), MessageBox.Instance._textColor, 0.37f);
            // Draws the menu and retry buttons around the image centre. Adding half the size puts
            // each top-left corner at (160 + i*100, 505), the same corners Update hit-tests on a
            // failed level.
            for(int i=0;i<2;++i)
                spriteBatch.Draw(GamePlay.Instance._assets[16 + i], Vector2(160 + i * 100 + GamePlay.Instance._assets[16 + i].Width / 2, 505 + GamePlay.Instance._assets[16 + i].Height / 2), null, Color.White, 0, Vector2(GamePlay.Instance._assets[16 + i].Width / 2, GamePlay.Instance._assets[16 + i].Height / 2), 1.0f, SpriteEffects.None, 0);
        }

        //------If the level is completed before moves then this screen is drawn------
        private void DrawCompleteAlertScreen()
        {
            spriteBatch.Draw(screenManager.blank, Rectangle(0, 0, Device_Width, Device_Height), Microsoft.Xna.Framework.Color.Black * 0.5f);
            // Panel, caption, buttons and move text all add _tween.Location.X, so they slide in
            // together.
            spriteBatch.Draw(GamePlay.Instance._assets[10], Vector2((Device_Width - GamePlay.Instance._assets[10].Width) / 2 + _tween.Location.X, (Device_Height - GamePlay.Instance._assets[10].Height) / 2), Color.White);
            MainPage.Instance.DrawMultiLingualStringUsingFont("Level Complete", Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("Level Complete", 0.37f)) / 2 + _tween.Location.X, 253), MessageBox.Instance._textColor, 0.37f);
            // Button top-left corners land at x 110, 210 and 310 plus the offset, with y 505.
            // Update hit-tests these corners without the offset, which lines up only because taps
            // are ignored until the offset is 0.
            for (int i = 0; i < 3; ++i)
                spriteBatch.Draw(GamePlay.Instance._assets[16 + i], Vector2(110 + i * 100 + GamePlay.Instance._assets[16 + i].Width / 2 + _tween.Location.X, 505 + GamePlay.Instance._assets[16 + i].Height / 2), null, Color.White, 0, Vector2(GamePlay.Instance._assets[16 + i].Width / 2, GamePlay.Instance._assets[16 + i].Height / 2), 1.0f, SpriteEffects.None, 0);
            // Stars are drawn at their own positions with no slide offset, so they stay put while
            // the panel moves.
            for (int i = 0; i < GamePlay.Instance.starCount; ++i)
                _listOFStars[i].Draw(spriteBatch,Vector2(0,0));
           
                // Star mode shows no move count. With a nonzero _bestMoves, moves and best sit
                // side by side at x 140 and 260 plus the offset; otherwise the moves text is
                // centred.
                if (GamePlay.Instance.modeString != "Star")
                {
                    if (GamePlay.Instance._bestMoves != 0)
                    {
                        MainPage.Instance.DrawMultiLingualStringUsingFont("Moves: " + GamePlay.Instance.moves ?? "", Vector2(140 + _tween.Location.X, 475), MessageBox.Instance._textColor, 0.37f);
                        MainPage.Instance.DrawMultiLingualStringUsingFont("Best: " + GamePlay.Instance._bestMoves ?? "", Vector2(260 + _tween.Location.X, 475), MessageBox.Instance._textColor, 0.37f);
                    }
                    else
                        MainPage.Instance.DrawMultiLingualStringUsingFont("Moves: " + GamePlay.Instance.moves ?? "", Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("Moves: " + GamePlay.Instance.moves ?? "", 0.37f)) / 2 + _tween.Location.X, 475), MessageBox.Instance._textColor, 0.37f);
                }
            }
        /// <summary>
        /// starNumber becomes 27 in ReInitialize when moves exceeded totalTurns, else 26. delay
        /// counts Update calls between a tap and its action.
        /// </summary>
        private int starNumber = 0, delay = 0;
        /// <summary>
        /// Set once the stars have been started; from then on Update moves them every frame instead
        /// of watching the slide.
        /// </summary>
        private bool start = false;
        //----------------Logic of the screen----------------
        public override void Update(GameTime gameTime)
        {

            MessageBox.Instance.UpdateScale(1);
            // A failed level skips the slide wait and opens touch at once.
            if (isLevelComplete)
            {
                if (start == false)
                {
                    // Exact comparison: the stars start and touch opens only once the offset is
                    // exactly 0.
                    if (_tween.Location.X == 0)
                    {
                        for (int i = 0; i < GamePlay.Instance.starCount; ++i)
                            _listOFStars[i].Start();
                        start = true;
                        canDetectTouch = true;
                    }
                }
                else
                {
                    for (int i = 0; i < GamePlay.Instance.starCount; ++i)
                        _listOFStars[i].Movement();
                }
            }
            else
                canDetectTouch = true;

            if (isButtonClicked == true)
            {
                // The action is held back a few frames. The tap frame leaves delay at 0, the next
                // three Updates raise it to 3, and the fourth runs the action and resets delay to
                // 0.
                if (delay < 3)
                    delay++;
                else
                {
                    delay = 0;
                    //---------contains task to be done on the background with respect to button clicked on the screen--
                    switch (buttonClicked)
                    {
                        // Menu: clears the result flags and goes to MainPage.
                        case 1:
                            isButtonClicked = false;
                            isLevelComplete = false;
                            GamePlay.isGameSummaryPage = false;
                            screenManager.setCurrentScreen(MainPage.Instance,false,false);
                            buttonClicked = -1;
                            break;
                        // Next: isLevelComplete is read here before it is cleared below.
                        case 0:
                            isButtonClicked = false;
                            //--when level complete the next level is played
                            if (isLevelComplete)
                            {
                                // Every 60th levelNumber (60, 120, ...) goes to CastleScreen.
                                // Otherwise actualLevel advances and GamePlay is rebuilt. When
                                // settingArray[2] is 0, the feedback helper also starts on every
                                // 25th actualLevel (25, 50, ...).
                                if (GamePlay.levelNumber % 60 == 0)
                                {
                                    GamePlay.isGameSummaryPage = false;
                                    screenManager.swapScreen();
                                    screenManager.setCurrentScreen(CastleScreen.Instance,false,false);
                                }
                                else
                                {
                                    GamePlay.Instance.actualLevel++;
                                    screenManager.swapScreen();
                                    GamePlay.Instance.ReInitialize();
                                    if (MainPage.settingArray[2] == 0 && GamePlay.Instance.actualLevel % 25 == 0)
                                        Roll_the_ball.Helpers.FeedbackHelper.Default.Initialise(true);
                                }
                            }
                            else if (GamePlay.isTimerMode) // When in Timer mode it check the condition is again plays the level
                            {
                                // In timer mode, TimerModeReinitialize runs before
                                // GamePlay.ReInitialize rebuilds the level.
                                GamePlay.Instance.TimerModeReinitialize();
                                screenManager.swapScreen();
                                GamePlay.Instance.ReInitialize();
                            }
                            else
                            {
                                screenManager.swapScreen();
                                GamePlay.Instance.ReInitialize();
                            }
                            isLevelComplete = false;
                            buttonClicked = -1;
                            break;
                        // Retry replays the level, with the same timer-mode reset first.
                        case 2:
                            isLevelComplete = false;
                            isButtonClicked = false;
                            if (GamePlay.isTimerMode)
                            {
                                GamePlay.Instance.TimerModeReinitialize();
                                screenManager.swapScreen();
                                GamePlay.Instance.ReInitialize();
                            }
                            else
                            {
                                screenManager.swapScreen();
                                GamePlay.Instance.ReInitialize();
                            }
                            buttonClicked = -1;
                            break;
                        // Back key: goes to CastleScreen whatever the result.
                        case 3:
                            isButtonClicked = false;
                            isLevelComplete = false;
                            GamePlay.isGameSummaryPage = false;
                            screenManager.setCurrentScreen(CastleScreen.Instance,false,false);
                            break;
                    }
                }
            }
            if (canDetectTouch)
            {
                // Drains all queued gestures this frame. A tap on the ad stops reading, and any
                // later gestures stay queued for the next Update.
                while (TouchPanel.IsGestureAvailable)
                {
                    gesture = TouchPanel.ReadGesture();
                    if (gesture.GestureType == GestureType.Tap && canDetectTouch == true)
                    {
                        if (screenManager.isClickOnAdd())
                            break;
                        if (isLevelComplete)
                        {
                            // Hit-tests each button by the top-left corner and size it is drawn
                            // with. A later tap, in the same frame or before the delay runs out,
                            // replaces the pending code.
                            for (int i = 0; i < 3; ++i)
                                if (screenManager.checkPoints(Vector2(110 + i * 100, 505), GamePlay.Instance._assets[16 + i].Width, GamePlay.Instance._assets[16 + i].Height))
                                    switch (i)
                                    {
                                        case 0:
                                            _btn[0] = "btn-menu-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 1;
                                            break;
                                        case 1:
                                            _btn[1] = "btn-retry-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 2;
                                            break;
                                        case 2:
                                            _btn[2] = "btn-next-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 0;
                                            break;
                                    }
                        }
                        else
                            for (int i = 0; i < 2; ++i)
                                if (screenManager.checkPoints(Vector2(160 + i * 100, 505), GamePlay.Instance._assets[16 + i].Width, GamePlay.Instance._assets[16 + i].Height))
                                    switch (i)
                                    {
                                        case 0:
                                            _btn[0] = "btn-menu-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 1;
                                            break;
                                        case 1:
                                            _btn[1] = "btn-retry-pressed";
                                            isButtonClicked = true;
                                            buttonClicked = 2;
                                            break;
                                    }
                        //Check in each screen are done in similar fashion
                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Queues the back action through the same frame delay as a tap. It runs even while
        /// canDetectTouch is false, since the delay block does not check that flag.
        /// </summary>
        public void onBackKey()
        {
            buttonClicked = 3;
            isButtonClicked = true;
        }
    }
}
