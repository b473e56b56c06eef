using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Enumeration.Pnp;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Phone.UI.Input;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    public sealed partial class InterstitialAd2
    {
        #region Fields
        private readonly Popup _popup = new Popup();
        private InterstitialAdInfo2 _currentAd = null;
        private BitmapImage _cachedBitmapImage = null;
        private InterstitialNetworkManager _networkManager = null;
        private bool _needToShow = false;
        private DispatcherTimer _loggingTimer = null;
        private DispatcherTimer _delayTimer = null;
        private Windows.UI.Core.CoreDispatcher _dispatcher = null;
        #endregion

        #region Constants
        private const string DeviceDriverVersionKey = "{A8B865DD-2E3D-4094-AD97-E593A70C75D6},3";
        private const string RootQuery = "System.Devices.ContainerId:=\"{00000000-0000-0000-FFFF-FFFFFFFFFFFF}\"";
        private const string RootContainer = "{00000000-0000-0000-FFFF-FFFFFFFFFFFF}";
        private const string HalDeviceClass = "4d36e966-e325-11ce-bfc1-08002be10318";
        private const string DeviceClassKey = "{A45C254E-DF1C-4EFD-8020-67D146A850E0},10";
        private const string NotInitializedString = "Not initialized. You need to call TelvoVanClient.Initialize method in the App.xaml.cs OnLaunched method";
        private const string InitializationInProgressString = "TelvoVanClient has not finished initializing yet. Make sure TelvoVanClient.Status == TelvoVanInitializationStatus.INITIALIZED prior to using interstitial ads";
        #endregion

        #region Events
        /// <summary>
        /// Event raised when no ad is available. Use AdLoadingError event instead (only start hearing this event after client contacted us)
        /// </summary>
        public event EventHandler<NoAdEventArgs> NoAd;
        /// <summary>
        /// Fires after a new ad was loaded and the image file has been successfully downloaded 
        /// </summary>
        public event EventHandler<InterstitialAdLoadedEventArgs> AdLoaded;
        /// <summary>
        /// Event raised when ad can not be downloaded and/or shown. Includes an error message that you can log and analyse
        /// </summary>
        public event EventHandler<InterstitialAdLoadingErrorEventArgs> AdLoadingError;
        /// <summary>
        /// Fires when the ad has been clicked/tapped
        /// </summary>
        public event EventHandler<InterstitialAdClickEventArgs> AdClicked;
        /// <summary>
        /// Fires when the ad is closed
        /// </summary>
        public event EventHandler<InterstitialAdLoadedEventArgs> AdClosed;
        #endregion

        #region Properties
        public bool IsFreshInterstitialAvailable => InterstitialAdCacher.IsAdAvailable();
        private string AdUnitId { get; set; }
        #endregion

        #region Logic
        /// <summary>
        /// Gets OS version information based on the drivers
        /// </summary>
        /// <returns>string that represents the OS version</returns>
        private static async Task<string> GetWindowsVersionAsync()
        {
            string version = null;
            PnpObject device = await GetHalDevice(DeviceDriverVersionKey);
            if (device != null && device.Properties.ContainsKey(DeviceDriverVersionKey))
            {
                // The driver version is cut to its first two dot-separated parts, e.g.
                // "6.3.9600.16384" becomes "6.3".
                string[] driverVersion = device.Properties[DeviceDriverVersionKey].ToString().Split('.');
                version = String.Join(".", driverVersion.Take(2).ToArray());
            }

            return version;
        }

        /// <summary>
        /// Gets a device driver
        /// </summary>
        /// <param name="properties">List of properties to fetch from the device</param>
        /// <returns>Device</returns>
        private static async Task<PnpObject> GetHalDevice(params string[] properties)
        {
            try
            {
                // DeviceClassKey is appended after the requested properties so it is expected to
                // be the last entry, which the filter below reads as the device class.
                var result = await PnpObject.FindAllAsync(PnpObjectType.Device, properties.Concat(new string[] { DeviceClassKey }), RootQuery);

                var device = result.Where((d) => d.Properties != null && d.Properties.Any()) // skip device with null properties (i.e. empty results)
                    .Select((rootDevice) => new
                    {
                        rootDevice,
                        lastProperty = rootDevice.Properties.Last()  // last property is our class (see DeviceClassKey)
                    })
                    .Where(d => d.lastProperty.Value != null) // skip device with no device class (this shouldn't normally happen)
                    .Where(d => d.lastProperty.Value.ToString().Equals(HalDeviceClass)) // filter only HAL device
                    .Select(d => d.rootDevice); // take the root object  

                return device.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Any enumeration failure yields null, which GetWindowsVersionAsync turns into a
                // null version.
                return null;
            }
        }

        /// <summary>
        /// Closes the ad, i.e. hides the popup
        /// </summary>
        public void Close()
        {
            if (_popup.IsOpen)
            {
                ClosePopup();
            }
        }

        private void OnClosed(InterstitialAdInfo2 ad)
        {
            AdClosed?.Invoke(this, new InterstitialAdLoadedEventArgs(ad?.ToAdInfo()));
        }

        private void OnAdClick(InterstitialAdInfo2 ad)
        {
            AdClicked?.Invoke(this, new InterstitialAdClickEventArgs(ad.ToAdInfo()));
        }

        private void OnAdLoadingError(Exception error)
        {
            TelvoVanClient.IsInterstitialShowing = false;
            // A show that failed is not left pending for the next load.
            _needToShow = false;
            AdLoadingError?.Invoke(this, new InterstitialAdLoadingErrorEventArgs(error));
        }

        private void OnAdLoaded(InterstitialAdInfo2 newAd)
        {
            AdLoaded?.Invoke(this, new InterstitialAdLoadedEventArgs(newAd.ToAdInfo()));
        }

        private void OnNoAd(string message)
        {
            NoAd?.Invoke(this, new NoAdEventArgs(message));
        }

        /// <summary>
        /// Interstitial constructor
        /// </summary>
        /// <param name="adUnitId">TelvoVan application unit id</param>
        public InterstitialAd2(string adUnitId)
        {
            Initialize(adUnitId, false);
        }

        public InterstitialAd2(string adUnitId, bool isTest)
        {
            // The field initializer already creates a popup, so this assignment replaces it before
            // any handler or child is attached; nothing has referenced the first instance yet.
            _popup = new Popup();
            Initialize(adUnitId, isTest);
            // This handler is added in addition to the one Initialize subscribes, so with this
            // constructor every back press while the popup is open runs Close twice; both check
            // IsOpen before acting.
            HardwareButtons.BackPressed += (sender, e) =>
            {
                if (_popup.IsOpen)
                {
                    Close();
                    e.Handled = true;
                }
            };
        }

        private void Initialize(string adUnitId, bool isTest)
        {
            // Subscribed once per instance and never removed here, so the instance stays reachable
            // from the static HardwareButtons event for the life of the app.
            HardwareButtons.BackPressed += HardwareButtons_BackPressed2;

            try
            {
                // GetForCurrentThread returns null off a UI thread, so this can fail when
                // constructed from a background thread; _dispatcher then stays null and ClosePopup
                // cannot marshal to the UI.
                _dispatcher = Windows.UI.Core.CoreWindow.GetForCurrentThread().Dispatcher;
            }
            catch 
            {
            }
            IsTest = isTest;
            AdUnitId = adUnitId;
            // Impressions are logged one second after the popup opens, and only if it is still
            // open then, so an ad dismissed within a second is not counted.
            _loggingTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _loggingTimer.Tick += OnLoggingTimerTick;

            // While this timer runs, ad taps are ignored; it stops itself on its first tick,
            // giving a one second window after showing.
            _delayTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _delayTimer.Tick += delayTimer_Tick;

            // Every orientation change rebuilds the popup child from the ad's image URL, even when
            // a cached bitmap was shown.
            DisplayInformation.GetForCurrentView().OrientationChanged += InterstitialAd_OrientationChanged;
        }

        private void TryInitializingNetworkManager()
        {
            // Throws rather than returns, so every Load and Show entry point fails synchronously
            // until the client has finished initializing.
            if (TelvoVanClient.Status == InitializationStatus.UNINITIALIZED)
            {
                throw new Exception(NotInitializedString);
            }
            if (TelvoVanClient.Status == InitializationStatus.IN_PROGRESS)
            {
                throw new Exception(InitializationInProgressString);
            }

            if (_networkManager == null)
            {
                _networkManager = new InterstitialNetworkManager();
                // Installation info and OS version are filled in on a background task, waited for
                // here because every request reads them.
                Task.Run(async () =>
                {
                    _networkManager.InstallationInfo = await TelvoVanClient.LazyInstallationInfo;
                    _networkManager.OsVersion = await GetWindowsVersionAsync();
                }).Wait();
                _networkManager.AdLoaded += OnNetworkManagerAdLoaded;
                _networkManager.AdLoadingError += OnAdLoadingError; ;
                _networkManager.NoAd += OnNoAd;
            }
        }

        private void HardwareButtons_BackPressed(object sender, BackPressedEventArgs e)
        {
            e.Handled = true;
            ClosePopup();
        }
        private void HardwareButtons_BackPressed2(object sender, BackPressedEventArgs e)
        {
            if (_popup.IsOpen)
            {
                Close();
                e.Handled = true;
            }
        }
        private void delayTimer_Tick(object sender, object e)
        {
            _delayTimer.Stop();
        }
        private void OnLoggingTimerTick(object sender, object e)
        {
            if (!_popup.IsOpen)
            {
                return;
            }

            if (_loggingTimer == null || !_loggingTimer.IsEnabled)
            {
                return;
            }

            // Stopping first makes the impression log once per showing; the timer is restarted
            // only by ShowPopup.
            _loggingTimer.Stop();
            LogImpression(TelvoVanClient.AppKey);
        }

        private void OnNoAd(object sender, NoAdEventArgs2 e)
        {
            OnNoAd(e.Message);
        }

        private async void OnNetworkManagerAdLoaded(object sender, InterstitialAdLoadedEventArgs2 e)
        {
            if (e.NewAd == null)
            {
                OnAdLoadingError(new Exception("Failed to load an ad"));
                TelvoVanClient.IsInterstitialShowing = false;
                return;
            }
            OnAdLoaded(e.NewAd);
            // _needToShow is set by ShowAd when no cached ad existed; in that case the ad is shown
            // straight from its image URL and not cached, otherwise the image is downloaded and
            // cached for a later ShowAd.
            if (_needToShow)
            {
                _currentAd = e.NewAd;
                _needToShow = false;
                // Passing false makes the popup load the image from ImageURL instead of
                // _cachedBitmapImage, which belongs to an earlier cached ad.
                ShowPopup(false);
            }
            else
            {
                try
                {
                    // The result is cast with "as", so any non-byte-array result is treated the
                    // same as a failed download.
                    byte[] imageBytes = await _networkManager.LoadAdImageAsync(e.NewAd) as byte[];
                    if (imageBytes == null)
                    {
                        OnAdLoadingError(new Exception("Failed to load an ad"));
                        TelvoVanClient.IsInterstitialShowing = false;
                        return;
                    }
                    BitmapImage bmp = BitmapImageHelper.CreateBitmapImage(imageBytes);

                    if (bmp == null)
                    {
                        OnAdLoadingError(new Exception("Failed to load an ad"));
                        TelvoVanClient.IsInterstitialShowing = false;
                        return;
                    }
                    InterstitialAdCacher.Cache(e.NewAd, bmp);
                }
                catch
                {
                    OnAdLoadingError(new Exception("Failed to load an ad"));
                    TelvoVanClient.IsInterstitialShowing = false;
                }
            }
        }

        private void OnAdLoadingError(object sender, InterstitialAdLoadingErrorEventArgs2 e)
        {
            OnAdLoadingError(e.Error);
        }

        /// <summary>
        /// Assynchronously loads an ad
        /// </summary>
        /// <param name="orientation">Orientation that you want returned ad to be</param>
        /// <returns>InterstitialAdInfo object representing the ad you've just loaded</returns>
        public IAsyncOperation<InterstitialAdInfo> LoadAdAsync(ApplicationViewOrientation orientation)
        {
            return LoadAdTaskAsync(orientation).AsAsyncOperation();
        }

        private async Task<InterstitialAdInfo> LoadAdTaskAsync(ApplicationViewOrientation orientation)
        {
            TryInitializingNetworkManager();
            SetWPScreenInformation();

            var newAd = await _networkManager.LoadNewAdAsync(TelvoVanClient.AppKey, AdUnitId, orientation, IsTest);
            if (newAd == null)
            {
                OnAdLoadingError(new Exception("Failed to load an ad"));
                return null;
            }

            var imageBytes = await _networkManager.LoadAdImageAsync(newAd) as byte[];
            // As in the event-driven path, an ad whose image failed to download is neither cached
            // nor reported as loaded.
            if (imageBytes == null)
            {
                OnAdLoadingError(new Exception("Failed to load an ad"));
                return null;
            }
            var newBmp = BitmapImageHelper.CreateBitmapImage(imageBytes);
            InterstitialAdCacher.Cache(newAd, newBmp);
            OnAdLoaded(newAd);

            return newAd.ToAdInfo();
        }

        /// <summary>
        /// Assynchronously loads an ad
        /// </summary>
        /// <returns>InterstitialAdInfo object representing the ad you've just loaded</returns>
        public IAsyncOperation<InterstitialAdInfo> LoadAdAsync()
        {
            return LoadAdTaskAsync().AsAsyncOperation();
        }

        private async Task<InterstitialAdInfo> LoadAdTaskAsync()
        {
            return await LoadAdAsync(GetOrientation());
        }

        /// <summary>
        /// Starts loading a new ad. Once the ad has been loaded and downloaded the AdLoaded event will be raised and the ad can be shown to the end user. Please, use LoadAdAsync method instead, it will return InterstitialAdInfo object that has Url, ImageUrl and SizedAdId properties. You need SizedAdId to log clicks (i.e. actual UX interactions)
        /// </summary>
        /// <param name="orientation">Orientation that you want returned ad to be</param>
        public void LoadAd(ApplicationViewOrientation orientation)
        {
            TryInitializingNetworkManager();
            SetWPScreenInformation();
            _networkManager.LoadNewAd(TelvoVanClient.AppKey, AdUnitId, orientation, IsTest);
        }

        /// <summary>
        /// Starts loading a new ad. Once the ad has been loaded and downloaded the AdLoaded event will be raised and the ad can be shown to the end user. Please, use LoadAdAsync method instead, it will return InterstitialAdInfo object that has Url, ImageUrl and SizedAdId properties. You need SizedAdId to log clicks (i.e. actual UX interactions)
        /// </summary>
        public void LoadAd()
        {
            LoadAd(GetOrientation());
        }

        private void LogImpression(string appKey)
        {
            _networkManager.LogAdImpression(appKey, _currentAd, AdUnitId, GetOrientation(), IsTest);
        }

        /// <summary>
        /// ASSYNCHRONOUSLY tries to show an ad in an overlay popup of the current frame/page - including TelvoVan logo
        /// </summary>
        /// <param name="orientation">Orientation you want for the ad, if not supported it will fall back to cached ad or portrait (if no cache is vailable)</param>
        /// <returns>Ad that is currently being shown</returns>
        public IAsyncOperation<InterstitialAdInfo> ShowAdAsync(ApplicationViewOrientation orientation)
        {
            return ShowAdTaskAsync(orientation).AsAsyncOperation();
        }

        private async Task<InterstitialAdInfo> ShowAdTaskAsync(ApplicationViewOrientation orientation)
        {
            TryInitializingNetworkManager();
            SetWPScreenInformation();

            // The showing flag is shared through TelvoVanClient, so only one interstitial can be
            // shown at a time across all instances; it is cleared on close and on loading errors.
            if (TelvoVanClient.IsInterstitialShowing)
            {
                return null;
            }
            TelvoVanClient.IsInterstitialShowing = true;
            // A cached ad is shown from its bitmap without any network request; otherwise a fresh
            // ad is fetched and shown from its URL.
            if (InterstitialAdCacher.IsAdAvailable())
            {
                InterstitialCachedAd cachedAd = InterstitialAdCacher.GetAd();
                _currentAd = cachedAd.AdInfo;
                _cachedBitmapImage = cachedAd.Image;
                ShowPopup(true);
            }
            else
            {
                _currentAd = await _networkManager.LoadNewAdAsync(TelvoVanClient.AppKey, AdUnitId, orientation, IsTest);

                if (_currentAd == null)
                {
                    OnAdLoadingError(new Exception("Network error"));
                }
                else
                {
                    OnAdLoaded(_currentAd);
                    ShowPopup(false);
                }
            }
            return _currentAd?.ToAdInfo();
        }

        /// <summary>
        /// ASSYNCHRONOUSLY gets you an ad - including TelvoVan logo - that will be within the current view
        /// </summary>
        /// <returns>Ad that is currently being shown</returns>
        public IAsyncOperation<InterstitialAdInfo> ShowAdAsync()
        {
            return ShowAdTaskAsync().AsAsyncOperation();
        }

        private async Task<InterstitialAdInfo> ShowAdTaskAsync()
        {
            return await ShowAdAsync(GetOrientation());
        }

        /// <summary>
        /// Tries to getch an ad - including TelvoVan logo - that will be within the current view based on the orientation you've specified. It will automatically fall back to cache and/or response with no ad message
        /// </summary>
        /// <param name="orientation"> Orientation you want for the ad, if not supported it will fall back to cached ad or portrait (if no cache is vailable)</param>
        public void ShowAd(ApplicationViewOrientation orientation)
        {
            TryInitializingNetworkManager();
            SetWPScreenInformation();
            if (TelvoVanClient.IsInterstitialShowing)
            {
                return;
            }
            TelvoVanClient.IsInterstitialShowing = true;
            if (InterstitialAdCacher.IsAdAvailable())
            {
                InterstitialCachedAd cachedAd = InterstitialAdCacher.GetAd();
                _currentAd = cachedAd.AdInfo;
                _cachedBitmapImage = cachedAd.Image;
                ShowPopup(true);
            }
            else
            {
                _needToShow = true;
                // Showing then happens later in OnNetworkManagerAdLoaded once the network manager
                // raises AdLoaded; a failure there clears the showing flag.
                LoadAd(orientation);
            }
        }

        /// <summary>
        /// Tries to getch an ad - including TelvoVan logo - that will be within the current view. It will automatically fall back to cache and/or response with no ad message
        /// </summary>
        public void ShowAd()
        {
            ShowAd(GetOrientation());
        }


        private void ShowPopup(bool bitmapAvailable)
        {
            //Small delay to avoid mistaten taps
            _delayTimer.Start();
            // Attached once however often the popup is shown, and removed in AfterClose; the handler
            // marks the back press handled and closes the popup.
            HardwareButtons.BackPressed -= HardwareButtons_BackPressed;
            HardwareButtons.BackPressed += HardwareButtons_BackPressed;
            ConfigurePopup(bitmapAvailable);
            _popup.IsOpen = true;
            _loggingTimer.Start();
        }

        private static ApplicationViewOrientation GetOrientation()
        {
            return ApplicationView.GetForCurrentView().Orientation;
        }

        private void ConfigurePopup(bool bitmapAvailable)
        {
            // With no image URL the popup keeps whatever child it had before, which may be an
            // earlier ad or none.
            if (String.IsNullOrEmpty(_currentAd?.ImageURL))
            {
                return;
            }

            var popupBackground = bitmapAvailable ? new InterstitialUserControl((ImageSource)_cachedBitmapImage) : new InterstitialUserControl(_currentAd.ImageURL);
            popupBackground.CloseTapped += InterstitialUserControl_CloseTapped;
            popupBackground.AdTapped += InterstitialUserControl_AdTapped;
            _popup.Child = popupBackground;
        }

        private async void InterstitialUserControl_AdTapped(object sender, TappedRoutedEventArgs e)
        {
            //Checking that there is no delay and that there is ad to click
            if (_delayTimer.IsEnabled
                || _currentAd == null)
            {
                return;
            }

            // The click event fires even when there is no URL to open.
            OnAdClick(_currentAd);
            //If ad doesn't have URL (but is otherwise valid) don't navigate
            if (String.IsNullOrEmpty(_currentAd.Url))
            {
                return;
            }

            try
            {
                // The launched URI is the click-logging request, so the click is recorded by
                // opening it in the browser rather than by a separate call.
                await Launcher.LaunchUriAsync(_networkManager.GetClickLogRequestUri(TelvoVanClient.AppKey, AdUnitId, _currentAd.SizedAdId,
                    GetOrientation().ToString(), IsTest));
            }
            catch { };
        }

        private void InterstitialUserControl_CloseTapped(object sender, TappedRoutedEventArgs e)
        {
            ClosePopup();
        }

        private async void ClosePopup()
        {
            // Closing is queued on the dispatcher captured at construction so it runs on the UI
            // thread even when triggered from elsewhere.
            await _dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, AfterClose);
        }

        private void AfterClose()
        {
            // One Back press can queue this from several handlers; only the first one closes.
            if (!_popup.IsOpen)
            {
                return;
            }
            try
            {
                HardwareButtons.BackPressed -= HardwareButtons_BackPressed;
                _popup.IsOpen = false;
                // Any failure in these steps is swallowed, but AdClosed is still raised below.
                TelvoVanClient.IsInterstitialShowing = false;
            }
            catch
            {
            }
            OnClosed(_currentAd);
        }

        private void InterstitialAd_OrientationChanged(DisplayInformation sender, object args)
        {
            ConfigurePopup(false);
        }

        private void SetWPScreenInformation()
        {
            // Screen details are computed once per network manager; later orientation changes do
            // not update them.
            if (_networkManager == null ||
                _networkManager.ScreenInformation != null)
            {
                return;
            }
            var bounds = Windows.UI.Xaml.Window.Current.Bounds;
            var rawPixelsPerViewPixel = DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;
            ScreenInformation info = new ScreenInformation()
            {
                Diagonal = ScreenHelper.GetDiagonal(bounds, rawPixelsPerViewPixel),
                DPI = ScreenHelper.GetDPI(),
                Width = ScreenHelper.GetWidth(bounds, rawPixelsPerViewPixel),
                Height = ScreenHelper.GetHeight(bounds, rawPixelsPerViewPixel),
                ResolutionScale = (int)DisplayInformation.GetForCurrentView().ResolutionScale 
            };
            _networkManager.ScreenInformation = info;
        }
        #endregion
    }
}
