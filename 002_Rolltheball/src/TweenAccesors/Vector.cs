/*
 * Vector wraps a Vector2 Location. Vector2Accessor lets the tween engine read and write X, Y or
 * both on a TweenObject. Because Vector2 is a struct, every write builds a new Vector2 and assigns
 * it to Location rather than changing a copy.
 */
using Microsoft.Xna.Framework;
using TweenEngine;

namespace TweenAccesors
{
    public class Vector
    {
        Vector2 location;

        public Vector2 Location
        {
            get { return location; }
            set { location = value; }
        }


        public Vector()
        {
            Location = new Vector2(0, 0);
        }

        public Vector(int both)
        {
            Location = new Vector2(both, both);
        }

        public Vector(int x, int y)
        {
            Location = new Vector2(x, y);
        }

    }

    class Vector2Accessor : IBaseTweenAcessor
    {
        public const int X = 0;
        public const int Y = 1;
        public const int XY = 2;

        /// <summary>
        /// Returns the number of values written to returnValues, or 0 for an unknown type.
        /// </summary>
        public int getValues(IBaseAcessor target, int tweenType, float[] returnValues)
        {
            // A target that is not a TweenObject gives null here.
            Vector myVec = (target as TweenObject);


            switch (tweenType)
            {
                case X:
                    returnValues[0] = myVec.Location.X;
                    return 1;

                case Y:
                    returnValues[0] = myVec.Location.Y;
                    return 1;

                case XY:
                    returnValues[0] = myVec.Location.X;
                    returnValues[1] = myVec.Location.Y;
                    return 2;

                default:
                    return 0;

            }
        }

        /// <summary>
        /// This method sets the value of the point
        /// </summary>
        /// <param name="target"></param>
        /// <param name="tweenType"></param>
        /// <param name="newValues"></param>
        public void setValues(IBaseAcessor target, int tweenType, float[] newValues)
        {
            Vector pos = (target as TweenObject);


            switch (tweenType)
            {
                // Changing X keeps the current Y; the Y case does the reverse.
                case X:
                    pos.Location = new Vector2(newValues[0], pos.Location.Y);
                    break;

                case Y:
                    pos.Location = new Vector2(pos.Location.X, newValues[0]);
                    break;

                case XY:
                    pos.Location = new Vector2(newValues[0], newValues[1]);
                    break;

            }

        }
    }
}
