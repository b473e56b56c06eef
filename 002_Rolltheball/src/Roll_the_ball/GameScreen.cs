using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using System;

namespace Roll_the_ball
{
    public abstract class GameScreen // Base class for each game screen
    {

        private int ButtonWidth = 200, ButtonHeight = 70;   //Button Width and Height     
        public int Button_Width { get { return ButtonWidth; } set { ButtonWidth = value; } }
        public int Button_Height { get { return ButtonHeight; } set { ButtonHeight = value; } } 
        private float TextScaling = 1.0f;       // Text Scaling Default is set to 1, This will be changed based on language and device resolution
        public float Text_Scaling { get { return TextScaling; } set { TextScaling = value; } }
        private List<string> WordsString = new List<string>();
        public List<string> wordsList { get { return WordsString; } set { WordsString = value; } }
        /// <summary>
        /// All three helpers share one static field per type, so each call overwrites what the
        /// previous call returned; the value is only good until the next call from any screen.
        /// </summary>
        private static Rectangle rect = new Rectangle(0, 0, 0, 0);
        //---------Rectangle------------
        public Rectangle Rectangle(int x, int y, int width, int height)
        {
            // Rectangle is a struct, so the caller gets a copy; later calls do not change a
            // rectangle already handed out.
            rect.X = x;
            rect.Y = y;
            rect.Width = width;
            rect.Height = height;
            return rect;
        }
        private static Vector2 vect = new Vector2(0, 0);
        //---------Vector 2------------
        public Vector2 Vector2(float x, float y)
        {
            vect.X = x;
            vect.Y = y;
            return vect;
        }
        private static Point _point = new Point(0, 0);
        public Point PointCustom(int x, int y)
        {
            _point.X = x;
            _point.Y = y;
            return _point;
        }

        //------Determines weather screen has banner or not--------
        private bool isTop = false;
        // Top AddControl of Screen
        public bool isTopAddAvailable { get { return isTop; } set { isTop = value; } }
        // Bottom AddControl of Screen
        private bool isBottomAdd = true;
        // Bottom AddControl of Screen
        public bool isBottomAddAvailable { get { return isBottomAdd; } protected set { isBottomAdd = value; } }
        private bool isBanner = true;
        // Banner(Static Text that cannot be clicked) of each Screen(Not All)
        public bool isBannerAvailable { get { return isBanner; } set { isBanner = value; } }
        //--------For accessing from all screen-----------
        public SpriteBatch spriteBatch { get { return screenManager.spriteBatch; } }
        /// <summary>
        /// Stays null until a screen manager assigns it, so spriteBatch, the device sizes and
        /// LoadAsset all fail if used before then.
        /// </summary>
        private ScreenManager myScreenManager = null;
        public ScreenManager screenManager { get { return myScreenManager; } set { myScreenManager = value; } }
        //--------A common font accessing from all class--------

        private static SpriteFont font;
        // A Common Font for all Screens
        public static SpriteFont gameFont
        {

            // Sets the shared static font on every read; if the language matches neither case, the
            // font from the last read is returned.
            get
            {
                switch (ScreenManager.language)
                {
                    case ScreenManager.Language.English:
                        font = ScreenManager.GameFont;
                        break;
                    case ScreenManager.Language.NonEnglish:
                        font = ScreenManager.ArialFont;
                        break;
                }
                return font;
            }
        }
        // A common Arial Font 
        public static SpriteFont ArialFont { get { return ScreenManager.ArialFont; } }
        //-------Gesture-------
        private GestureType gestureType;
        public GestureType myGestureType
        {
            get { return gestureType; }
            // Setting this also replaces the gestures enabled on the whole touch panel, so the
            // screen that set it last decides which gestures are read.
            set
            {
                gestureType = value;
                TouchPanel.EnabledGestures = value;
            }
        }
        /// <summary>
        /// Stored on ScreenManager, so every screen reads and writes the same last gesture.
        /// </summary>
        public GestureSample gesture { get { return ScreenManager.gesture1; } protected set { ScreenManager.gesture1 = value; } }
        //---------Mouse------------
        public MouseState MouseState { get { return ScreenManager.mouseState1; } protected set { ScreenManager.mouseState1 = value; } }

        public int Device_Width { get { return screenManager.GraphicsDevice.Viewport.Width; } }
        public int Device_Height { get { return screenManager.GraphicsDevice.Viewport.Height; } }

        public virtual void Initialize()
        {
        }

        public virtual void ReInitialize()
        {
        }

        public virtual void LoadContent()
        {
        }
        /// <summary>
        /// The ad is drawn in its own Begin/End pair, so screens that call base.Draw after their
        /// own End get it on top.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            if (isBannerAvailable) // If screen has banner then do this
            {
                spriteBatch.Begin();

                // An empty click URL means there is no ad to show, so nothing is drawn.
                if (GamePage._bannerAd.CLickURL != "")// If clickURL not equal "" then draw the addbanner
                {
                    spriteBatch.Draw(screenManager.promotion_sprite_sheet, screenManager.adProviderRectangle, GamePage._bannerAd._image_source, Color.White);
                }
                spriteBatch.End();
            }
        }
        public virtual void SetAdRectangle() { }
        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void UnloadContent()
        {
        }

        //Custom way to load Asset , It can be referred as -  LoadAsset<Type>(NameOFAsset); Example- LoadAsset<Texture2D>("Image/Rock")
        public T LoadAsset<T>(string assetsName)
        {
            return screenManager.screenManagerContent.Load<T>(assetsName);
        }
    }
}
