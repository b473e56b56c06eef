/*
 * A loading screen that reads the audio, the logo, every slot of GamePlay's texture array and the
 * sprite frames from four plist files. It then shows the logo on white for a fixed number of
 * updates before switching to MainPage. LoadContent fills shared GamePlay state that other screens
 * draw from, so it must run before them, and UnloadContent empties those same texture slots.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SpriteReader;

#endregion

namespace Roll_the_ball
{
    sealed class SplashScreen : GameScreen
    {
        static SplashScreen splashScreen;
        int progressvalue = 0;
        Texture2D Logo, ProgressBar;
        int index;
        
        /// <summary>
        /// The "frames" dictionary of each file is merged into one shared frame table on GamePlay.
        /// </summary>
        string[] _xmlFiles = new string[] { "Buttons.xml", "blocks.xml","animation.xml","levelPage.xml" };
        SplashScreen()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = false;
        }

        public static SplashScreen Instance
        {
            get
            {
                if (splashScreen == null)
                {
                    splashScreen = new SplashScreen();
                }
                return splashScreen;
            }
        }

        public override void LoadContent()
        {
            AudioManager.LoadSounds(screenManager.screenManagerContent);
            AudioManager.LoadMusic(screenManager.screenManagerContent);
            
            Logo = LoadAsset<Texture2D>("logo");
            for (int i = 0; i < GamePlay.Instance._assets.Length; i++)
            {
                // Textures are named by index, so slot i loads "Assets\i".
                GamePlay.Instance._assets[i] = LoadAsset<Texture2D>("Assets\\" + i);
            }
            PList _sprite = new PList();
            PList temp = new PList();
            for (int j = 0; j < _xmlFiles.Length; j++)
            {
                _sprite = new PList();
                _sprite.Load(_xmlFiles[j]);
                temp = (PList)_sprite["frames"];
                foreach (var entry in temp)
                {
                    // Frame names drop ".png", so a "levelStar.png" entry is looked up later as
                    // "levelStar".
                    string frameName = entry.Key.Replace(".png", "");
                    PList item = (PList)temp[entry.Key];
                    string frame = (string)item["frame"];
                    bool rotated = (bool)item["rotated"];
                    GamePlay.Instance._sprites.Add(frameName, new SpriteFrame(frame, rotated));
                }
            }
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            Logo = null;
            ProgressBar = null;
            // Nulling the shared slots means any screen that reads GamePlay's texture array
            // afterwards gets null.
            for (int i = 0; i < GamePlay.Instance._assets.Length; i++)
            {
                GamePlay.Instance._assets[i] = null;
            }
            base.UnloadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(screenManager.blank, Rectangle(0, 0, Device_Width, Device_Height), Color.White);//backGround
            spriteBatch.Draw(Logo, Vector2((Device_Width - Logo.Width) / 2, (Device_Height - Logo.Height) / 2), Color.White);//logo
            spriteBatch.End();
            base.Draw(gameTime);
        }
        public override void Update(GameTime gameTime)
        {
            // Adding 6 per update reaches 480 after 80 updates. The 81st update switches to
            // MainPage and resets the counter.
            if (progressvalue < 480)
            {
                progressvalue += 6;
            }
            else
            {
                screenManager.setCurrentScreen(MainPage.Instance);

                progressvalue = 0;
            }

            // Cycles index through 0 to 33, wrapping to 0 after 33.
            if (index < 33)
            {
                index++;
            }
            else
            {
                index = 0;
            }
            base.Update(gameTime);
        }
    }
}
