/*
 * Copies a level grid of cell-name strings into the shared GamePlay state and records the grid
 * size and the start and end cells that the GamePlay instance reads. Level hands its matrix to
 * copyArray, which sets GamePlay.rows and GamePlay.cols, resets lowerRow, fills
 * GamePlay.virtualMatrix cell by cell and notes where the start and end cells sit.
 * UpdateRotationMatrix reads "row,col" pairs separated by '#' and sets those cells of
 * GamePlay.Instance._rotationMatrix to true.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Roll_the_ball;


namespace Roll_the_ball
{
    public class LevelMatrix
    {
        static string[,] _level =new string[4, 4]{ 
         {"StartCR","MovableH" ,"MovableLD" ,"MovableNone"}, 
         {"MovableNone","MovableNone", "None","MovableV" },
         {"MovableNone","MovableNone" ,"MovableH" ,"None"},
         {"MovableNone","MovableNone" ,"MovableUR" ,"EndCR" }
    };

        public static void Level(int levelNo, string[,] _matrix)
        { 
            copyArray(_matrix);
        }

        static void UpdateRotationMatrix(int levelNo)
        {
            if (levelNo == 1)
            {
                // For level 1, "1,3#2,2" splits into "1,3" and "2,2", which set
                // _rotationMatrix[1,3] and _rotationMatrix[2,2].
                string[] splitData = "1,3#2,2".Split('#');
                foreach(string d in splitData)
                {
                    string[] eData = d.Split(',');
                    GamePlay.Instance._rotationMatrix[Convert.ToInt32(eData[0]), Convert.ToInt32(eData[1])] = true;
                }
            }
        }

        private static void copyArray(string[,] realArray)
        {
            int row = realArray.GetLength(0);
            int col = realArray.GetLength(1);

            // Set the row and column counts before the copy loops because those loops use them as
            // bounds; GamePlay.virtualMatrix must be at least this large.
            GamePlay.rows = row;
            GamePlay.cols = col;
            GamePlay.Instance.lowerRow = 0;

            for (int i = 0; i < GamePlay.rows; ++i)
                for (int j = 0; j < GamePlay.cols; ++j)
                {
                }

            for (int i = 0; i < GamePlay.rows; ++i)
                for (int j = 0; j < GamePlay.cols; ++j)
                {
                    GamePlay.virtualMatrix[i, j] = realArray[i, j];
                    // A cell is matched by substring, so "StartCR" counts as a start. A cell
                    // containing both words counts only as a start. If several cells match, the
                    // last one in row-major order wins. Every cell must be non-null, because
                    // Contains is called on each one.
                    if (realArray[i, j].Contains("Start"))
                    {
                        GamePlay.Instance._startRow = i;
                        GamePlay.Instance._startCol = j;
                    }
                    else if (realArray[i, j].Contains("End"))
                    {
                        GamePlay.Instance._endRow = i;
                        GamePlay.Instance._endCol = j;
                    }

                }
        }
    }
}
