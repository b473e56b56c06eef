/*
 * A XAML ad banner that fetches ads through NetworkManager, shows them as four text lines or as an
 * image, rotates them on a timer, and reports installations, impressions and clicks. OnLoaded
 * reads the shared settings, waits for installation info and creates the loading timer, while
 * OnApplyTemplate binds the template parts. LoadNewAdIfReady, called at the end of each, loads
 * only once both have run. Each loading tick shows a still-valid ad from AdCacher or asks the
 * network, and the answer flows through ShowAd; an image ad waits for a second ImageLoaded
 * callback before it is displayed. An impression is logged only after a three-second check finds
 * the banner visible, unobstructed and at its expected size, and a store click stays saved in
 * settings until its log completes.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using TelvoVan.Controls.Shared.XAML.Helpers;
using TelvoVan.Helpers;
using TelvoVan.Universal.Controls.WinPhone.XAML.Tracking;
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.ApplicationModel;
using Windows.Devices.Enumeration.Pnp;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Shapes;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    /// <summary>
    /// Displays advertisement managed by TelvoVan service
    /// </summary>
    public sealed class AdControl : Control
    {
        /// <summary>
        /// Handed to the NetworkManager constructor.
        /// </summary>
        private const string ControlVersion = "9.0.0.14";
        /// <summary>
        /// Written into InstallationInfo.DevPlatform once the installation info is available in
        /// OnLoaded.
        /// </summary>
        private const string DevPlatform = "UWPXAML";

        /// <summary>
        /// Property read from the device that GetHalDevice finds; only the first two dot-separated
        /// parts of its value are kept.
        /// </summary>
        private const string DeviceDriverVersionKey = "{A8B865DD-2E3D-4094-AD97-E593A70C75D6},3";
        /// <summary>
        /// Filter passed to PnpObject.FindAllAsync in GetHalDevice.
        /// </summary>
        private const string RootQuery = "System.Devices.ContainerId:=\"{00000000-0000-0000-FFFF-FFFFFFFFFFFF}\"";
        private const string RootContainer = "{00000000-0000-0000-FFFF-FFFFFFFFFFFF}";
        /// <summary>
        /// Compared with the last property value of each root device to choose the one whose
        /// version is read.
        /// </summary>
        private const string HalDeviceClass = "4d36e966-e325-11ce-bfc1-08002be10318";
        /// <summary>
        /// Appended to every GetHalDevice query, so that it is the last requested property.
        /// </summary>
        private const string DeviceClassKey = "{A45C254E-DF1C-4EFD-8020-67D146A850E0},10";

        /// <summary>
        /// True while the ad on screen came from AdCacher rather than a fresh request; it keeps
        /// such an ad from being cached again or starting the impression check, and LogAdImpression
        /// clears it.
        /// </summary>
        private bool _cachedAdUsed;
        /// <summary>
        /// Shared settings record; the pending click and the installation flag are changed here and
        /// saved whole through SettingsManager.
        /// </summary>
        private ControlSettings _controlSettings;
        private readonly NetworkManager _networkManager;
        private readonly ActionManager _actionManager;
        /// <summary>
        /// Ad currently shown; for about two seconds after a transition its Url and
        /// MarketplaceAppId may still hold the previous ad's click target, see ShowAd.
        /// </summary>
        private TextAdInfo _currentAdInfo;
        /// <summary>
        /// Click target of the newest ad, parked by ShowAd until the click timer copies it into
        /// _currentAdInfo.
        /// </summary>
        private TextAdInfo _nextAdInfo;
        /// <summary>
        /// Drives ad rotation; created and started in OnLoaded, stopped on Unloaded.
        /// </summary>
        private DispatcherTimer _loadingTimer;
        /// <summary>
        /// Rechecks visibility every three seconds after a fresh ad is shown, until an impression
        /// is logged.
        /// </summary>
        private DispatcherTimer _loggingTimer;
        /// <summary>
        /// Two-second delay after a transition before the new ad's click target takes over.
        /// </summary>
        private DispatcherTimer _animationClickTimer;
        private Border _textAdFrame;
        private Panel _mainAdPanel;
        private TextBlock _line1;
        private TextBlock _line2;
        private TextBlock _line3;
        private TextBlock _line4;
        private Image _telvoVanLogo;
        private Image _imageAd;
        /// <summary>
        /// Four template borders handed to ObstructionDetector to test whether another element lies
        /// over the banner.
        /// </summary>
        private Border _visibilityCheckMarker1;
        private Border _visibilityCheckMarker2;
        private Border _visibilityCheckMarker3;
        private Border _visibilityCheckMarker4;
        private TextBlock _visibilityCheckWarningText;
        private Grid _dynamicGrid;
        /// <summary>
        /// Holds a snapshot of the previous ad, which slides out while the new one slides in.
        /// </summary>
        private Rectangle _mirrorAd;
        /// <summary>
        /// Snapshot brush from CreateMirror; when it is null, no slide is played.
        /// </summary>
        private ImageBrush _mirrorImageBrush;
        /// <summary>
        /// Set to the phone banner by the constructor and otherwise changed only through the AdSize
        /// setter, which also resizes and reloads.
        /// </summary>
        private AdSize _adSize;

        /// <summary>
        /// Raised from the Usability check only when the marker test finds another element over the
        /// banner, and it carries that element.
        /// </summary>
        public event EventHandler<AdCoveredEventArgs> AdCovered;

        /// <summary>
        /// A phone banner: its template comes from Themes/Generic.xaml, and the network events
        /// reach the handlers below.
        /// </summary>
        public AdControl()
        {
            // Makes the framework look up the default style, and so the template, keyed by this
            // type.
            DefaultStyleKey = typeof(AdControl);
            _adSize = AdSize.BannerWP;
            // The network manager lives as long as the control; its events are wired once here,
            // while Loaded and Unloaded may fire many times.
            _networkManager = new NetworkManager(ControlVersion);
            _actionManager = new ActionManager();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            _networkManager.AdLoaded += OnNetworkManagerAdLoaded;
            _networkManager.AdLoadingError += OnNetworkManagerAdLoadingError;
            _networkManager.NoAd += OnNetworkManagerNoAd;
            _networkManager.ImageLoaded += OnNetworkManagerImageLoaded;
            _networkManager.InstallationLogCompleted += OnInstallationLogCompleted;
            _networkManager.ClickLogCompleted += OnClickLoadCompleted;
        }

        /// <summary>
        /// Raised when the network reports that no ad is available, and it passes the network's
        /// message on.
        /// </summary>
        public event EventHandler<NoAdEventArgs> NoAd;

        /// <summary>
        /// Raised after a text ad is displayed; for an image ad, only after its image has been
        /// decoded and shown.
        /// </summary>
        public event EventHandler<AdLoadedEventArgs> AdLoaded;

        /// <summary>
        /// Raised for network errors, for empty load results and for every failed visibility check;
        /// when CollapseOnError is set, the control is collapsed first.
        /// </summary>
        public event EventHandler<AdLoadingErrorEventArgs> AdLoadingError;

        /// <summary>
        /// Raised on each tap on the ad panel while an ad is set, before the store or web page
        /// opens.
        /// </summary>
        public event EventHandler<AdClickEventArgs> AdClick;

        #region Public Fields

        /// <summary>
        /// When true, the control collapses on every loading error or failed visibility check.
        /// </summary>
        internal static readonly DependencyProperty CollapseOnErrorProperty =
            DependencyProperty.Register("CollapseOnError", typeof(bool), typeof(AdControl), new PropertyMetadata(false));

        /// <summary>
        /// Chooses between the slide transition and simply drawing the one-pixel border when an ad
        /// appears.
        /// </summary>
        internal static readonly DependencyProperty IsAnimationEnabledProperty =
                DependencyProperty.Register("IsAnimationEnabled", typeof(bool), typeof(AdControl), new PropertyMetadata(true));

        /// <summary>
        /// Passed to AdSizeToSizeConverter both when the control is sized and when the Usability
        /// check judges whether it was resized.
        /// </summary>
        internal static readonly DependencyProperty IsAutoScaleEnabledProperty =
                        DependencyProperty.Register("IsAutoScaleEnabled", typeof(bool), typeof(AdControl), new PropertyMetadata(true));

        /// <summary>
        /// When true, OnLoaded reloads the shared settings through SettingsManager.GetSettings with
        /// the reset flag before reading them.
        /// </summary>
        internal static readonly DependencyProperty ResetConfigProperty =
                        DependencyProperty.Register("ResetConfig", typeof(bool), typeof(AdControl), new PropertyMetadata(false));

        #endregion Public Fields

        #region Network Properties

        /// <summary>
        /// Application key from TelvoVan for given Application
        /// </summary>
        internal static readonly DependencyProperty AppKeyProperty =
            DependencyProperty.Register("AppKey", typeof(string), typeof(AdControl), new PropertyMetadata("", OnNetworkPropertyChanged));

        /// <summary>
        /// Advertisement placement unit id from TelvoVan for given Advertising placement
        /// </summary>
        internal static readonly DependencyProperty AdUnitIdProperty =
            DependencyProperty.Register("AdUnitId", typeof(string), typeof(AdControl), new PropertyMetadata("0", OnNetworkPropertyChanged));

        /// <summary>
        /// Application id from TelvoVan for given Application
        /// </summary>
        internal static readonly DependencyProperty AppIdProperty =
            DependencyProperty.Register("AppId", typeof(string), typeof(AdControl), new PropertyMetadata("0", OnNetworkPropertyChanged));

        /// <summary>
        /// Causes test ads to be served. Good during development. Do not use in production.
        /// </summary>
        internal static readonly DependencyProperty IsTestProperty =
            DependencyProperty.Register("IsTest", typeof(bool), typeof(AdControl), new PropertyMetadata(false, OnNetworkPropertyChanged));


        /// <summary>
        /// Seconds between rotations; defaults to 60, and OnRefreshIntervalChanged raises smaller
        /// values to 20.
        /// </summary>
        internal static readonly DependencyProperty RefreshIntervalProperty =
             DependencyProperty.Register("RefreshInterval", typeof(int), typeof(AdControl), new PropertyMetadata(60, OnRefreshIntervalChanged));

        public bool CollapseOnError
        {
            get { return (bool)GetValue(CollapseOnErrorProperty); }
            set { SetValue(CollapseOnErrorProperty, value); }
        }

        public bool IsAnimationEnabled
        {
            get { return (bool)GetValue(IsAnimationEnabledProperty); }
            set { SetValue(IsAnimationEnabledProperty, value); }
        }

        public bool IsAutoScaleEnabled
        {
            get { return (bool)GetValue(IsAutoScaleEnabledProperty); }
            set { SetValue(IsAutoScaleEnabledProperty, value); }
        }

        public bool ResetConfig
        {
            get { return (bool)GetValue(ResetConfigProperty); }
            set { SetValue(ResetConfigProperty, value); }
        }

        /// <summary>
        /// AppKey, AdUnitId, AppId and IsTest all route through OnNetworkPropertyChanged, so a
        /// change to any of them copies all four into the network manager.
        /// </summary>
        public string AppKey
        {
            get { return (string)GetValue(AppKeyProperty); }
            set { SetValue(AppKeyProperty, value); }
        }

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }

        public string AppId
        {
            get { return (string)GetValue(AppIdProperty); }
            set { SetValue(AppIdProperty, value); }
        }

        public bool IsTest
        {
            get { return (bool)GetValue(IsTestProperty); }
            set { SetValue(IsTestProperty, value); }
        }

        public int RefreshInterval
        {
            get { return (int)GetValue(RefreshIntervalProperty); }
            set { SetValue(RefreshIntervalProperty, value); }
        }

        /// <summary>
        /// One-shot: the timer is stopped first so it fires once per transition, then the displayed
        /// ad takes over the newest ad's click target. Example: ad A is showing and ad B arrives;
        /// for two seconds a tap still opens A's target, and after that it opens B's.
        /// </summary>
        private void OnAnimationClickTimerTick(object sender, object e)
        {
            _animationClickTimer.Stop();
            // The first ad parks no click target.
            if (_nextAdInfo == null)
            {
                return;
            }
            // Only the click target is copied; the text and the other fields of _currentAdInfo
            // already belong to the new ad.
            _currentAdInfo.Url = _nextAdInfo.Url;
            _currentAdInfo.MarketplaceAppId = _nextAdInfo.MarketplaceAppId;
        }
        #endregion

        /// <summary>
        /// Runs on every Loaded event, so the timers are created once and only restarted after
        /// that; it also sets InstallationInfo, which LoadNewAd needs before any request.
        /// </summary>
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The designer gets no settings and no timers, so LoadNewAdIfReady never loads there.
            if (DesignMode.DesignModeEnabled)
            {
                return;
            }

            // The banner works on TelvoVanClient's copy of the stored settings, since each save writes the whole record.
            if (ResetConfig)
                TelvoVanClient.AdControlSettings = SettingsManager.GetSettings("8.1.0.0", ResetConfig);
            _controlSettings = TelvoVanClient.AdControlSettings;
            // The "N" format writes the GUID as 32 hex digits without hyphens.
            _networkManager.InstallationId = _controlSettings.InstallationId.ToString("N");

            DisplayInformation.GetForCurrentView().OrientationChanged += AdControl_OrientationChanged;

            // Until this completes, LoadNewAd returns at its InstallationInfo check.
            _networkManager.InstallationInfo = await TelvoVanClient.LazyInstallationInfo;
            _networkManager.InstallationInfo.ViewMode = DisplayInformation.GetForCurrentView().CurrentOrientation.ToString();
            _networkManager.InstallationInfo.DevPlatform = DevPlatform;

            // Reported once per installation: the flag stays unset until
            // OnInstallationLogCompleted sets it, and nothing is sent unless tracking consent is
            // granted.
            if (!_controlSettings.IsInstallationReported.HasValue && TrackingConsent.State == TrackingConsentState.Granted)
            {
                _networkManager.ReportInstallation(ContextResolver.ResolveContext(this));
            }

            // Created once. When a cached ad can still be shown, the first interval comes from the
            // cache's validity instead of RefreshInterval, and LoadNewAd sets RefreshInterval
            // again before the next network request.
            if (_loadingTimer == null)
            {
                _loadingTimer = new DispatcherTimer();
                _loadingTimer.Tick += OnLoadingTimerTick;
                _loadingTimer.Interval = TimeSpan.FromSeconds(AdCacher.IsAdAvailable(RefreshInterval, _adSize)
                    ? AdCacher.ValidInSeconds(RefreshInterval)
                    : RefreshInterval);
            }
            // Started on every load, since Unloaded stops it.
            _loadingTimer.Start();

            // Only created here; LogAdImpression starts it after a fresh ad is shown.
            if (_loggingTimer == null)
            {
                _loggingTimer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromSeconds(3)
                };
                _loggingTimer.Tick += OnLoggingTimerTick;
            }

            // If OnApplyTemplate has already bound the template, this makes the first request;
            // otherwise OnApplyTemplate makes it later.
            LoadNewAdIfReady();
        }

        /// <summary>
        /// Keeps the orientation stored in the installation info current; nothing happens until
        /// that info has arrived.
        /// </summary>
        private void AdControl_OrientationChanged(DisplayInformation sender, object args)
        {
            if (_networkManager.InstallationInfo != null)
            {
                _networkManager.InstallationInfo.ViewMode = DisplayInformation.GetForCurrentView().CurrentOrientation.ToString();
            }
        }

        /// <summary>
        /// The template frame and the loading timer are set by different entry points, so whichever
        /// of OnLoaded and OnApplyTemplate finishes second loads the first ad.
        /// </summary>
        private void LoadNewAdIfReady()
        {
            if (_textAdFrame != null && _loadingTimer != null)
            {
                LoadNewAd();
            }
        }

        /// <summary>
        /// Stopping the timers ends rotation and impression checks while off the page; the
        /// orientation handler is detached, as OnLoaded attaches it again.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DisplayInformation.GetForCurrentView().OrientationChanged -= AdControl_OrientationChanged;

            // The timers can still be null if the control unloads before OnLoaded gets past its
            // await.
            if (_loadingTimer != null && _loadingTimer.IsEnabled)
            {
                _loadingTimer.Stop();
            }

            if (_loggingTimer != null && _loggingTimer.IsEnabled)
            {
                _loggingTimer.Stop();
            }
        }

        private static async Task<string> GetWindowsVersionAsync()
        {
            var halDevice = await GetHalDevice(DeviceDriverVersionKey);
            if (halDevice == null || !halDevice.Properties.ContainsKey(DeviceDriverVersionKey))
            {
                return null;
            }

            var versionParts = halDevice.Properties[DeviceDriverVersionKey].ToString().Split('.');
            // A value with a single part comes back unchanged.
            return string.Join(".", versionParts.Take(2).ToArray());
        }

        /// <summary>
        /// Queries root-container devices for the requested properties plus the class key, and
        /// returns the first device whose last property equals HalDeviceClass. Any exception yields
        /// null, which leaves OsVersion null.
        /// </summary>
        private static async Task<PnpObject> GetHalDevice(params string[] properties)
        {
            try
            {
                // The class key goes last; the filter below reads it as the last property of each
                // device.
                var actualProperties = properties.Concat(new[] { DeviceClassKey });
                var rootDevices = await PnpObject.FindAllAsync(PnpObjectType.Device, actualProperties, RootQuery);

                return rootDevices
                    .Where(d => d.Properties != null && d.Properties.Any())
                    .Select(rootDevice => new { rootDevice, lastProperty = rootDevice.Properties.Last() })
                    .Where(d => d.lastProperty.Value != null)
                    .Where(d => d.lastProperty.Value.ToString().Equals(HalDeviceClass))
                    .Select(d => d.rootDevice)
                    .FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs in awaited stages: the template parts are bound only after the version query
        /// returns, and LoadNewAdIfReady does nothing until _textAdFrame is set.
        /// </summary>
        protected override async void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Created first: an ad shown from the cache below starts it before this method ends.
            _animationClickTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(2)
            };
            _animationClickTimer.Tick += OnAnimationClickTimerTick;

            if (_networkManager != null)
            {
                _networkManager.OsVersion = await GetWindowsVersionAsync();
            }

            // Parts must be fetched before hooking, styling or sizing use them; a missing part
            // leaves its field null.
            GetUIElements();
            BlackenAdBackground();
            HookUpToUIElements();
            ManageMarkerVisibility();

            if (!DesignMode.DesignModeEnabled)
            {
                await SetLogoImage();
                SetWPScreenInformation();
                LoadNewAdIfReady();
            }

            SetInDesignerTexts();
            // Sizing runs last, so the text lines exist and get their scaled fonts, and the visual
            // state matches the current size.
            ChangeSize(AdSize);
        }

        /// <summary>
        /// When the helper returns null, the template's own logo stays.
        /// </summary>
        private async Task SetLogoImage()
        {
            var logo = await LogoImageHelper.GetImage();
            if (logo != null)
            {
                _telvoVanLogo.Source = logo;
            }
        }

        /// <summary>
        /// Hands the screen's diagonal, DPI, width, height and resolution scale to the network
        /// manager, using the window bounds and the raw pixel ratio.
        /// </summary>
        private void SetWPScreenInformation()
        {
            var bounds = Window.Current.Bounds;
            var scale = DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;

            var screenInformation = new ScreenInformation
            {
                Diagonal = ScreenHelper.GetDiagonal(bounds, scale),
                DPI = ScreenHelper.GetDPI(),
                Width = ScreenHelper.GetWidth(bounds, scale),
                Height = ScreenHelper.GetHeight(bounds, scale),
                ResolutionScale = (int)DisplayInformation.GetForCurrentView().ResolutionScale
            };

            _networkManager.screenInformation = screenInformation;
        }

        /// <summary>
        /// Starts the template's TextAdAnimation storyboard unless it is missing or already
        /// running, so a quick second ad does not restart it.
        /// </summary>
        private void ShowTextAnimation()
        {
            var storyboard = (Storyboard)GetTemplateChild("TextAdAnimation");
            if (storyboard != null && storyboard.GetCurrentState() != ClockState.Active)
            {
                storyboard.Begin();
            }
        }

        private void HookUpToUIElements()
        {
            _mainAdPanel.Tapped += OnClickTargetTapped;
            _telvoVanLogo.Tapped += OnTelvoVanLogoTapped;
            _mainAdPanel.PointerEntered += clickTarget_PointerEntered;
            _mainAdPanel.PointerExited += clickTarget_PointerExited;
        }

        /// <summary>
        /// Parts that are missing or of another type become null through the as casts; later code
        /// checks some of them, such as _textAdFrame, _line1 and the markers, before use.
        /// </summary>
        private void GetUIElements()
        {
            _mainAdPanel = GetTemplateChild("MainAdPanel") as Panel;
            _line1 = GetTemplateChild("Line1") as TextBlock;
            _line2 = GetTemplateChild("Line2") as TextBlock;
            _line3 = GetTemplateChild("Line3") as TextBlock;
            _line4 = GetTemplateChild("Line4") as TextBlock;
            _visibilityCheckMarker1 = GetTemplateChild("VisibilityCheckMarker1") as Border;
            _visibilityCheckMarker2 = GetTemplateChild("VisibilityCheckMarker2") as Border;
            _visibilityCheckMarker3 = GetTemplateChild("VisibilityCheckMarker3") as Border;
            _visibilityCheckMarker4 = GetTemplateChild("VisibilityCheckMarker4") as Border;
            _visibilityCheckWarningText = GetTemplateChild("VisibilityCheckWarningText") as TextBlock;
            _mirrorAd = GetTemplateChild("MirrorAd") as Rectangle;
            _dynamicGrid = GetTemplateChild("DynamicGrid") as Grid;
            _textAdFrame = GetTemplateChild("TextAd") as Border;
            _telvoVanLogo = GetTemplateChild("TelvoVanLogo") as Image;
            _imageAd = GetTemplateChild("ImageAd") as Image;
        }

        /// <summary>
        /// Designer only; in a live app DisplayTextAd paints the frame instead.
        /// </summary>
        private void BlackenAdBackground()
        {
            if (!DesignMode.DesignModeEnabled)
            {
                return;
            }

            if (_textAdFrame != null)
            {
                _textAdFrame.Background = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Slides the live ad grid down from one banner height above its place into its place over
        /// 1.2 seconds, and BackEase makes it move briefly past both ends. Example: a Height of 50
        /// animates TranslateY from -50 to 0.
        /// </summary>
        private void RunShowAnimation()
        {
            try
            {
                var startFrame = new EasingDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                    Value = -Height
                };

                var endFrame = new EasingDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1.2)),
                    Value = 0,
                    EasingFunction = new BackEase { EasingMode = EasingMode.EaseInOut }
                };

                var animation = new DoubleAnimationUsingKeyFrames();
                animation.KeyFrames.Add(startFrame);
                animation.KeyFrames.Add(endFrame);

                var storyboard = new Storyboard();
                Storyboard.SetTarget(storyboard, _dynamicGrid);
                // The path assumes the template gives the target a CompositeTransform as its
                // RenderTransform; any exception is swallowed and no slide runs.
                Storyboard.SetTargetProperty(storyboard, "(UIElement.RenderTransform).(CompositeTransform.TranslateY)");
                storyboard.Children.Add(animation);
                // The border appears only when this show slide completes; the hide storyboard has
                // no handler.
                storyboard.Completed += ShowStoryboardCompleted;
                storyboard.Begin();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stops the finished storyboard, then gives the frame the one-pixel border that ShowAd
        /// sets directly when animation is off.
        /// </summary>
        private void ShowStoryboardCompleted(object sender, object e)
        {
            (sender as Storyboard)?.Stop();

            if (_textAdFrame != null)
            {
                _textAdFrame.BorderThickness = new Thickness(1);
            }
        }

        /// <summary>
        /// Slides the snapshot of the previous ad down by one banner height over the same 1.2
        /// seconds, so the old ad leaves downward as the new one enters from above; the Clip set in
        /// ChangeSize hides whatever leaves the banner.
        /// </summary>
        private void RunHideAnimation()
        {
            try
            {
                var startFrame = new EasingDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(0)),
                    Value = 0
                };

                var endFrame = new EasingDoubleKeyFrame
                {
                    KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1.2)),
                    Value = Height,
                    EasingFunction = new BackEase { EasingMode = EasingMode.EaseInOut }
                };

                var animation = new DoubleAnimationUsingKeyFrames();
                animation.KeyFrames.Add(startFrame);
                animation.KeyFrames.Add(endFrame);

                var storyboard = new Storyboard();
                Storyboard.SetTarget(storyboard, _mirrorAd);
                Storyboard.SetTargetProperty(storyboard, "(UIElement.RenderTransform).(CompositeTransform.TranslateY)");
                storyboard.Children.Add(animation);
                storyboard.Begin();
            }
            catch
            {
            }
        }

        /// <summary>
        /// RenderTargetBitmap can only capture an element that has been laid out, so a grid with no
        /// size gives null, as does any rendering failure.
        /// </summary>
        private async Task<RenderTargetBitmap> GetMirrorImage()
        {
            try
            {
                if (_dynamicGrid.ActualHeight <= 0 || _dynamicGrid.ActualWidth <= 0)
                {
                    return null;
                }

                var bitmap = new RenderTargetBitmap();
                await bitmap.RenderAsync(_dynamicGrid);
                return bitmap;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Must run before the new ad's content is written, so that the snapshot shows the old ad;
        /// ShowAd awaits it first.
        /// </summary>
        private async Task CreateMirror()
        {
            try
            {
                if (_dynamicGrid == null)
                {
                    _mirrorImageBrush = null;
                    return;
                }

                var mirrorImage = await GetMirrorImage();
                if (mirrorImage != null)
                {
                    _mirrorImageBrush = new ImageBrush { ImageSource = mirrorImage };
                }
                else
                {
                    _mirrorImageBrush = null;
                }
            }
            catch
            {
                _mirrorImageBrush = null;
            }
        }

        /// <summary>
        /// The click timer starts before the snapshot check, so the two-second handover happens
        /// with or without the slide.
        /// </summary>
        private void RunTransitionAnimation()
        {
            _animationClickTimer.Start();

            if (_mirrorImageBrush == null)
            {
                return;
            }

            try
            {
                // The show and hide slides start together: the new grid drops in while the mirror
                // of the old one drops out.
                _mirrorAd.Fill = _mirrorImageBrush;
                RunShowAnimation();
                RunHideAnimation();
            }
            catch
            {
            }
        }

        private static void clickTarget_PointerExited(object sender, PointerRoutedEventArgs e)
        {
        }

        private static void clickTarget_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Maps the control's origin into window coordinates, then tests whether the banner, or the
        /// banner with width and height swapped, fits approximately inside the window. Example: a
        /// 480×80 banner at y 900 in an 800-high window fails both tests.
        /// </summary>
        private bool IsAdOnScreen()
        {
            var transform = TransformToVisual(Window.Current.Content);
            var position = transform.TransformBounds(new Rect());

            var adRect = new Rect(position.X, position.Y, ActualWidth, ActualHeight);
            var rotatedAdRect = new Rect(position.X, position.Y, ActualHeight, ActualWidth);
            var screenRect = new Rect(0, 0, Window.Current.Bounds.Width, Window.Current.Bounds.Height);

            return TelvoVanRectHelper.IsRectInsideRectApprox(screenRect, adRect) || TelvoVanRectHelper.IsRectInsideRectApprox(screenRect, rotatedAdRect);
        }

        /// <summary>
        /// The checks run in order and later ones overwrite earlier ones, so the last failing check
        /// wins: Resized beats Transparent, Transparent beats OffScreen, OffScreen beats Covered.
        /// Example: a collapsed banner at opacity 0.5 reports Transparent. These return without
        /// raising AdCovered; only the marker test raises it.
        /// </summary>
        private AdCoveredState Usability
        {
            get
            {
                var state = AdCoveredState.Visible;
                // Uses the same converter and auto-scale flag as ChangeSize, so a control left at
                // its own size passes.
                var expectedSize = AdSizeToSizeConverter.Convert(AdSize, IsAutoScaleEnabled);

                if (Visibility != Visibility.Visible || !IsHitTestVisible)
                {
                    state = AdCoveredState.Covered;
                }

                if (!IsAdOnScreen())
                {
                    state = AdCoveredState.OffScreen;
                }

                // Uses the opacity product up the tree, so 0.95 on one ancestor and 0.9 on another
                // give 0.855, which fails.
                if (ActualOpacity <= 0.9)
                {
                    state = AdCoveredState.Transparent;
                }

                if (ObstructionDetector.IsElementScaled(this))
                {
                    // Both sides are rounded to whole units first, so 50.4 against an expected 50
                    // passes, while 50.6 rounds to 51 and fails.
                    if (Math.Abs(Math.Round(ActualHeight) - Math.Round(expectedSize.Height)) > 0.1f ||
                        Math.Abs(Math.Round(ActualWidth) - Math.Round(expectedSize.Width)) > 0.1f)
                    {
                        state = AdCoveredState.Resized;
                    }
                }

                if (state != AdCoveredState.Visible)
                {
                    return state;
                }

                FrameworkElement coveringElement;
                // Reached only when the cheaper checks all pass; the four markers let the detector
                // find an element lying over the banner.
                if (ObstructionDetector.IsElementObstructed(this, _visibilityCheckMarker1, _visibilityCheckMarker2, _visibilityCheckMarker3, _visibilityCheckMarker4, out coveringElement, IsTest))
                {
                    state = AdCoveredState.Covered;
                }

                if (state == AdCoveredState.Visible)
                {
                    return state;
                }

                OnAdCovered(new AdCoveredEventArgs(coveringElement));
                return state;
            }
        }

        /// <summary>
        /// In the designer with IsTest set, the markers are painted green and the warning is shown;
        /// otherwise the markers and the warning are made invisible. Nothing is styled if any
        /// marker is missing.
        /// </summary>
        private void ManageMarkerVisibility()
        {
            if (_visibilityCheckMarker1 == null || _visibilityCheckMarker2 == null || _visibilityCheckMarker3 == null || _visibilityCheckMarker4 == null)
            {
                return;
            }

            if (DesignMode.DesignModeEnabled && IsTest)
            {
                _visibilityCheckMarker1.Background = new SolidColorBrush(Color.FromArgb(255, 54, 106, 54));
                _visibilityCheckMarker2.Background = new SolidColorBrush(Color.FromArgb(255, 54, 106, 54));
                _visibilityCheckMarker3.Background = new SolidColorBrush(Color.FromArgb(255, 54, 106, 54));
                _visibilityCheckMarker4.Background = new SolidColorBrush(Color.FromArgb(255, 54, 106, 54));
                _visibilityCheckWarningText.Visibility = Visibility.Visible;
                return;
            }

            _visibilityCheckMarker1.Background = new SolidColorBrush(Colors.Transparent);
            _visibilityCheckMarker2.Background = new SolidColorBrush(Colors.Transparent);
            _visibilityCheckMarker3.Background = new SolidColorBrush(Colors.Transparent);
            _visibilityCheckMarker4.Background = new SolidColorBrush(Colors.Transparent);
            _visibilityCheckWarningText.Foreground = new SolidColorBrush(Colors.Transparent);
            _visibilityCheckWarningText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Multiplies this control's opacity by that of each FrameworkElement ancestor; other
        /// ancestors count as fully opaque.
        /// </summary>
        private double ActualOpacity
        {
            get
            {
                var opacity = Opacity;
                for (var parent = VisualTreeHelper.GetParent(this); parent != null; parent = VisualTreeHelper.GetParent(parent))
                {
                    if (parent is FrameworkElement)
                    {
                        opacity *= (parent as FrameworkElement).Opacity;
                    }
                }

                return opacity;
            }
        }

        /// <summary>
        /// Setting a different size resizes the control and, while rotation runs, restarts the
        /// timer and loads an ad for the new size.
        /// </summary>
        private AdSize AdSize
        {
            get
            {
                return _adSize;
            }
            set
            {
                if (_adSize == value)
                {
                    return;
                }

                _adSize = value;
                ChangeSize(value);
                ResetAd();
            }
        }

        /// <summary>
        /// Applies the converted size and scales the four text lines against a base width of 320,
        /// so a width of 480 gives a scale of 1.5 and 18-unit fonts. It then clips to the banner,
        /// sizes the logo and moves to the visual state named after the AdSize value.
        /// </summary>
        private void ChangeSize(AdSize newAdSize)
        {
            try
            {
                var size = AdSizeToSizeConverter.Convert(newAdSize, IsAutoScaleEnabled);
                Width = size.Width;
                Height = size.Height;

                var scale = Width / 320;
                // Before the template is applied only Width and Height are set; OnApplyTemplate
                // calls this again once the lines exist.
                if (_line1 == null)
                {
                    return;
                }

                _line1.FontSize = 12 * scale;
                _line2.FontSize = 12 * scale;
                _line3.FontSize = 12 * scale;
                _line4.FontSize = 12 * scale;

                Clip = new RectangleGeometry
                {
                    Rect = new Rect(0, 0, size.Width, size.Height)
                };
                UpdateLayout();

                var logoSize = AdSizeToSizeConverter.LogoConvert(newAdSize, IsAutoScaleEnabled);
                if (_telvoVanLogo != null)
                {
                    _telvoVanLogo.Width = logoSize.Width;
                    _telvoVanLogo.Height = logoSize.Height;
                }

                // The template needs a visual state whose name equals the AdSize value's name;
                // otherwise GoToState returns false and nothing changes.
                VisualStateManager.GoToState(this, newAdSize.ToString(), false);
            }
            catch
            {
            }
        }

        private static void OnNetworkPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AdControl;
            if (control == null)
            {
                return;
            }

            control._networkManager.IsTest = control.IsTest;
            control._networkManager.AppKey = control.AppKey;
            control._networkManager.AdUnitId = control.AdUnitId;
            control._networkManager.AppId = control.AppId;
        }

        /// <summary>
        /// Values under 20 are raised by setting the property again, which re-enters this callback
        /// with 20 and then updates the timer. Example: setting 5 stores 20 and gives a 20-second
        /// interval if the timer exists; otherwise OnLoaded later builds the timer from
        /// RefreshInterval.
        /// </summary>
        private static void OnRefreshIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as AdControl;
            var interval = (int)e.NewValue;

            if (interval < 20)
            {
                interval = 20;
                if (control != null)
                {
                    control.RefreshInterval = interval;
                }
            }
            else if (control?._loadingTimer != null)
            {
                control._loadingTimer.Interval = TimeSpan.FromSeconds(interval);
            }
        }

        /// <summary>
        /// LoadNewAd itself skips the tick if a request is still running.
        /// </summary>
        private void OnLoadingTimerTick(object sender, object e)
        {
            LoadNewAd();
        }

        /// <summary>
        /// Acts only while rotation runs: restarting the timer puts the next tick a full interval
        /// away, and an ad is then loaded at once.
        /// </summary>
        private void ResetAd()
        {
            if (_loadingTimer == null || !_loadingTimer.IsEnabled)
            {
                return;
            }

            _loadingTimer.Stop();
            _loadingTimer.Start();
            LoadNewAd();
        }

        /// <summary>
        /// Shared path of every load: it stops while a request is in flight, before the
        /// installation info arrives, or in the designer; it logs a pending store click; then it
        /// shows a still-valid cached ad or asks the network.
        /// </summary>
        private void LoadNewAd()
        {
            if (_networkManager == null || _networkManager.IsLoadingAd)
            {
                return;
            }

            if (_networkManager.InstallationInfo == null)
            {
                return;
            }

            if (DesignMode.DesignModeEnabled)
            {
                return;
            }

            // A store click saved by SaveClickedAdId is sent again on each load until
            // OnClickLoadCompleted clears it.
            if (_controlSettings.ClickedAdId.HasValue)
            {
                _networkManager.LogPreviousClick(_controlSettings.ClickedAdId.Value, _controlSettings.ViewMode, _controlSettings.AdSize, _currentAdInfo?.AdType, ContextResolver.ResolveContext(this));
            }

            if (AdCacher.IsAdAvailable(RefreshInterval, AdSize))
            {
                _cachedAdUsed = true;
                var cachedAd = AdCacher.GetAd();
                // Compared by reference, so the same cached object is not shown or animated a
                // second time.
                if (_currentAdInfo != cachedAd)
                {
                    _currentAdInfo = cachedAd;
                    ShowAd(cachedAd);
                }
            }
            else
            {
                if (_loadingTimer == null)
                {
                    return;
                }

                _cachedAdUsed = false;
                // Sets the full interval again, since OnLoaded may have used the cache's validity
                // instead.
                _loadingTimer.Interval = TimeSpan.FromSeconds(RefreshInterval);
                _networkManager.LoadNewAd(ContextResolver.ResolveContext(this));
            }
        }

        /// <summary>
        /// A fresh ad is cached for this size and then shown; clearing the flag lets ShowAd's
        /// LogAdImpression start the visibility check.
        /// </summary>
        private void OnNetworkManagerAdLoaded(object sender, AdLoadedEventArgs2 e)
        {
            if (e == null)
            {
                OnAdLoadingError(new Exception("Something unexpected has occured"));
                return;
            }

            if (e.NewAd == null)
            {
                OnAdLoadingError(new Exception("Something unexpected has occured"));
                return;
            }

            if (!_cachedAdUsed)
            {
                AdCacher.Cache(e.NewAd, _adSize);
            }

            _cachedAdUsed = false;
            ShowAd(e.NewAd);
        }

        /// <summary>
        /// Takes a snapshot of the old ad, swaps the click targets, then displays by type. A text
        /// ad is shown and reported at once; an image ad only requests its image, and
        /// OnNetworkManagerImageLoaded finishes the same steps. Any other AdType shows nothing.
        /// </summary>
        private async void ShowAd(TextAdInfo newAd)
        {
            if (_textAdFrame == null)
            {
                return;
            }

            await CreateMirror();
            ShowTextAnimation();

            var currentUrl = _currentAdInfo?.Url;
            var currentMarketplaceAppId = _currentAdInfo?.MarketplaceAppId;

            // If the displayed ad has a click target, the new ad inherits it and its own target
            // waits in _nextAdInfo. Example: ad A with URL a is shown and ad B with URL b arrives;
            // B's text appears with URL a, and two seconds after the transition the click timer
            // sets it to b.
            if (currentUrl != null || currentMarketplaceAppId != null)
            {
                _nextAdInfo = new TextAdInfo
                {
                    Url = newAd.Url,
                    MarketplaceAppId = newAd.MarketplaceAppId
                };
                // From here on _currentAdInfo and newAd are the same object.
                _currentAdInfo = newAd;
                _currentAdInfo.Url = currentUrl;
                _currentAdInfo.MarketplaceAppId = currentMarketplaceAppId;
            }
            else
            {
                _currentAdInfo = newAd;
            }

            // Exact, case-sensitive match on AdType.
            switch (_currentAdInfo.AdType)
            {
                case "Text":
                    DisplayTextAd();
                    SwitchLogo();
                    OnAdLoaded(_currentAdInfo);
                    LogAdImpression();
                    if (IsAnimationEnabled)
                    {
                        RunTransitionAnimation();
                    }
                    else
                    {
                        _textAdFrame.BorderThickness = new Thickness(1);
                    }
                    break;
                case "Image":
                    _networkManager.LoadAdImage(_currentAdInfo);
                    break;
            }
        }

        private void OnNetworkManagerAdLoadingError(object sender, AdLoadingErrorEventArgs2 e)
        {
            OnAdLoadingError(e.Error);
        }

        private void OnNetworkManagerNoAd(object sender, NoAdEventArgs2 e)
        {
            OnNoAd(e.Message);
        }

        private void DisplayTextAd()
        {
            if (_line1 == null || _currentAdInfo == null)
            {
                return;
            }

            _line1.Text = _currentAdInfo.Line1;
            _line2.Text = _currentAdInfo.Line2;
            _line3.Text = _currentAdInfo.Line3;
            _line4.Text = _currentAdInfo.Line4;

            _imageAd.Visibility = Visibility.Collapsed;
            _textAdFrame.Visibility = Visibility.Visible;
            _textAdFrame.Background = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Completes an image ad: it decodes the bytes, shows them, then runs the same logo, event,
        /// impression and transition steps as a text ad. Empty data is ignored, and any failure is
        /// swallowed without raising AdLoadingError.
        /// </summary>
        private async void OnNetworkManagerImageLoaded(object sender, ImageLoadedEventArgs e)
        {
            if (e.ImageData.Length == 0)
            {
                return;
            }

            try
            {
                var image = new BitmapImage();
                var stream = new InMemoryRandomAccessStream();

                using (var writer = new DataWriter(stream))
                {
                    writer.WriteBytes(e.ImageData);
                    await writer.StoreAsync();
                    // Writing leaves the stream at its end; seeking to 0 lets the bitmap read from
                    // the first byte.
                    stream.Seek(0);
                    image.SetSource(stream);
                }

                DisplayImageAd(image);
                SwitchLogo();
                OnAdLoaded(_currentAdInfo);
                LogAdImpression();

                if (IsAnimationEnabled)
                {
                    RunTransitionAnimation();
                }
                else
                {
                    _textAdFrame.BorderThickness = new Thickness(1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The image and the text frame are shown one at a time; DisplayTextAd makes the reverse
        /// switch.
        /// </summary>
        private void DisplayImageAd(ImageSource img)
        {
            _imageAd.Source = img;
            _imageAd.Visibility = Visibility.Visible;
            _textAdFrame.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Follows the ShowLogo flag of each new ad.
        /// </summary>
        private void SwitchLogo()
        {
            if (_telvoVanLogo == null)
            {
                return;
            }

            _telvoVanLogo.Visibility = _currentAdInfo.ShowLogo ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Designer preview only: placeholder lines plus the border that a live ad gets after its
        /// transition.
        /// </summary>
        private void SetInDesignerTexts()
        {
            if (!DesignMode.DesignModeEnabled)
            {
                return;
            }

            _line1.Text = "TelvoVan for Windows Phone";
            _line2.Text = "adnetwork.example";
            _line3.Text = "Promote your apps";
            _line4.Text = "FREE";
            _textAdFrame.BorderThickness = new Thickness(1);
        }

        private void OnAdCovered(AdCoveredEventArgs adCoveredEventArgs)
        {
            AdCovered?.Invoke(this, adCoveredEventArgs);
        }

        private void OnAdLoaded(TextAdInfo newAd)
        {
            AdLoaded?.Invoke(this, new AdLoadedEventArgs(newAd.ToAdInfo()));
        }

        private void OnAdClick(TextAdInfo ad)
        {
            AdClick?.Invoke(this, new AdClickEventArgs(ad.ToAdInfo()));
        }

        private void OnAdLoadingError(Exception error)
        {
            if (CollapseOnError)
            {
                Visibility = Visibility.Collapsed;
            }

            AdLoadingError?.Invoke(this, new AdLoadingErrorEventArgs(error));
        }

        private void OnNoAd(string message)
        {
            NoAd?.Invoke(this, new NoAdEventArgs(message));
        }

        /// <summary>
        /// Only fresh ads start the three-second visibility check; clearing the flag makes the next
        /// ad count as fresh unless LoadNewAd sets it again.
        /// </summary>
        private void LogAdImpression()
        {
            if (!_cachedAdUsed && !DesignMode.DesignModeEnabled)
            {
                _loggingTimer.Start();
            }

            _cachedAdUsed = false;
        }

        /// <summary>
        /// Polls every three seconds. A visible banner stops the timer and logs one impression;
        /// otherwise the error event fires and polling continues, and in test mode rotation also
        /// pauses while a dialog shows the failing state.
        /// </summary>
        private async void OnLoggingTimerTick(object sender, object e)
        {
            var usability = Usability;
            if (usability == AdCoveredState.Visible)
            {
                if (_loggingTimer == null || !_loggingTimer.IsEnabled)
                {
                    return;
                }

                _loggingTimer.Stop();
                _networkManager.LogAdImpression(_currentAdInfo, ContextResolver.ResolveContext(this));
                return;
            }

            OnAdLoadingError(new Exception("Ad control is hidden by other control or invisible"));

            if (!IsTest)
            {
                return;
            }

            _loadingTimer.Stop();
            await DialogHelper.DisplayDialog(usability, MessageDialogClosed);
        }

        /// <summary>
        /// Resumes both rotation and polling after the test-mode dialog closes.
        /// </summary>
        private void MessageDialogClosed(IUICommand command)
        {
            _loggingTimer.Start();
            _loadingTimer.Start();
        }

        /// <summary>
        /// Marks the installation as reported so OnLoaded does not report it again; if the save
        /// fails, only the in-memory record is updated.
        /// </summary>
        private void OnInstallationLogCompleted(object sender, object e)
        {
            _controlSettings.IsInstallationReported = true;
            try
            {
                SettingsManager.SaveSettings(_controlSettings);
            }
            catch
            {
            }
        }

        private void OnClickTargetTapped(object sender, TappedRoutedEventArgs e)
        {
            HandleAdClick();
        }

        /// <summary>
        /// A store app id takes precedence over a URL. The store path saves the ad id first so that
        /// a later load logs the click; the URL path opens the address from GetClickLogRequestUri
        /// instead of the ad's Url. Errors from either path are swallowed after AdClick has fired.
        /// </summary>
        private void HandleAdClick()
        {
            if (_currentAdInfo == null)
            {
                return;
            }

            OnAdClick(_currentAdInfo);

            try
            {
                if (!string.IsNullOrEmpty(_currentAdInfo.MarketplaceAppId))
                {
                    SaveClickedAdId();
                    _actionManager.DisplayStore(_currentAdInfo.MarketplaceAppId);
                }
                else if (!string.IsNullOrEmpty(_currentAdInfo.Url))
                {
                    _actionManager.DisplayWebPage(_networkManager.GetClickLogRequestUri(_currentAdInfo.AdId, ApplicationView.GetForCurrentView().Orientation.ToString(), _currentAdInfo.AdType, ContextResolver.ResolveContext(this)));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the pending click once its log completes, which ends the retries in LoadNewAd.
        /// </summary>
        private void OnClickLoadCompleted(object sender, object e)
        {
            _controlSettings.ClickedAdId = null;
            try
            {
                SettingsManager.SaveSettings(_controlSettings);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the ad id and orientation that LogPreviousClick sends on a later load.
        /// </summary>
        private void SaveClickedAdId()
        {
            _controlSettings.ClickedAdId = _currentAdInfo.AdId;
            _controlSettings.ViewMode = ApplicationView.GetForCurrentView().Orientation.ToString();
            try
            {
                SettingsManager.SaveSettings(_controlSettings);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens a fixed web page through ActionManager, whatever ad is showing.
        /// </summary>
        private void OnTelvoVanLogoTapped(object sender, TappedRoutedEventArgs e)
        {
            _actionManager.DisplayWebPage(new System.Uri("http://www.adnetwork.example/?utm_source=win8sdkxaml&utm_medium=logo&utm_campaign=win8sdk"));
        }
    }
}
