/*
 * Draws and animates one tutorial hint on the puzzle grid. The hint is a highlight over cell
 * (_row, _col), a rotated arrow on one of its edges, and a hand that GamePlay.UpdateHand drives
 * one cell in the named direction. The direction string given to the constructor fixes the arrow's
 * place and angle and the hand's start point. It also picks the neighbour, _swapBlockRow and
 * _swapBlockCol, that takes part in the swap. Update and Draw then read these values each frame.
 * Rotate mode leaves out the arrow and puts the hand on the cell itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TweenEngine;

namespace Roll_the_ball
{
    class HelpObjects : StaticThing
    {
        public int _row, _col; //Contains position of the block at which it is to be displayed
        private string _direction; //Contains direction at which it is to be displayed
        private TweenAccesors.TweenTexture2D _hand; //For the animation of hand
        private Vector2 _arrowPosition;             //For the animation of arrow
        private float _arrowDirection;
        /// <summary>
        /// The neighbour on the side opposite the named direction: Down uses the cell above, Up the
        /// cell below, Right the cell to the left and Left the cell to the right.
        /// </summary>
        public int _swapBlockRow, _swapBlockCol;      //Contains position where exchange of block is to happen
        /// <summary>
        /// Rotate mode draws only the highlight and the hand, with the hand near the cell centre.
        /// </summary>
        private bool _isRotate;
        public bool _isDraw;

        public HelpObjects(int row, int col, string direction,bool isRotate=false,bool isDraw=false)
        {
            _row = row;
            _col = col;
            _direction = direction;
            _isRotate = isRotate;
            _isDraw = isDraw;
            // Cell (r, c) starts at x = leftGap + c*imageWidth and y = upperGap + r*imageHeight.
            // direction must be one of the four strings below. Any other value leaves _hand null,
            // and the rotate branch and Draw both dereference it.
            switch (direction)
            {
                case "Down": //Set the properties done in case of down direction
                    // (_row-1)*h + h reduces to upperGap + _row*h, the top edge of the hint cell.
                    // Example: upperGap 100, leftGap 0, 80-pixel cells, row 2, col 1. The arrow
                    // lands at (120, 260), the hand at (145, 220) in the cell above, and Update's
                    // target at (145, 300).
                    _arrowPosition = Vector2(GamePlay.leftGap + _col*GamePlay.imageWidth + GamePlay.imageWidth/2, GamePlay.upperGap + (_row-1)*GamePlay.imageHeight + GamePlay.imageHeight);
                    _arrowDirection = MathHelper.ToRadians(180);
                    _swapBlockRow = _row - 1;
                    _swapBlockCol = _col;
                    _hand = new TweenAccesors.TweenTexture2D(GamePlay.Instance._assets[12],_arrowPosition + Vector2(25,-GamePlay.imageHeight/2),Vector2(1,1),0,Color.White,"");
                    break;
                case "Up"://Set the properties done in case of up direction
                    // The arrow sits 10 pixels above the hint cell's bottom edge. The hand starts
                    // imageHeight-20 further down, inside the cell below.
                    _arrowPosition = Vector2(GamePlay.leftGap + _col * GamePlay.imageWidth + GamePlay.imageWidth/2, GamePlay.upperGap + (_row + 1) * GamePlay.imageHeight - 10);
                    _arrowDirection = MathHelper.ToRadians(0);
                    _swapBlockRow = _row + 1;
                    _swapBlockCol = _col;
                    _hand = new TweenAccesors.TweenTexture2D(GamePlay.Instance._assets[12], _arrowPosition + Vector2(25, GamePlay.imageHeight-20), Vector2(1, 1), 0, Color.White, "");
                    break;
                case "Right"://Set the properties done in case of right direction
                    // (_col-1)*w + w reduces to the hint cell's left edge. The hand starts on that
                    // edge, 10 pixels below the cell's middle.
                    _arrowPosition = Vector2(GamePlay.leftGap + (_col-1) * GamePlay.imageWidth + GamePlay.imageWidth, GamePlay.upperGap + _row * GamePlay.imageHeight + GamePlay.imageHeight/2);
                    _arrowDirection = MathHelper.ToRadians(90);
                    _swapBlockRow = _row;
                    _swapBlockCol = _col - 1;
                    _hand = new TweenAccesors.TweenTexture2D(GamePlay.Instance._assets[12], _arrowPosition + Vector2(0, 10), Vector2(1, 1), 0, Color.White, "");
                    break;
                case "Left"://Set the properties done in case of left direction
                    // The arrow sits on the hint cell's right edge. The hand starts imageWidth-20
                    // further right, inside the right-hand neighbour.
                    _arrowPosition = Vector2(GamePlay.leftGap + (_col + 1) * GamePlay.imageWidth, GamePlay.upperGap + _row * GamePlay.imageHeight + GamePlay.imageHeight/2);
                    _arrowDirection = MathHelper.ToRadians(-90);
                    _swapBlockRow = _row;
                    _swapBlockCol = _col + 1;
                    _hand = new TweenAccesors.TweenTexture2D(GamePlay.Instance._assets[12], _arrowPosition + Vector2(GamePlay.imageWidth-20, 10), Vector2(1, 1), 0, Color.White, "");
                    break;
            }
            if (_isRotate)
            {
                // Rotate mode replaces the start point with the cell centre shifted by (15, 10).
                _hand.setPosition(GamePlay.leftGap + _col * GamePlay.imageWidth + GamePlay.imageWidth / 2+15, GamePlay.upperGap + _row * GamePlay.imageHeight + GamePlay.imageHeight / 2+10);
            }
        }

        //----------------It calls animation used to move the arrow and hand--------------------
        public void Update()
        {

            // Rotate mode passes a zero point with the flag set. Otherwise each case rebuilds the
            // hand's start offset from the constructor and adds or subtracts one cell, so both
            // places must change together.
            if(_isRotate)
                GamePlay.Instance.UpdateHand(_hand,Vector2(0,0),true);
            else
            switch (_direction)
            {
                case "Down":
                    {
                        Vector2 pos = _arrowPosition + Vector2(25, -GamePlay.imageHeight / 2) + Vector2(0, GamePlay.imageHeight);
                        GamePlay.Instance.UpdateHand(_hand, pos, false);
                        break;
                    }
                case "Up":
                    {
                        Vector2 pos = _arrowPosition + Vector2(25, GamePlay.imageHeight - 20) - Vector2(0, GamePlay.imageHeight);
                        GamePlay.Instance.UpdateHand(_hand, pos, false);
                        break;
                    }
                case "Right":
                    {
                        Vector2 pos = _arrowPosition + Vector2(0, 10) + Vector2(GamePlay.imageWidth, 0);
                        GamePlay.Instance.UpdateHand(_hand, pos, false);
                        break;
                    }
                case "Left":
                    {
                        Vector2 pos = _arrowPosition + Vector2(GamePlay.imageWidth - 20, 10) - Vector2(GamePlay.imageWidth, 0);
                        GamePlay.Instance.UpdateHand(_hand, pos, false);
                        break;
                    }
            }
        }

        //-------------Set the properties of a particular direction needed at that time------------
        public void Draw(SpriteBatch spriteBatch)
        {
            // Rotate mode returns after the highlight and hand, so no arrow is drawn.
            if (_isRotate)
            {
                spriteBatch.Draw(GamePlay.Instance._assets[11], Rectangle(GamePlay.leftGap + _col * GamePlay.imageWidth, GamePlay.upperGap + _row * GamePlay.imageHeight, GamePlay.imageWidth, GamePlay.imageHeight), Color.White);
                spriteBatch.Draw(_hand._image, _hand.getPosition(), null, _hand.getColor() * _hand.getTransparency(), 0, Vector2(_hand._image.Width / 2, _hand._image.Height / 2), _hand.getScale(),
                                    SpriteEffects.None, 0);
                return;
            }
            spriteBatch.Draw(GamePlay.Instance._assets[11], Rectangle(GamePlay.leftGap + _col * GamePlay.imageWidth, GamePlay.upperGap + _row * GamePlay.imageHeight, GamePlay.imageWidth, GamePlay.imageHeight), Color.White);
            // The arrow is drawn around its centre and rotated by _arrowDirection: 0 for Up, 180
            // degrees for Down, 90 for Right and -90 for Left.
            spriteBatch.Draw(GamePlay.Instance._assets[13], _arrowPosition, null, Color.White, _arrowDirection, Vector2(GamePlay.Instance._assets[13].Width/2,GamePlay.Instance._assets[13].Height/2), 1, SpriteEffects.None, 0);
            // The hand uses its tweened position and scale, with its colour multiplied by its
            // transparency, drawn around the image centre.
            spriteBatch.Draw(_hand._image, _hand.getPosition(), null, _hand.getColor()*_hand.getTransparency(), 0, Vector2(_hand._image.Width/2,_hand._image.Height/2), _hand.getScale(),
                                SpriteEffects.None, 0);
            
        }
    }
}
