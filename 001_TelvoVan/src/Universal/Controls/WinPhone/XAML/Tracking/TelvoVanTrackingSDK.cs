namespace TelvoVan.Universal.Controls.WinPhone.XAML.Tracking
{
    public enum TrackingConsentState
    {
        Unknown, Granted
    }

    /// <summary>
    /// Whether the installation may be reported to the ad network.
    /// </summary>
    public static class TrackingConsent
    {
        public static TrackingConsentState State { get; set; }
    }

    public static class TelvoVanTrackingSDK
    {
        /// <summary>
        /// Called by the app in OnLaunched: grants tracking and initialises the client, which reports
        /// the installation once.
        /// </summary>
        public static void StartTracking(string appKey)
        {
            TrackingConsent.State = TrackingConsentState.Granted;
            TelvoVanClient.Initialize(appKey);
        }
    }
}
