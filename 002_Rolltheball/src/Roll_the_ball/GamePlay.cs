/*
 * Runs one level of a path-building puzzle. It loads a board of named pieces from a per-mode text
 * file, lets the player slide movable pieces into empty neighbouring cells or tap-rotate marked
 * ones, and after every move walks the board from the start piece to see whether an unbroken route
 * reaches an end piece. Drag input flows from TouchDetection through the Move methods and
 * FindTarget into ReplaceCode, which animates the slide and writes it into virtualMatrix; tap
 * rotations flow through the _rotatePiece tween into UpdateAfterRotation. Both then call
 * CheckForPathComplete, whose recursive walk fills _listOfBlocks with the route, and the
 * UpdateVariables and Update...Path methods roll the ball along it one cell at a time, straight or
 * on quarter arcs. In Moving play the ball instead rolls while the player edits and fails when it
 * enters a piece that does not accept it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;
using System.IO;
using Microsoft.Xna.Framework.Media;


namespace Roll_the_ball
{
    /// <summary>
    /// Draw and the piece-drawing helpers look names up in _blocksImage, so LoadContent must have
    /// run before the first Draw. ReInitialize must run before each level's first Update, since it
    /// loads the board and resets every per-level flag the frame methods read.
    /// </summary>
    sealed class GamePlay : GameScreen
    {
        //tween accessor for animating piece clicked.
        TweenAccesors.TweenTexture2D _rotatePiece;
        //to store all the sprites from the spritesheet.
        public Dictionary<string, SpriteReader.SpriteFrame> _sprites = new Dictionary<string, SpriteReader.SpriteFrame>();
        /// <summary>
        /// Sheet holding every piece sprite; each draw picks a region through _sprites["block" +
        /// _blocksImage[pieceName]].
        /// </summary>
        public Texture2D _texblocks;
        

        string assetsFolder = "data/";
        /// <summary>
        /// Raised just before handing over to GameSummary and cleared again by ReInitialize.
        /// </summary>
        public static bool isGameSummaryPage;

        //Virtual matrix containing gem types in the form of string characters.
        public static string[,] virtualMatrix = new string[8, 8];
        /// <summary>
        /// Per-cell flags indexed [row, col] like the static virtualMatrix, whose cells hold piece
        /// names such as "MovableH", or "None" for an empty cell. _rotationMatrix marks pieces a
        /// tap may turn and _starMatrix cells carrying an uncollected star; ReplaceCode moves both
        /// flags along with a slid piece.
        /// </summary>
        public bool[,] _rotationMatrix = new bool[8,8];
        public bool[,] _starMatrix = new bool[8,8];

        /// <summary>
        /// Shared random source for the timed-level shuffle and for choosing the intro sweep order.
        /// </summary>
        public static System.Random ran = new Random();

        public static List<Gems> gemsToBeDeleted = new List<Gems>();
        /// <summary>
        /// Pieces thrown off the board after a completed path; Update waits for this list to be
        /// empty before showing the summary, and Draw paints it last.
        /// </summary>
        public List<ProjectileMotion> listOfProjectileStone = new List<ProjectileMotion>();

        /// <summary>
        /// Pixel offset of the board's top-left corner; cell (row, col) starts at leftGap + col *
        /// imageWidth, upperGap + row * imageHeight.
        /// </summary>
        public static int upperGap;
        public static int leftGap;
        /// <summary>
        /// Cell size in pixels, equal to 400 / rows once ReInitialize has read the level.
        /// </summary>
        public static int imageWidth;
        public static int imageHeight;
        /// <summary>
        /// Grid size read from the level file; ReInitialize then sets cols equal to rows.
        /// </summary>
        public static int rows;
        public static int cols;
        //Storing row and column for first and second gem
        int previousRow;
        /// <summary>
        /// Source (previousRow, previousCol) and target (currentRow, currentCol) of the current
        /// slide attempt; DrawGems also uses them to know which cells a running slide covers.
        /// </summary>
        int currentRow;
        int previousCol;
        int currentCol;

        //Temporary holders
        private string tempRow;
        private string tempCol;

        bool isPreviousMouseClick;
        /// <summary>
        /// Set by a Move method when a slide is valid; UpdateTouchWork then calls FindTarget and
        /// clears it again.
        /// </summary>
        bool isCurrentMouseClick;
        /// <summary>
        /// isTargetFound means a slide animation is running; isReplaced means its result is already
        /// in virtualMatrix and the next frame finishes the move.
        /// </summary>
        bool isTargetFound;
        bool isReplaced;
        /// <summary>
        /// Gate for board input: off during the intro, during slides and rotations, and after a
        /// completed path.
        /// </summary>
        public bool canDetectTouch;
        Vector2 diff;

        private float rotation;
        private Rectangle _touchBoundry;

        public int lowerRow;
        int extraYGap;

        /// <summary>
        /// Ball state. Straight runs move _ballPosition toward _ballFinalPosition, arcs compute it
        /// from _ballCenter, _ballRotation and maxRotation, and isUpdatePath says a segment is
        /// active.
        /// </summary>
        private Vector2 _ballPosition;
        private bool isUpdatePath;
        private Vector2 _ballFinalPosition;
        private float maxRotation;
        private float _ballRotation;
        private Vector2 _ballCenter;

        //total turns to solve this level.
        public int totalTurns;
        //moves made.
        public int moves;

        int index;
        private bool islevelMaker;

        /// <summary>
        /// The slid piece and the empty cell it moves into, created by a Move method and animated
        /// by ReplaceCode.
        /// </summary>
        private Gems clickedGem;

        private Gems replaceGem;

        /// <summary>
        /// Offset the ball rides along with while its own cell is being slid; isExtraGap says this
        /// offset must be folded into the ball's path when the slide ends.
        /// </summary>
        Vector2 extraGap;
        /// <summary>
        /// Start cell of the route walk. In Moving play it is advanced to the next cell the ball
        /// will enter, so after launch it follows the ball rather than the start piece.
        /// </summary>
        public int _startRow;
        public int _startCol;
        public int _endRow;
        public int _endCol;
        /// <summary>
        /// Static level number: equal to actualLevel while the level file is read, then wrapped
        /// into 1..60 for display and ad checks.
        /// </summary>
        public static int levelNumber;

        public static int levelStar;
        /// <summary>
        /// Cell under the first usable drag this frame as (row, column), or (-1, -1) when none; H
        /// holds the drag's column step and V its row step.
        /// </summary>
        Point WorkingRowCol;
        int H;
        int V;
        Rectangle BoardRectangle;

        public bool isDrawHelp;

        /// <summary>
        /// Index into _listOfBlocks of the route cell the ball is currently rolling through.
        /// </summary>
        int _currentCount;
        /// <summary>
        /// The ball's travel direction as a word ("Left", "Right", "Up", "Down"); corner segments
        /// switch it to the exit direction.
        /// </summary>
        string _ballLastDirection;

        float xHelp;
        float yHelp;

        //score for timemode
        public int _score;
        /// <summary>
        /// Countdown in seconds before the ball launches in Moving play; Update lowers it by the
        /// real elapsed time of each frame.
        /// </summary>
        public float timer;

        int matRixHeight;
        int comboSound;

        bool canMove;
        int delayForGoal;
        bool isBannerShow;
        int bannerDelay;
        public int worldNumber;
        bool _DrawHelp;
        bool isUpdateTween;
        TweenAccesors.TweenObject _tweenObjectMovement;

        public TweenAccesors.TweenObject _tweenObject;
        public int calCulateLevel;
        public bool isTreasureToBeCollect;
        int _boxIndex;

        int[] quakeIndex = new int[2];

        int selectedColor;

        Texture2D[] _sheets = new Texture2D[1];
        Texture2D[] _tiles = new Texture2D[2];
        int initialFrame;
        int lastFrame;

        public int actualLevel;
        public static bool isTimerMode;

        Color _fontColor = new Color(140,113,90);

        /// <summary>
        /// Route found by the last walk, in rolling order from the first cell to the End piece;
        /// cleared whenever a walk fails.
        /// </summary>
        public List<Block> _listOfBlocks = new List<Block>();
        /// <summary>
        /// Intro entries; while any remain, touch, the countdown and ball motion all wait.
        /// </summary>
        public List<InitialObjects> _listOfInitials = new List<InitialObjects>();
        /// <summary>
        /// Shuffled level numbers for timed sessions, walked with _levelIndex.
        /// </summary>
        List<int> _timerModeLevels = new List<int>();

        public int _levelIndex;
        int headerIndex;
        int headerDelay;
        bool isPathComplete;
        bool islinearPath;

        /// <summary>
        /// Piece name to sprite number, filled once in LoadContent.
        /// </summary>
        public Dictionary<string, int> _blocksImage = new Dictionary<string, int>();
        public Texture2D[] _assets = new Texture2D[23];

        /// <summary>
        /// Sprite scale for pieces, imageWidth / 100; the ball uses 0.41 of it.
        /// </summary>
        public float _blockScale;
        float _ballScale;

        /// <summary>
        /// Radius of the ball's quarter arcs, half a cell after ReInitialize.
        /// </summary>
        float radius = 50;
        /// <summary>
        /// True from a rotation tap until UpdateAfterRotation writes the turned piece back into its
        /// cell.
        /// </summary>
        bool isRotatePiece;
        bool isRotationTouchEnable;

        /// <summary>
        /// Pending tutorial steps; index 0 is the step the player must do now.
        /// </summary>
        List<HelpObjects> _listOfHelp = new List<HelpObjects>();
        /// <summary>
        /// Play mode: the shown code handles "Classic", "Star", "Rotation" and "Moving", and the
        /// same string names the level file ReadLevel opens.
        /// </summary>
        public string modeString;

        string[] _blocks = new string[]  {

                                            "StartCD",
                                            "StartCL",
                                            "StartCR",
                                            "StartCU",
                                            "EndCD",
                                            "EndCL",
                                            "EndCR",
                                            "EndCU",
                                            "FixedCross",
                                            "FixedDR",
                                            "FixedH",
                                            "FixedLDUR",
                                            "FixedLD",
                                            "FixedLUDR",
                                            "FixedLU",
                                            "FixedNone",
                                            "FixedUR",
                                            "FixedV",
                                            "MovableCross",
                                            "MovableDR",
                                            "MovableH",
                                            "MovableLD",
                                            "MovableLDUR",
                                            "MovableLU",
                                            "MovableLUDR",
                                            "MovableNone",
                                            "MovableUR",
                                            "MovableV",
                                         };

        /// <summary>
        /// Steps the animated star sprite through star0 to star5.
        /// </summary>
        int starIndex;
        int starDelay;
        /// <summary>
        /// Stars collected on the board in Star mode; in the other modes the stored rating and then
        /// the earned one.
        /// </summary>
        public int starCount;

        public string incomingDirection;
        bool isExtraGap;
        /// <summary>
        /// Cell the ball occupies during Moving play, set when its segment starts and moved with
        /// the cell by ReplaceCode.
        /// </summary>
        int _lastRow;
        int _lastCol;
        /// <summary>
        /// Pixels per frame on straight runs and degrees per frame on arcs.
        /// </summary>
        public float _ballSpeed = 15;
        /// <summary>
        /// True when the ball rolls on its own: Moving mode and the timed Star levels.
        /// </summary>
        bool isMoving;
        /// <summary>
        /// islevelComplete and islevelFailed drive the switch to GameSummary in Update.
        /// </summary>
        bool islevelComplete;
        bool islevelFailed;

        /// <summary>
        /// Private, so Instance is the only way to obtain the screen. The gesture mask enables taps
        /// and both drag axes, the three gesture kinds TouchDetection handles.
        /// </summary>
        private GamePlay()
        {
            isBannerAvailable = false;
            isBottomAddAvailable = true;
            isTopAddAvailable = false;

            myGestureType = GestureType.Tap | GestureType.VerticalDrag | GestureType.HorizontalDrag;

        }

        static GamePlay gamePage;

        /// <summary>
        /// Lazily creates the single GamePlay on first access; every later call, including the
        /// Instance.* calls inside this class, returns that same object, so all per-level state
        /// lives on it.
        /// </summary>
        public static GamePlay Instance
        {
            get
            {
                if (gamePage == null)
                {
                    gamePage = new GamePlay();
                }

                return gamePage;
            }
        }

        /// <summary>
        /// Creates the tween objects once. _tweenObject is reconfigured per level in ReInitialize,
        /// while _rotatePiece is reused for every tap rotation and gets its image, name, scale and
        /// position set at tap time.
        /// </summary>
        public override void Initialize()
        {            
            _tweenObject = new TweenAccesors.TweenObject();
            _tweenObjectMovement = new TweenAccesors.TweenObject();
            _tweenObjectMovement.Equation = TweenEngine.TweenEquations.easeOutCubic;

            _rotatePiece = new TweenAccesors.TweenTexture2D(_assets[15], Vector2(240, 400), Vector2(0,0), 0, Color.White, "");

            // Only the two listed language values set Text_Scaling; with any other value it keeps
            // what it had.
            switch (ScreenManager.language)
            {
                case ScreenManager.Language.English:
                    Text_Scaling = 0.65f;
                    break;
                case ScreenManager.Language.NonEnglish:
                    Text_Scaling = 0.45f;
                    break;
            }
            
            base.Initialize();
        }

        /// <summary>
        /// Public entry used by TimerModeReinitialize; it only delegates to CreateRandomList.
        /// </summary>
        public void GenerateLevelSequence()
        {
            CreateRandomList();
        }

        /// <summary>
        /// Fills _timerModeLevels with six shuffled blocks of 24 level numbers: 1 to 24 in random
        /// order, then 25 to 48, and so on up to 144, so each block stays together in the list.
        /// Each block is drawn without replacement by picking a random index into tempList and
        /// removing that entry. _levelIndex is reset to 0 so play starts at the head of the list.
        /// </summary>
        void CreateRandomList()
        {
            _timerModeLevels.Clear();

            _levelIndex = 0;
            int start = 0+1;
            int end = 0+24;

            List<int> tempList = new List<int>();
            for (int j = 0; j < 6; j++)
            {
                tempList.Clear();
                for (int i = start; i <= end; i++)
                {
                    tempList.Add(i);
                }

                // Runs end - start + 1 = 24 times per block. Random.Next excludes its upper bound,
                // so _tempIndex is always a valid index into the shrinking tempList, and the list
                // is empty when the loop ends.
                for (int k = start-1; k < end; k++)
                {
                    int _tempIndex = ran.Next(0, tempList.Count);
                    _timerModeLevels.Add(tempList[_tempIndex]);
                    tempList.RemoveAt(_tempIndex);
                }

                start += 24;
                end += 24;
            }

            // List.Remove drops only the first match; 1, 2 and 3 each appear once, all in the
            // first block, so this leaves 141 entries.
            _timerModeLevels.Remove(1);
            _timerModeLevels.Remove(2);
            _timerModeLevels.Remove(3);

        }

        /// <summary>
        /// Sign read by UpdateCircularPath: -1 means _ballRotation grows toward maxRotation, 1
        /// means it shrinks. Each arc set up by the UpdateVariables methods sets it.
        /// </summary>
        int direction = 1;
        string[] _directions = new string[] { "L", "R", "U", "D" };

        /// <summary>
        /// Prepares level actualLevel in mode modeString and resets every per-level flag; it also
        /// runs when the restart button is tapped. Order matters: ReadLevel must see levelNumber
        /// equal to actualLevel, the grid size must be known before gaps and scales are derived,
        /// and _blockScale must be set before InitializeStarPositions uses it.
        /// </summary>
        public override void ReInitialize()
        {
            AudioManager.PlayMusic("bg", true);

            timer = 0;
            islevelComplete = false;
            islevelFailed = false;
            isMoving = false;
            isTimerMode = false;
            // levelNumber selects the file line ReadLevel reads, so it takes actualLevel here and
            // is only wrapped into 1..60 after the level is loaded.
            levelNumber = actualLevel;

            isUpdatePath = false;
            myGestureType = GestureType.Tap | GestureType.VerticalDrag | GestureType.HorizontalDrag;

            isDrawHelp = false;
            isTreasureToBeCollect = false;

            leftGap = -1;


            // Provisional cell sizes; imageWidth and imageHeight are recomputed from rows further
            // down.
            InitializeRowsAndColumn();

            _listOfInitials.Clear();

            _listOfBlocks.Clear();
            listOfProjectileStone.Clear();

            moves = 0;
            totalTurns = 0;
            // ReadLevel sets totalTurns, rows and cols and refills the star and rotation flags, so
            // it runs after moves and totalTurns are reset and before anything below uses rows.
            LevelMatrix.Level(levelNumber, ReadLevel());

            // Wraps the number into 1..60 for the header and the every-fifth-level ad checks:
            // actualLevel 125 gives 5, and 120 gives 60 rather than 0.
            if (levelNumber % 60 == 0)
            {
                levelNumber = 60;
            }
            else
            {
                levelNumber = levelNumber % 60;
            }

            islevelMaker = false;
            _DrawHelp = false;


            // The board is laid out as a square: cols takes the row count ReadLevel found,
            // whatever cell count the first row had.
            cols = rows;

            _pauseString = "btn-pause";

            rotation = 0;
            index = 0;
            //Clear the list if the previous list has some gems which needs to be deleted.
            gemsToBeDeleted.Clear();

            selectedColor = -1;
            _boxIndex = 10000;
            matRixHeight = imageHeight * (lowerRow);
            // Fits the board into a 400-pixel square: 4 rows give 100-pixel cells and 5 rows give
            // 80; the division is integer, so 6 rows give 66-pixel cells and a 396-pixel board.
            imageWidth = 400 / rows;
            imageHeight = imageWidth;

            if (islevelMaker)
            {
                upperGap = (Device_Height - 400) / 2;
            }
            else
            {
                // Centres the 400-pixel board vertically and then moves it 50 pixels down, below
                // the header.
                upperGap = (Device_Height - 400) / 2 + 50;
            }

            // Centres the 400-pixel board horizontally.
            leftGap = (Device_Width - 400) / 2;
            // Sprites are drawn at imageWidth / 100, so 100-pixel cells use scale 1.0 and 80-pixel
            // cells 0.8. radius becomes half a cell (50 or 40), the distance from a cell corner to
            // an edge midpoint that the ball's quarter arcs need.
            _blockScale = imageWidth / 100f;
            radius = 50 * _blockScale;
            _ballScale = 0.41f * _blockScale;

            quakeIndex[0] = 0;
            quakeIndex[1] = 0;
            isUpdateTween = false;

            isTargetFound = false;
            isRotatePiece = false;
            isGameSummaryPage = false;
            isReplaced = false;
            isPreviousMouseClick = false;
            isCurrentMouseClick = false;
            delayForGoal = 0;
            canMove = false;
            isExtraGap = false;
            extraGap = Vector2(0, 0);
            isBannerShow = false;
            isPathComplete = false;
            GameSummary.isLevelComplete = false;

            _tweenObject.Equation = TweenEngine.TweenEquations.easeOutElastic;
            _tweenObject.Location = Vector2(-500, 0f);
            screenManager.UpdateTween(_tweenObject, TweenAccesors.Vector2Accessor.X, 2.5f, 500);

            UpdateBackground();

            initialFrame = 10000;
            lastFrame = 10020;
            headerIndex = 17;
            _boxIndex = initialFrame;
            _fastString = 19;
            if (islevelMaker)
            {
                upperGap += 100;

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        virtualMatrix[i, j] = "None";
                    }
                }
            }

            

            starIndex = 0;
            starCount = 0;
            // Moving play starts at the slow speed; a completed path raises it to 10, and the
            // speed button toggles between 1 and 5.
            _ballSpeed = 1;
            // Touch stays off until the intro list drains; Update turns it on at that moment.
            canDetectTouch = false;

            // Drags are only accepted inside this 400x400 board area.
            BoardRectangle = Rectangle(leftGap, upperGap, 400, 400);
            V = 0;
            H = 0;
            // (-1, -1) means no drag cell has been picked this frame.
            WorkingRowCol = new Point(-1, -1);

            // In Star mode every tenth level from 320 to 600 plays like Moving mode: the ball
            // rolls on its own after a 20-second countdown.
            if (modeString == "Star")
            {
                InitializeStarPositions();
                switch (actualLevel)
                { 
					case 320:
                    case 330:
                    case 340:
                    case 350:
                    case 360:
                    case 370:
                    case 380:
                    case 390:
                    case 400:
                    case 410:
                    case 420:
                    case 430:
                    case 440:
                    case 450:
                    case 460:
                    case 470:
                    case 480:
                    case 490:
                    case 500:
                    case 510:
                    case 520:
                    case 530:
                    case 540:
                    case 550:
                    case 560:
                    case 570:
                    case 580:
                    case 590:
                    case 600:
                        isMoving = true;
                        isTimerMode = true;
                        timer = 20;
                        break;
                }            
            }
            else if (modeString == "Moving")
            {
                isMoving = true;
                isTimerMode = true;
                timer = 20;
            }

            // _bestMoves stays 0 in Star mode, and DrawHeader hides the best-moves text while it
            // is 0. Stored star counts are indexed by actualLevel - 1, so level 1 reads element 0.
            _bestMoves = 0;
            if(modeString == "Classic")
            {
                // Stored stars are indexed by the global level, as storeStarAndLevelScore writes them.
                starCount = MainPage._starClassicMode[actualLevel - 1];
                _modeBackTex = "btn37";
                modeNumber = 0;
                _bestMoves = MainPage.GetBestMoves(modeString, actualLevel);
            }
            else if (modeString == "Star")
            {
                _modeBackTex = "btn38";
                modeNumber = 1;
            }
            else if (modeString == "Rotation")
            {
                starCount = MainPage._starRotationMode[actualLevel - 1];
                _modeBackTex = "btn39";
                modeNumber = 2;
                _bestMoves = MainPage.GetBestMoves(modeString, actualLevel);
            }
            else if (modeString == "Moving")
            {
                starCount = MainPage._starMovingMode[actualLevel - 1];
                _modeBackTex = "btn40";
                modeNumber = 3;
                _bestMoves = MainPage.GetBestMoves(modeString, actualLevel);
            }

            // Parks the ball off-screen while the intro plays; Update moves it onto the start cell
            // once the last intro entry is gone.
            _ballPosition = Vector2(-100,-100);
            // Queues the intro entries that Update runs; touch, the timer and ball motion wait
            // until this list is empty.
            CreateInitialAnimation();

            // Must come after the timer setup above, because the Moving-mode tutorials set timer
            // back to 0 and so remove the countdown.
            HelpInitialize();

            // Every fifth level, by the wrapped 1..60 number, opens the ad dialogue before play
            // starts.
            if (levelNumber % 5 == 0)
            {
                screenManager.OpenAdDialogue();
            }

            base.ReInitialize();
        }

        int modeNumber;
        public int _bestMoves;
        string _modeBackTex;
        /// <summary>
        /// Queues one InitialObjects per non-empty cell so pieces appear one after another along
        /// anti-diagonals, the cells sharing the same row + column. A coin flip picks either the
        /// top-left to bottom-right sweep or its reverse. Delays rise by 2 per queued cell: on a
        /// full 4x4 board (0,0) gets 2, then (0,1) gets 4 and (1,0) gets 6, and the last cell,
        /// (3,3), gets 32.
        /// </summary>
        void CreateInitialAnimation()
        {

            // Random.Next(0, 2) returns 0 or 1, matching the two cases below.
            int _firstAnimation = ran.Next(0, 2);
                       
                int _delay = 2;
                int _complt = rows + cols - 2;
                switch (_firstAnimation)
                { 
                    case 0:
                        _delay = 2;
                        _complt = rows + cols - 2;
                        // k is the anti-diagonal index, from 0 up to rows + cols - 2, the index of
                        // the bottom-right cell.
                        for (int k = 0; k <= _complt; k++)
                        {
                            for (int i = 0; i < rows; i++)
                            {
                                for (int j = 0; j < cols; j++)
                                {
                                    if ((i + j - k) == 0)
                                    {
                                        if (virtualMatrix[i, j] != "None")
                                        {
                                            _listOfInitials.Add(new InitialObjects(i, j, _delay));
                                            _delay += 2;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case 1:
                        _delay = 2;
                        _complt = rows + cols - 2;
                        // Same sweep in reverse: it starts with the bottom-right cell and ends
                        // with (0,0).
                        for (int k = _complt; k >= 0; k--)
                        {
                            for (int i = 0; i < rows; i++)
                            {
                                for (int j = 0; j < cols; j++)
                                {
                                    if ((i + j - k) == 0)
                                    {
                                        if (virtualMatrix[i, j] != "None")
                                        {
                                            _listOfInitials.Add(new InitialObjects(i, j, _delay));
                                            _delay += 2;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
        }

        /// <summary>
        /// Builds the tutorial steps for levels 1 to 3 of each mode; other levels get an empty list
        /// and no help. Each HelpObjects names the cell the player must act on next, and while the
        /// list is non-empty the Move methods and the rotation tap accept only the action matching
        /// _listOfHelp[0]. In Moving play a step may stay hidden until the ball reaches its cell.
        /// </summary>
        void HelpInitialize()
        {
            _listOfHelp.Clear();
            currntHelp = 0;
            if (modeString == "Classic")
            {                
                if (actualLevel == 1)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(3, 1, "Down", false, false));
                }
                else if (actualLevel == 2)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(3, 0, "Down", false, false));
                    _listOfHelp.Add(new HelpObjects(3, 1, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 3, "Right", false, false));
                }
                else if (actualLevel == 3)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(0, 2, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 1, "Up", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Up", false, false));
                }

            }
            else if (modeString == "Star")
            {
                if (actualLevel == 1)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(3, 1, "Down", false, false));
                }
                else if (actualLevel == 2)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(3, 0, "Down", false, false));
                    _listOfHelp.Add(new HelpObjects(3, 1, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 0, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 1, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Down", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 3, "Right", false, false));
                }
                else if (actualLevel == 3)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(2, 1, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 3, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 0, "Up", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 1, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 1, "Down", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 0, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 1, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(1, 1, "Up", false, false));
                    _listOfHelp.Add(new HelpObjects(0, 2, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Down", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 1, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Up", false, false));
                    _listOfHelp.Add(new HelpObjects(1, 2, "Up", false, false));
                }                
            }
            else if (modeString == "Moving")
            {
                // Moving-mode tutorials clear the countdown, so the ball starts rolling as soon as
                // the intro ends.
                if (actualLevel == 1)
                {
                    timer = 0;
                    _listOfHelp.Add(new HelpObjects(2, 1, "Down", false, false));
                }
                else if (actualLevel == 2)
                {
                    timer = 0;
                    _listOfHelp.Add(new HelpObjects(2, 2, "Right", false, true));
                    _listOfHelp.Add(new HelpObjects(1, 2, "Up", false, true));
                    _listOfHelp.Add(new HelpObjects(1, 1, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 1, "Down", false, true));
                }
                else if (actualLevel == 3)
                {
                    timer = 0;
                    _listOfHelp.Add(new HelpObjects(1, 2, "Left", false, true));
                    _listOfHelp.Add(new HelpObjects(3, 1, "Left", false, false));
                }
                
            }
            else if (modeString == "Rotation")
            {
                if (actualLevel == 1)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(1, 2, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Left", true, false));
                }
                else if (actualLevel == 2)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(1, 2, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(1, 2, "Right", true, false));
                    _listOfHelp.Add(new HelpObjects(2, 2, "Right", true, false));
                }
                else if (actualLevel == 3)
                {
                    _DrawHelp = true;
                    _listOfHelp.Add(new HelpObjects(1, 0, "Left", false, false));
                    _listOfHelp.Add(new HelpObjects(1, 3, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(1, 0, "Right", true, false));
                    _listOfHelp.Add(new HelpObjects(1, 3, "Right", true, false));
                    _listOfHelp.Add(new HelpObjects(3, 1, "Right", false, false));
                    _listOfHelp.Add(new HelpObjects(3, 2, "Left", false, false));
                }
            }

            // Prepares the first step for display. In Moving play a step whose _isDraw is false
            // stays hidden until UpdatePathForMovingMode sees the ball enter its cell.
            if (_listOfHelp.Count > 0)
            {
                if (modeString == "Moving")
                {
                    _DrawHelp = _listOfHelp[0]._isDraw;
                    if (_DrawHelp)
                    {
                        _listOfHelp[0].Update();
                    }
                }
                else
                {
                    _listOfHelp[0].Update();
                }
            }
        }

        /// <summary>
        /// Maps each piece name to the offset of its star from the cell centre, scaled with the
        /// cells. TypeDisplay, GemsTypeDraw and StarInterSection look stars up by piece name, so a
        /// star may only sit on a straight or corner piece named here. The dictionary is cleared
        /// first because Dictionary.Add throws on an existing key and this runs on every Star-mode
        /// ReInitialize.
        /// </summary>
        private void InitializeStarPositions()
        {
            _listOfStarPositions.Clear();            
            _listOfStarPositions.Add("MovableH", Vector2(0, -2 * _blockScale));
            _listOfStarPositions.Add("FixedH", Vector2(0, -2 * _blockScale));

            _listOfStarPositions.Add("MovableV", Vector2(0, 0 ));
            _listOfStarPositions.Add("FixedV", Vector2(0, 0 ));

            _listOfStarPositions.Add("MovableUR", Vector2(15 * _blockScale, -15 * _blockScale ));
            _listOfStarPositions.Add("FixedUR", Vector2(15 * _blockScale, -15 * _blockScale ));

            _listOfStarPositions.Add("MovableLU", Vector2(-15 * _blockScale, -15 * _blockScale ));
            _listOfStarPositions.Add("FixedLU", Vector2(-15 * _blockScale, -15 * _blockScale ));

            _listOfStarPositions.Add("MovableLD", Vector2(-12 * _blockScale, 12 * _blockScale ));
            _listOfStarPositions.Add("FixedLD", Vector2(-12 * _blockScale, 12 * _blockScale ));

            _listOfStarPositions.Add("MovableDR", Vector2(12 * _blockScale, 12 * _blockScale ));
            _listOfStarPositions.Add("FixedDR", Vector2(11 * _blockScale, 11 * _blockScale ));
        }

        /// <summary>
        /// Placeholder sizes; ReInitialize overwrites both with 400 / rows once the level has been
        /// read.
        /// </summary>
        void InitializeRowsAndColumn()
        {
            //Set the different dimensions
            imageWidth = 70;
            imageHeight = 66;
        }



        void UpdateBackground()
        {
            calCulateLevel = levelNumber - ((worldNumber - 1) * 60);            
        }

        /// <summary>
        /// Places the ad area as a 400x60 band at (40, 740) before the base class handles it.
        /// </summary>
        public override void SetAdRectangle()
        {
            screenManager.adProviderRectangle = Rectangle(40, 740, 400, 60);
            base.SetAdRectangle();
        }

        /// <summary>
        /// Loads the piece sheet and the board tiles and fills _blocksImage, which turns a piece
        /// name into the sprite key "block" + number used by every piece draw. Dictionary.Add
        /// throws on a repeated key, so this expects to run once per instance.
        /// </summary>
        public override void LoadContent()
        {
            //Load the Gem Sheet.
            _texblocks = this.LoadAsset<Texture2D>("Game\\blocks");
            
            _tiles[0] = this.LoadAsset<Texture2D>("board_1");
            _tiles[1] = this.LoadAsset<Texture2D>("board_2");
                        
            _blocksImage.Add("FixedDR", 0);
            _blocksImage.Add("FixedUR", 1);
            _blocksImage.Add("FixedLD", 2);
            _blocksImage.Add("FixedLU", 3);
            _blocksImage.Add("FixedV", 4);
            _blocksImage.Add("FixedH", 5);
            _blocksImage.Add("MovableH", 6);
            _blocksImage.Add("MovableV", 7);
            _blocksImage.Add("EndCR", 8);
            _blocksImage.Add("EndCU", 9);
            _blocksImage.Add("EndCD", 10);
            _blocksImage.Add("EndCL", 11);
            _blocksImage.Add("MovableLD", 12);
            _blocksImage.Add("MovableDR", 13);
            _blocksImage.Add("MovableUR", 14);
            _blocksImage.Add("MovableLU", 15);
            _blocksImage.Add("StartCR", 16);
            _blocksImage.Add("StartCD", 17);
            _blocksImage.Add("StartCL", 18);
            _blocksImage.Add("StartCU", 19);
            _blocksImage.Add("FixedNone", 20);
            _blocksImage.Add("MovableNone", 21);
            
        }

        int currntHelp;

        public override void UnloadContent()
        {            
        }

        int _fastString;
        public string _pauseString;
        /// <summary>
        /// Runs one frame: reads input, leaves for GameSummary on a finished or failed level,
        /// advances a slide, counts down the timer, moves thrown pieces and intro entries, rolls
        /// the ball, finishes tap rotations and collects stars. Input comes before ReplaceCode, so
        /// a slide accepted this frame starts animating in the same frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            TouchDetection();

            // A complete path is only reported once the ball has finished (islevelComplete) and
            // listOfProjectileStone is empty; until then the screen stays up.
            if (isPathComplete)
            {
                
                if (listOfProjectileStone.Count == 0 && islevelComplete)
                {
                    if (modeString != "Star")
                    {
                        // Rating from moves against the level's target: with totalTurns 8, 8 moves
                        // or fewer give 3 stars, 9 to 18 give 2 and more give 1. Star mode keeps
                        // the stars picked up on the board instead.
                        if (moves <= totalTurns)
                        {
                            starCount = 3;
                        }
                        else if (moves <= totalTurns + 10)
                        {
                            starCount = 2;
                        }
                        else
                        {
                            starCount = 1;
                        }                        
                    }
                    // Saved under actualLevel; when the player has just cleared the highest
                    // unlocked level of this mode, the next one is unlocked and saved too.
                    MainPage.storeStarAndLevelScore(modeString, actualLevel, starCount);
                    if (actualLevel == MainPage.LevelNumber[modeNumber])
                    {
                        MainPage.LevelNumber[modeNumber]++;
                        MainPage.storeLevelAndTotalScore(modeString, modeNumber);
                    }
                    // Levels divisible by 5 set GamePage.showAd, other even levels call ShowAd at
                    // once: level 10 takes the first route and level 4 the second.
                    if (levelNumber % 5 == 0)
                    {
                        GamePage.showAd = true;
                    }
                    else if (levelNumber % 2 == 0)
                    {
                        GamePage.Instance.ShowAd();
                    }

                    isGameSummaryPage = true;
                    GameSummary.isLevelComplete = true;
                    screenManager.setCurrentScreen(GameSummary.Instance, true, false);
                }
            }
            else if(islevelFailed)
            {
                // A failed Moving run skips the rating and unlock bookkeeping and goes straight to
                // the summary with isLevelComplete false.
                isGameSummaryPage = true;
                GameSummary.isLevelComplete = false;
                screenManager.setCurrentScreen(GameSummary.Instance, true, false);
            }

            // Advances any slide that TouchDetection accepted above.
            ReplaceCode();            

            if (index < 23)
            {
                index++;
            }
            else
            {
                index = 0;
            }
            rotation += 0.01f;


            if (quakeIndex[0] < 5)
            {
                quakeIndex[0]++;
            }
            else
            {


                quakeIndex[0] = 0;
                if (_boxIndex < lastFrame)
                {
                    _boxIndex++;
                }
                else
                {
                    _boxIndex = initialFrame;
                }

            }

            // The countdown only runs after the intro. When it runs out, timer mode ends and the
            // ball is launched from the start piece at the slow speed.
            if (isTimerMode)
            {
                if (_listOfInitials.Count == 0)
                {

                    if (timer > 0)
                    {
                        timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    else
                    {
                        isTimerMode = false;
                        timer = 0;

                        // incomingDirection gets the start piece's letter: "StartCD" becomes "D".
                        incomingDirection = virtualMatrix[_startRow, _startCol].Replace("StartC", "");
                        Instance._ballSpeed = 1f;
                        // The launch goes through the Moving variant, which also advances
                        // _startRow/_startCol to the first cell the ball will enter; Instance is
                        // this same object.
                        Instance.UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                    }
                }
            }

            for (int i = 0; i < listOfProjectileStone.Count; i++)
            {
                listOfProjectileStone[i].Update();
            }

            // InitialObjects.Update can remove entries, so the list may empty during this loop;
            // the inner check fires on the frame the last entry goes, placing the ball at the
            // start cell's centre and enabling touch. With 100-pixel cells and the start at (2,1),
            // the ball lands at leftGap + 150, upperGap + 250.
            for (int i = 0; i < _listOfInitials.Count; i++)
            {
                _listOfInitials[i].Update(i);

                if (_listOfInitials.Count == 0)
                {
                    _ballPosition = Vector2(leftGap + _startCol * imageWidth + imageWidth / 2, upperGap + _startRow * imageHeight + imageHeight / 2);
                    canDetectTouch = true;
                }
            }
            if (_listOfInitials.Count == 0)
            {

                // Moving play rolls the ball even before the path is complete: after the
                // countdown, each arrival at the end of a segment asks UpdatePathForMovingMode for
                // the next cell.
                if (isMoving && !islevelComplete)
                {
                    if (!isTimerMode)
                    {
                        if (isUpdatePath)
                        {
                            if (islinearPath)
                            {
                                UpdateLinearPath();
                            }
                            else
                            {
                                UpdateCircularPath();
                            }
                        }
                        else
                        {
                            UpdatePathForMovingMode();
                        }                        
                    }
                }
                else if (!islevelComplete)
                {
                    // In the other modes the ball only moves once a completed path has filled
                    // _listOfBlocks.
                    UpdatePath();
                }
            }
            // Finishes a tap rotation once its tween reaches 90 degrees.
            UpdateAfterRotation();
            if (_listOfInitials.Count == 0)
            {
                // Stars are only collected after the intro, since the ball sits off-screen until
                // then.
                StarInterSection();
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// In Star mode, counts a star when the ball's centre lies inside a 20x20 square around the
        /// star drawn on a cell, and clears that cell's flag so it counts once. After a completed
        /// path every route cell is tested; in Moving play before that, only the ball's own cell.
        /// With 100-pixel cells, a MovableH at (1,2) gives a square starting at leftGap + 240,
        /// upperGap + 138. starIndex also steps through 0..5, one step every fourth frame.
        /// </summary>
        void StarInterSection()
        {
            if (modeString == "Star")
            {
                if (isPathComplete)
                {
                    string gemColor = "";
                    for (int i = 0; i < _listOfBlocks.Count; i++)
                    {
                        if (_starMatrix[_listOfBlocks[i].row, _listOfBlocks[i].col])
                        {
                            gemColor = virtualMatrix[_listOfBlocks[i].row, _listOfBlocks[i].col];

                            if (screenManager.checkPoints(Rectangle(
                                (int)(leftGap + _listOfBlocks[i].col * imageWidth + imageWidth / 2 - 10 + _listOfStarPositions[gemColor].X),
                                (int)(upperGap + _listOfBlocks[i].row * imageHeight + imageHeight / 2 - 10 + _listOfStarPositions[gemColor].Y),
                                20, 20), _ballPosition))
                            {
                                starCount++;
                                _starMatrix[_listOfBlocks[i].row, _listOfBlocks[i].col] = false;
                            }
                        }
                    }
                }
                else if(isMoving && _starMatrix[_lastRow, _lastCol])
                {
                    string gemColor = "";
                    gemColor = virtualMatrix[_lastRow, _lastCol];

                    if (screenManager.checkPoints(Rectangle(
                        (int)(leftGap + _lastCol * imageWidth + imageWidth / 2 - 10 + _listOfStarPositions[gemColor].X),
                        (int)(upperGap + _lastRow * imageHeight + imageHeight / 2 - 10 + _listOfStarPositions[gemColor].Y),
                        20, 20), _ballPosition))
                    {
                        starCount++;
                        _starMatrix[_lastRow, _lastCol] = false;
                    }
                }

                if (starDelay < 3)
                {
                    starDelay++;
                }
                else
                {
                    starDelay = 0;
                    if (starIndex < 5)
                    {
                        starIndex++;
                    }
                    else
                    {
                        starIndex = 0;
                    }
                }
            }
        
        }

        /// <summary>
        /// Completes a tap rotation. TouchDetection lifted the piece out of virtualMatrix into
        /// _rotatePiece and started a 90-degree tween; once the tween's rotation equals 90 degrees,
        /// the turned piece name is written back into its cell, the move is counted and the path is
        /// checked. On earlier frames nothing happens.
        /// </summary>
        void UpdateAfterRotation()
        {
            if (isRotatePiece)
            {
                if (_rotatePiece.getRotation() == MathHelper.ToRadians(90))
                {
                    //update the virtual Matrix and recheck for path.
                    int _newRow = (int)(_rotatePiece.getPosition().Y - imageHeight / 2 - upperGap) / (imageHeight);
                    int _newCol = (int)(_rotatePiece.getPosition().X - imageWidth / 2 - leftGap) / ( imageWidth);

                    // One clockwise quarter turn: H and V swap, and corners cycle UR to DR to LD
                    // to LU and back to UR. Replace only touches the direction letters, so the
                    // Fixed or Movable prefix is kept.
                    switch (_rotatePiece._imageName)
                    { 
						case "MovableH":
                        case "FixedH":
                        virtualMatrix[_newRow, _newCol] = _rotatePiece._imageName.Replace('H', 'V');
                        break;
                        case "MovableV":
                        case "FixedV":
                        virtualMatrix[_newRow, _newCol] = _rotatePiece._imageName.Replace('V', 'H');
                        break;

                        case "FixedUR":
                        case "MovableUR":
                        virtualMatrix[_newRow, _newCol] = _rotatePiece._imageName.Replace("UR", "DR");
                        break;
                        case "FixedDR":
                        case "MovableDR":
                        virtualMatrix[_newRow, _newCol] = _rotatePiece._imageName.Replace("DR", "LD");
                        break;
                        case "FixedLD":
                        case "MovableLD":
                        virtualMatrix[_newRow, _newCol] = _rotatePiece._imageName.Replace("LD", "LU");
                        break;
                        case "FixedLU":
                        case "MovableLU":
                            virtualMatrix[_newRow, _newCol] = _rotatePiece._imageName.Replace("LU", "UR");
                        break;                        
                    }
                    moves++;
                    isPathComplete = false;
                    // isPathComplete was cleared just above because the walk only stops on it.
                    // Outside Moving play CheckForPathComplete reads the start piece's own letter,
                    // so the "L" argument is not read. A successful walk leaves the route in
                    // _listOfBlocks.
                    if (CheckForPathComplete(_startRow, _startCol, "L"))
                    {
                        AudioManager.PlayMusic("complete", false);

                        // Resets the route index and speeds the ball up, then StartPath sends it
                        // into the first route cell; touch stays off for the rest of the level.
                        _currentCount = 0;
                        _ballSpeed = 10f;
                        canDetectTouch = false;
                        StartPath();



                        int _dummycount = 0;

                        // Every non-empty cell off the route becomes a ProjectileMotion starting
                        // at its cell centre and is then cleared, so only the route remains on the
                        // board; _dummycount numbers them 0, 1, 2 in scan order.
                        for (int i = 0; i < rows; i++)
                        {
                            for (int j = 0; j < cols; j++)
                            {
                                if (!inBlocklist(i, j))
                                {
                                    if (virtualMatrix[i, j] != "None")
                                    {
                                        listOfProjectileStone.Add(
                                            new ProjectileMotion(
                                                virtualMatrix[i, j],
                                                leftGap + j * imageWidth + imageWidth / 2,
                                            upperGap + i * imageHeight + imageHeight / 2,
                                            5,
                                            MainPage.ran.Next(-60, 60),
                                            1,_dummycount
                                            ));
                                        _dummycount++;
                                        virtualMatrix[i, j] = "None";
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //path is not complete
                        canDetectTouch = true;
                        // A failed walk leaves a partial trail in _listOfBlocks; it has to go,
                        // because inBlocklist would otherwise stop the next walk at those cells.
                        _listOfBlocks.Clear();
                        
                    }

                    // Cleared only after the 90-degree check passed, so a tween still in flight
                    // keeps this method waiting on later frames.
                    isRotatePiece = false;
                }
            }
        }

        Vector2[] _starPosition = new Vector2[3];

        /// <summary>
        /// Draws _assets[5] at the ball position, shifted by extraGap while the ball's cell is
        /// being slid in Moving play.
        /// </summary>
        void DrawPath()
        {
            spriteBatch.Draw(_assets[5], _ballPosition + extraGap, null, Color.White, 0, Vector2(_assets[5].Width / 2, _assets[5].Height / 2), _ballScale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Outside Moving play the ball only advances while a straight or arc segment is active.
        /// </summary>
        void UpdatePath()
        {
            
            if (isUpdatePath)
            {
                if (islinearPath)
                {
                    UpdateLinearPath();
                }
                else
                {
                    UpdateCircularPath();
                }
            }
        }

        /// <summary>
        /// Moves the ball _ballSpeed pixels per frame toward _ballFinalPosition, snapping each axis
        /// that is within one step so the exact equality test is reached; at speed 10 a 50-pixel
        /// half cell takes 5 frames. On arrival, Moving play before completion asks for the next
        /// cell; otherwise the route index advances and, after the last route cell, the rolling
        /// sound stops and the level counts as complete.
        /// </summary>
        void UpdateLinearPath()
        {
            // Testing arrival first also keeps a zero-length vector from being normalized below.
            if (_ballPosition == _ballFinalPosition)
            {

                if (isMoving && !isPathComplete)
                {
                    isUpdatePath = false;
                    UpdatePathForMovingMode();
                }
                else
                {
                    isUpdatePath = false;

                    // The route's last cell is always an End piece, whose segment is straight, so
                    // completion is reported from this method.
                    _currentCount++;
                    if (_currentCount < _listOfBlocks.Count)
                    {
                        UpdateVariablesAccordingToPieces(_listOfBlocks[_currentCount].row, _listOfBlocks[_currentCount].col);
                    }
                    else
                    {
                        AudioManager.StopSound("rolling");
                        islevelFailed = false;
                        islevelComplete = true;
                    }
                }
            }
            else
            {
                // Only the direction is kept; the step length comes from _ballSpeed, and a
                // diagonal offset moves both axes in proportion.
                diff = _ballFinalPosition - _ballPosition;
                diff.Normalize();
                diff *= _ballSpeed;

                // Snap instead of overshoot: when the remaining X distance is no more than one
                // step, X lands exactly on the target.
                if (Math.Abs(_ballFinalPosition.X - _ballPosition.X) > Math.Abs(diff.X))
                {
                    _ballPosition.X += diff.X;
                }
                else
                {
                    _ballPosition.X = _ballFinalPosition.X;
                }

                if (Math.Abs(_ballFinalPosition.Y - _ballPosition.Y) > Math.Abs(diff.Y))
                {
                    _ballPosition.Y += diff.Y;
                }
                else
                {
                    _ballPosition.Y = _ballFinalPosition.Y;
                }
            }
        }

        /// <summary>
        /// Moving play: decides whether the cell at _startRow/_startCol, the one the ball is about
        /// to enter, accepts the ball's travel direction _ballLastDirection. If so, the Moving
        /// variant of UpdateVariables sets up the next segment and advances _startRow/_startCol. If
        /// the cell is off the board, holds a piece with no case below, or does not accept that
        /// direction, the level fails. Start pieces are accepted whatever the direction.
        /// </summary>
        void UpdatePathForMovingMode()
        {
            
            //check for start piece
            bool _isStillValidPath = false;
            if ((_startRow < rows && _startCol < cols) && (_startRow >= 0 && _startCol >= 0))
            {
                switch (virtualMatrix[_startRow, _startCol])
                {
                    case "StartCD":
                    _isStillValidPath = true;
                    UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        break;
                    case "StartCR":
                    _isStillValidPath = true;
                    UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        break;
                    case "StartCL":
                    _isStillValidPath = true;
                    UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        break;
                    case "StartCU":
                    _isStillValidPath = true;
                    UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        break;
                    case "FixedH":
                    case "MovableH":
                        // Straight pieces accept the ball only when it moves along their own axis.
                        if (_ballLastDirection == "Right")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        else if (_ballLastDirection == "Left")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        break;
                    case "FixedV":
                    case "MovableV":
                        if (_ballLastDirection == "Down")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        else if (_ballLastDirection == "Up")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        break;
                    // Each corner accepts the two travel directions that enter one of its open
                    // sides: UR is entered moving Down, through its top, or moving Left, through
                    // its right side.
                    case "FixedUR":
                    case "MovableUR":
                        //left or downwards
                        if (_ballLastDirection == "Down")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        else if (_ballLastDirection == "Left")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        break;
                    case "FixedLU":
                    case "MovableLU":
                        if (_ballLastDirection == "Down")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        else if (_ballLastDirection == "Right")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        break;
                    case "FixedLD":
                    case "MovableLD":
                        if (_ballLastDirection == "Up")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        else if (_ballLastDirection == "Right")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        break;
                    case "FixedDR":
                    case "MovableDR":
                        if (_ballLastDirection == "Up")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        else if (_ballLastDirection == "Left")
                        {
                            _isStillValidPath = true;
                            UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                        }
                        break;
                }
            }

            // A tutorial step held back in Moving play is shown once the ball enters that step's
            // cell.
            if (_listOfHelp.Count > 0 && !_DrawHelp)
            {
                if (_startRow == _listOfHelp[0]._row && _startCol == _listOfHelp[0]._col)
                {
                    _DrawHelp = true;
                    _listOfHelp[0].Update();
                }
            }

            // The failure flag is picked up by Update, which switches to the summary.
            if (!_isStillValidPath)
            {
                islevelComplete = false;
                islevelFailed = true;
            }

        }

        /// <summary>
        /// Moves the ball along a quarter circle of radius half a cell around _ballCenter, a cell
        /// corner, at _ballSpeed degrees per frame, with position centre + radius * (-cos θ, sin
        /// θ). Example: a UR piece entered moving Down uses its top-right corner and θ runs from 0,
        /// the top edge midpoint, to 90, the right edge midpoint; at speed 10 that takes 9 frames.
        /// </summary>
        void UpdateCircularPath()
        {
            if (direction == -1)
            {
                if (_ballRotation < maxRotation)
                {
                    _ballRotation -= direction * MathHelper.ToRadians(_ballSpeed);

                    _ballPosition = Vector2(
                   _ballCenter.X - (radius) * (float)(Math.Cos(_ballRotation)),  
                     _ballCenter.Y + (radius) * (float)(Math.Sin(_ballRotation)));
                }
                else
                {
                    
                    // End of the arc: as in UpdateLinearPath, Moving play before completion picks
                    // the next cell, otherwise the next route cell is set up.
                    if (isMoving && !isPathComplete)
                    {
                        isUpdatePath = false;
                        UpdatePathForMovingMode();
                    }
                    else
                    {
                        _currentCount++;
                        if (_currentCount < _listOfBlocks.Count)
                        {
                            UpdateVariablesAccordingToPieces(_listOfBlocks[_currentCount].row, _listOfBlocks[_currentCount].col);
                        }
                    }
                }                
            }
            else
            {
                if (_ballRotation > maxRotation)
                {
                    _ballRotation -= direction * MathHelper.ToRadians(_ballSpeed);

                    _ballPosition = Vector2(_ballCenter.X - radius * (float)(Math.Cos(_ballRotation)), _ballCenter.Y + radius * (float)(Math.Sin(_ballRotation)));
                }
                else
                {
                    
                    if (isMoving && !isPathComplete)
                    {
                        isUpdatePath = false;
                        UpdatePathForMovingMode();
                    }
                    else
                    {
                        _currentCount++;
                        if (_currentCount < _listOfBlocks.Count)
                        {
                            UpdateVariablesAccordingToPieces(_listOfBlocks[_currentCount].row, _listOfBlocks[_currentCount].col);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Animates a slide started by FindTarget and then commits it. While isReplaced is false,
        /// both Gems move 15 pixels per frame toward each other's start; when the clicked piece
        /// arrives, their row and column indexes are exchanged and written into virtualMatrix
        /// together with the star and rotation flags. On the following frame the move is counted,
        /// touch returns and the board is checked for a complete path.
        /// </summary>
        void ReplaceCode()
        {
            if (isTargetFound)
            {
                if (clickedGem != null || replaceGem != null)
                {
                    if (!isReplaced)
                    {
                        // Only the clicked gem's arrival is tested; both move at the same speed
                        // over the same distance, so the other lands in the same frame.
                        if (clickedGem.currentPosition == clickedGem.finalPosition)
                        {
                            //Swap the row and column positions
                            Swapping(ref clickedGem.rowIndex, ref replaceGem.rowIndex);
                            Swapping(ref clickedGem.colIndex, ref replaceGem.colIndex);

                            tempRow = virtualMatrix[clickedGem.rowIndex, clickedGem.colIndex];
                            tempCol = virtualMatrix[replaceGem.rowIndex, replaceGem.colIndex];

                            virtualMatrix[clickedGem.rowIndex, clickedGem.colIndex] = clickedGem.Color;
                            virtualMatrix[replaceGem.rowIndex, replaceGem.colIndex] = replaceGem.Color;

                            // Star and rotation markers travel with the piece.
                            Swapping(ref _rotationMatrix[clickedGem.rowIndex, clickedGem.colIndex], ref _rotationMatrix[replaceGem.rowIndex, replaceGem.colIndex]);
                            Swapping(ref _starMatrix[clickedGem.rowIndex, clickedGem.colIndex], ref _starMatrix[replaceGem.rowIndex, replaceGem.colIndex]);
                            isReplaced = true;


                            // In Moving play, if the ball was inside the slid cell, the offset it
                            // rode along with is folded into its path so it does not jump back:
                            // into its position and target on a straight run, or into the arc
                            // centre on a curve.
                            if (isExtraGap)
                            {
                                if (islinearPath)
                                {
                                    _ballPosition += extraGap;
                                    _ballFinalPosition += extraGap;
                                }
                                else
                                {
                                    _ballCenter += extraGap;
                                }

                                extraGap = Vector2(0, 0);
                                _lastRow = clickedGem.rowIndex;
                                _lastCol = clickedGem.colIndex;

                                // The ball now lives in the moved cell, so _lastRow/_lastCol
                                // follow it and _startRow/_startCol become that cell's neighbour
                                // in the travel direction, kept inside the board.
                                _startRow = clickedGem.rowIndex;
                                _startCol = clickedGem.colIndex;

                                switch (_ballLastDirection)
                                { 
                                    case "Left":
                                        if (_startCol - 1 >= 0)
                                        _startCol--;
                                        break;                                        
                                    case "Right":
                                        if (_startCol + 1 < cols)
                                        _startCol++;
                                        break;
                                    case "Up":
                                        if (_startRow - 1 >= 0)
                                        _startRow--;
                                        break;
                                    case "Down":
                                        if (_startRow + 1 < rows)
                                        _startRow++;
                                        break;
                                }

                                isExtraGap = false;
                            }
                        }
                        else
                        {
                            // Same per-axis step and snap as UpdateLinearPath, at a fixed 15
                            // pixels per frame.
                            diff = clickedGem.finalPosition - clickedGem.currentPosition;
                            diff.Normalize();
                            diff *= 15;

                            if (Math.Abs(clickedGem.finalPosition.X - clickedGem.currentPosition.X) > Math.Abs(diff.X))
                            {
                                clickedGem.currentPosition.X += diff.X;
                            }
                            else
                            {
                                clickedGem.currentPosition.X = clickedGem.finalPosition.X;
                            }

                            if (Math.Abs(clickedGem.finalPosition.Y - clickedGem.currentPosition.Y) > Math.Abs(diff.Y))
                            {
                                clickedGem.currentPosition.Y += diff.Y;
                            }
                            else
                            {
                                clickedGem.currentPosition.Y = clickedGem.finalPosition.Y;
                            }


                            diff = replaceGem.finalPosition - replaceGem.currentPosition;
                            diff.Normalize();
                            diff *= 15;

                            if (Math.Abs(replaceGem.finalPosition.X - replaceGem.currentPosition.X) > Math.Abs(diff.X))
                            {
                                replaceGem.currentPosition.X += diff.X;
                            }
                            else
                            {
                                replaceGem.currentPosition.X = replaceGem.finalPosition.X;
                            }

                            if (Math.Abs(replaceGem.finalPosition.Y - replaceGem.currentPosition.Y) > Math.Abs(diff.Y))
                            {
                                replaceGem.currentPosition.Y += diff.Y;
                            }
                            else
                            {
                                replaceGem.currentPosition.Y = replaceGem.finalPosition.Y;
                            }


                            // While the ball rolls in Moving play and its own cell is being slid,
                            // extraGap is how far that cell has moved from its grid position,
                            // which DrawPath adds to the ball. With 100-pixel cells, a cell from
                            // (2,1) that has moved 30 pixels right gives (30, 0).
                            if (isMoving && !isTimerMode)
                            {
                               
                                if (_lastRow == clickedGem.rowIndex && _lastCol == clickedGem.colIndex)
                                {
                                    isExtraGap = true;

                                    extraGap = clickedGem.currentPosition - Vector2(leftGap + clickedGem.colIndex * imageWidth, upperGap + clickedGem.rowIndex * imageHeight);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Second phase, one frame after the write-back: the move is counted and
                        // touch re-enabled before the path check, which turns touch off again on
                        // success.
                        moves++;


                        isTargetFound = false;
                        canDetectTouch = true;

                        isReplaced = false;

                        isPathComplete = false;
                        if (isMoving)
                        {
                            // Moving play walks from the cell the ball is about to enter, with the
                            // ball's travel direction as the incoming side, so the route begins
                            // where the ball is rather than at the start piece.
                            if (CheckForPathComplete(_startRow, _startCol, _ballLastDirection))
                            {
                                AudioManager.PlayMusic("complete", false);

                                // Ends any countdown still running, so a path finished before the
                                // launch sends the ball off at completion speed.
                                timer = 0;
                                isTimerMode = false;
                                _ballSpeed = 10f;
                                _currentCount = 0;
                                canDetectTouch = false;
                                StartPath();
                                
                               // Same clearing as in UpdateAfterRotation, with different random
                               // arguments passed to ProjectileMotion.
                               int  _dummycount = 0;

                                for (int i = 0; i < rows; i++)
                                {
                                    for (int j = 0; j < cols; j++)
                                    {
                                        if (!inBlocklist(i, j))
                                        {
                                            if (virtualMatrix[i, j] != "None")
                                            {
                                                listOfProjectileStone.Add(
                                                    new ProjectileMotion(
                                                        virtualMatrix[i, j],
                                                        leftGap + j * imageWidth + imageWidth / 2,
                                                    upperGap + i * imageHeight + imageHeight / 2,
                                                    5,
                                                    MainPage.ran.Next(-90, 90),
                                                    MathHelper.ToRadians(MainPage.ran.Next(-20, 20)),_dummycount
                                                    ));
                                                _dummycount++;
                                                virtualMatrix[i, j] = "None";
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //path is not complete
                                _listOfBlocks.Clear();
                                
                            }

                            
                            // Returning keeps Moving play from also running the start-piece check
                            // below.
                            return;
                        }
                        else if (CheckForPathComplete(_startRow, _startCol, "L"))
                        {
                            // The other modes walk from the start piece; isMoving is false on this
                            // branch, so the "L" argument is not read.
                            AudioManager.PlayMusic("complete", false);

                            timer = 0;
                            isTimerMode = false;
                            _ballSpeed = 10f;
                            _currentCount = 0;
                            canDetectTouch = false;
                            StartPath();


                            int _dummycount = 0;

                            for (int i = 0; i < rows; i++)
                            {
                                for (int j = 0; j < cols; j++)
                                {
                                    if (!inBlocklist(i, j))
                                    {
                                        if (virtualMatrix[i, j] != "None")
                                        {
                                            listOfProjectileStone.Add(
                                                new ProjectileMotion(
                                                    virtualMatrix[i, j],
                                                    leftGap + j * imageWidth + imageWidth / 2,
                                                upperGap + i * imageHeight + imageHeight / 2,
                                                5,
                                                MainPage.ran.Next(-90, 90),
                                                MathHelper.ToRadians(MainPage.ran.Next(-20, 20)),_dummycount
                                                ));

                                            _dummycount++;
                                            virtualMatrix[i, j] = "None";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //path is not complete
                            _listOfBlocks.Clear();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Linear search of the current route. CheckForSingleBlock uses it so a walk never enters a
        /// cell twice, and the completion code uses it to keep route cells on the board.
        /// </summary>
        bool inBlocklist(int _row, int _col)
        {
            for (int i = 0; i < _listOfBlocks.Count; i++)
            {
                if (_row == _listOfBlocks[i].row && _col == _listOfBlocks[i].col)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Filled by InitializeStarPositions: piece name to pixel offset of its star from the cell
        /// centre.
        /// </summary>
        Dictionary<string, Vector2> _listOfStarPositions =
            new Dictionary<string, Vector2>();

        /// <summary>
        /// Public pass-through to screenManager.UpdateStar.
        /// </summary>
        public void UpdateStar(TweenAccesors.TweenTexture2D _tweenObject, Vector2 _finalScale)
        {
            screenManager.UpdateStar(_tweenObject, _finalScale);
        }

        /// <summary>
        /// Public pass-through to screenManager.UpdateHand.
        /// </summary>
        public void UpdateHand(TweenAccesors.TweenTexture2D _tweenObject, Vector2 _target, bool isRotate = false)
        {
            screenManager.UpdateHand(_tweenObject, _target, isRotate);
        }

        /// <summary>
        /// Starts the route walk at (_row, _col) and returns isPathComplete; callers clear that
        /// flag first and should start with an empty _listOfBlocks. In Moving play inComing is the
        /// ball's travel direction as a word and the switch turns it into the exit letter: a
        /// MovableLD entered moving "Right" exits "D". An End piece entered the right way completes
        /// at once. Otherwise the cell should hold a Start piece, whose letter is the exit:
        /// "StartCR" gives "R". Off-board cells return the flag untouched.
        /// </summary>
        bool CheckForPathComplete(int _row, int _col, string inComing)
        {
                string _dir = "";
                if (_row < rows && _col < cols)
                {
                    if (_row >= 0 && _col >= 0)
                    {
                        // A piece without a matching case, or entered from a closed side, leaves
                        // _dir empty; CheckForSingle then probes (-1, -1) and the walk ends
                        // without completing.
                        if (isMoving)
                        {
                            switch (virtualMatrix[_row, _col])
                            {
                                case "FixedH":
                                case "MovableH":
                                    if (inComing == "Right")
                                    {
                                        _dir = "R";
                                    }
                                    else if (inComing == "Left")
                                    {
                                        _dir = "L";
                                    }
                                    break;
                                case "MovableLD":
                                case "FixedLD":
                                    if (inComing == "Right")
                                    {
                                        _dir = "D";
                                    }
                                    else if (inComing == "Up")
                                    {
                                        _dir = "L";
                                    }
                                    break;
                                case "FixedDR":
                                case "MovableDR":
                                    if (inComing == "Left")
                                    {
                                        _dir = "D";
                                    }
                                    else if (inComing == "Up")
                                    {
                                        _dir = "R";
                                    }
                                    break;
                                case "FixedLU":
                                case "MovableLU":
                                    if (inComing == "Down")
                                    {
                                        _dir = "L";
                                    }
                                    else if (inComing == "Right")
                                    {
                                        _dir = "U";
                                    }
                                    break;
                                case "FixedUR":
                                case "MovableUR":
                                    if (inComing == "Down")
                                    {
                                        _dir = "R";
                                    }
                                    else if (inComing == "Left")
                                    {
                                        _dir = "U";
                                    }
                                    break;
                                case "MovableV":
                                case "FixedV":
                                    //top or bottom
                                    if (inComing == "Down")
                                    {
                                        _dir = "D";
                                    }
                                    else if (inComing == "Up")
                                    {
                                        _dir = "U";
                                    }
                                    break;
                                case "EndCD":
                                    if (inComing == "Down")
                                    {
                                        _listOfBlocks.Add(new Block(_row, _col));
                                        isPathComplete = true;
                                    }
                                    break;
                                case "EndCL":
                                    if (inComing == "Left")
                                    {
                                        _listOfBlocks.Add(new Block(_row, _col));
                                        isPathComplete = true;
                                    }
                                    break;
                                case "EndCU":
                                    if (inComing == "Up")
                                    {
                                        _listOfBlocks.Add(new Block(_row, _col));
                                        isPathComplete = true;
                                    }
                                    break;
                                case "EndCR":
                                    if (inComing == "Right")
                                    {
                                        _listOfBlocks.Add(new Block(_row, _col));
                                        isPathComplete = true;
                                    }
                                    break;
                                case "StartCR":
                                case "StartCD":
                                case "StartCL":
                                case "StartCU":
                                    _dir = virtualMatrix[_row, _col].Replace("StartC", "");
                                    break;
                            }
                        }
                        else
                        {
                            // For a cell that is not a Start piece, Replace leaves the whole name,
                            // which matches no case in CheckForSingle, so the walk stops there.
                            _dir = virtualMatrix[_row, _col].Replace("StartC", "");
                        }

                        // The first cell joins the route before the walk so it sits at index 0,
                        // where StartPath begins.
                        if (!isPathComplete)
                        {
                            _listOfBlocks.Add(new Block(_row, _col));
                            CheckForSingle(_dir, _row, _col);
                        }
                    }
                }

            return isPathComplete;
        }

        /// <summary>
        /// Steps one cell from (_row, _col) in the exit letter's direction (L, R, U or D) and hands
        /// the new cell, with that letter now as its travel direction, to CheckForSingleBlock. The
        /// two recurse once per route cell; since no cell is revisited, the depth is at most rows *
        /// cols.
        /// </summary>
        void CheckForSingle(string inComing_direction, int _row, int _col)
        {
            if (!isPathComplete)
            {
                if (_row >= 0 && _row < rows && _col >= 0 && _col < cols)
                {
                    int newRow = -1;
                    int newCol = -1;
                    // Any other letter leaves (-1, -1), which CheckForSingleBlock rejects as off
                    // the board.
                    switch (inComing_direction)
                    {
                        case "L":
                            newRow = _row;
                            newCol = _col - 1;
                            break;
                        case "R":
                            newRow = _row;
                            newCol = _col + 1;
                            break;
                        case "U":
                            newRow = _row - 1;
                            newCol = _col;
                            break;
                        case "D":
                            newRow = _row + 1;
                            newCol = _col;
                            break;
                    }

                    CheckForSingleBlock(newRow, newCol, inComing_direction);
                }
            }
        }

        /// <summary>
        /// Handles the cell the ball would enter moving in direction inComing: if the piece opens
        /// on that side, the cell joins the route and the walk continues from its exit. End pieces
        /// finish the walk when the travel letter matches their suffix, so EndCR needs a ball
        /// moving R. Cells already on the route, off the board, empty, or closed on that side end
        /// this branch with isPathComplete unchanged.
        /// </summary>
        void CheckForSingleBlock(int _row, int _col, string inComing)
        {
            if (!inBlocklist(_row, _col))
            {
                if (_row >= 0 && _row < rows && _col >= 0 && _col < cols)
                {
                    string blockName = virtualMatrix[_row, _col];

                    if (!isPathComplete)
                    {
                        switch (blockName)
                        {
                            // Straight pieces pass the ball through without turning.
                            case "FixedV":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }

                                break;
                            case "MovableV":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                break;
                            case "FixedH":
                            case "MovableH":
                                if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                break;
                            // Crosses pass the ball straight through in all four directions, but
                            // only once, since inBlocklist blocks a second visit.
                            case "FixedCross":
                            case "MovableCross":
                                if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                else if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                break;
                            // Corners map travel letter in to exit letter: LD turns R into D and U
                            // into L; DR turns L into D and U into R; LU turns D into L and R into
                            // U; UR turns D into R and L into U.
                            case "MovableLD":
                            case "FixedLD":
                                if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                break;
                            case "FixedDR":
                            case "MovableDR":
                                if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                break;
                            case "FixedLU":
                            case "MovableLU":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                else if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                break;
                            case "FixedUR":
                            case "MovableUR":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                break;
                            // Double corners: LDUR combines the LD and UR curves, so D goes R, L
                            // goes U, R goes D and U goes L; LUDR combines LU and DR.
                            case "FixedLDUR":
                            case "MovableLDUR":
                                _listOfBlocks.Add(new Block(_row, _col));
                                if (inComing == "D")
                                {
                                    CheckForSingle("R", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    CheckForSingle("U", _row, _col);
                                }
                                else if (inComing == "R")
                                {
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    CheckForSingle("L", _row, _col);
                                }
                                break;
                            case "FixedLUDR":
                            case "MovableLUDR":
                                _listOfBlocks.Add(new Block(_row, _col));
                                if (inComing == "D")
                                {
                                    CheckForSingle("L", _row, _col);
                                }
                                else if (inComing == "R")
                                {
                                    CheckForSingle("U", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    CheckForSingle("R", _row, _col);
                                }
                                break;
                            case "EndCD":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    isPathComplete = true;
                                }
                                break;
                            case "EndCL":
                                if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    isPathComplete = true;
                                }
                                break;
                            case "EndCU":
                                if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    isPathComplete = true;
                                }
                                break;
                            case "EndCR":
                                if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    isPathComplete = true;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public pass-through to screenManager.UpdateTween.
        /// </summary>
        public void UpdateTween(TweenAccesors.TweenTexture2D _tweenObject, int _accessor, float duration, float TargetPosition, bool isNotRelativeTarget = false)
        {
            screenManager.UpdateTween(_tweenObject, _accessor, duration, TargetPosition, isNotRelativeTarget);
        }

        /// <summary>
        /// Drains every queued gesture this frame. Taps either hit the header buttons or, when
        /// allowed, start rotating a marked piece; the first usable drag inside the board records
        /// its cell in WorkingRowCol and its direction in H or V. After all gestures are read,
        /// UpdateTouchWork turns that pick into a slide attempt.
        /// </summary>
        void TouchDetection()
        {
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                switch (gesture.GestureType)
                {
                    case GestureType.Tap:
                        // Taps on the ad area are dropped before any button test.
                        if (!screenManager.isClickOnAdd())
                        {

                            // Header buttons are tested in order: the first opens MessageBox, the
                            // second restarts the level through ReInitialize, the third calls
                            // MainPage.UpdteButtons(3, -1).
                            if (screenManager.checkPoints(Vector2(377, 15), _assets[2].Width, _assets[2].Height))
                            {
                                screenManager.setCurrentScreen(MessageBox.Instance, true, false);
                            }
                            else if (screenManager.checkPoints(Vector2(432, 16), 45, 45))
                            {
                                ReInitialize();
                            }
                            else if (screenManager.checkPoints(Vector2(322, 15), 48, 48))
                            {
                                MainPage.Instance.UpdteButtons(3, -1);
                            }
                            else if (screenManager.checkPoints(Vector2(30, 185), _assets[19].Width, _assets[19].Height))
                            {
                                // Moving play only: a tap during the countdown ends it and Update
                                // launches the ball on the next frame; after launch it toggles the
                                // ball between speed 1 and 5, and _fastString also picks whether
                                // DrawHeader shows _assets[19] or _assets[20].
                                if (isMoving)
                                {
                                    if (timer > 0)
                                    {
                                        timer = 0;
                                    }
                                    else
                                    {
                                        if (_fastString == 19)
                                        {
                                            _fastString = 20;

                                            _ballSpeed = 5f;
                                        }
                                        else if (_fastString == 20)
                                        {
                                            _fastString = 19;

                                            _ballSpeed = 1;
                                        }
                                    }
                                }
                                    
                                
                            }
                            else if (!isRotatePiece && canDetectTouch)
                            {

                                // Board taps are ignored while a rotation runs or touch is off. A
                                // hit on a cell flagged in _rotationMatrix starts a rotation; with
                                // tutorial steps pending only the step's own cell is accepted, and
                                // the step is then consumed.
                                for (int i = 0; i < rows; i++)
                                {
                                    for (int j = 0; j < cols; j++)
                                    {
                                        if (screenManager.checkPoints(Rectangle(leftGap + j * imageWidth, upperGap + i * imageHeight, imageWidth, imageHeight)))
                                        {
                                            if (_rotationMatrix[i, j])
                                            {
                                                if (_listOfHelp.Count > 0)
                                                {
                                                    if (i == _listOfHelp[0]._row && j == _listOfHelp[0]._col)
                                                    {
                                                        AudioManager.PlayEffect("swap");
                                                        canDetectTouch = false;
                                                        // Rotation is reset to 0 so the 90-degree test in
                                                        // UpdateAfterRotation waits for this new tween.
                                                        _rotatePiece.setRotation(0);
                                                        _rotatePiece.SetImage(_texblocks);
                                                        _rotatePiece.SetImagename(virtualMatrix[i, j]);
                                                        _rotatePiece.setScale(_blockScale, _blockScale);
                                                        _rotatePiece.setPosition(leftGap + j * imageWidth + imageWidth / 2, upperGap + i * imageHeight + imageHeight / 2);
                                                        // The cell is emptied while the piece turns: the
                                                        // board draw skips "None" cells, Draw shows
                                                        // _rotatePiece instead, and UpdateAfterRotation
                                                        // writes the turned name back.
                                                        virtualMatrix[i, j] = "None";

                                                        // Tweens the rotation to 90 degrees over 0.25.
                                                        screenManager.UpdateTween(_rotatePiece, TweenAccesors.SpriteAccessor.ROTATION, 0.25f, MathHelper.ToRadians(90), false);
                                                        isRotatePiece = true;

                                                        // Consumes the tutorial step and prepares the next
                                                        // one, if any.
                                                        if (_listOfHelp.Count > 0)
                                                        {
                                                            _listOfHelp.RemoveAt(0);
                                                            if (_listOfHelp.Count > 0)
                                                            {
                                                                _listOfHelp[0].Update();
                                                            }
                                                        }
                                           
                                                    }
                                                }                              
                                                else
                                                {
                                                    AudioManager.PlayEffect("swap");
                                                    canDetectTouch = false;
                                                    _rotatePiece.setRotation(0);
                                                    _rotatePiece.SetImage(_texblocks);
                                                    _rotatePiece.SetImagename(virtualMatrix[i, j]);
                                                    _rotatePiece.setScale(_blockScale, _blockScale);
                                                    _rotatePiece.setPosition(leftGap + j * imageWidth + imageWidth / 2, upperGap + i * imageHeight + imageHeight / 2);
                                                    virtualMatrix[i, j] = "None";

                                                    screenManager.UpdateTween(_rotatePiece, TweenAccesors.SpriteAccessor.ROTATION, 0.25f, MathHelper.ToRadians(90), false);
                                                    isRotatePiece = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Only the first drag with a non-zero delta counts per frame; once
                    // WorkingRowCol is set, later drags this frame are skipped.
                    case GestureType.HorizontalDrag:
                        if (canDetectTouch)
                        {
                            if (screenManager.checkPoints(BoardRectangle))
                            {
                                if (WorkingRowCol == new Point(-1, -1))
                                {
                                    // Point.X holds the row and Point.Y the column. Truncation
                                    // gives the cell: with upperGap 250 and 100-pixel cells, a
                                    // touch at y 437 is row 1.
                                    WorkingRowCol = 
                                        new Point(
                                        (int)(((gesture.Position.Y - upperGap) / imageHeight)),
                                        (int)(((gesture.Position.X - leftGap) / imageWidth)));

                                    // H is the column step, +1 for a rightward drag and -1 for a
                                    // leftward one; a zero delta cancels the pick.
                                    if (gesture.Delta.X > 0)
                                    {
                                        H = 1;
                                    }
                                    else if (gesture.Delta.X < 0)
                                    {
                                        H = -1;
                                    }
                                    else
                                    {
                                        WorkingRowCol = new Point(-1, -1);
                                    }
                                }
                            }
                        }
                        break;
                    case GestureType.VerticalDrag:
                        if (canDetectTouch)
                        {
                            if (screenManager.checkPoints(BoardRectangle))
                            {
                                if (WorkingRowCol == new Point(-1, -1))
                                {
                                    WorkingRowCol =
                                        new Point((
                                        int)((gesture.Position.Y - upperGap) / imageHeight),
                                        (int)((gesture.Position.X - leftGap) / imageWidth));

                                    // V is the row step, +1 downward and -1 upward; a zero delta
                                    // cancels the pick.
                                    if (gesture.Delta.Y > 0)
                                    {
                                        V = 1;
                                    }
                                    else if (gesture.Delta.Y < 0)
                                    {
                                        V = -1;
                                    }
                                    else
                                    {
                                        WorkingRowCol = new Point(-1, -1);
                                    }
                                }
                            }                        
                        }
                        break;
                }
            }

            // At most one of H and V is non-zero, since a cell is picked at most once per frame.
            if (WorkingRowCol != new Point(-1, -1))
            { 
                UpdateTouchWork();
            }
        }

        /// <summary>
        /// Turns the picked cell and step into a source (previousRow, previousCol) and a target
        /// (currentRow, currentCol), lets the matching Move method validate them and build the two
        /// Gems, then clears the pick so the next frame starts fresh. If a Move method accepted the
        /// slide, FindTarget starts the animation.
        /// </summary>
        void UpdateTouchWork()
        {
            previousRow = WorkingRowCol.X;
            previousCol = WorkingRowCol.Y;
            // A rightward drag on (2,1) gives the target (2,2).
            currentRow = WorkingRowCol.X + V;
            currentCol = WorkingRowCol.Y + H;

            switch (H)
            {
                case -1:
                    MoveLeft();
                    break;
                case 1:
                    MoveRight();
                    break;
            }

            switch (V)
            {
                case -1:
                    MoveUp();
                    break;
                case 1:
                    MoveDown();
                    break;
            }
            H = V = 0;
            WorkingRowCol = new Point(-1, -1);

            if (isCurrentMouseClick)
            {
                FindTarget();
                isCurrentMouseClick = false;
            }
        }

        /// <summary>
        /// Accepts a downward slide only when the source is on the board and holds a Movable piece
        /// and the cell below exists and is "None". With tutorial steps pending, the step must be
        /// showing and match both the source (_swapBlockRow, _swapBlockCol) and the target (_row,
        /// _col); otherwise any valid slide is taken.
        /// </summary>
        void MoveDown()
        {
            if (previousRow >= 0 && previousRow < rows && previousCol >= 0 && previousCol < cols)
            {
                if (CheckGem(previousRow, previousCol))
                {
                    // Only the row bound needs testing, since the target column equals the already
                    // checked source column.
                    if (currentRow < rows && virtualMatrix[currentRow, currentCol] == "None")
                    {
                        if (_listOfHelp.Count > 0)
                        {
                            if (_DrawHelp)
                            {
                                if (previousRow == _listOfHelp[0]._swapBlockRow &&
                                    previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                {
                                    // Each Gems starts at its cell's top-left pixel; ReplaceCode
                                    // slides them between these two points.
                                    replaceGem = new Gems(Vector2(leftGap + currentCol * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + previousCol * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                            }
                        }
                        else
                        {
                            replaceGem = new Gems(Vector2(leftGap + currentCol * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                            clickedGem = new Gems(Vector2(leftGap + previousCol * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                            isPreviousMouseClick = true;
                            isCurrentMouseClick = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Upward counterpart of MoveDown; the target row must be 0 or more.
        /// </summary>
        void MoveUp()
        {
            if (previousRow >= 0 && previousRow < rows && previousCol >= 0 && previousCol < cols)
            {
                if (CheckGem(previousRow, previousCol))
                {
                    if (currentRow >= 0 && virtualMatrix[currentRow, currentCol] == "None")
                    {
                        if (_listOfHelp.Count > 0)
                        {
                            if (_DrawHelp)
                            {
                                if (previousRow == _listOfHelp[0]._swapBlockRow &&
                                    previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                {
                                    replaceGem = new Gems(Vector2(leftGap + currentCol * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + previousCol * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                            }
                        }
                        else
                        {
                            replaceGem = new Gems(Vector2(leftGap + currentCol * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                            clickedGem = new Gems(Vector2(leftGap + previousCol * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                            isPreviousMouseClick = true;
                            isCurrentMouseClick = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leftward counterpart of MoveDown; only the target column can leave the board, so it must
        /// be 0 or more.
        /// </summary>
        void MoveLeft()
        {
            if (previousRow >= 0 && previousRow < rows && previousCol >= 0 && previousCol < cols)
            {
                if (CheckGem(previousRow, previousCol))
                {
                    if (currentCol >= 0 && virtualMatrix[currentRow, currentCol] == "None")
                    {
                        if (_listOfHelp.Count > 0)
                        {
                            if (_DrawHelp)
                            {
                                if (previousRow == _listOfHelp[0]._swapBlockRow &&
                                    previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                {
                                    replaceGem = new Gems(Vector2(leftGap + currentCol * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + previousCol * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                            }
                        }
                        else
                        {
                            replaceGem = new Gems(Vector2(leftGap + currentCol * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                            clickedGem = new Gems(Vector2(leftGap + previousCol * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                            isPreviousMouseClick = true;
                            isCurrentMouseClick = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rightward counterpart of MoveDown; the target column must be below cols.
        /// </summary>
        void MoveRight()
        {
            if (previousRow >= 0 && previousRow < rows && previousCol >= 0 && previousCol < cols)
            {
                if (CheckGem(previousRow, previousCol))
                {
                    if (currentCol < cols && virtualMatrix[currentRow, currentCol] == "None")
                    {
                        if (_listOfHelp.Count > 0)
                        {
                            if (_DrawHelp)
                            {
                                if (previousRow == _listOfHelp[0]._swapBlockRow &&
                                    previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                {
                                    replaceGem = new Gems(Vector2(leftGap + currentCol * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + previousCol * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                            }
                        }
                        else
                        {
                            replaceGem = new Gems(Vector2(leftGap + currentCol * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                            clickedGem = new Gems(Vector2(leftGap + previousCol * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                            isPreviousMouseClick = true;
                            isCurrentMouseClick = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the rolling sound and sets up the segment for route entry _currentCount, which
        /// callers reset to 0; it needs a non-empty _listOfBlocks.
        /// </summary>
        void StartPath()
        {
            AudioManager.PlaySound("rolling");
            UpdateVariablesAccordingToPieces(_listOfBlocks[_currentCount].row, _listOfBlocks[_currentCount].col);
        }


        /// <summary>
        /// Sets up the ball's next segment for route cell (_row, _col), with _ballLastDirection as
        /// the way it arrives: a straight run to an edge midpoint, a quarter arc around a cell
        /// corner, or a final run to an End piece's centre. Corners update _ballLastDirection to
        /// the exit direction, and Start pieces place the ball at the cell centre and set its first
        /// direction. If the arrival direction fits no case, nothing changes.
        /// </summary>
        public void UpdateVariablesAccordingToPieces(int _row, int _col)
        {
            string blockName = virtualMatrix[_row, _col];

            Vector2 blockPosition = Vector2(leftGap + _col * imageWidth, upperGap + _row * imageHeight);
            Vector2 blockCenter = blockPosition + Vector2(imageWidth / 2, imageHeight / 2);

            // Edge midpoints of the cell: with 100-pixel cells at (leftGap + 200, upperGap + 100),
            // down is (leftGap + 250, upperGap + 200).
            Vector2 down = blockCenter + Vector2(0, imageHeight / 2);
            Vector2 up = blockCenter - Vector2(0, imageHeight / 2);
            Vector2 left = blockCenter - Vector2(imageWidth / 2, 0);
            Vector2 right = blockCenter + Vector2(imageWidth / 2, 0);

            // top_right is the cell's top-right corner, bottom_left its bottom-left corner, and
            // blockPosition its top-left corner. These are the arc centres for the UR, LD and LU
            // corners; DR uses the bottom-right corner.
            Vector2 top_right = blockPosition + Vector2(imageWidth, 0);

            Vector2 bottom_left = down - Vector2(imageWidth / 2, 0);

            switch (blockName)
            {
                case "StartCD":
                    islinearPath = true;
                    _ballPosition = blockCenter;
                    _ballFinalPosition = down;
                    isUpdatePath = true;

                    _ballLastDirection = "Down";
                    break;
                case "StartCR":
                    islinearPath = true;
                    _ballPosition = blockCenter;
                    _ballFinalPosition = right;
                    isUpdatePath = true;

                    _ballLastDirection = "Right";
                    break;
                case "StartCL":
                    islinearPath = true;
                    _ballPosition = blockCenter;
                    _ballFinalPosition = left;
                    isUpdatePath = true;

                    _ballLastDirection = "Left";
                    break;
                case "StartCU":
                    islinearPath = true;
                    _ballPosition = blockCenter;
                    _ballFinalPosition = up;
                    isUpdatePath = true;

                    _ballLastDirection = "Up";
                    break;
                case "FixedV":
                case "MovableV":
                    switch (_ballLastDirection)
                    {
                        case "Down":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = down;                            
                            break;
                        case "Up":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = up;
                            break;
                    }
                    break;
                case "FixedCross":
                case "MovableCross":
                    switch (_ballLastDirection)
                    {
                        case "Down":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = down;
                            break;
                        case "Up":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = up;
                            break;
                        case "Left":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = left;
                            break;
                        case "Right":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = right;
                            break;
                    }
                    break;
                case "FixedUR":
                case "MovableUR":
                    switch (_ballLastDirection)
                    {
                        // Entering UR moving Down: around the top-right corner from the top edge
                        // midpoint (θ 0) to the right edge midpoint (θ 90).
                        case "Down":
                            islinearPath = false;
                            _ballCenter = top_right;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(0);
                            maxRotation = MathHelper.ToRadians(90);
                            direction = -1;

                            _ballLastDirection = "Right";
                            break;
                        case "Left":
                            islinearPath = false;
                            _ballCenter = top_right;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(90);
                            maxRotation = MathHelper.ToRadians(0);
                            direction = 1;

                            _ballLastDirection = "Up";
                            break;
                    }
                    break;
                case "FixedLD":
                case "MovableLD":
                    switch (_ballLastDirection)
                    {
                        // Entering LD moving Right: around the bottom-left corner, θ -90 is the
                        // left edge midpoint and θ -180 the bottom edge midpoint.
                        case "Right":
                            islinearPath = false;
                            _ballCenter = bottom_left;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(-90);
                            maxRotation = MathHelper.ToRadians(-180);
                            direction = 1;

                            _ballLastDirection = "Down";
                            break;
                        case "Up":
                            islinearPath = false;
                            _ballCenter = bottom_left;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(180);
                            maxRotation = MathHelper.ToRadians(270);
                            direction = -1;

                            _ballLastDirection = "Left";
                            break;
                    }
                    break;
                case "FixedDR":
                case "MovableDR":
                    switch (_ballLastDirection)
                    {
                        // Entering DR moving Up: around the bottom-right corner, from the bottom
                        // edge midpoint (θ 0) to the right edge midpoint (θ -90).
                        case "Up":
                            islinearPath = false;
                            _ballCenter = bottom_left + Vector2(imageWidth, 0);
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(0);
                            maxRotation = MathHelper.ToRadians(-90);
                            direction = 1;

                            _ballLastDirection = "Right";
                            break;
                        case "Left":
                            islinearPath = false;
                            _ballCenter = bottom_left + Vector2(imageWidth, 0);
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(270);
                            maxRotation = MathHelper.ToRadians(360);
                            direction = -1;

                            _ballLastDirection = "Down";
                            break;
                    }
                    break;
                case "FixedLU":
                case "MovableLU":
                    switch (_ballLastDirection)
                    {
                        // Entering LU moving Right: around the top-left corner, from the left edge
                        // midpoint (θ 90) to the top edge midpoint (θ 180).
                        case "Right":
                            islinearPath = false;
                            _ballCenter = blockPosition;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(90);
                            maxRotation = MathHelper.ToRadians(180);
                            _ballLastDirection = "Up";
                            direction = -1;
                            break;
                        case "Down":
                            islinearPath = false;
                            _ballCenter = blockPosition;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(180);
                            maxRotation = MathHelper.ToRadians(90);
                            _ballLastDirection = "Left";
                            direction = 1;
                            break;
                    }
                    break;
                case "FixedH":
                case "MovableH":
                    switch (_ballLastDirection)
                    {
                        case "Right":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = right;
                            break;
                        case "Left":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = left;
                            break;
                    }
                    break;
                // End pieces roll the ball straight to the cell centre and leave
                // _ballLastDirection as it was.
                case "EndCR":
                case "EndCU":
                case "EndCD":
                case "EndCL":
                    islinearPath = true;
                    _ballFinalPosition = blockCenter;
                    isUpdatePath = true;

                    break;
            }
        }

        /// <summary>
        /// Moving-play version of the method above: the same segments, plus _lastRow/_lastCol
        /// record the ball's current cell and _startRow/_startCol step to the cell it will enter
        /// next, which UpdatePathForMovingMode checks on arrival. Callers clear isUpdatePath first,
        /// so when no case applies the flag stays false and the check at the end fails the level.
        /// </summary>
        public void UpdateVariablesAccordingToPiecesForMovingMode(int _row, int _col)
        {
            _lastRow = _row;
            _lastCol = _col;
            string blockName = virtualMatrix[_row, _col];

            Vector2 blockPosition = Vector2(leftGap + _col * imageWidth, upperGap + _row * imageHeight);
            Vector2 blockCenter = blockPosition + Vector2(imageWidth / 2, imageHeight / 2);

            Vector2 down = blockCenter + Vector2(0, imageHeight / 2);
            Vector2 up = blockCenter - Vector2(0, imageHeight / 2);
            Vector2 left = blockCenter - Vector2(imageWidth / 2, 0);
            Vector2 right = blockCenter + Vector2(imageWidth / 2, 0);

            Vector2 top_right = blockPosition + Vector2(imageWidth, 0);

            Vector2 bottom_left = down - Vector2(imageWidth / 2, 0);

            switch (blockName)
            {
                case "StartCD":
                    islinearPath = true;
                    _ballPosition = blockCenter;
                    _ballFinalPosition = down;
                    isUpdatePath = true;

                    _ballLastDirection = "Down";
                    // StartCD sends the ball down, so the next cell is the one below.
                    _startRow++;
                    break;
                case "StartCR":
                    islinearPath = true;
                    _ballPosition = blockCenter;
                    _ballFinalPosition = right;
                    isUpdatePath = true;

                    _ballLastDirection = "Right";
                    _startCol++;
                    break;
                case "StartCL":
                    islinearPath = true;
                    _ballPosition = blockCenter;
                    _ballFinalPosition = left;
                    isUpdatePath = true;

                    _ballLastDirection = "Left";
                    _startCol--;
                    break;
                case "StartCU":
                    islinearPath = true;
                    _ballPosition = blockCenter;
                    _ballFinalPosition = up;
                    isUpdatePath = true;

                    _ballLastDirection = "Up";
                    _startRow--;
                    break;
                case "FixedV":
                case "MovableV":
                    switch (_ballLastDirection)
                    {
                        case "Down":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = down;
                            _startRow++;
                            break;
                        case "Up":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = up;
                            _startRow--;
                            break;
                    }
                    break;
                case "FixedUR":
                case "MovableUR":
                    switch (_ballLastDirection)
                    {
                        case "Down":
                            islinearPath = false;
                            _ballCenter = top_right;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(0);
                            maxRotation = MathHelper.ToRadians(90);
                            direction = -1;

                            _ballLastDirection = "Right";
                            _startCol++;
                            break;
                        case "Left":
                            islinearPath = false;
                            _ballCenter = top_right;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(90);
                            maxRotation = MathHelper.ToRadians(0);
                            direction = 1;

                            _ballLastDirection = "Up";
                            _startRow--;
                            break;
                    }
                    break;
                case "FixedLD":
                case "MovableLD":
                    switch (_ballLastDirection)
                    {
                        case "Right":
                            islinearPath = false;
                            _ballCenter = bottom_left;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(-90);
                            maxRotation = MathHelper.ToRadians(-180);
                            direction = 1;

                            _ballLastDirection = "Down";
                            _startRow++;
                            break;
                        case "Up":
                            islinearPath = false;
                            _ballCenter = bottom_left;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(180);
                            maxRotation = MathHelper.ToRadians(270);
                            direction = -1;

                            _ballLastDirection = "Left";
                            _startCol--;
                            break;
                    }
                    break;
                case "FixedDR":
                case "MovableDR":
                    switch (_ballLastDirection)
                    {
                        case "Up":
                            islinearPath = false;
                            _ballCenter = bottom_left + Vector2(imageWidth, 0);
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(0);
                            maxRotation = MathHelper.ToRadians(-90);
                            direction = 1;

                            _ballLastDirection = "Right";
                            _startCol++;
                            break;
                        case "Left":
                            islinearPath = false;
                            _ballCenter = bottom_left + Vector2(imageWidth, 0);
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(270);
                            maxRotation = MathHelper.ToRadians(360);
                            direction = -1;

                            _ballLastDirection = "Down";
                            _startRow++;
                            break;
                    }
                    break;
                case "FixedLU":
                case "MovableLU":
                    switch (_ballLastDirection)
                    {
                        case "Right":
                            islinearPath = false;
                            _ballCenter = blockPosition;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(90);
                            maxRotation = MathHelper.ToRadians(180);
                            _ballLastDirection = "Up";
                            direction = -1;
                            _startRow--;
                            break;
                        case "Down":
                            islinearPath = false;
                            _ballCenter = blockPosition;
                            isUpdatePath = true;
                            _ballRotation = MathHelper.ToRadians(180);
                            maxRotation = MathHelper.ToRadians(90);
                            _ballLastDirection = "Left";
                            direction = 1;
                            _startCol--;
                            break;
                    }
                    break;
                case "FixedH":
                case "MovableH":
                    switch (_ballLastDirection)
                    {
                        case "Right":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = right;
                            _startCol++;
                            break;
                        case "Left":
                            islinearPath = true;
                            isUpdatePath = true;
                            _ballFinalPosition = left;
                            _startCol--;
                            break;
                    }
                    break;
                case "EndCR":
                case "EndCU":
                case "EndCD":
                case "EndCL":
                    islinearPath = true;
                    _ballFinalPosition = blockCenter;
                    isUpdatePath = true;
                    break;
            }

            // Only modeString "Moving" fails here; the timed Star levels get no failure from this
            // check.
            if (!isUpdatePath)
            {
                if (modeString == "Moving")
                {
                    islevelComplete = false;
                    islevelFailed = true;
                }
            }
        }


        private void UpdateVariablesAccordingToPieces(Vector2 _pos, string _piece)
        {
            switch (_piece)
            {
                case "FixedUR":
                case "MovableUR":
                    islinearPath = false;
                    _ballCenter = _pos;
                    isUpdatePath = true;
                    if (_ballLastDirection == "Down")
                    {
                        _ballRotation = MathHelper.ToRadians(0);
                        maxRotation = MathHelper.ToRadians(90);
                        direction = -1;

                        _ballLastDirection = "Right";
                    }
                    else
                    {
                        _ballRotation = MathHelper.ToRadians(90);
                        maxRotation = MathHelper.ToRadians(0);
                        direction = 1;

                        _ballLastDirection = "Up";
                    }
                    break;
                case "FixedLD":
                case "MovableLD":
                    islinearPath = false;
                    _ballCenter = _pos;
                    isUpdatePath = true;
                    if (_ballLastDirection == "Right")
                    {
                        _ballRotation = MathHelper.ToRadians(-90);
                        maxRotation = MathHelper.ToRadians(-180);
                        direction = 1;

                        _ballLastDirection = "Down";
                    }
                    else
                    {
                        _ballRotation = MathHelper.ToRadians(180);
                        maxRotation = MathHelper.ToRadians(270);
                        direction = -1;

                        _ballLastDirection = "Left";
                    }
                    break;
                case "FixedDR":
                case "MovableDR":
                    islinearPath = false;
                    _ballCenter = _pos;
                    isUpdatePath = true;
                    if (_ballLastDirection == "Up")
                    {
                        _ballRotation = MathHelper.ToRadians(0);
                        maxRotation = MathHelper.ToRadians(-90);
                        direction = 1;
                        _ballLastDirection = "Right";
                    }
                    else
                    {
                        _ballRotation = MathHelper.ToRadians(270);
                        maxRotation = MathHelper.ToRadians(360);
                        direction = -1;

                        _ballLastDirection = "Down";
                    }
                    break;
                case "FixedLU":
                case "MovableLU":
                    islinearPath = false;
                    _ballCenter = _pos;
                    isUpdatePath = true;
                    if (_ballLastDirection == "Right")
                    {
                        _ballRotation = MathHelper.ToRadians(90);
                        maxRotation = MathHelper.ToRadians(180);
                        _ballLastDirection = "Up";
                        direction = -1;
                    }
                    else
                    {
                        _ballRotation = MathHelper.ToRadians(180);
                        maxRotation = MathHelper.ToRadians(90);
                        _ballLastDirection = "Left";
                        direction = 1;
                    }
                    break;
            }
        }

        

        void LevelMakeTouch()
        {
            int _index = 0;
            bool _isRunning = false; 
            if (screenManager.checkPoints(Rectangle(0, 720, 480, 80)))
            {
                string _levelString = "";
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        if (j == 0)
                            _levelString += virtualMatrix[i, j];
                        else
                            _levelString = _levelString + "," + virtualMatrix[i, j];
                    }

                    if (i != rows - 1)
                        _levelString += "#";
                }

                _levelString += "~";

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        if (_starMatrix[i, j])
                        {
                            _levelString = _levelString + i + "," + j + "#";
                        }
                    }
                }

                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        virtualMatrix[i, j] = "None";
                        _starMatrix[i, j] = false;
                    }
                }

                isRotationTouchEnable = false;
            }

            if (isRotationTouchEnable)
            {
                for (int j = 0; j < cols; j++)
                {
                    for (int i = rows-1; i >= 0; i--)
                    {
                        if (screenManager.checkPoints(Rectangle(leftGap + j * imageWidth, upperGap + i * imageHeight, imageWidth, imageHeight)))
                        {
                            _starMatrix[i, j] = true;

                            break;
                        }
                    }
                }
            }
            else
            {


                if (screenManager.checkPoints(Rectangle(390, 210, 60, 60)))
                {
                    isRotationTouchEnable = true;
                }
                else if (screenManager.checkPoints(Rectangle(450, 210, 60, 60)))
                {
                    ReInitialize();
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if (screenManager.checkPoints(Rectangle(j * 60, i * 60, 60, 60)))
                            {
                                selectedColor = _index;
                                _isRunning = true;
                                break;
                            }

                            _index++;
                        }

                        if (_isRunning)
                            break;
                    }

                    if (selectedColor != -1)
                    {
                        for (int j = 0; j < cols; j++)
                        {
                            for (int i = rows-1; i >= 0; i--)
                            {
                                if (screenManager.checkPoints(Rectangle(leftGap + j * imageWidth, upperGap + i * imageHeight, imageWidth, imageHeight)))
                                {
                                    virtualMatrix[i, j] = _blocks[selectedColor];
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the frame in one sprite batch: background, the board, intro entries, a piece being
        /// rotated, the ball, the header, the current tutorial step while touch is on, and thrown
        /// pieces last so they appear on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            spriteBatch.Draw(_assets[6],Rectangle(0,0,Device_Width, Device_Height), Color.White);
            spriteBatch.Draw(_assets[3], Vector2(Device_Width / 2, 450), null, Color.White, 0, Vector2(_assets[3].Width / 2, _assets[3].Height / 2), 0.7f, SpriteEffects.None, 0);

            
            // Columns left to right and rows bottom to top; later draws land on top, so within a
            // column upper cells cover lower ones where sprites overlap.
            for (int j = 0; j < cols; j++)
            {
                for (int i = rows-1; i >= 0; i--)
                {
                    if (virtualMatrix[i, j] != "None")
                    {
                        DrawGems(i, j);
                    }
                }
            }

            for (int i = 0; i < _listOfInitials.Count; i++)
            {
                _listOfInitials[i].Draw(spriteBatch);
            }

            // The piece under rotation comes from _rotatePiece, its tween rotation added to the
            // sprite's own angle, with _assets[4] over it as on other rotatable cells.
            if (isRotatePiece)
            {
                // The tween's image name must be a key of _blocksImage; "block" plus its number
                // gives the sprite key.
                string _currentName = "block" + _blocksImage[_rotatePiece._imageName];

                spriteBatch.Draw(_rotatePiece._image, _rotatePiece.getPosition(), _sprites[_currentName]._source, _rotatePiece.getColor(), _sprites[_currentName].angle + _rotatePiece.getRotation(), _sprites[_currentName].center, _rotatePiece.getScale(),SpriteEffects.None, 0);
                spriteBatch.Draw(_assets[4], _rotatePiece.getPosition(), null, Color.White, 0, Vector2(_assets[4].Width / 2, _assets[4].Height / 2), _blockScale - 0.35f, SpriteEffects.None, 0);
            }

            if (islevelMaker)
            {
                Rectangle _sourceRectangle;
                int _totalcount = 0;

                for (int l = 0; l < 4; l++)
                {
                    for (int c = 0; c < 8; c++)
                    {
                        if (_totalcount < _blocks.Length)
                        {
                            string _currentName = _blocks[_totalcount];
                            _sourceRectangle = _sprites[_currentName]._source;
                            spriteBatch.Draw(_assets[10], Rectangle(c * 60 + 30, l * 60 + 30, 60, 60), _sourceRectangle, Color.White, _sprites[_currentName].angle, _sprites[_currentName].center, SpriteEffects.None, 0);
                           
                        }
                        _totalcount++;
                    }
                }

                //radiobutton for star.
                spriteBatch.Draw(screenManager.blank, Rectangle(390, 210, 60, 60), Color.Blue);
                spriteBatch.Draw(screenManager.blank, Rectangle(450, 210, 60, 60), Color.Red);
            }

            // The ball is drawn after the board so it stays above its cell.
            DrawPath();
            DrawHeader();

            // Help is drawn only while the player can act.
            if (canDetectTouch)
            {

                if (_DrawHelp)
                {
                    _listOfHelp[0].Draw(spriteBatch);
                }
            }

            for (int i = 0; i < listOfProjectileStone.Count; i++)
            {
                listOfProjectileStone[i].Draw(spriteBatch);
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }

        void UpdateHelpVariables()
        { 
            switch(levelNumber)
            {
                default:
                    break;
                case 1:
                    xHelp = (Device_Width - _assets[30].Width) / 2;
                    yHelp = (Device_Height - _assets[30].Height) / 2;
                    break;
                case 2:
                    xHelp = (Device_Width - _assets[31].Width) / 2;
                    yHelp = (Device_Height - _assets[30].Height) / 2 - 60;
                    break;
                case 3:
                    xHelp = (Device_Width - _assets[32].Width) / 2;
                    yHelp = (Device_Height - _assets[30].Height) / 2 - 100;
                    break;
                case 4:
                    xHelp = (Device_Width - _assets[33].Width) / 2;
                    yHelp = (Device_Height - _assets[33].Height) / 2 - 100;
                    break;
            }

            
        }

        void DrawHelp()
        {
            spriteBatch.Draw(_assets[29 + levelNumber], Vector2(xHelp, yHelp), Color.White);

            spriteBatch.Draw(_assets[35], Vector2(xHelp + 135, yHelp + 230), Color.White);
        }


        /// <summary>
        /// Swap helpers: the ref int version exchanges Gems indexes, the ref bool version
        /// flag-array cells, both for ReplaceCode.
        /// </summary>
        void Swapping(ref int first, ref int second)
        {
            int temp = first;
            first = second;
            second = temp;
        }

        void Swapping(ref bool first, ref bool second)
        {
            bool temp = first;
            first = second;
            second = temp;
        }

        /// <summary>
        /// Starts a timed session: 45 on the timer, score reset and a fresh shuffled level list
        /// with _levelIndex at 0.
        /// </summary>
        public void TimerModeReinitialize()
        {
            AudioManager.PlayBackgroundMusic("7", true);
            isTimerMode = true;
            timer = 45;
            _score = 0;
            GenerateLevelSequence();
            _levelIndex = 0;
        }

        /// <summary>
        /// Draws the header panel, mode badge, world name, level number, moves against totalTurns
        /// and the best moves, the star count, the Moving-mode start or speed button, and the top
        /// buttons that TouchDetection hit-tests at the same positions.
        /// </summary>
        void DrawHeader()
        {
            spriteBatch.Draw(_assets[9], Vector2(Device_Width / 2, 90), null, Color.White, 0, Vector2(_assets[9].Width / 2, _assets[9].Height / 2), 0.8f, SpriteEffects.None, 0);

            spriteBatch.Draw(
                MainPage.Instance._buttons,
                Vector2(238, 32),
                _sprites[_modeBackTex]._source,
                Color.White, _sprites[_modeBackTex].angle,
                _sprites[_modeBackTex].center, 0.8f, SpriteEffects.None, 0);

            float _xPos = (Device_Width - MainPage.Instance.GetMultiLingualStringLengthFont(LevelPage.Instance._worldString, 0.25f)) / 2;
            MainPage.Instance.DrawMultiLingualStringUsingFont(LevelPage.Instance._worldString, Vector2(_xPos, 38), Color.White, 0.25f);
            float _slotWidth = 190;
            float _actLevel = MainPage.Instance.GetMultiLingualStringLengthFont(levelNumber + "", 0.55f);
            // Centres the level number in a 190-pixel slot starting at x 300: a 40-pixel-wide
            // number is drawn from x 375.
            _xPos = 300 + (_slotWidth - _actLevel) / 2;
            
            MainPage.Instance.DrawMultiLingualStringUsingFont(levelNumber + "", Vector2(_xPos, 140), _fontColor, 0.55f);


            if (modeString != "Star")
            {
                _actLevel = MainPage.Instance.GetMultiLingualStringLengthFont("" + moves, 0.9f);
                // Centres the move count in a 60-pixel slot starting at x 45.
                _xPos = 45 + (60 - _actLevel) / 2;
                MainPage.Instance.DrawMultiLingualStringUsingFont(moves + "", Vector2(_xPos, 95), _fontColor, 0.9f);

                MainPage.Instance.DrawMultiLingualStringUsingFont(": " + totalTurns + "", Vector2(85, 120), _fontColor, 0.3f);
                // Hidden while _bestMoves is 0, the value ReInitialize leaves in Star mode.
                if (_bestMoves != 0)
                {
                    MainPage.Instance.DrawMultiLingualStringUsingFont(": " + _bestMoves +  "", Vector2(70, 139), _fontColor, 0.3f);
                }
            }

            // Draws one, two or three stars; any other count, 0 included, draws none.
            switch (starCount)
            { 
                case 1:
                    spriteBatch.Draw(LevelPage.Instance._levelPage, Vector2(181, 115), _sprites["levelStar"]._source, Color.White, _sprites["levelStar"].angle, _sprites["levelStar"].center, 0.65f, SpriteEffects.None, 0);
                    break;
                case 2:
                    spriteBatch.Draw(LevelPage.Instance._levelPage, Vector2(181, 115), _sprites["levelStar"]._source, Color.White, _sprites["levelStar"].angle, _sprites["levelStar"].center, 0.65f, SpriteEffects.None, 0);
                    spriteBatch.Draw(LevelPage.Instance._levelPage, Vector2(234, 104), _sprites["levelStar"]._source, Color.White, _sprites["levelStar"].angle, _sprites["levelStar"].center, 0.85f, SpriteEffects.None, 0);
                    break;
                case 3:
                    spriteBatch.Draw(LevelPage.Instance._levelPage, Vector2(181, 115), _sprites["levelStar"]._source, Color.White, _sprites["levelStar"].angle, _sprites["levelStar"].center, 0.65f, SpriteEffects.None, 0);
                    spriteBatch.Draw(LevelPage.Instance._levelPage, Vector2(234, 104), _sprites["levelStar"]._source, Color.White, _sprites["levelStar"].angle, _sprites["levelStar"].center, 0.85f, SpriteEffects.None, 0);
                    spriteBatch.Draw(LevelPage.Instance._levelPage, Vector2(287, 115), _sprites["levelStar"]._source, Color.White, _sprites["levelStar"].angle, _sprites["levelStar"].center, 0.65f, SpriteEffects.None, 0);
                    break;
            }

            if (isMoving)
            {
                // During the countdown the button shows "START" and the remaining whole seconds
                // are drawn on the ball; afterwards the speed image chosen by _fastString.
                if ((int)timer > 0)
                {
                    spriteBatch.Draw(_assets[14], Vector2(30, 185), null, Color.White);
                    MainPage.Instance.DrawMultiLingualStringUsingFont("START", Vector2(30 + (_assets[14].Width - (MainPage.Instance.GetMultiLingualStringLengthFont("START", 0.37f)))/2, 220), Color.Black, 0.37f);
                    MainPage.Instance.DrawMultiLingualStringUsingFont("" + (int)timer, _ballPosition + Vector2(-10, 7), Color.Black, 0.3f);
                }
                else
                {
                    spriteBatch.Draw(_assets[_fastString], Vector2(30, 185), null, Color.White);
                }
            }

            spriteBatch.Draw(_assets[MainPage.settingArray[0]], Vector2(322, 15), null, Color.White);

            spriteBatch.Draw(_assets[2], Vector2(377, 15), Color.White);

            spriteBatch.Draw(_assets[17], Rectangle(432, 16, 45, 45), Color.White);

            spriteBatch.Draw(
                Instance._assets[7],
                Vector2(
                (Device_Width - Instance._assets[7].Width) / 2, 675),
                null,
                Color.White,
                0,
                Vector2(0, 0),
                1,
                SpriteEffects.FlipVertically,
                0);
        }

        void GetRowCols(out int row, out int col)
        {
            row = (int)((gesture.Position.Y - upperGap) / (imageHeight));
            col = (int)((gesture.Position.X - leftGap) / (imageWidth));
        }

        /// <summary>
        /// Confirms the source and target are neighbours in one row or one column, then aims each
        /// Gems at the other's position, marks the slide as running, turns touch off and consumes a
        /// pending tutorial step. The next step is shown at once, except in Moving play, where a
        /// step whose _isDraw is false waits for the ball.
        /// </summary>
        void FindTarget()
        {
            if ((currentCol == previousCol + 1 ||
                currentCol == previousCol - 1) && (currentRow == previousRow))
            {
                if (clickedGem != null && replaceGem != null)
                {
                    clickedGem.finalPosition = replaceGem.currentPosition;
                    replaceGem.finalPosition = clickedGem.currentPosition;
                    diff = clickedGem.finalPosition - clickedGem.currentPosition;
                    diff.Normalize();

                    diff *= 8f;
                    isTargetFound = true;
                    canDetectTouch = false;
                    AudioManager.PlayEffect("swap");

                    if (_listOfHelp.Count > 0)
                    {
                        _listOfHelp.RemoveAt(0);
                        if (_listOfHelp.Count > 0)
                        {
                            if (modeString == "Moving")
                            {
                                _DrawHelp = _listOfHelp[0]._isDraw;
                                if (_DrawHelp)
                                {
                                    _listOfHelp[0].Update();
                                }
                            }
                            else
                            {
                                _DrawHelp = true;
                                _listOfHelp[0].Update();
                            }
                        }
                    }
                }
            }
            else if ((currentRow == previousRow + 1 ||
            currentRow == previousRow - 1) && (currentCol == previousCol))
            {
                if (clickedGem != null && replaceGem != null)
                {
                    clickedGem.finalPosition = replaceGem.currentPosition;
                    replaceGem.finalPosition = clickedGem.currentPosition;
                    diff = clickedGem.finalPosition - clickedGem.currentPosition;
                    diff.Normalize();

                    diff *= 8f;
                    isTargetFound = true;
                    canDetectTouch = false;

                    AudioManager.PlayEffect("swap");

                    if (_listOfHelp.Count > 0)
                    {
                        _listOfHelp.RemoveAt(0);
                        if (_listOfHelp.Count > 0)
                        {
                            if (modeString == "Moving")
                            {
                                _DrawHelp = _listOfHelp[0]._isDraw;
                                if (_DrawHelp)
                                {
                                    _listOfHelp[0].Update();
                                }
                            }
                            else
                            {
                                _DrawHelp = true;
                                _listOfHelp[0].Update();
                            }
                        }
                    }
                }
            }
            else
            {
                // Not neighbours: the pair is dropped and touch is allowed again.
                clickedGem = null;
                replaceGem = null;
                canDetectTouch = true;
            }
        }

        bool CheckIndex(int i, int j)
        {
            if (virtualMatrix[i, j] != "None")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only pieces whose name contains "Movable" can be slid; Fixed, Start and End pieces and
        /// "None" cannot.
        /// </summary>
        bool CheckGem(int i ,int j)
        {
            if (virtualMatrix[i, j].Contains("Movable"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Draws a sliding Gems at a free pixel position, its top-left, with the star and rotation
        /// marker taken from the flags at its current row and column indexes.
        /// </summary>
        void TypeDisplay(Gems inGem, Vector2 currentPosition)
        {
            string _color = inGem.Color;
            // _blocksImage turns the piece name into a sprite key: "MovableH" maps to 6, giving
            // "block6".
            string _currentName = "block" + _blocksImage[_color];
            spriteBatch.Draw(
                _texblocks,
                Vector2(
                currentPosition.X + imageWidth / 2,
                currentPosition.Y + imageHeight / 2), 
                _sprites[_currentName]._source, 
                Color.White, _sprites[_currentName].angle, 
                _sprites[_currentName].center, _blockScale, SpriteEffects.None, 0);

            // The star sits at the per-piece offset from the centre and uses the animated frame
            // "star" + starIndex.
            if (_starMatrix[inGem.rowIndex, inGem.colIndex])
            {
                spriteBatch.Draw(LevelPage.Instance._levelPage,
                Vector2(currentPosition.X + imageWidth / 2, currentPosition.Y + imageHeight / 2) + _listOfStarPositions[_color],
                _sprites["star" + starIndex]._source, 
                Color.White, 
                _sprites["star" + starIndex].angle,
                _sprites["star" + starIndex].center, 0.3f * _blockScale, 
                SpriteEffects.None, 0);
            }

            if (_rotationMatrix[inGem.rowIndex, inGem.colIndex])
            {
                spriteBatch.Draw(_assets[4], Vector2(currentPosition.X + imageWidth / 2, currentPosition.Y + imageHeight / 2), null, Color.White, 0, Vector2(_assets[4].Width / 2, _assets[4].Height / 2), _blockScale - 0.35f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Draws the piece stored in cell (i, j) at the cell centre, with its star and rotation
        /// marker.
        /// </summary>
        void GemsTypeDraw(int i, int j,int newScale)
        {
            string _color = virtualMatrix[i, j];

            string _currentName = "block" + _blocksImage[_color];
            spriteBatch.Draw(_texblocks, Vector2(
                leftGap + j * imageWidth + imageWidth / 2,
                upperGap + i * imageHeight + imageHeight / 2),
                _sprites[_currentName]._source, Color.White, _sprites[_currentName].angle, _sprites[_currentName].center, _blockScale,  SpriteEffects.None, 0);

            if (_starMatrix[i, j])
            {
                spriteBatch.Draw(LevelPage.Instance._levelPage,
                Vector2(leftGap + j * imageWidth + imageWidth / 2, upperGap + i * imageHeight + imageHeight / 2) + _listOfStarPositions[_color],
                _sprites["star" + starIndex]._source,
                Color.White, _sprites["star" + starIndex].angle, _sprites["star" + starIndex].center, 0.3f * _blockScale, SpriteEffects.None, 0);
            }

            if (_rotationMatrix[i, j])
            {
                spriteBatch.Draw(_assets[4], Vector2(leftGap + j * imageWidth + imageWidth / 2, upperGap + i * imageHeight + imageHeight / 2), null, Color.White, 0, Vector2(_assets[4].Width / 2, _assets[4].Height / 2), _blockScale - 0.35f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Chooses how to draw cell (i, j): cells outside a running slide come from virtualMatrix,
        /// while the source or target cell is drawn from the two Gems, at their animated positions
        /// before the write-back and at their final positions after it. The target is "None" until
        /// the write-back and Draw skips "None" cells, so the pair is drawn once per frame.
        /// </summary>
        void DrawGems(int i, int j)
        {
                // && binds tighter than ||: the plain draw runs when no slide is active or the
                // cell is neither source nor target.
                if (!isTargetFound || (previousRow != i || previousCol != j) && (currentRow != i || currentCol != j))
                {
                    GemsTypeDraw(i, j, 0);
                }
                else
                {
                    if (!isReplaced)
                    {
                        if (clickedGem.Color != "None")
                        {
                            TypeDisplay(clickedGem, clickedGem.currentPosition);
                        }
                        if (replaceGem.Color != "None")
                        {
                            TypeDisplay(replaceGem, replaceGem.currentPosition);
                        }
                    }
                    else
                    {
                        if (replaceGem.Color != "None")
                        {
                            TypeDisplay(replaceGem, replaceGem.finalPosition);
                        }
                        if (clickedGem.Color != "None")
                        {
                            TypeDisplay(clickedGem, clickedGem.finalPosition);
                        }
                    }
                }
        }

        /// <summary>
        /// Reads line number levelNumber, counting from 1, of Content\&lt;modeString&gt;.txt, laid
        /// out as "turns~rows~extras" with rows split on '#' and cells on ','. The turn target goes
        /// to totalTurns and the grid size to rows and cols, taken from the first row. In Star and
        /// Rotation mode the third part lists "row,col" pairs split on '#' that set _starMatrix or
        /// _rotationMatrix. Example: "3~StartCR,EndCR#None,None" gives totalTurns 3 and a 2x2 grid.
        /// With no such line an empty 1x1 array is returned.
        /// </summary>
        private string[,] ReadLevel()
        {
            string line;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    _rotationMatrix[i,j] = false;
                    _starMatrix[i, j] = false; 
                }
            }

            line = String.Empty;
            // The using blocks close reader and stream, also on the early return from inside the
            // loop.
            using (var stream = TitleContainer.OpenStream("Content\\" + modeString + ".txt"))
            {
                using (var reader = new StreamReader(stream))
                {
                    int number = 0;
                    while ((line = reader.ReadLine()) != null) //end of the file
                    {
                        number++;
                        if (number == levelNumber)
                        {
                            // Split on '~': index 0 is the turn target, 1 the grid, 2 the star or
                            // rotation cells.
                            string[] _data = line.Split(new char[] { '~' });

                            totalTurns = Convert.ToInt32(_data[0]);

                            string[] _levelString = _data[1].Split(new char[] { '#' });
                            rows = _levelString.GetLength(0);
                            cols = _levelString[0].Split(new char[] { ',' }).GetLength(0);

                            string[,] _returnString = new string[rows, cols];
                            for (int i = 0; i < rows; i++)
                            { 
                                string[] _rowArray = _levelString[i].Split(new char[]{','});
                                for(int j=0;j< cols; j++)
                                {
                                    _returnString[i, j] = _rowArray[j];
                                }
                            }

                            if (modeString == "Star")
                            {
                                string[] _starLocs = _data[2].Split(new char[] { '#' });


                                foreach (string _loc in _starLocs)
                                {
                                    string[] _locs = _loc.Split(new char[] { ',' });

                                    // Every entry must be a "row,col" pair of integers, since
                                    // Convert.ToInt32 throws on anything else, so the list must
                                    // not end with '#'.
                                    _starMatrix[Convert.ToInt32(_locs[0]), Convert.ToInt32(_locs[1])] = true;
                                }
                            }
                            else if (modeString == "Rotation")
                            {
                                string[] _rotLocs = _data[2].Split(new char[] { '#' });


                                foreach (string _loc in _rotLocs)
                                {
                                    string[] _locs = _loc.Split(new char[] { ',' });
                                    _rotationMatrix[Convert.ToInt32(_locs[0]), Convert.ToInt32(_locs[1])] = true;
                                }
                            }
  
                            return _returnString;
                        }
                    }
                }
            }
            return new string[1, 1];
        }
    }
}
