/*
 * Spawns a burst of 40 particles at one point, then advances and draws them each frame until their
 * lifetimes run out. The constructor fills the list once. Update advances each Particle and
 * removes those whose TTL has reached zero, and nothing in this class refills the list, so Draw
 * renders only the survivors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Roll_the_ball
{
    public class BurstAnimation:StaticThing
    {
        public Vector2 position;
        public List<Particle> _listOfStars;
        public Color color;
        public float scale;
        float bubbleScale;
        /// <summary>
        /// Exclusive upper bound for particle lifetimes; it must be at least 10, because
        /// Random.Next(10, maxTTL) throws when the bound is smaller.
        /// </summary>
        int maxTTL=50;
        int maxDelay, delay;
        int ListNumber;

        public BurstAnimation(Vector2 position,Color _color,int maxTTL,int Delay,float scale=1.0f)
        {
            this.position = position;
            _listOfStars = new List<Particle>();
            this.maxTTL = maxTTL;
            color = _color;
            this.scale = scale;
            maxDelay=Delay;
            while (_listOfStars.Count < 40)
            {
                _listOfStars.Add(GenerateNewParticle());
            }
            
        }

        public void Update()
        {
          
            for (int i = 0; i < _listOfStars.Count;i++ )
            { 
                  _listOfStars[i].Update();
                  if (_listOfStars[i].TTL <= 0)
                  {
                     // Stepping i back after RemoveAt keeps the element that slid into slot i from
                     // being skipped.
                     _listOfStars.RemoveAt(i);
                      i--;
                  }
            
             }
        }

        private Particle GenerateNewParticle()
        {
            Texture2D _texture = LevelPage.Instance._levelPage;
            // Each component is uniform in [-1, 1) then scaled, giving x in [-5, 5) and y in [-6,
            // 6).
            Vector2 velocity = Vector2(5.0f * (float)(MainPage.ran.NextDouble() * 2 - 1), 6.0f * (float)(MainPage.ran.NextDouble() * 2 - 1));
            float angle = 0;
            float angularVelo = 0;

            // Size ranges from 0 to 0.39 in steps of 0.01, and the lifetime from 10 to maxTTL - 1.
            float size = 0.01f * (GamePlay.ran.Next(40));
            int ttl = MainPage.ran.Next(10, maxTTL);

            return new Particle(_texture, position, velocity, angle, angularVelo
                , color, size, ttl);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < _listOfStars.Count;i++)
            {
                _listOfStars[i].Draw(spriteBatch, Vector2(0,0));
            }
        }

        /// <summary>
        /// Returns White for any index.
        /// </summary>
        public Color ReturnColor(int index)
        {
            return Color.White;
        }
    }
}
