/*
 * Holds the process-wide client state (app key, lazily loaded control settings, initialization
 * status) and reports the installation once. Initialize stores the key and starts an async report.
 * That report fills screen data on the calling thread, awaits the shared installation info, marks
 * the client initialized, and sends the report only if the settings have no reported flag. The
 * completion event then sets that flag and saves it. BitmapImageHelper builds a BitmapImage from
 * raw bytes through an in-memory stream.
 */
using TelvoVan.Universal.WinPhone.WinRT.Core;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    public static class TelvoVanClient
    {
        internal const String ControlVersion = "9.0.0.14";

        const String DevPlatform = "UWPXAML";
        const String SettingsVersion = "8.1.0.0";

        static ControlSettings _adControlSettings;
        internal static ControlSettings AdControlSettings
        {
            get
            {
                // Loads settings on the first read and reuses them; the setter can replace them,
                // and the next read returns the new object.
                return _adControlSettings != null ? _adControlSettings : _adControlSettings = SettingsManager.GetSettings(SettingsVersion, false);
            }
            set { _adControlSettings = value; }
        }

        internal static String AppKey { get; set; }
        public static InitializationStatus Status { get; set; } = InitializationStatus.NOT_INITIALIZED;

        /// <summary>
        /// ReportInstallation is async void, so this returns while Status is still IN_PROGRESS;
        /// Status becomes INITIALIZED only after the installation info resolves.
        /// </summary>
        public static void Initialize(String appKey)
        {
            Status = InitializationStatus.IN_PROGRESS;
            AppKey = appKey;
            ReportInstallation(AppKey);
        }

        internal static Boolean IsInterstitialShowing = false;

        private static async void ReportInstallation(String appKey)
        {
            NetworkManager networkManager = new NetworkManager();
            // Runs before the first await, so Window.Current and GetForCurrentView are read on the
            // thread that called Initialize, which needs a current window.
            SetWPScreenInformation(ref networkManager);
            networkManager.InstallationLogCompleted += networkManager_InstallationLogCompleted;

            networkManager.InstallationInfo = await LazyInstallationInfo;
            Status = InitializationStatus.INITIALIZED;

            // A null flag means no report has been recorded; once the completion handler stores
            // true, later starts skip the report.
            if (AdControlSettings.IsInstallationReported == null)
                networkManager.ReportInstallation(appKey, ContextType.Default);
        }

        private static void networkManager_InstallationLogCompleted(object sender, object e)
        {
            try
            {
                // The flag is set in memory before saving, so a save that throws is swallowed
                // while this process still treats the installation as reported.
                AdControlSettings.IsInstallationReported = true;
                SettingsManager.SaveSettings(AdControlSettings);
            }
            catch
            {
            }
        }

        private static void SetWPScreenInformation(ref NetworkManager networkManager)
        {
            if (networkManager == null)
                return;
            // An existing screenInformation is kept, so the screen is measured at most once per
            // manager.
            if (networkManager.screenInformation != null)
                return;

            var bounds = Windows.UI.Xaml.Window.Current.Bounds;
            var scaleFactor = Windows.Graphics.Display.DisplayInformation.GetForCurrentView().RawPixelsPerViewPixel;
            var sInfo = new ScreenInformation
            {
                Diagonal = ScreenHelper.GetDiagonal(bounds, scaleFactor),
                DPI = ScreenHelper.GetDPI(),
                Width = ScreenHelper.GetWidth(bounds, scaleFactor),
                Height = ScreenHelper.GetHeight(bounds, scaleFactor),
                ResolutionScale = (Int32)Windows.Graphics.Display.DisplayInformation.GetForCurrentView().ResolutionScale,
            };
            networkManager.screenInformation = sInfo;
        }

        /// <summary>
        /// Computed once and shared by every awaiter; the installation id is formatted with "N" and
        /// sent with the platform and control version.
        /// </summary>
        internal static readonly AsyncLazy<InstallationInfo> LazyInstallationInfo = new AsyncLazy<InstallationInfo>(async () =>
        {
            var id = AdControlSettings.InstallationId.ToString("N");
            return await SettingsManager.GetInstallationInfo(id, DevPlatform, ControlVersion);
        });
    }

    internal static class BitmapImageHelper
    {
        public static BitmapImage CreateBitmapImage([ReadOnlyArray] Byte[] data)
        {
            BitmapImage bi = new BitmapImage();
            Windows.Storage.Streams.InMemoryRandomAccessStream stream = new Windows.Storage.Streams.InMemoryRandomAccessStream();
            using (Windows.Storage.Streams.DataWriter dw = new Windows.Storage.Streams.DataWriter(stream))
            {
                dw.WriteBytes(data);
                // The store may still be running when StoreAsync returns, so it is waited for.
                dw.StoreAsync().AsTask().Wait();
                // Writing leaves the position at the end of the data, so it is reset to the start
                // for SetSource to read every byte.
                stream.Seek(0);
                bi.SetSource(stream);
                return bi;
            }
        }
    }
}
