/*
 * Holds a grid position as row and column on top of StaticThing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Roll_the_ball
{
    class Block:StaticThing
    { 
        public int row, col;
        public Block(int _row, int _col)
        {
            row = _row;
            col = _col;
        }
    }
}
