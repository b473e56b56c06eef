/*
 * Reads and writes the game's SQLite database at Roll_the_ball.App.DB_PATH through three row
 * classes. tblScore keeps one row per world with its level, tblStar keeps stars and best moves per
 * mode and level, and tblInfo keeps settings as strings. Each method opens its own connection in a
 * using block and closes it before returning, so no connection is held between calls. Updates read
 * a row, change its properties in memory, then write it back with Update inside RunInTransaction.
 * storeLevelAndTotalScore, GetBestMoves and UpdateInfo swallow every exception, while the other
 * methods let exceptions reach the caller.
 */
using SQLite;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Storage;

namespace Candy_Frenzy_2_WP81
{
    public class DatabaseHelperClass
    {
        SQLiteConnection dbConn;

        /// <summary>
        /// Returns the tblScore row whose ID is 1, or null when no such row exists.
        /// </summary>
        public tblScore ReadLevelAndCoins()
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                // With AutoIncrement on a fresh table, ID 1 is the first row inserted.
                var existingconact = dbConn.Query<tblScore>("select * from tblScore where ID =" + 1).FirstOrDefault();
                return existingconact;
            }
        }

        /// <summary>
        /// Returns every tblStar row in table order.
        /// </summary>
        public ObservableCollection<tblStar> ReadLevelInformation()
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                // ToList runs the lazy table query now, while the connection is still open, so the
                // collection holds loaded rows and needs no live connection afterwards.
                var returnCollection = new ObservableCollection<tblStar>(dbConn.Table<tblStar>().ToList());
                return returnCollection;
            }
        }

        /// <summary>
        /// Returns every tblInfo row; App inserts a single one when it creates the database.
        /// </summary>
        public ObservableCollection<tblInfo> ReadOtherInformation()
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                var returnCollection = new ObservableCollection<tblInfo>(dbConn.Table<tblInfo>().ToList());
                return returnCollection;
            }
        }

        /// <summary>
        /// Returns every tblScore row, one per world name inserted at database creation.
        /// </summary>
        public ObservableCollection<tblScore> ReadWorldInformation()
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                var returnCollection = new ObservableCollection<tblScore>(dbConn.Table<tblScore>().ToList());
                return returnCollection;
            }

        }

        /// <summary>
        /// store last level number according to mode
        /// </summary>
        /// <param name="modeNumber"></param>
        public void storeLevelAndTotalScore(string selectedWorld, int modeNumber)
        {
            // First throws when no row matches selectedWorld, and the empty catch then ends the
            // method without writing anything.
            try
            {
                using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
                {
                    var existingconact = dbConn.Query<tblScore>("select * from tblScore where World = ?", selectedWorld).First();

                    if (existingconact != null)
                    {

                        // Takes this world's level from the static MainPage.LevelNumber array at
                        // index modeNumber; for example, world "Classic" with modeNumber 0 stores
                        // LevelNumber[0]. An index out of range throws and is swallowed.
                        existingconact.Level = Roll_the_ball.MainPage.LevelNumber[modeNumber];
                        dbConn.RunInTransaction(() =>
                        {
                            dbConn.Update(existingconact);
                        });

                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Gets the number of best moves by mode number and enter level number.
        /// </summary>
        /// <returns>The best moves.</returns>
        /// <param name="_mode">Mode.</param>
        /// <param name="levelNumber">Level number.</param>
        public int GetBestMoves(string _mode, int levelNumber)
        {
            // Returns 0 when no row matches, or when any other exception occurs.
            try
            {
                using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
                {
                    // The level number is placed directly into the SQL text, while the mode is
                    // passed as a bound parameter.
                    var existingconact = dbConn.Query<tblStar>("select * from tblStar where Level = " + levelNumber + " AND Mode = ?", _mode).First();
                    if (existingconact != null)
                    {
                        return existingconact.BestMoves;
                    }
                }
            }
            catch
            {


            }
            return 0;
        }

        /// <summary>
        /// Changes one setting on the tblInfo row with ID 1 and does nothing if that row is
        /// missing.
        /// </summary>
        public void UpdateInfo(int infoToUpdate, string updatedValue)
        {

            try
            {
                using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
                {
                    var existingconact = dbConn.Query<tblInfo>("select * from tblInfo where ID =" + 1).FirstOrDefault();
                    if (existingconact != null)
                    {
                        // Codes 0, 1, 3, 4 and 5 pick Sound, Music, Review, Launch and Language;
                        // any other code, including 2, changes no field but still writes the row
                        // back.
                        switch (infoToUpdate)
                        {
                            case 0:
                                existingconact.Sound = updatedValue;
                                break;
                            case 1:
                                existingconact.Music = updatedValue;
                                break;
                            case 3:
                                existingconact.Review = updatedValue;
                                break;
                            case 4:
                                existingconact.Launch = updatedValue;
                                break;
                            case 5:
                                existingconact.Language = updatedValue;
                                break;
                        }

                        dbConn.RunInTransaction(() =>
                        {
                            dbConn.Update(existingconact);
                        });

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps a level's best results: stars can only rise and best moves can only fall. For
        /// example, a stored row with 2 stars and 30 moves, given 3 stars and 35 moves, becomes 3
        /// stars and 30 moves. Exceptions are not caught here.
        /// </summary>
        public void UpdateLevelInfo(string _mode, int levelNumber, int _noOfstar, int moves)
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                var existingconact = dbConn.Query<tblStar>("select * from tblStar where Level =" + levelNumber + " AND Mode = ?", _mode).FirstOrDefault();
                // A mode and level pair with no row is left unrecorded, because this method never
                // inserts.
                if (existingconact != null)
                {
                    if (existingconact.Star < _noOfstar)
                    {
                        existingconact.Star = _noOfstar;
                    }
                    if (existingconact.BestMoves > moves)
                    {
                        existingconact.BestMoves = moves;
                    }

                    dbConn.RunInTransaction(() =>
                    {
                        dbConn.Update(existingconact);
                    });

                }
            }
        }



        /// <summary>
        /// Each Insert overload runs in its own transaction; SQLite assigns the AutoIncrement Id.
        /// </summary>
        public void Insert(tblStar newcontact)
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                dbConn.RunInTransaction(() =>
                {
                    dbConn.Insert(newcontact);
                });
            }
        }

        public void Insert(tblInfo newcontact)
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                dbConn.RunInTransaction(() =>
                {
                    dbConn.Insert(newcontact);
                });
            }
        }

        public void Insert(tblScore lastLevelCoins)
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                dbConn.RunInTransaction(() =>
                {
                    dbConn.Insert(lastLevelCoins);
                });
            }
        }

        /// <summary>
        /// Deletes the tblStar row with this Id, if one exists.
        /// </summary>
        public void DeleteContact(int Id)
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                var existingconact = dbConn.Query<tblStar>("select * from tblStar where Id =" + Id).FirstOrDefault();
                if (existingconact != null)
                {
                    dbConn.RunInTransaction(() =>
                    {
                        dbConn.Delete(existingconact);
                    });

                }
            }
        }

        /// <summary>
        /// Empties tblStar by dropping it and creating it again, which discards all star and
        /// best-move rows and leaves tblScore and tblInfo unchanged.
        /// </summary>
        public void DeleteAllContact()
        {
            using (var dbConn = new SQLiteConnection(Roll_the_ball.App.DB_PATH))
            {
                dbConn.DropTable<tblStar>();
                dbConn.CreateTable<tblStar>();
                dbConn.Dispose();
                dbConn.Close();
            }
        }
    }

    /// <summary>
    /// One row per world; Level holds that world's stored level number.
    /// </summary>
    public class tblScore
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string World { get; set; }
        public int Level { get; set; }

        public tblScore()
        {

        }
        /// <summary>
        /// A new world row starts at level 1.
        /// </summary>
        public tblScore(string _world)
        {
            World = _world;
            Level = 1;

        }

    }
    /// <summary>
    /// One row per mode and level pair, holding the most stars earned and the fewest moves used.
    /// </summary>
    public class tblStar
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int Level { get; set; }
        public int Star { get; set; }
        public string Mode { get; set; }
        public int BestMoves { get; set; }

        public tblStar()
        {
        }


        public tblStar(string _mode, int levelNumber, int _noOfstar, int _bestMoves)
        {
            Level = levelNumber;
            Star = _noOfstar;
            Mode = _mode;
            BestMoves = _bestMoves;
        }
    }

    /// <summary>
    /// Settings row; every value is stored as a string.
    /// </summary>
    public class tblInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Sound { get; set; }
        public string Music { get; set; }
        public string Review { get; set; }
        public string Launch { get; set; }
        public string Language { get; set; }

        /// <summary>
        /// Defaults are "-1" for Language and "0" for every other setting.
        /// </summary>
        public tblInfo()
        {
            Language = "-1";
            Launch = "0";
            Music = "0";
            Sound = "0";
            Review = "0";
        }
    }


}
