/*
 * A flying block fragment. valuesformation picks a random launch angle from 0 to 179 degrees and
 * splits a fixed speed of 10 into X and Y parts. Each Update spins the sprite and calls
 * projectile_loop, which moves the fragment and lowers its upward speed by 1.5. Screen Y grows
 * downward, so upward speed is subtracted from Y, and once Y reaches 850 the fragment removes
 * itself from GamePlay's stone list. getX and getY give a separate closed-form path using vel and
 * gravity 50.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Roll_the_ball
{
    class ProjectileMotion : StaticThing
    {
        string tex;
        Vector2 position;
        const double g = 50;
        int vel;
        float angle;
        float rotation;        // for drawing the rectangles themselves
        float rotationSpeed;   // amoung to rotate per frame
        float x, y;
        public float currX,currY;
        int power = 10;
        double theta1;
        float velocity_x, velocity_y;

        /// <summary>
        /// The angle argument is overwritten by the random angle chosen in valuesformation.
        /// </summary>
        public ProjectileMotion(string inTexture, float initialX, float initialY, int velocity, float angle, float inRotationSpeed, int delay = 0)//in texture,x,y,velocity,angle,rotatinSpeed,time gap in animation
        {
            this.tex = inTexture;
            this.vel = velocity;
            this.angle = angle;
            x = initialX;
            y = initialY;
            
            valuesformation((int)initialX, (int)initialY);
            this.rotationSpeed = inRotationSpeed;
        }
       

        public void Update()
        {
            rotation += rotationSpeed;
            projectile_loop();
        }
        /// <summary>
        /// Convert.ToInt16 rounds to the nearest whole value and throws OverflowException outside
        /// the short range.
        /// </summary>
        public int getX(double time)
        {
            return Convert.ToInt16(vel * Math.Cos(theta1) * time);
        }
        public int getY(double time)
        {
            // Each term is rounded on its own before subtracting. For example, getY(1) is
            // vel*sin(theta1) rounded, minus 25.
            return Convert.ToInt16(vel *
                Math.Sin(theta1) * time)
                -
                Convert.ToInt16(g * Math.Pow(time, 2) / 2);
        }

        public void Draw( SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(GamePlay.Instance._texblocks, position, new Rectangle(GamePlay.Instance._sprites["block" + GamePlay.Instance._blocksImage[tex]]._source.X, GamePlay.Instance._sprites["block" + GamePlay.Instance._blocksImage[tex]]._source.Y, GamePlay.Instance._sprites["block" + GamePlay.Instance._blocksImage[tex]]._source.Width, GamePlay.Instance._sprites["block" + GamePlay.Instance._blocksImage[tex]]._source.Height), Color.White,GamePlay.Instance._sprites["block" + GamePlay.Instance._blocksImage[tex]].angle + rotation, GamePlay.Instance._sprites["block" + GamePlay.Instance._blocksImage[tex]].center, GamePlay.Instance._blockScale, SpriteEffects.None, 0);
        }

        public void valuesformation(int x, int y)  // rise in x and y
        {
            currX = x;
            currY = y;
            angle = GamePlay.ran.Next(180);                        // angle at which the stones will scatter
            theta1 = Math.PI * angle / 180;                         // angle computed in radians
            // At 90 degrees the X step is about 0 and the Y step is 10. At 0 degrees X moves 10
            // per frame and Y starts falling at once.
            velocity_x = (float)Math.Cos(theta1) * power;
            velocity_y = (float)Math.Sin(theta1) * power;
        }
        public void projectile_loop()
        {
            // Positions are truncated to whole pixels every frame and reused as the next start.
            // For example, from Y 400 with Y speed 10 the path goes to 390, then 390 - 8.5 becomes
            // 381.
            position.X = (int)((currX) + velocity_x);
            position.Y = (int)((currY) - velocity_y);
            currX = position.X;
            currY = position.Y;
            velocity_y = (float)(velocity_y - 1.5);
            if (position.Y >= 850)
            {
                GamePlay.Instance.listOfProjectileStone.Remove(this);
            }
        }
    }
}
