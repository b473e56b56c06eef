using Candy_Frenzy_2_WP81;
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Roll_the_ball
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public sealed partial class App : Application
    {
        /// <summary>
        /// The database file in the app's local folder. The existence check below must use the same
        /// file name.
        /// </summary>
        public static string DB_PATH = Path.Combine(Path.Combine(ApplicationData.Current.LocalFolder.Path, "roll_the_ball.sqlite"));

        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            InitializeComponent();

            Suspending += OnSuspending;



            // Tables are created and seeded only when the file is absent, so stored progress is
            // kept across launches.
            var result = CheckFileExists("roll_the_ball.sqlite");


            //CHECK IF FILE EXIST
            if (result.Result == false)//IF NOT
            {
                //CREATE A DATABASE FILE
                using (var dbConn = new SQLite.SQLiteConnection(DB_PATH))
                {
                    // The tables must exist before the rows below are inserted.
                    dbConn.CreateTable<tblStar>();
                    dbConn.CreateTable<tblScore>();
                    dbConn.CreateTable<tblInfo>();
                    // Each Insert opens its own second connection to the same file while this one
                    // is still open.
                    DatabaseHelperClass myDatabase = new DatabaseHelperClass();
                    myDatabase.Insert(new tblInfo());
                    // These names are the World keys storeLevelAndTotalScore looks up. "Classic"
                    // is inserted first and gets Id 1, the row ReadLevelAndCoins reads.
                    string[] storeName = { "Classic", "Star", "Rotation", "Moving", "Mode5" };

                    for (int i = 0; i < 5; i++)
                    {
                        myDatabase.Insert(new tblScore(storeName[i]));
                    }
                }
            }

        }

        //will return a bool value
        private async Task<bool> CheckFileExists(string fileName)
        {
            // Any failure, not only a missing file, counts as absent.
            try
            {
                // The constructor waits for this on the UI thread, so the rest must not need that thread.
                var store = await ApplicationData.Current.LocalFolder.GetFileAsync(fileName).AsTask().ConfigureAwait(false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Invoked when the application is launched normally by the end user.  Other entry points
        /// will be used when the application is launched to open a specific file, to display
        /// search results, and so forth.
        /// </summary>
        /// <param name="args">Details about the launch request and process.</param>
        protected override void OnLaunched(LaunchActivatedEventArgs args)
        {
            // On a relaunch where the page is already in place, only activation runs.
            var rootFrame = Window.Current.Content as GamePage;

            // Do not repeat app initialization when the Window already has content,
            // just ensure that the window is active
            if (rootFrame == null)
            {
                // Create the game page
                rootFrame = new GamePage(args.Arguments);

                // Place the page in the current Window
                Window.Current.Content = rootFrame;
            }


            Window.Current.Activate();

            TelvoVan.Universal.Controls.WinPhone.XAML.Tracking.TelvoVanTrackingSDK.StartTracking("YOUR_TELVOVAN_APP_KEY");


        }

        /// <summary>
        /// Invoked when application execution is being suspended.  Application state is saved
        /// without knowing whether the application will be terminated or resumed with the contents
        /// of memory still intact.
        /// </summary>
        /// <param name="sender">The source of the suspend request.</param>
        /// <param name="e">Details about the suspend request.</param>
        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // Nothing is saved here. The deferral is completed at once.
            var deferral = e.SuspendingOperation.GetDeferral();
            deferral.Complete();
        }
    }
}
