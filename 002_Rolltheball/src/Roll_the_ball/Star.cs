/*
 * A level-complete star that starts invisible at scale 0, grows to its final scale after a
 * per-star delay, then bursts. Start enables updates, and each Movement call counts toward the
 * delay and asks GamePlay.UpdateStar to tween the scale when the count reaches it. Once the scale
 * equals the target, Movement creates a BurstAnimation at the star, plays that star's sound, and
 * runs the burst until its star list is empty, then stops. Draw paints the "levelStar" frame with
 * the tween's colour, rotation and scale, plus the burst while it is active.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TweenEngine;
using TweenAccesors;

namespace Roll_the_ball
{
    class Star : StaticThing
    {
        int frameNumber = 0;
        int delay = 0;
        TweenTexture2D _star;
        int maxDelay;
        bool isAnimation = false, isUpdate = false;
        int _starNum = 0;
        Vector2 _FinalScale;
        BurstAnimation _animation;
        public Star(Vector2 inInitial, float rotation, int _delay, Vector2 _finalScale, int _starNumber)
        {
            // Number of Movement calls before the scale tween starts. With a delay of 3, the third
            // call starts it.
            this.maxDelay = _delay;
            frameNumber = 1;
            _star = new TweenTexture2D(LevelPage.Instance._levelPage, inInitial, Vector2(0, 0), rotation, Color.White, "");
            isUpdate = false;
            _starNum = _starNumber;
            _FinalScale = _finalScale;
        }
        public void Start()
        {
            isUpdate = true;
            // With no delay the scale tween starts here; Movement starts it as the count reaches a delay.
            if (maxDelay == 0)
                GamePlay.Instance.UpdateStar(_star, _FinalScale);
        }
        public void Movement()
        {
            if (isUpdate)
            {
                if (isAnimation)//is Star reach the final position
                {                    
                    if (_animation != null)
                    {
                        _animation.Update();
                        if (_animation._listOfStars.Count == 0)
                        {
                            isAnimation = false;
                            isUpdate = false;
                        }
                    }
                }
                else
                {
                    // Counting happens first. The burst check that follows uses exact Vector2
                    // equality, so the tween must land precisely on _FinalScale for the burst to
                    // begin.
                    if (delay < maxDelay)    //delay 
                    {
                        delay++;
                        if (delay == maxDelay)
                            GamePlay.Instance.UpdateStar(_star, _FinalScale);//movement calling
                    }
                    else if (_star.getScale() == _FinalScale)// if final position reached
                    {
                        delay = 0;
                        isAnimation = true;//animation positive
                        _animation = new BurstAnimation(_star.getPosition(), Color.White, 50, 0, 1);//creating instance
                        // The sound name ends with the star number, so star 2 plays
                        // "complete_star_2".
                        AudioManager.PlaySound("complete_star_"+_starNum);
                    }
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch,Vector2 _extra)
        {           
            spriteBatch.Draw(_star._image, _star.getPosition() + _extra, new Rectangle(
            GamePlay.Instance._sprites["levelStar"]._source.X,
            GamePlay.Instance._sprites["levelStar"]._source.Y, 
            GamePlay.Instance._sprites["levelStar"]._source.Width,
            GamePlay.Instance._sprites["levelStar"]._source.Height), 
            _star.getColor(), GamePlay.Instance._sprites["levelStar"].angle + _star.getRotation(), GamePlay.Instance._sprites["levelStar"].center, _star.getScale(), SpriteEffects.None, 0);

            // The burst is drawn only while the animation flag is on, so it disappears once its
            // star list empties.
            if (isAnimation)
            {
                _animation.Draw(spriteBatch);
            }
        }
    }
}
