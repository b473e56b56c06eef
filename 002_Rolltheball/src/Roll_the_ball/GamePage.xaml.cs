/*
 * Hosts the MonoGame game inside a XAML swap chain panel and drives ads and update prompts from a
 * one-second DispatcherTimer. Each tick polls static flags on ScreenManager: it can show an update
 * dialog, refresh the banner ad, toggle the banner's visibility when the screen changes, and show
 * a full-screen ad that GamePage.showAd has requested. When a Vungle ad ends, the SDK event is
 * routed through the UI dispatcher to resume background music, restart the timer and close the ad
 * dialog on screenManager. That path reaches the page through the static Instance, so a page must
 * first be built with the launch-arguments constructor.
 */
using TelvoVan.Universal.Controls.WinPhone.XAML;
using System;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Microsoft.Xna.Framework;
using Windows.UI.Xaml.Input;
using MonoGame.Framework;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using Windows.UI.Xaml.Documents;
using VungleSDK;

namespace Roll_the_ball
{
    public sealed partial class GamePage : SwapChainBackgroundPanel
    {
        private readonly Start _game;
        /// <summary>
        /// Ticks once per second, as set in the constructor, and Adtimer_Tick runs all of the
        /// polling.
        /// </summary>
        public DispatcherTimer Adtimer = new DispatcherTimer();
        public static AdRequest _bannerAd;
        /// <summary>
        /// Counts ticks between banner refreshes, from 0 up to 30.
        /// </summary>
        int bannerAdCount = 0;
        bool isRequestAd = false;
        int requestCounter = 0;
        /// <summary>
        /// Set elsewhere to request a full-screen ad; the next timer tick reads it and clears it.
        /// </summary>
        public static bool showAd = false;
        public static GamePage Instance;
        public static ScreenManager screenManager;
        public VungleSDK.VungleAd sdkInstance;

        private string vungle_appID = "YOUR_VUNGLE_APP_ID";
        public string[] placementArray = new string[] { "YOUR_VUNGLE_PLACEMENT_ID" };

        public GamePage()
        {
            this.InitializeComponent();
        }

        public GamePage(string launchArguments)
        {

            this.InitializeComponent();

            // Only the first page built with launch arguments becomes Instance; later pages leave
            // it unchanged.
            if (Instance == null)
                Instance = this;

            // Creates the game so that it renders into this panel and takes input from the current
            // core window.
            _game = XamlGame<Start>.Create(launchArguments, Window.Current.CoreWindow, this);

            Adtimer.Interval = new TimeSpan(0, 0, 1);
            Adtimer.Tick += Adtimer_Tick;
            Adtimer.Start();

            isRequestAd = true;
            requestCounter = 0;
            CreateAd();
            GoogleAnalytics.EasyTracker.GetTracker().SendView("GamePage");
        }



        private void CreateAd()
        {
            InitializeAdDealse();

            // The null check makes the SDK instance and its four event handlers get set up only
            // once, even if CreateAd runs again.
            if (sdkInstance == null)
            {
                sdkInstance = VungleSDK.AdFactory.GetInstance(vungle_appID, placementArray);
                sdkInstance.OnAdPlayableChanged += SdkInstance_OnAdPlayableChanged;
                sdkInstance.Diagnostic += SdkInstance_Diagnostic;
                sdkInstance.OnAdEnd += SdkInstance_OnAdEnd;
                sdkInstance.OnInitCompleted += SdkInstance_OnInitCompleted;

            }
        }

        public void HideAddDuplex()
        {
            telvovan.Visibility = Visibility.Collapsed;
        }

        public void ShowAddDuplex()
        {
            telvovan.Visibility = Visibility.Visible;
        }



        private void SdkInstance_OnVideoView(object sender, AdViewEventArgs e)
        {
        }

        private void SdkInstance_OnInitCompleted(object sender, ConfigEventArgs e)
        {
        }

        private void SdkInstance_OnAdEnd(object sender, AdEndEventArgs e)
        {
            // OnAdEnd is an SDK event, so the work is passed to StartTimer, which runs it on the
            // UI dispatcher.
            StartTimer();
        }

        async void StartTimer()
        {
            // Runs methodToRun on the page's dispatcher, which is needed to restart the
            // DispatcherTimer and change the UI.
            await GamePage.Instance.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
             {
                 methodToRun();
             });
        }

        private void methodToRun()
        {
            AudioManager.PlayMusic("bg", true);
            Adtimer.Start();
            screenManager.CLoseAdDialogue();
        }

