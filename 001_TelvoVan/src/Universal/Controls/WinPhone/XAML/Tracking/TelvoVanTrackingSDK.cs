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
        /// Called by the app in OnLaunched: initialises the client, which reports the installation
        /// once. Consent for the banner's own report is the app's to give.
        /// </summary>
        public static void StartTracking(string appKey)
        {
            TelvoVanClient.Initialize(appKey);
        }
    }
}
