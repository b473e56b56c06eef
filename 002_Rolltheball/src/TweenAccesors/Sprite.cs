/*
 * Sprite holds a drawable's position, scale, rotation, tint and transparency. When _imageName is
 * set, the frame geometry (source rectangle, centre, angle, width and height) is looked up each
 * time in GamePlay.Instance._sprites, so that name must be a key there. SpriteAccessor lets the
 * tween engine drive these values. getValues copies the current values of a tween type into a
 * float array and returns how many it wrote, and setValues writes tweened values back through the
 * setters.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TweenEngine;

namespace TweenAccesors
{
    public class Sprite
    {
        Vector2 position;
        public Texture2D _image;
        Vector2 _scale;
        float rotation;
        public Color _color;
        float transparency;
        public string _imageName;
        public Vector2 _imageCenter;

        public float getX()
        {
            return position.X;
        }

        public float getY()
        {
            return position.Y;
        }

        /// <summary>
        /// Width of the sheet frame without scaling; getHeight works the same way.
        /// </summary>
        public float getWidth()
        {
            return (Roll_the_ball.GamePlay.Instance)._sprites[_imageName]._source.Width;
        }

        public void SetImage(Texture2D image)
        {
            _image = image;
        }

        public void SetImagename(string image)
        {
            _imageName = image;
        }

        public Vector2 getCenter()
        {
            return (Roll_the_ball.GamePlay.Instance)._sprites[_imageName].center;
        }

        public Vector2 getImageCenter()
        {
            return _imageCenter;
        }

        /// <summary>
        /// Needs _image to be set first; integer division rounds down, so a 101x50 texture gives
        /// (50,25).
        /// </summary>
        public void setImageCenter()
        {
            _imageCenter = new Vector2(_image.Width / 2, _image.Height / 2);
        }

        public float getAngle()
        {
            return (Roll_the_ball.GamePlay.Instance)._sprites[_imageName].angle;
        }

        public Rectangle getSource()
        {
            return (Roll_the_ball.GamePlay.Instance)._sprites[_imageName]._source;
        }

        public float getTransparency()
        {
            return transparency;
        }


        public float getHeight()
        {
            return (Roll_the_ball.GamePlay.Instance)._sprites[_imageName]._source.Height;
        }

        public float getScaleX()
        {
            return _scale.X;
        }

        public float getScaleY()
        {
            return _scale.Y;

        }

        public Vector2 getScale()
        {
            return _scale;
        }

        public float getRotation()
        {
            return rotation;
        }


        /// <summary>
        /// Multiplying a Color by a float scales all four channels, so white at transparency 0.5
        /// becomes about (127,127,127,127).
        /// </summary>
        public Color getColor()
        {
            return _color * transparency;
        }


        public void setPosition(float x, float y)
        {
            position.X = x;
            position.Y = y;
        }

        public void setTransparency(float x)
        {
            transparency = x;
        }

        public void setScale(float x, float y)
        {
            _scale.X = x;
            _scale.Y = y;
        }

        public void setRotation(float angle)
        {
            rotation = angle;
        }

        public void setColor(Color c)
        {

            _color.R = c.R;
            _color.G = c.G;
            _color.B = c.B;
            _color.A = c.A;
        }

        public Vector2 getPosition()
        {
            return position;
        }
    }

    /// <summary>
    /// Tween-type codes 1 to 6 tell which values the engine reads and writes; the target must be a
    /// TweenTexture2D.
    /// </summary>
    class SpriteAccessor : IBaseTweenAcessor
    {
        public const int POS_XY = 1;
        public const int CPOS_XY = 2;
        public const int SCALE_XY = 3;
        public const int ROTATION = 4;
        public const int TRANSPARENCY = 5;
        public const int TINT = 6;

        /// <summary>
        /// Returns the number of slots filled in returnValues, or -1 for an unknown tween type.
        /// </summary>
        public int getValues(IBaseAcessor _target, int tweenType, float[] returnValues)
        {
            TweenTexture2D target = (_target as TweenTexture2D);
            switch (tweenType)
            {
                case POS_XY:
                    returnValues[0] = target.getX();
                    returnValues[1] = target.getY();
                    return 2;

                // Centre of the unscaled frame: x 100 with a frame width of 40 gives 120.
                case CPOS_XY:
                    returnValues[0] = target.getX() + target.getWidth() / 2;
                    returnValues[1] = target.getY() + target.getHeight() / 2;
                    return 2;

                case SCALE_XY:

                    returnValues[0] = target.getScaleX();
                    returnValues[1] = target.getScaleY();
                    return 2;
                case ROTATION:

                    returnValues[0] = target.getRotation();
                    return 1;

                case TRANSPARENCY:

                    returnValues[0] = target.getTransparency();
                    return 1;

                case TINT:
                    // The stored tint, not the colour scaled by transparency that getColor gives.
                    returnValues[0] = target._color.R;
                    returnValues[1] = target._color.G;
                    returnValues[2] = target._color.B;
                    return 3;

                // setValues has no default case, so an unknown type changes nothing.
                default:
                    return -1;
            }
        }

        public void setValues(IBaseAcessor _target, int tweenType, float[] newValues)
        {
            TweenTexture2D target = (_target as TweenTexture2D);

            switch (tweenType)
            {
                case POS_XY:
                    target.setPosition(newValues[0], newValues[1]);
                    break;

                // Reverses CPOS_XY: centre x 120 with a frame width of 40 puts the position at
                // 100.
                case CPOS_XY:
                    target.setPosition(newValues[0] - target.getWidth() / 2, newValues[1] - target.getHeight() / 2);
                    break;

                case SCALE_XY:
                    target.setScale(newValues[0], newValues[1]);
                    break;

                case ROTATION:
                    target.setRotation(newValues[0]);
                    break;

                case TRANSPARENCY:
                    target.setTransparency(newValues[0]);
                    break;

                // Each tweened float is cast to a byte, and alpha is kept so TINT changes only the
                // colour.
                case TINT:
                    Color color = target._color;
                    color.R = (byte)newValues[0];
                    color.G = (byte)newValues[1];
                    color.B = (byte)newValues[2];
                    color.A = target._color.A;
                    target.setColor(color);
                    break;




            }
        }





    }
}