        private void SdkInstance_Diagnostic(object sender, DiagnosticLogEvent e)
        {
        }

        private async void SdkInstance_OnAdPlayableChanged(object sender, AdPlayableEventArgs e)
        {
        }

        async void ShowNewVersionAvailable()
        {
            var messageDialog = new MessageDialog("We recommend you to update game immediately for better experience.");
            messageDialog.Title = "Update Available";
            messageDialog.Commands.Add(new UICommand("Update Now", CommandInvokedHandler_yesclick));
            messageDialog.Commands.Add(new UICommand("May be later", CommandInvokedHandler_noclick));
            await messageDialog.ShowAsync();
        }

        private void CommandInvokedHandler_noclick(IUICommand command)
        {
            OnNoClick();
        }

        private void CommandInvokedHandler_yesclick(IUICommand command)
        {
            OnYesClick();
        }

        void OnNoClick()
        {
        }

        async void OnYesClick()
        {
            try
            {
                var gameName = ScreenManager.Game_Name;
                // Opens the update page in the system browser with the game name in its query
                // string; any launch exception is discarded.
                bool result = await Launcher.LaunchUriAsync(new Uri("http://www.games-update.example/NewVersion.aspx?game=" + gameName));
            }
            catch { }

        }

        private void Adtimer_Tick(object sender, object e)
        {

            try
            {
                // The flag is cleared before the dialog is shown, so one flag raised by
                // ScreenManager gives one dialog, not one per tick.
                if (ScreenManager.isNewVersionAvailable)
                {
                    ScreenManager.isNewVersionAvailable = false;
                    ShowNewVersionAvailable();
                }
                // The count climbs from 0 to 30 over 30 ticks; on the 31st tick it resets to 0 and
                // a new banner is requested, about every 31 seconds.
                if (bannerAdCount < 30)
                    bannerAdCount++;
                else
                {
                    bannerAdCount = 0;
                    _bannerAd.RequestAd();                    
                }

                // The flag is cleared before the layout update, so one screen change updates the
                // banner only once.
                if (ScreenManager.isScreenChange)
                {
                    ScreenManager.isScreenChange = false;
                    if (ScreenManager.updateableGameScreen != null)
                    {
                        UpdateXAML(ScreenManager.updateableGameScreen.isTopAddAvailable, ScreenManager.updateableGameScreen.isBottomAddAvailable);
                    }
                }

                // An exception in any earlier step is caught below, which skips this step until
                // the next tick.
                GenerateFullScreenAds();
            }
            catch
            {
            }
        }



        void CreateMicrosoftControl(int index)
        {
        }

        void GenerateFullScreenAds()
        {
            ShowFullScreenAd();
        }


        public void ShowFullScreenAd()
        {
            
            // showAd is cleared even when no ad is loaded, so that request is dropped, not kept
            // for a later tick.
            if (showAd)
            {
                showAd = false;                

                if (ScreenManager._fullScreenAds.Is_ad_loaded)
                {
                    HideAddDuplex();
                    // The loaded flag is cleared before ShowAd, so the same loaded ad can't be
                    // shown on a later tick.
                    ScreenManager._fullScreenAds.Is_ad_loaded = false;
                    ScreenManager._fullScreenAds.ShowAd();
                }
            }
        }

        public async void LoadAd()
        {
            try
            {
            }
            catch
            {
            }
        }

        public async void ShowAd()
        {
            
            try
            {
            }
            catch
            {
            }
        }

        private void CachePopupAd_CacheAdFailed(object sender, EventArgs e)
        {
        }

        private void CachePopupAd_CacheAdSuccess(object sender, EventArgs e)
        {
        }

      

        private void AdManager_InitSDKFailed(object sender, EventArgs e)
        {
        }

        private void AdManager_InitSDKSuccess(object sender, EventArgs e)
        {
        }

        private void AdManager_AppDownloadSourceDetected(object sender, EventArgs e)
        {
        }

        async void InitializeAdDealse()
        {
            try
            {
            }
            catch
            {

            }
            return;
        }

        public void HideAd()
        {
            ads.Visibility = Visibility.Collapsed;
        }

        void UpdateXAML(bool isTopAdd, bool isBottomAdd)
        {
            // Only the bottom-ad flag of the current screen decides whether the telvovan banner is
            // shown.
            if (isBottomAdd)
                telvovan.Visibility = Visibility.Visible;
            else
                telvovan.Visibility = Visibility.Collapsed;
        }
    }
}
