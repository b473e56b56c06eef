/*
 * Runs the game's screens as one XNA component. It keeps a static list of loaded screens, sends
 * Update and back-button input to one current screen, and draws that screen, optionally over a
 * faded one that stays visible beneath it. setCurrentScreen loads and initializes a screen the
 * first time it is shown, and swapScreen returns to the screen underneath. Localized texts come
 * from a manager document, which lists text keys per screen class, and a language document, which
 * maps those keys to words; readXml merges them into each screen's wordsList, and the two
 * auto-adjust methods fit that text to buttons and screen width. The same component drives the
 * shared TweenManager through tween helpers, shows video and full-screen ads, and routes taps on
 * ad areas, so LoadContent must run before Draw, Update or any ad hit test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Windows.Storage;
using Roll_the_ball.Class_Files;
using VungleSDK;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Core;
using Windows.Networking.Connectivity;
using Windows.System;
using Windows.Storage.Streams;
using Windows.ApplicationModel.Store;
using Windows.Phone.System.UserProfile;
using System.Globalization;
using System.Linq.Expressions;
using System.Net.Http;
using TweenAccesors;
using TweenEngine;

namespace Roll_the_ball     // The namespace change for each Project 
{
    public class ScreenManager : DrawableGameComponent
    {
        public static Language language;
        /// <summary>
        /// Set to English whenever either loadXml loads the default language document.
        /// </summary>
        public enum Language
        {
            English,
            NonEnglish,
        }
        /// <summary>
        /// Publishes itself through GamePage.screenManager so other code can reach the active
        /// manager there. The game name set here is replaced in loadXml when the manager document
        /// has a GamePage element.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            GamePage.screenManager = this;
            isNewVersionAvailable = false;
            GameVersion = 10;
            ScreenManager.Game_Name = "Roll the ball";     //change the name here
            MainPage.GetCScoreList();     // for highscores
        }       //constructor to set the properties and references
        public ContentManager screenManagerContent;
        public SpriteBatch spriteBatch;
        public static SpriteFont GameFont;
        public static SpriteFont ArialFont;
        /// <summary>
        /// Latest gesture stored for the screens; the gesture overloads of checkPoints test against
        /// it, so it must be set before they are called.
        /// </summary>
        public static GestureSample gesture1;
        public Texture2D blank;
        public static Texture2D massageBox;
        public static MouseState mouseState1;
        /// <summary>
        /// Every screen shown so far, in the order first shown. It is static, so it outlives a
        /// single manager instance, and it is emptied in Initialize. Draw and Update look screens
        /// up here by reference, so the current screens must be in this list.
        /// </summary>
        public static List<GameScreen> gameScreens = new List<GameScreen>();
        /// <summary>
        /// Receives Update and back-key handling; readXml and the auto-adjust methods also work on
        /// this screen's wordsList.
        /// </summary>
        public static GameScreen updateableGameScreen;
        /// <summary>
        /// Drawn last, on top, each frame; setCurrentScreen and swapScreen keep it equal to
        /// updateableGameScreen.
        /// </summary>
        public static GameScreen drawableGameScreen;
        /// <summary>
        /// Screen drawn beneath drawableGameScreen while an overlay such as the message box or the
        /// ad dialogue is open; null when no overlay is open. swapScreen makes it current again.
        /// </summary>
        public static GameScreen fadedGameScreen;
        /// <summary>
        /// Set on every Draw to the screen drawn on top.
        /// </summary>
        public static GameScreen AddPageGameScreen;
        /// <summary>
        /// Full-viewport rectangle captured in LoadContent and covered by fade.
        /// </summary>
        Rectangle fadedRect;
        static List<string> workingList = new List<string>();
        /// <summary>
        /// Manager document: elements named after screen classes carry a comma-separated Texts list
        /// of keys, and GamePage elements carry AppName.
        /// </summary>
        public static XDocument languageManagerDocument;
        /// <summary>
        /// Language document whose vimapTag elements map each text key, used as an attribute name,
        /// to its displayed text.
        /// </summary>
        public static XDocument launguageDocument;
        private string currentCulture;
        public static string Game_Name;
        private float Button_BorderPercentage;
        private float TextScaling_Limit;
        /// <summary>
        /// Banner area tested by isClickOnAdd; a tap inside it opens the banner's click URL.
        /// </summary>
        public Rectangle adProviderRectangle;
        public static bool isBrowserLaunch;
        bool isMicrosoftAddAvailable;
        /// <summary>
        /// Set to true on every screen change made by setCurrentScreen and swapScreen.
        /// </summary>
        public static bool isScreenChange;
        public static int GameVersion;
        public static bool isNewVersionAvailable;
        public TweenManager tweenManager;
        public Texture2D promotion_sprite_sheet;
        /// <summary>
        /// Created in LoadContent. Draw, Update, isClickOnAdd and onBackKey all use it, so they
        /// need LoadContent to have run.
        /// </summary>
        internal static Full_Screen_Ad _fullScreenAds;
        public override void Initialize()
        {
            // Loads the language documents before any screen is shown, because readXml in
            // setCurrentScreen reads them.
            loadXml();
            // Accessors are registered with the static Tween class only when no manager exists
            // yet, so a repeated Initialize does not register them twice.
            if (this.tweenManager == null)
            {
                 tweenManager = new TweenManager();
            Tween.registerAccessor(typeof(TweenObject), new Vector2Accessor());         //to add Vector2 tweening to the engine
            Tween.registerAccessor(typeof(TweenTexture2D), new SpriteAccessor());       //to add Sprite tweening to the engine 
             
            }
            gameScreens.Clear();            //to clear any previous gameScreens
            base.Initialize();
        }       // To initialize

        protected override void LoadContent()
        {
            screenManagerContent = Game.Content;
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            promotion_sprite_sheet = screenManagerContent.Load<Texture2D>("promotion_banners");
            blank = screenManagerContent.Load<Texture2D>("blank");
            // Taken from the viewport once here, so fade keeps covering this size.
            fadedRect = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            _fullScreenAds = new Full_Screen_Ad(blank, screenManagerContent.Load<Texture2D>("downloadnow"), screenManagerContent.Load<Texture2D>("close_button"));
           
            base.LoadContent();
        }      // Load Content for playing
        public void CLoseAdDialogue()
        {
            // Swaps back only when the watch-ad overlay is current, so a call at any other time
            // leaves the screens unchanged.
            if (updateableGameScreen == WatchAd.Instance)
            {
                swapScreen();
            }
        }
        public void OpenAdDialogue()
        {
            // Opens the dialogue as an overlay, with the previous screen faded beneath it, only
            // when the SDK reports a playable ad; otherwise nothing happens.
            if (isAdAvailable())
            {
                setCurrentScreen(WatchAd.Instance, true, false);
            }
        }

        private bool isAdAvailable()
        {
            // Checks only the first placement in the page's placement array.
            bool b = GamePage.Instance.sdkInstance.IsAdPlayable(GamePage.Instance.placementArray[0]);
            if (b == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        async public void ShowVideoAds()
        {
            // Runs ShowAd on the page's UI dispatcher. Because this method is async void, callers
            // cannot await it.
            await GamePage.Instance.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, new DispatchedHandler(ShowAd));
        }

        async private void ShowAd()
        {
            // Availability is checked again at play time; if no ad can play, the dialogue is
            // closed instead of being left open.
            if (GamePage.Instance.sdkInstance.IsAdPlayable(GamePage.Instance.placementArray[0]))
            {
                // Music and the page's ad timer are stopped before playback starts.
                AudioManager.StopMusic();
                GamePage.Instance.Adtimer.Stop();
                await GamePage.Instance.sdkInstance.PlayAdAsync(new AdConfig());
            }
            else
            {
                CLoseAdDialogue();
            }
        }
        public void LoadAd()
        {
        }
        /// <summary>
        /// Builds a single-level Color texture directly from an uncompressed XNB stream, without
        /// the content pipeline. It returns null when the first three bytes are not X, N, B, or
        /// when the format version is neither 4 nor 5. Otherwise it skips a fixed 157 bytes, so
        /// only streams with exactly that layout load correctly. The surface format stored in the
        /// stream is read and ignored, so the pixel data must already be in Color layout. Disposing
        /// the reader at the end also closes the stream that was passed in.
        /// </summary>
        public static Texture2D TextureFromUncompressedXnbStream(GraphicsDevice graphicsDevice, Stream stream)
        {
            BinaryReader spriteSheetReader = new BinaryReader(stream);

            // Byte-order mark.                                ('X')   ('N')   ('B')    'w' or 'x')
            byte byteOrderMarker0 = spriteSheetReader.ReadByte();
            byte byteOrderMarker1 = spriteSheetReader.ReadByte();
            byte byteOrderMarker2 = spriteSheetReader.ReadByte();
            spriteSheetReader.ReadByte();  // We don't actually care whether it's windows or xbox content.

            if (byteOrderMarker0 != 'X' || byteOrderMarker1 != 'N' || byteOrderMarker2 != 'B') return null;

            // XNB format version.
            byte xnbFormatVersion = spriteSheetReader.ReadByte();
            spriteSheetReader.ReadByte();    // Game-specific flags (should be zero for textures.)
            if (xnbFormatVersion != 5 && xnbFormatVersion != 4) return null;
            spriteSheetReader.ReadInt32();   // Total XNB Size. 

            // Content reader looked at first byte to determine content type;
            // we just want our texture.

            // Length of TypeReader list + TypeReader names
            spriteSheetReader.ReadBytes(157);

            spriteSheetReader.ReadInt32();   // Surface format (the texture is always created as Color)
            int textureWidth = spriteSheetReader.ReadInt32();
            int textureHeight = spriteSheetReader.ReadInt32();
            int mipLevels = spriteSheetReader.ReadInt32();

            int expectedMipLevels = 1;

            Texture2D t = new Texture2D(graphicsDevice, textureWidth, textureHeight, false, SurfaceFormat.Color);


            // Every level's bytes are read so the stream stays aligned. Only levels below
            // expectedMipLevels are uploaded: level 0, the one level of the texture.
            for (int level = 0; level < mipLevels; level++)
            {
                int dataSize = spriteSheetReader.ReadInt32();
                byte[] data = spriteSheetReader.ReadBytes(dataSize);
                if (level < expectedMipLevels)
                {
                    t.SetData(level, null, data, 0, data.Length);
                }
            }
            spriteSheetReader.Dispose();
            return t;
        }

        /// <summary>
        /// Moves the object by relativeTargetPosition from its current value over duration seconds,
        /// using the easing equation stored on the object. The tween runs on tweenManager, so it
        /// advances only while Update runs.
        /// </summary>
        public void UpdateTween(TweenObject _tweenObject, int _accessor, float duration, float relativeTargetPosition)
        {
            Tween.to(_tweenObject, _accessor, duration).ease(_tweenObject.Equation).targetRelative(relativeTargetPosition).start(tweenManager);
        }

        /// <summary>
        /// With isNotRelativeTarget, the tween goes to an absolute value used for both components
        /// (for example, 1 gives (1, 1)) with easeOutBack. It also gets a random start delay
        /// between 0 and 1 second from MainPage.ran, so objects started together begin at different
        /// times. Otherwise it moves linearly by TargetPosition on the first component and by 0 on
        /// the second.
        /// </summary>
        public void UpdateTween(TweenTexture2D _tweenObject, int _accessor, float duration, float TargetPosition, bool isNotRelativeTarget = false)
        {
            if (isNotRelativeTarget)
            {
                Tween.to(_tweenObject, _accessor, duration).ease(TweenEquations.easeOutBack).target(TargetPosition,TargetPosition).Delay(((float)MainPage.ran.NextDouble())).start(tweenManager);
            }
            else
            {
                Tween.to(_tweenObject, _accessor, duration).ease(TweenEquations.easeNone).targetRelative(TargetPosition,0).start(tweenManager);
            }
          
        }

        /// <summary>
        /// Scales linearly to _blockScale after _delay seconds; duration defaults to 0.1 seconds.
        /// </summary>
        public void UpdateBlock(TweenTexture2D _tweenObject, Vector2 _blockScale, string _direction, float _delay,float duration = 0.1f)
        {
            Tween.to(_tweenObject, SpriteAccessor.SCALE_XY, duration).target(_blockScale.X, _blockScale.Y).ease(TweenEquations.easeNone).Delay(_delay).start(tweenManager);
        }
        /// <summary>
        /// Picks duration and easing by flag: a dialog box gets 0.5 s with easeOutBack, a bounce
        /// back gets 0.3 s with easeOutBack, and anything else gets 0.1 s linear. isDialogBox is
        /// checked first, so it wins when both flags are true.
        /// </summary>
        public void UpdateBall(TweenTexture2D _tween, Vector2 _target, bool isBaunceBack = false, bool isDialogBox = false)
        {
            if (isDialogBox)
            {
                Tween.to(_tween, SpriteAccessor.POS_XY, 0.5f).target(_target.X, _target.Y).ease(TweenEquations.easeOutBack).Delay(0).start(tweenManager);
            }
            else if (isBaunceBack)
            {
                Tween.to(_tween, SpriteAccessor.POS_XY, 0.3f).target(_target.X, _target.Y).ease(TweenEquations.easeOutBack).Delay(0).start(tweenManager);
            }
            else
            {
                Tween.to(_tween, SpriteAccessor.POS_XY, 0.1f).target(_target.X, _target.Y).ease(TweenEquations.easeNone).Delay(0).start(tweenManager);
            }

        }

        public void UpdateStar(TweenTexture2D _tweenObject, Vector2 _finalScale)
        {
            // Resetting the scale to zero first means the star always grows from nothing, even if
            // an earlier tween left it at full size.
            _tweenObject.setScale(0, 0);
            Tween.to(_tweenObject, SpriteAccessor.SCALE_XY, 0.1f).target(_finalScale.X, _finalScale.Y).ease(TweenEquations.easeNone).Delay(0).start(tweenManager);
        }

        public void UpdateHand(TweenTexture2D _tweenObject, Vector2 target, bool isRotateBolck = false)
        {
            // The rotate-block hint pulses the scale to 0.5 and back as a yoyo, with a repeat
            // count of 10.
            if (isRotateBolck)
            {
                Tween.to(_tweenObject, SpriteAccessor.SCALE_XY, 0.5f).target(0.5f,0.5f).ease(TweenEquations.easeNone).Delay(0).repeatYoyo(10, 0).start(tweenManager);
            }
            else
            {
                // Otherwise the hand slides to target in 0.5 s while fading toward 0.1
                // transparency over 2 s. The two tweens run in parallel, and the group repeats
                // with a count of 10 and no gap.
                Timeline.createParallel().beginParallel().
                    push(Tween.to(_tweenObject, SpriteAccessor.POS_XY, 0.5f).target(target.X, target.Y).ease(TweenEquations.easeNone)).
                    push(Tween.to(_tweenObject, SpriteAccessor.TRANSPARENCY, 2f).target(0.1f,0.1f).ease(TweenEquations.easeNone)).
                    end().Delay(0).repeat(10,0).
                    start(tweenManager);
            }
        }

        /// <summary>
        /// With isSetValues, the popup is first reset to opaque, position (240, 400) and zero
        /// scale. The sequence grows it to full scale in 0.75 s with easeOutBack. After that, and a
        /// further 0.2 s delay, it moves by (0, relativeTarget) through the CPOS_XY accessor while
        /// fading to 0, both over 0.75 s. With the default of -200, the popup moves 200 units up as
        /// it fades.
        /// </summary>
        public void UpdateAchievement(TweenTexture2D _tweenObject,bool isSetValues = true, int relativeTarget = -200)
        {
            if (isSetValues)
            {
                _tweenObject.setTransparency(1f);
                _tweenObject.setPosition(240, 400);
                _tweenObject.setScale(0, 0);
            }
            Timeline.createSequence().
                push(Tween.to(_tweenObject, SpriteAccessor.SCALE_XY, 0.75f).target(1,1).ease(TweenEquations.easeOutBack)).
                beginParallel().
                   push(Tween.to(_tweenObject, SpriteAccessor.CPOS_XY, 0.75f).targetRelative(0, relativeTarget).ease(TweenEquations.easeInSine).Delay(0.2f)).
                   push(Tween.to(_tweenObject, SpriteAccessor.TRANSPARENCY, 0.75f).target(0).ease(TweenEquations.easeInSine).Delay(0.2f)).
                end().
                start(tweenManager);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            if (fadedGameScreen == null)
            {
                // IndexOf returns -1 for a screen that is not in gameScreens, and the indexer
                // would then throw. drawableGameScreen must therefore have been set through
                // setCurrentScreen first.
                gameScreens[gameScreens.IndexOf(drawableGameScreen)].Draw(gameTime);
                AddPageGameScreen = drawableGameScreen;
            }
            else
            {
                // The faded screen is drawn first so the current overlay screen appears above it.
                gameScreens[gameScreens.IndexOf(fadedGameScreen)].Draw(gameTime);
                AddPageGameScreen = drawableGameScreen;

                gameScreens[gameScreens.IndexOf(drawableGameScreen)].Draw(gameTime);
            }
            // Drawn after both screens so the full-screen ad covers them.
            _fullScreenAds.Draw(spriteBatch);
            base.Draw(gameTime);

        }                    //override the default draw all screens in gameScreens

        public override void Update(GameTime gameTime)
        {
            // The button is polled every frame, so onBackKey runs on each frame the button is held
            // down.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                onBackKey();

            }
            // Only the current screen updates; a faded screen beneath it is drawn but does not
            // advance.
            gameScreens[gameScreens.IndexOf(updateableGameScreen)].Update(gameTime);
            // Every tween started by the helper methods advances here by the frame's elapsed
            // seconds.
            tweenManager.update((float)gameTime.ElapsedGameTime.TotalSeconds);
            _fullScreenAds.Update(GraphicsDevice, gameTime);
            base.Update(gameTime);
        }        // Update all screens in gameScreen

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        public List<GameScreen> screenList
        {
            get
            {
                return gameScreens;
            }
        }

        /// <summary>
        /// Makes ScreenInstance current. With isPreviousScreenFaded, the screen drawn now is kept
        /// as fadedGameScreen and drawn beneath the new one; otherwise any faded screen is dropped.
        /// A screen shown for the first time is added to gameScreens, given this manager, loaded,
        /// filled with texts and initialized. Every call, for a new or a known screen, ends with
        /// ReInitialize and SetAdRectangle on the screen.
        /// </summary>
        public void setCurrentScreen(GameScreen ScreenInstance, bool isPreviousScreenFaded = false, bool isWordListAlwaysUpdates = false)
        {
            // The local is always true, so the inner test passes whenever isPreviousScreenFaded is
            // true.
            bool temp_isPreviousScreenFaded = true;    // to store the isPreviousScreenFaded value for comparision
            if (isPreviousScreenFaded)
            {
                if (isPreviousScreenFaded == temp_isPreviousScreenFaded)
                {
                    fadedGameScreen = drawableGameScreen;
                }
            }
            else
            {
                fadedGameScreen = null;
            }

            if (!gameScreens.Contains(ScreenInstance))          //To check whether the parsed Screen already exists in GameScreen
            {
                gameScreens.Add(ScreenInstance);
                ScreenInstance.screenManager = this;

                ScreenInstance.LoadContent();
                // readXml works on updateableGameScreen, so it must point at the new screen before
                // the texts are read.
                updateableGameScreen = ScreenInstance;
                readXml();
                updateableGameScreen.Initialize();            //We have to initialize it , to set the button,buttonwidth , paths etc.
            }

            updateableGameScreen = ScreenInstance;
            drawableGameScreen = updateableGameScreen;
            updateableGameScreen.ReInitialize();     //To change Changing variables
            updateableGameScreen.SetAdRectangle();
            isScreenChange = true;
        }       //To set the screen as a current playing screen

        /// <summary>
        /// Closes an overlay by making the faded screen current and drawn again, without calling
        /// ReInitialize on it. With no faded screen, nothing changes.
        /// </summary>
        public void swapScreen()
        {
            if (fadedGameScreen != null)
            {
                updateableGameScreen = fadedGameScreen;
                updateableGameScreen.SetAdRectangle();
                updateableGameScreen.myGestureType = fadedGameScreen.myGestureType;
                drawableGameScreen = updateableGameScreen;
                fadedGameScreen = null;
                isScreenChange = true;
            }
        }

        public static void UpdateAds(bool isMicrosoftAddAvailable)
        {
        }

        /// <summary>
        /// Rectangle.Contains includes the left and top edges but not the right and bottom ones.
        /// Convert.ToInt32 rounds to the nearest integer with ties to even, so an X of 10.5 is
        /// tested as 10 and 11.5 as 12.
        /// </summary>
        public bool checkPoints(Rectangle rectangleName, Vector2 position)
        {
            if (rectangleName.Contains(Convert.ToInt32(position.X), Convert.ToInt32(position.Y)))
            {
                return true;
            }
            return false;
        } //To check the touch position inside the rectangle
        /// <summary>
        /// Same test, against the position stored in gesture1.
        /// </summary>
        public bool checkPoints(Rectangle rectangleName)
        {
            if (rectangleName.Contains(Convert.ToInt32(gesture1.Position.X), Convert.ToInt32(gesture1.Position.Y)))
            {
                return true;
            }
            return false;
        } //To check the touch position inside the rectangle
        /// <summary>
        /// Uses the coordinates stored in mouseState1, with no rounding.
        /// </summary>
        public bool checkPointsForMouse(Rectangle rectangleName)
        {
            if (rectangleName.Contains(mouseState1.X, mouseState1.Y))
            {
                return true;
            }
            return false;
        } //For Mouse Click(For PC)
        /// <summary>
        /// Unlike the Rectangle overloads, this excludes all four edges and does no rounding. For
        /// example, with vectorName (370, 30) and a width of 40, X must lie strictly between 370
        /// and 410.
        /// </summary>
        public bool checkPoints(Vector2 vectorName, int assets_Width, int assets_height)
        {
            if (gesture1.Position.X > vectorName.X && gesture1.Position.X < vectorName.X + assets_Width && gesture1.Position.Y > vectorName.Y && gesture1.Position.Y < vectorName.Y + assets_height)
            {
                return true;
            }
            return false;
        } //To check the touch position inside the rectangle, which starts at the point
        /// <summary>
        /// fading_percentage runs from 0 to 100; 50 draws black at half strength (Color.Black *
        /// 0.5) over the whole viewport. The method begins and ends its own sprite batch, so it
        /// must be called outside any open Begin/End pair.
        /// </summary>
        public void fade(float fading_percentage)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, null);
            spriteBatch.Draw(blank, fadedRect, Color.Black * (fading_percentage / 100));
            spriteBatch.End();
        }

        /// <summary>
        /// Returns true when an ad took the tap. With a banner and no full-screen ad, it returns
        /// true only when the tap is inside adProviderRectangle and the banner has a non-empty
        /// click URL. While the full-screen ad shows, every tap returns true, even one that misses
        /// both buttons, so the screen underneath never receives it.
        /// </summary>
        public bool isClickOnAdd()
        {
            if (updateableGameScreen.isBannerAvailable && !_fullScreenAds.Is_show_ad)
            {
                if (checkPoints(adProviderRectangle) && GamePage._bannerAd.CLickURL != "")
                {
                    try
                    {
                        ClickAd(GamePage._bannerAd.CLickURL);
                        return true;
                    }
                    catch
                    { }
                }
            }
            else if (_fullScreenAds.Is_show_ad)
            {
                // The close area starts at (370, 30) and has the close texture's size.
                if (checkPoints(new Vector2(370, 30), _fullScreenAds.Close_button.Width, _fullScreenAds.Close_button.Height))
                {
                    _fullScreenAds.Is_show_ad = false;
                    GamePage.Instance.ShowAddDuplex();
                }
                else if (checkPoints(new Vector2((480 - _fullScreenAds.Download_button.Width) / 2, 700), _fullScreenAds.Download_button.Width, _fullScreenAds.Download_button.Height))
                {
                    try
                    {
                        GamePage.Instance.ShowAddDuplex();
                        MainPage.Instance.UpdateInfo(5, "1");
                        _fullScreenAds.Is_show_ad = false;
                        ClickAd("http://www.games.example/Download.aspx?game=" + _fullScreenAds.Game_name);
                    }
                    catch
                    { }
                    finally
                    {
                        // The finally block hides the ad and calls ShowAddDuplex even when the
                        // steps before the launch throw.
                        GamePage.Instance.ShowAddDuplex();
                        _fullScreenAds.Is_show_ad = false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Launch exceptions are swallowed. Because the method is async void, callers get no result
        /// and cannot tell whether the launch succeeded.
        /// </summary>
        async private void ClickAd(string url)
        {
            try
            {
                await Windows.System.Launcher.LaunchUriAsync(new Uri(url));
            }
            catch
            { }
        }
        /// <summary>
        /// Back is handled in priority order. An open full-screen ad closes first, and the watch-ad
        /// screen ignores back. An ordinary screen opens the message box as an overlay, or closes
        /// the overlay when one is already open. The castle screen returns to the main page, the
        /// level page and the game summary handle back themselves, and otherwise nothing happens.
        /// </summary>
        private void onBackKey()
        {
            if (_fullScreenAds.Is_show_ad)
            {
                _fullScreenAds.Is_show_ad = false;
                GamePage.Instance.ShowAddDuplex();
            }
            else
            {
                if (updateableGameScreen != WatchAd.Instance)
                {
                    if (updateableGameScreen != SplashScreen.Instance && updateableGameScreen != LevelPage.Instance && updateableGameScreen != CastleScreen.Instance && !GamePlay.isGameSummaryPage)
                    {
                        // With an overlay already open, such as the message box itself, back
                        // closes it instead of stacking another overlay.
                        if (fadedGameScreen == null)
                        {
                            setCurrentScreen(MessageBox.Instance, true, false);
                        }
                        else
                        {
                            swapScreen();
                        }

                    }
                    else
                    {
                        if (updateableGameScreen == CastleScreen.Instance)
                        {
                            setCurrentScreen(MainPage.Instance);
                        }
                        else if (updateableGameScreen == LevelPage.Instance)
                        {
                            LevelPage.Instance.onBackKey();
                        }
                        else if (GamePlay.isGameSummaryPage)
                        {
                            GameSummary.Instance.onBackKey();
                        }
                    }
                }
            }
        }

        public void loadXml()
        {
            // Keeps the first two letters of the UI culture name; for example, "en-US" gives "en".
            currentCulture = Convert.ToString(CultureInfo.CurrentUICulture).Substring(0, 2);

            // The manager document is reloaded on every call. The language document loads only
            // when none is held yet, and then falls back to default.xml as English.
            using (Stream stream = TitleContainer.OpenStream("Content\\multilingual\\__launguageManager\\laungageManager.xml"))
            {
                languageManagerDocument = XDocument.Load(stream);
            }
            
            if (launguageDocument == null)
            {
                using (Stream stream = TitleContainer.OpenStream("Content\\multilingual\\_default\\default.xml"))
                {
                    launguageDocument = XDocument.Load(stream);
                    language = Language.English;
                }
            }

            // Each GamePage element overwrites Game_Name, so when there are several, the last one
            // wins.
            foreach (var games in languageManagerDocument.Descendants("GamePage"))
            {
                Game_Name = Convert.ToString(games.Attribute("AppName").Value);
            }
        }

        /// <summary>
        /// Unlike the instance overload, this clears workingList and drops the current language
        /// document, so it always reloads default.xml and sets English. The manager document loads
        /// only if none is held.
        /// </summary>
        public static void loadXml(string currentCulture)
        {
            workingList.Clear();
            launguageDocument = null;

            if (languageManagerDocument == null)
            {
                using (Stream stream = TitleContainer.OpenStream("Content\\multilingual\\__launguageManager\\laungageManager.xml"))
                {
                    languageManagerDocument = XDocument.Load(stream);


                }
            }

            if (launguageDocument == null)
            {
                using (Stream stream = TitleContainer.OpenStream("Content\\multilingual\\_default\\default.xml"))
                {
                    launguageDocument = XDocument.Load(stream);
                    language = Language.English;
                }
            }

            foreach (var games in languageManagerDocument.Descendants("GamePage"))
            {
                Game_Name = Convert.ToString(games.Attribute("AppName").Value);
            }
        }
        /// <summary>
        /// Fills the current screen's wordsList. For each manager element named after the screen's
        /// class, the Texts attribute is split on commas, with empty entries dropped, into keys.
        /// Each key is then replaced by the value of the attribute of that name on the vimapTag
        /// element; for example, Texts "play,quit" gives two keys, each replaced by its text. Any
        /// "AppName" inside a text becomes Game_Name. A key with no matching attribute makes
        /// Attribute return null, and the Value access then throws.
        /// </summary>
        public void readXml()
        {
            foreach (var txt in languageManagerDocument.Descendants(Convert.ToString(updateableGameScreen.GetType().Name)))
            {
                updateableGameScreen.wordsList.Clear();
                updateableGameScreen.wordsList = Convert.ToString(txt.Attribute("Texts").Value).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList<String>();           //If you add new entries in ScreenManager.Xml for a corresponding class make sure the capacity of wordsList var equals it.
                updateableGameScreen.wordsList.Capacity = updateableGameScreen.wordsList.Count;

                foreach (var txt1 in launguageDocument.Descendants("vimapTag"))
                {
                    for (int i = 0; i < updateableGameScreen.wordsList.Count; i++)
                    {
                        updateableGameScreen.wordsList[i] = Convert.ToString(txt1.Attribute(updateableGameScreen.wordsList[i]).Value);
                        if (updateableGameScreen.wordsList[i].Contains("AppName"))
                        {
                            updateableGameScreen.wordsList[i] = updateableGameScreen.wordsList[i].Replace("AppName", Game_Name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same lookup as readXml, for any class name and list. ref is needed because the list is
        /// replaced by a new one, and without it the caller's variable would not see the new list.
        /// </summary>
        public void readXml(string ClassName, ref List<string> wordsList)
        {
            foreach (var txt in languageManagerDocument.Descendants(ClassName))
            {
                wordsList.Clear();
                wordsList = Convert.ToString(txt.Attribute("Texts").Value).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList<String>();           //If you add new entries in ScreenManager.Xml for a corresponding class make sure the capacity of wordsList var equals it.
                wordsList.Capacity = wordsList.Count;

                foreach (var txt1 in launguageDocument.Descendants("vimapTag"))
                {
                    for (int i = 0; i < wordsList.Count; i++)
                    {
                        wordsList[i] = Convert.ToString(txt1.Attribute(wordsList[i]).Value);
                        if (wordsList[i].Contains("AppName"))
                        {
                            wordsList[i] = wordsList[i].Replace("AppName", Game_Name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds the widest text at the current Text_Scaling and widens the button by
        /// Button_BorderPercentage percent. If the text is still wider, Text_Scaling is multiplied
        /// by originalWidth / maxLength, since the character counts cancel; for example, scale 1,
        /// widest text 300 and original width 200 give about 0.67. At or below TextScaling_Limit,
        /// the scale is clamped to the limit and the button is resized to the text at that scale
        /// plus the border. An empty wordsList throws on index 0 before anything changes, and the
        /// catch leaves the sizes as they were.
        /// </summary>
        public void AutoAdjustTextsAndButtonsSize()              // To auto adjust the Button size. Note : If not desired condition is achieved then you could restrict its width
        {
            int maxLength = 0;
            int maxStringIndex = 0;
            int originalButtonWidth = updateableGameScreen.Button_Width;
            float New_Text_Scaling = 0.0f;
            try
            {
                maxLength = Convert.ToInt32(GameScreen.gameFont.MeasureString(updateableGameScreen.wordsList[0]).X * updateableGameScreen.Text_Scaling);
                for (int i = 1; i < updateableGameScreen.wordsList.Count; i++)
                {
                    if (maxLength < GameScreen.gameFont.MeasureString(updateableGameScreen.wordsList[i]).X * updateableGameScreen.Text_Scaling)
                    {
                        maxStringIndex = i;
                        maxLength = Convert.ToInt32(GameScreen.gameFont.MeasureString(updateableGameScreen.wordsList[i]).X * updateableGameScreen.Text_Scaling);
                    }
                }

                // The border is added even when the text already fits, so the button grows by that
                // percentage on every call.
                updateableGameScreen.Button_Width += Convert.ToInt32(Button_BorderPercentage / 100 * updateableGameScreen.Button_Width);
                if (updateableGameScreen.Button_Width < maxLength)
                {

                    float currentConstantValue = (float)maxLength / updateableGameScreen.wordsList[maxStringIndex].Length;
                    float orginalConstantValue = (float)originalButtonWidth / updateableGameScreen.wordsList[maxStringIndex].Length;
                    New_Text_Scaling = (updateableGameScreen.Text_Scaling / currentConstantValue) * orginalConstantValue;

                    if (New_Text_Scaling > TextScaling_Limit)
                    {
                        updateableGameScreen.Text_Scaling = New_Text_Scaling;
                    }
                    else
                    {
                        updateableGameScreen.Text_Scaling = TextScaling_Limit;
                        updateableGameScreen.Button_Width = Convert.ToInt32(GameScreen.gameFont.MeasureString(updateableGameScreen.wordsList[maxStringIndex]).X * updateableGameScreen.Text_Scaling);
                        updateableGameScreen.Button_Width += Convert.ToInt32(Button_BorderPercentage / 100 * updateableGameScreen.Button_Width);
                    }

                }
            }
            catch (Exception)
            {
            }

        }       
        /// <summary>
        /// Replaces wordsList[listIndex] with wrapped lines appended at the end of wordsList. The
        /// entry is split on real and escaped newlines, and each segment is trimmed of spaces and
        /// char 160. Segments longer than the per-line letter count are broken at a space or a
        /// punctuation mark. The index of the first new line is added to Index_help, and each
        /// earlier Index_help entry drops by one. Example: count 10, listIndex 2 and Index_help [5]
        /// give Last_Index 9 and Index_help [4, 9].
        /// </summary>
        public static void AutoAdjustmentOfText(int listIndex, int Screenwidth, float scaling, ref List<int> Index_help)
        {
            //Easy understading algorithm : try to write text from last words and before screen edge if there is any word isnot written acomplitly then just cut that word and use it in next line
            List<string> workingStringList = new List<string>();

            workingStringList = updateableGameScreen.wordsList[listIndex].Split(new string[] { "\n", "\\n" }, StringSplitOptions.None).ToList<String>();    //wordsList is just to access lauguage and this var will not affect final display of text, working list is the main list which affects the display


            updateableGameScreen.wordsList.RemoveAt(listIndex);

            string temp;
            int maxLetterCountInOneLine = (int)(Screenwidth / (GameScreen.gameFont.MeasureString("s").X * scaling)); // scale == Text_Scaling; //eg: 480 screenwidth / 10.8(length of s in the current font size + scaling) = 44.44
            int buttonNoOfLetters = 0;
            int noOfLetersInLastLine = maxLetterCountInOneLine;
            int letterpos;
            int Index_count = 0;
            // Count after the removal, which is the index the first appended line will get.
            int Last_Index = updateableGameScreen.wordsList.Count;
            for (int i = 0; i < workingStringList.Count; i++)
            {
                letterpos = workingStringList[i].Length - 1;
                Index_count = 0;
                // An empty segment, such as one from two newlines in a row, is kept as an empty
                // line.
                if (letterpos < 0)
                {
                    updateableGameScreen.wordsList.Add(workingStringList[i]);
                    continue;
                }
                else
                {
                    // Trims trailing spaces and non-breaking spaces (char 160) by moving letterpos
                    // back, then skips leading ones; a segment of spaces only leaves an empty line.
                    while (letterpos >= 0 && (workingStringList[i][letterpos] == ' ' || workingStringList[i][letterpos] == (char)160))
                    {
                        letterpos--;
                    }
                    while (Index_count <= letterpos && (workingStringList[i][Index_count] == ' ' || workingStringList[i][Index_count] == (char)160))
                    {
                        Index_count++;
                    }
                    // Index_count is used as a one-based start in the Substring below.
                    Index_count++;
                    temp = workingStringList[i].Substring(Index_count - 1, (letterpos + 1 - (Index_count - 1)));
                }

                buttonNoOfLetters = 0;
                noOfLetersInLastLine = maxLetterCountInOneLine;
                // A segment that fits within the letter count is added whole.
                if (maxLetterCountInOneLine >= temp.Length)
                {
                    updateableGameScreen.wordsList.Add(temp);
                    continue;
                }

                // Scans backward from the line limit to the nearest space or punctuation mark,
                // then emits the text up to it. The break character starts the next chunk, except
                // that spaces are skipped. With none in the line, the line is cut at the limit.
                while (buttonNoOfLetters < temp.Length)
                {
                    // Example with a limit of 10 and "hello world again": the scan back from index
                    // 10 finds the space at 5 and adds "hello", then skips the space. The scan
                    // back from index 16 finds the space at 11 and adds "world". The remaining
                    // five letters, "again", fit and are added as the last line.
                    if (noOfLetersInLastLine == 0 || temp.Substring(noOfLetersInLastLine + buttonNoOfLetters, 1) == " " || temp.Substring(noOfLetersInLastLine + buttonNoOfLetters, 1) == "." || temp.Substring(noOfLetersInLastLine + buttonNoOfLetters, 1) == "," || temp.Substring(noOfLetersInLastLine + buttonNoOfLetters, 1) == "!" || temp.Substring(noOfLetersInLastLine + buttonNoOfLetters, 1) == "?")
                    {
                        // Reaching zero means no break character was found in the line, so a chunk
                        // of the full limit length is cut.
                        if (noOfLetersInLastLine == 0)
                            noOfLetersInLastLine = maxLetterCountInOneLine;
                        updateableGameScreen.wordsList.Add(temp.Substring(buttonNoOfLetters, noOfLetersInLastLine));
                        while (temp.Substring(noOfLetersInLastLine + buttonNoOfLetters, 1) == " ")
                        {
                            buttonNoOfLetters++;
                            // Stops before running past the end of temp; the step back keeps the
                            // next substring start inside the string.
                            if (buttonNoOfLetters + noOfLetersInLastLine >= temp.Length)
                            {
                                buttonNoOfLetters--;
                                break;
                            }
                        }
                        // With more than one line's worth left, the start moves past the emitted
                        // chunk and the scan restarts from the full limit; otherwise the rest is
                        // added as the final line.
                        if ((temp.Length - (buttonNoOfLetters + noOfLetersInLastLine)) > maxLetterCountInOneLine)
                        {
                            buttonNoOfLetters += noOfLetersInLastLine;
                            noOfLetersInLastLine = maxLetterCountInOneLine;
                            continue;
                        }
                        else
                        {
                            buttonNoOfLetters += noOfLetersInLastLine;
                            updateableGameScreen.wordsList.Add(temp.Substring(buttonNoOfLetters, (temp.Length - buttonNoOfLetters)));
                        }
                        break;
                    }
                    noOfLetersInLastLine--;
                }
            }
            Index_help.Add(Last_Index);
            // Every entry before the one just added is lowered by one to follow the shift caused
            // by RemoveAt.
            for (int i = 0; i < Index_help.Count - 1; i++)
            {
                Index_help[i] -= 1;
            }
        }
    }
}
