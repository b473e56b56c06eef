/*
 * A short-lived star particle that moves by a fixed velocity and spins by a fixed angular velocity
 * on each Update while it fades. Draw cuts the "levelStar" frame out of its texture, rotates it
 * about the frame's centre, and adds the frame's own angle to the particle's.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Roll_the_ball
{
	public class Particle  : StaticThing
	{
		public Texture2D Texture { get; set; }
		public Vector2 Position { get; set; }
		public Vector2 Velocity { get; set; }
		public float Angle { get; set; }
		public float AngularVelocity { get; set; }
		public Color Color { get; set; }
		public float Size { get; set; }
		/// <summary>
		/// Counts down once per Update. Fading runs independently of it, so the caller decides what
		/// happens when it runs out.
		/// </summary>
		public int TTL { get; set; }
        public float transparency;

		public Particle(Texture2D texture, Vector2 position, Vector2 velocity, float angle, float angularVelocity, Color color, float size, int ttl)
		{
			Texture = texture;
			Position = position;
			Velocity = velocity;
			Angle = angle;
			AngularVelocity = angularVelocity;
			Color = color;
			Size = size;
			TTL = ttl;
            transparency = 1;
		}

		public void Update()
		{
			TTL--;
			Position += Velocity;
			Angle += AngularVelocity;
            // Opacity falls 0.01 per Update, going from the initial 1 to 0 after 100 updates.
            transparency -= 0.01f;
		}

		public void Draw(SpriteBatch spriteBatch, Vector2 extraPosition)
		{
            spriteBatch.Draw(Texture, Position, new Rectangle(
            GamePlay.Instance._sprites["levelStar"]._source.X,
            GamePlay.Instance._sprites["levelStar"]._source.Y, 
            GamePlay.Instance._sprites["levelStar"]._source.Width,
            GamePlay.Instance._sprites["levelStar"]._source.Height), 
Color * transparency, GamePlay.Instance._sprites["levelStar"].angle + Angle, GamePlay.Instance._sprites["levelStar"].center, Size, SpriteEffects.None, 0);
		}
	}
}
