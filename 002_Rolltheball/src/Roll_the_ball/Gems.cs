using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using TweenEngine;

namespace Roll_the_ball
{
    /// <summary>
    /// A tile on the puzzle board, holding its grid position, colour and animation delay.
    /// </summary>
    class Gems : StaticThing
    {
        //It draws and animates the tiles used in the puzzle it has all movements and properties like animation and deletion of tile etc. It inherits from StaticThing Class which is the parent class for all the basic non moving objects in the game.

        

        public Vector2 currentPosition;  //Providing initial position of the blocks
        public Vector2 finalPosition;
        public int rowIndex;
        public int colIndex;

            public string Color;
            public bool canDelete;
            public bool canAnimate = false;
            
            public Gems(Vector2 inCurrent, int inRowIndex, int inColIndex, string inColor, int inGemType, bool inCanDelete, bool inCanshrink, bool inCanGrow, float inScale, bool canSpecial = false)
            {
                currentPosition = inCurrent;
                Color = inColor;
                rowIndex = inRowIndex;
                colIndex = inColIndex;
                canDelete = inCanDelete;

                //-------Execution of animation of the tiles var how the tiles are to be animated
                animationDelay = MainPage.ran.Next(0, 10);
            }

            private int animationDelay;
            private int delayCount = 0;
            private bool isSet = false;
            /// <summary>
            /// Call once per frame. It counts up to animationDelay, then sets isSet once.
            /// </summary>
            public void Animate()
            {

                if (delayCount < animationDelay)
                {
                    delayCount++;
                    return;
                }
                if (!isSet)
                {
                    isSet = true;
                }
            }

            public void Deletion()
            {

            }
    }
}
