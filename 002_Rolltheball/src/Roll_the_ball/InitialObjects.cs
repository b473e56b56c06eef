using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TweenEngine;

namespace Roll_the_ball
{
    class InitialObjects:StaticThing
    {
        private int _row, _col; //Contains position of the block and the delay after which it is being displayed
        private TweenAccesors.TweenTexture2D _tile;
        int delay;
        private int maxDelay;
        private string colorName;
        public InitialObjects(int row, int col,int maxDelay)
        {
            _row = row;
            _col = col;
            this.maxDelay = maxDelay;
            // The real colour is held here and the cell is marked "None" until the grow-in ends,
            // so the tile cannot be tapped while it is still growing.
            colorName = GamePlay.virtualMatrix[row, col];
            GamePlay.virtualMatrix[row, col] = "None";//Required to make block not clickable initially
            // Starts at scale 0 in the cell centre and grows to _blockScale.
            _tile = new TweenAccesors.TweenTexture2D(GamePlay.Instance._texblocks, Vector2(GamePlay.leftGap + col * GamePlay.imageWidth + GamePlay.imageWidth / 2, GamePlay.upperGap + row * GamePlay.imageHeight + GamePlay.imageHeight/2), Vector2(0,0), 0, Color.White,"block"+GamePlay.Instance._blocksImage[colorName]);
        }

        //---------Execution for animation conditions is done below-----------
        public void Update(int index)
        {
            if (delay < maxDelay)
            {
                delay++;
                // The 0.3 s scale tween starts only once, on the frame where delay reaches
                // maxDelay. With a maxDelay of 0 it never starts.
                if (delay == maxDelay)
                    TweenEngine.Tween.to(_tile, (int)TweenAccesors.AccessorType.Scale, 0.3f).ease(TweenEquations.easeNone).target(GamePlay.Instance._blockScale, GamePlay.Instance._blockScale).start(GamePlay.Instance.screenManager.tweenManager);
            }
            else
            {
                // Exact Vector2 equality; the tile is released only when the tween reaches the
                // target scale exactly.
                if(_tile.getScale() == Vector2(GamePlay.Instance._blockScale,GamePlay.Instance._blockScale))
                {
                    GamePlay.virtualMatrix[_row, _col] = colorName;
                    GamePlay.Instance._listOfInitials.RemoveAt(index);        //Removes the block from initial list when animation is finished
                }
            }
        }
        
        //------Animation and position change of the block---------
        public void StartAnimation()
        {
        }

        //--------Drawing a block--------
        public void Draw(SpriteBatch spriteBatch)
        {
            _tile.Draw(spriteBatch);
        }
    }
}
