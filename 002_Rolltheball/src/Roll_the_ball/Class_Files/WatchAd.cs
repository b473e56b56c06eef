/*
 * Shows a modal overlay asking the player to watch a video ad before continuing, reached through a
 * lazily created single instance. ReInitialize slides the panel in from 300 pixels left of its
 * resting place by tweening the shared screen_movement location toward zero. Update ignores taps
 * until that location equals zero, then stops the tween and lets a tap on the button call
 * screenManager.ShowVideoAds. Draw offsets every panel element by the same location, so the whole
 * panel moves as one.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using TweenEngine;

namespace Roll_the_ball.Class_Files
{
    class WatchAd : GameScreen
    {
        /// <summary>
        /// Its Location is the offset added to every drawn panel element; it is created in
        /// Initialize, so Initialize must run before ReInitialize.
        /// </summary>
        TweenAccesors.TweenObject screen_movement;
        static WatchAd _instance;

        public static WatchAd Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WatchAd();
                }
                return WatchAd._instance;
            }
        }

        /// <summary>
        /// Clears the inherited ad flags for this screen.
        /// </summary>
        public WatchAd()
        {
            isBannerAvailable = false;
            isBottomAddAvailable = false;
            isTopAddAvailable = false;
        }

        public override void Initialize()
        {
            screen_movement = new TweenAccesors.TweenObject();
            base.Initialize();
        }

        public override void ReInitialize()
        {
            is_detect_touch = false;
            // Kills any running tween on the target first, so re-entering the screen restarts the
            // slide instead of stacking two tweens.
            screenManager.tweenManager.killTarget(screen_movement);
            screen_movement.Location = new Vector2(-300, 0);
            Tween.to(screen_movement, TweenAccesors.Vector2Accessor.X, 1).target(0, 0).ease(TweenEquations.easeOutBack).start(screenManager.tweenManager);
            base.ReInitialize();
        }
        bool is_detect_touch;
        public override void Update(GameTime gameTime)
        {
            // Taps stay ignored until the slide lands exactly on zero; the tween is then killed
            // and input is armed.
            if (!(is_detect_touch) && (screen_movement.Location == new Vector2(0, 0)))
            {
                screenManager.tweenManager.killTarget(screen_movement);
                is_detect_touch = true;
            }
            // Drains every queued gesture each frame; taps read before input is armed are dropped.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                // Hit box matches the button drawn in Draw: centred horizontally at y 500 with
                // asset 21's size, without the slide offset, which is zero once input is armed.
                if (gesture.GestureType == GestureType.Tap && is_detect_touch && screenManager.checkPoints(new Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 500), GamePlay.Instance._assets[21].Width, GamePlay.Instance._assets[21].Height))
                {
                    screenManager.ShowVideoAds();
                    // Stops after the first hit so one frame cannot start the ads more than once.
                    break;
                }

            }
            base.Update(gameTime);
        }


        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(screenManager.blank, new Rectangle(0, 0, Device_Width, Device_Height), Color.Black * 0.75f);
            spriteBatch.Draw(GamePlay.Instance._assets[22], new Vector2((Device_Width - GamePlay.Instance._assets[22].Width) / 2, (Device_Height - GamePlay.Instance._assets[22].Height) / 2) + screen_movement.Location, Color.White);
            MainPage.Instance.DrawMultiLingualStringUsingFont("Watch Video-Ad To Continue!", new Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("Watch Video-Ad To Continue!", 0.27f)) / 2f, 320) + screen_movement.Location, Color.White, 0.27f);
            // Each '#' starts a new line, and '##' yields an empty string that leaves a blank
            // line; the lines start at y 390, 20 pixels apart.
            string[] str = "*Please Do not use Back Button#to close the ad.##*Use Close Button available on#the screen.".Split('#');
            for (int i = 0; i < str.Length; i++)
                MainPage.Instance.DrawMultiLingualStringUsingFont(str[i], new Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont(str[i], 0.27f)) / 2f, 390 + (i * 20)) + screen_movement.Location, Color.White, 0.27f);
            spriteBatch.Draw(GamePlay.Instance._assets[21], new Vector2((Device_Width - GamePlay.Instance._assets[21].Width) / 2, 500) + screen_movement.Location, Color.White);
            MainPage.Instance.DrawMultiLingualStringUsingFont("SHOW VIDEO", new Vector2((Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont("SHOW VIDEO", 0.37f)) / 2f, 535) + screen_movement.Location, Color.White, 0.37f);
            spriteBatch.End();
           
            base.Draw(gameTime);
        }
    }
}
