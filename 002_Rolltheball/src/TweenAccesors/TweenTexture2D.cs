/*
 * A Sprite that the tween engine can animate and that draws itself, either as a sheet frame or as
 * a whole texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TweenEngine;

namespace TweenAccesors
{
    public class TweenTexture2D : Sprite, IBaseAcessor
    {
        /// <summary>
        /// SetImage must run before setImageCenter, which reads the texture size; transparency
        /// starts at 1, fully opaque.
        /// </summary>
        public TweenTexture2D(Texture2D _image, Vector2 _pos, Vector2 _scale, float rotation, Color _color, string _imageName = "")
        {
            setColor(_color);
            setPosition(_pos.X, _pos.Y);
            setScale(_scale.X, _scale.Y);
            setRotation(rotation);
            SetImage(_image);
            setTransparency(1f);
            SetImagename(_imageName);
            setImageCenter();
        }




        public void Draw(SpriteBatch spriteBatch)
        {
            // With a frame name, draws only that sheet frame, adds the frame's angle to the
            // sprite's rotation and turns about the frame centre; without a name, draws the whole
            // texture about its own centre.
            if (_imageName != "")
            {

                spriteBatch.Draw(_image, getPosition(), getSource(), getColor(), (getAngle() + getRotation()), getCenter(), getScale(), SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(_image, getPosition(), null, getColor(), getRotation(), getImageCenter(), getScale(), SpriteEffects.None, 0);
            }
        }



    }
}
