/*
 * Describes one frame inside a sprite sheet: its source rectangle, a draw angle and its centre
 * point. The frame can be built from a Rectangle or from text such as "{{2,4},{10,20}}". A frame
 * packed rotated has its width and height swapped and an angle of -90 degrees.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Roll_the_ball;

namespace SpriteReader
{
    class SpriteFrame : StaticThing
    {
        public Rectangle _source;
        public float angle;
        public Vector2 center;


        public SpriteFrame(Rectangle _rect, bool isRotated, bool rotateRectangle = false)
        {
            this._source = _rect;
            int rw = this._source.Width;
            int rh = this._source.Height;
            // Swapping the dimensions before computing center keeps the centre consistent with the
            // stored rectangle.
            if (isRotated)
            {
                this._source.Width = rh;
                this._source.Height = rw;
                this.angle = MathHelper.ToRadians(-90);
            }
            else
            {
                this.angle = 0;
            }
            this.center = new Vector2(_source.Width / 2f, _source.Height / 2f);
        }

        public SpriteFrame(String _rect, bool isRotated, bool rotateRectangle = false)
        {
            this._source = ReadRectangle(_rect);
            int rw = this._source.Width;
            int rh = this._source.Height;
            if (isRotated)
            {
                this._source.Width = rh;
                this._source.Height = rw;
                this.angle = MathHelper.ToRadians(-90);
            }
            else
            {
                this.angle = 0;
            }
            this.center = new Vector2(_source.Width / 2f, _source.Height / 2f);

        }

        /// <summary>
        /// Removes every brace and splits on commas; for example, "{{2,4},{10,20}}" becomes
        /// "2,4,10,20", which gives Rectangle(2,4,10,20). Fewer than four numbers or non-numeric
        /// text throws.
        /// </summary>
        private Rectangle ReadRectangle(string _rect)
        {
            _rect = _rect.Replace("{", "").Replace("}", "");
            string[] values = _rect.Split(',');
            return new Rectangle(Convert.ToInt32(values[0]), Convert.ToInt32(values[1]), Convert.ToInt32(values[2]), Convert.ToInt32(values[3]));

        }

    }
}
