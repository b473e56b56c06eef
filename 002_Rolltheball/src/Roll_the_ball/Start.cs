using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Roll_the_ball
{
    /// <summary>
    /// The game: a 480x800 portrait back buffer with the ScreenManager as its only component.
    /// </summary>
    public class Start : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public Start()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 480;
            graphics.PreferredBackBufferHeight = 800;
            graphics.SupportedOrientations = DisplayOrientation.Portrait;
            Content.RootDirectory = "Content";
            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
        }

        /// <summary>
        /// Runs after ScreenManager.LoadContent and before the first Update and Draw, which need a
        /// current screen.
        /// </summary>
        protected override void LoadContent()
        {
            ScreenManager.GameFont = Content.Load<SpriteFont>("Fonts/GameFont");
            ScreenManager.ArialFont = Content.Load<SpriteFont>("Fonts/ArialFont");
            GamePage._bannerAd = new AdRequest(screenManager);
            screenManager.setCurrentScreen(SplashScreen.Instance);
            base.LoadContent();
        }
    }
}
