/*
 * Runs a dimmed overlay screen that holds the language codes in cultureStrings, reached through
 * the lazily created Instance. Draw darkens the scene and measures the first two entries of
 * wordsList with MainPage's per-character widths. Update consumes queued taps. The ad strip spans
 * the top of the viewport.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Roll_the_ball
{
    public class LanguageSelectScreen : GameScreen
    {

        public static string[] cultureStrings = { "en", "de", "es", "fr", "it", "pt" };
        private static LanguageSelectScreen _language;
        public static bool isLanguageSelect;

        public static LanguageSelectScreen Instance
        {
            get
            {
                if (_language == null)
                    _language = new LanguageSelectScreen();
                return _language;
            }
        }

        public override void ReInitialize()
        {
            isLanguageSelect = false;
            base.ReInitialize();
        }

        /// <summary>
        /// Public, so instances other than Instance can be made. Both ad slots are off and only
        /// taps are enabled. The banner flag keeps its default, so base.Draw still draws the
        /// banner.
        /// </summary>
        public LanguageSelectScreen()
        {
            isBottomAddAvailable = false; // No Add control in this page
            isTopAddAvailable = false;
            myGestureType = GestureType.Tap;
        }

        //--------Draws all languages in the screen--------
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            //-------Background is drawn in this screen--------
            spriteBatch.Draw(screenManager.blank, Rectangle(0, 0, Device_Width, Device_Height), Microsoft.Xna.Framework.Color.Black*0.4f);
            string s = "";
            for (int i = 0; i < 2; i++)
            {
                    s = wordsList[i];
                    float stringlength = 0;
                    // Sums each character's width from _fontCharacter3, indexed by character code
                    // and scaled by 0.71, plus 10 for each space. Every character code must be a
                    // valid index into that array.
                    for (int j = 0; j < s.Length; j++)
                    {
                        int ascci = (int)s[j];
                        stringlength += MainPage.Instance._fontCharacter3[ascci].Width * .71f;
                        if (ascci == 32)
                            stringlength += 10;
                    }
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }

        //------Logic for the screen is applied below------
        public override void Update(GameTime gameTime)
        {

            // Reading stops at the first tap, whether or not it hits the ad, so later gestures
            // wait for the next Update.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    if (screenManager.isClickOnAdd())                   
                        break;
                    
                    break;
                }
            }
            base.Update(gameTime);
        }


      
        public override void SetAdRectangle()
        {
            // The ad strip spans the full viewport width and the top 60 pixels.
            screenManager.adProviderRectangle = Rectangle(0, 0, Device_Width, 60);
            base.SetAdRectangle();
        }
       
    }
}
