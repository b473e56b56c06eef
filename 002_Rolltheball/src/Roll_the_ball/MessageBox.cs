/*
 * Shows a single shared overlay screen in one of two modes, chosen in ReInitialize: a quit
 * question when the faded screen is MainPage, and otherwise a pause panel with three buttons.
 * Initialize builds four tween sprites, with the panel in slot 0 and the buttons in slots 1 to 3.
 * ReInitialize resets the click state and starts the panel move and the staggered button pop-in.
 * Draw renders the chosen mode over a dimmed backdrop, and Update turns taps into actions. In
 * pause mode a tap only records the button and starts an exit tween; the screen change comes on a
 * later Update, once the panel's X reaches 740. UpdateScale is a separate press-pulse helper
 * driven by isClick and _scale.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using TweenAccesors;
using TweenEngine;
using Windows.Storage;
#endregion

namespace Roll_the_ball
{
    sealed class MessageBox : GameScreen
    {
        /// <summary>
        /// Rebuilt by UpdateScale when a press pulse ends, then given an elastic ease and handed to
        /// screenManager.UpdateTween.
        /// </summary>
        TweenObject _tweenObject;
        Texture2D[] Button = new Texture2D[2];
        int clickedButton = 0;
        bool isStart;
        /// <summary>
        /// Slot 0 is the pause panel and slots 1 to 3 are the buttons. Draw paints them in index
        /// order, so the panel lies under the buttons. Update reads slot 0's X and slot 3's scale
        /// to time screen changes and input.
        /// </summary>
        TweenTexture2D[] _tweenAnimations = new TweenTexture2D[4];
        int[] button = new int[] { 5, 8, 10, 6 };    
        /// <summary>
        /// Holds one pulse step per button, from 0 to 4, advanced by UpdateScale.
        /// </summary>
        public int[] _scale = new int[3];
        /// <summary>
        /// Set to start a button's pulse. UpdateScale clears it when the step hits 4, after which
        /// the step counts back down.
        /// </summary>
        public bool[] isClick = new bool[3];
        /// <summary>
        /// Gates both the delayed action at the top of Update and all work in UpdateScale.
        /// ReInitialize resets it.
        /// </summary>
        public bool isButtonClicked = false;
        private static MessageBox massageBox;
        /// <summary>
        /// _textColor is used for the "Paused" title, and _temp for every string in the quit
        /// dialogue.
        /// </summary>
        public Color _textColor = new Color(166, 83, 38);
        public Color _temp = new Color(194, 158, 85);
        public massageState drawMassageOn;
        /// <summary>
        /// Reset to Device_Width on every ReInitialize and shared through the static field.
        /// </summary>
        public static int leftGap = 0;
        /// <summary>
        /// Set in each ReInitialize. It selects both the Draw layout and the tap handling in
        /// Update.
        /// </summary>
        bool isExitDialogue = false;
        int delay;
        /// <summary>
        /// Private, so the only object comes from Instance. It turns off the top ad, turns on the
        /// bottom ad and banner, and sets the gesture type to Tap, the only gesture Update acts on.
        /// </summary>
        MessageBox()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = true;
            isBannerAvailable = true;
            this.myGestureType = GestureType.Tap;
        }

        public static MessageBox Instance
        {

            // Creates the screen on first read and returns the same object afterwards, so fields
            // persist between openings; ReInitialize is what resets them.
            get
            {
                if (massageBox == null)
                {
                    massageBox = new MessageBox();
                }
                return massageBox;
            }
        }

        public override void Initialize()
        {
            _tweenObject = new TweenObject();
            // The panel starts at (500, 400) at full size, and ReInitialize puts it back here
            // before each opening.
            _tweenAnimations[0] = new TweenTexture2D(GamePlay.Instance._assets[15], Vector2(500, 400), Vector2(1, 1), 0, Color.White, "");
            // Button centres are half a texture size from the top-left corner (110 + i*100, 505)
            // that Update hit-tests. For example, i = 1 with an 80-pixel-wide texture gives a
            // centre X of 210 + 40 = 250. Scale 0 keeps the buttons invisible until they are
            // grown.
            for (int i = 0; i < 3; i++)
            {
                _tweenAnimations[i + 1] = new TweenTexture2D(GamePlay.Instance._assets[16 + i], Vector2(110 + (i * (100)) + GamePlay.Instance._assets[16 + i].Width / 2, 505 + GamePlay.Instance._assets[16 + i].Height / 2), Vector2(0, 0), 0, Color.White, "");
            }
            // Text_Scaling becomes 0.7 for English and 0.5 for NonEnglish; any other language
            // value leaves it unchanged.
            switch (ScreenManager.language)
            {
                case ScreenManager.Language.English:
                    Text_Scaling = 0.7f;
                    break;
                case ScreenManager.Language.NonEnglish:
                    Text_Scaling = 0.5f;
                    break;
            }
            base.Initialize();
        }
        public override void ReInitialize()
        {
            AudioManager.PlaySound("popup");
            // Opening over the main page means the player is leaving the game, so the quit
            // question replaces the pause panel.
            if (ScreenManager.fadedGameScreen == MainPage.Instance)
            {
                isExitDialogue = true;
            }
            else
            {
                isExitDialogue = false;
            }
            // Clears every press pulse, so leftover steps from a previous opening cannot trigger
            // the end-of-pulse action in UpdateScale.
            for (int i = 0; i < isClick.Length; i++)
            {
                isClick[i] = false;
                _scale[i] = 0;
            }
            isButtonClicked = false;
            MessageBox.leftGap = Device_Width;
            isStart = true;
            // -1 means no button has been chosen yet, and Update requires this before it accepts
            // pause-panel taps.
            clickedButton = -1;
            if (!isExitDialogue)
            {
                // The panel goes back to its start spot and is then handed to UpdateBall with the
                // target (240, 400).
                _tweenAnimations[0].setScale(1, 1);
                _tweenAnimations[0].setPosition(500, 400);
                screenManager.UpdateBall(_tweenAnimations[0], Vector2(240, 400), false, true);
                float delay = 0.5f;
                for (int i = 0; i < 3; i++)
                {
                    // Buttons are recreated at scale 0 on each opening, so growth always starts
                    // from nothing. The local delay rises by 0.1 per button, giving start delays
                    // of 0.5, 0.6 and 0.7.
                    _tweenAnimations[i + 1] = new TweenTexture2D(GamePlay.Instance._assets[16 + i], Vector2(110 + (i * (100)) + GamePlay.Instance._assets[16 + i].Width / 2, 505 + GamePlay.Instance._assets[16 + i].Height / 2), Vector2(0, 0), 0, Color.White, "");
                    screenManager.UpdateBlock(_tweenAnimations[i + 1], Vector2(1, 1), "H", delay, 0.25f);
                    delay += 0.1f;
                }
            }
            base.ReInitialize();
        }
        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void SetAdRectangle()
        {
            // Reserves an 80-pixel strip across the top of the screen for ads. Update ignores taps
            // that land in the ad area.
            screenManager.adProviderRectangle = Rectangle(0, 0, Device_Width, 80);
            base.SetAdRectangle();
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            // Half-transparent black over the whole screen dims whatever lies beneath the popup.
            spriteBatch.Draw(screenManager.blank, Rectangle(0, 0, Device_Width, Device_Height), Color.Black * 0.5f);//backGround
            if (isExitDialogue)
            {
                // Each string is centred by subtracting its width, measured at the same scale used
                // to draw it. The Yes and No boxes at Y 380 and 460 must match the hit checks in
                // Update.
                spriteBatch.Draw(GamePlay.Instance._assets[22], Vector2((Device_Width - GamePlay.Instance._assets[22].Width) / 2, (Device_Height - GamePlay.Instance._assets[22].Height) / 2), Color.White);////draw backGround box
                MainPage.Instance.DrawMultiLingualStringUsingFont("Really want to quit a game?", Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("Really want to quit a game?", 0.27f)) / 2, 320), _temp, 0.27f);
                spriteBatch.Draw(GamePlay.Instance._assets[21], Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 380), Color.White);////draw button box
                MainPage.Instance.DrawMultiLingualStringUsingFont("Yes", Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("Yes", 0.37f)) / 2, 415), _temp, 0.37f);
                spriteBatch.Draw(GamePlay.Instance._assets[21], Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 460), Color.White);////draw button box
                MainPage.Instance.DrawMultiLingualStringUsingFont("No", Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("No", 0.37f)) / 2, 495), _temp, 0.37f);
            }
            else
            {

                for (int i = 0; i < _tweenAnimations.Length; i++)
                {
                    _tweenAnimations[i].Draw(spriteBatch);
                }
                // The title X is the centred position plus the panel's current X minus 243, so the
                // text travels with the panel. With the panel at X 240 it sits 3 pixels left of
                // centre. Y is 34 below the top of a vertically centred panel.
                MainPage.Instance.DrawMultiLingualStringUsingFont("Paused", Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("Paused", 0.5f)) / 2 - 243 + _tweenAnimations[0].getPosition().X - 0, (Device_Height - GamePlay.Instance._assets[15].Height) / 2 + 34), _textColor, 0.5f);
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
        /// <summary>
        /// Advances each button's pulse by one step per call, and does nothing unless
        /// isButtonClicked is set. When a pulse falls to 0 on the watched button, it clears
        /// isButtonClicked and starts an elastic tween. With screenNumber 0 the watched button is
        /// clickedButton and the tween object is this screen's; with 1 they come from GameSummary
        /// and GamePlay.
        /// </summary>
        public void UpdateScale(int screenNumber = 0)
        {
            if (isButtonClicked)
            {
                for (int i = 0; i < isClick.Length; i++)
                {
                    if (isClick[i])
                    {
                        // A pressed button rises 0, 1, 2, 3. At step 3 the check 3 + 1 < 4 fails,
                        // so the step is pinned at 4 and isClick is cleared, turning the pulse
                        // around.
                        if (_scale[i] + 1 < 4)
                        {
                            _scale[i]++;
                        }
                        else
                        {
                            _scale[i] = 4;
                            isClick[i] = false;
                        }
                    }
                    else
                    {
                        // The fall goes 4, 3, 2, 1. At step 1 the check 0 > 0 fails, so the step
                        // lands on 0 and the end-of-pulse branch runs. A button that is already at
                        // 0 and not pressed reaches that branch on the very first call.
                        if (_scale[i] - 1 > 0)
                        {
                            _scale[i]--;
                        }
                        else
                        {
                            _scale[i] = 0;

                            if (screenNumber == 0)
                            {
                                if (i == clickedButton)
                                {
                                    isButtonClicked = false;
                                    _tweenObject = new TweenObject();
                                    _tweenObject.Equation = TweenEquations.easeInOutElastic;
                                    _tweenObject.Location = Vector2(0, 0);
                                    screenManager.UpdateTween(_tweenObject, Vector2Accessor.X, 1, 600);
                                    isStart = false;
                                }
                            }
                            else if (screenNumber == 1)
                            {
                                if (i == GameSummary.Instance.buttonClicked)
                                {
                                    isButtonClicked = false;
                                    GamePlay.Instance._tweenObject = new TweenObject();
                                    GamePlay.Instance._tweenObject.Equation = TweenEquations.easeInOutElastic;
                                    GamePlay.Instance._tweenObject.Location = Vector2(0, 0);
                                    GameSummary.Instance.screenManager.UpdateTween(GamePlay.Instance._tweenObject, Vector2Accessor.X, 1, 600);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            // The chosen action runs only when the panel's X equals 740 exactly. Clearing
            // isButtonClicked afterwards stops it repeating on later frames.
            if (_tweenAnimations[0].getPosition().X == 740 && isButtonClicked)
            {
                switch (clickedButton)
                {
                    // Button 0 swaps and goes to CastleScreen, button 1 swaps and re-initialises
                    // GamePlay, and button 2 only swaps back.
                    case 0:
                        {
                            screenManager.swapScreen();
                            screenManager.setCurrentScreen(CastleScreen.Instance);
                        }
                        break;
                    case 1:
                        {
                            screenManager.swapScreen();
                            GamePlay.Instance.ReInitialize();
                        }
                        break;
                    case 2:
                        {
                            screenManager.swapScreen();
                        }
                        break;
                    default:
                        break;
                }
                isButtonClicked = false;
            }
            // Reads every queued gesture this frame. A break leaves any remaining gestures queued
            // for the next Update.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    // A tap on the ad area ends gesture handling for this frame.
                    if (screenManager.isClickOnAdd())//////getting point in ad container
                    {
                        break;
                    }
                    //if popup question is open
                    if (isExitDialogue)////if it is exit dialogue
                    {
                        // Yes exits the game and No swaps back; both boxes share the button
                        // texture's size.
                        if (screenManager.checkPoints(Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 380), GamePlay.Instance._assets[21].Width, GamePlay.Instance._assets[21].Height))////check yes clicked point
                        {
                            screenManager.Game.Exit();
                            break;
                        }
                        else if (screenManager.checkPoints(Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 460), GamePlay.Instance._assets[21].Width, GamePlay.Instance._assets[21].Height))////check no clicked point
                        {
                            screenManager.swapScreen();
                            break;
                        }
                    }
                    //if popup massage is open
                    else if (clickedButton == -1 && _tweenAnimations[3].getScale() == Vector2(1, 1))
                    {
                        // The 45-pixel square at (380, 220) acts as a close control and swaps back
                        // at once, without the exit tween.
                        if (screenManager.checkPoints(Rectangle(380, 220, 45, 45)))
                        {
                            screenManager.swapScreen();
                        }
                        else
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                // Hit boxes start at each button's top-left corner, matching the
                                // centres placed in Initialize and ReInitialize.
                                if (screenManager.checkPoints(Vector2(110 + (i * 100), 505), GamePlay.Instance._assets[16 + i].Width, GamePlay.Instance._assets[16 + i].Height))
                                {
                                    // Every case does the same thing: it records the button, flags
                                    // the click and tweens all four sprites. The X check at the
                                    // top of Update then waits for that tween.
                                    switch (i)
                                    {
                                        case 0:
                                            {
                                                isButtonClicked = true;
                                                clickedButton = i;
                                                for (int j = 0; j < _tweenAnimations.Length; j++)
                                                {
                                                    screenManager.UpdateTween(_tweenAnimations[j], SpriteAccessor.POS_XY, 0.5f, 500, false);
                                                }
                                            }
                                            break;
                                        case 1:
                                            {
                                                isButtonClicked = true;
                                                clickedButton = i;
                                                for (int j = 0; j < _tweenAnimations.Length; j++)
                                                {
                                                    screenManager.UpdateTween(_tweenAnimations[j], SpriteAccessor.POS_XY, 0.5f, 500, false);
                                                }
                                            }
                                            break;
                                        case 2:
                                            {
                                                isButtonClicked = true;
                                                clickedButton = i;
                                                for (int j = 0; j < _tweenAnimations.Length; j++)
                                                {
                                                    screenManager.UpdateTween(_tweenAnimations[j], SpriteAccessor.POS_XY, 0.5f, 500, false);
                                                }
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    // Stops at the first hit, so only one button can be chosen per
                                    // tap.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Value 0 swaps back, as button 2 does in Update. Value 1 swaps and re-initialises
        /// GamePlay, as button 1 does. Value 2 goes straight to MainPage without swapping.
        /// </summary>
        public void updtion(int updationValue)
        {
            switch (updationValue)
            {
                case 0:
                    {
                        screenManager.swapScreen();
                    }
                    break;
                case 1:
                    {
                        screenManager.swapScreen();
                        GamePlay.Instance.ReInitialize();
                    }
                    break;
                case 2:
                    {
                        screenManager.setCurrentScreen(MainPage.Instance);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
