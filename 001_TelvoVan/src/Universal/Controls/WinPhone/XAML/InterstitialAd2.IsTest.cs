namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    public sealed partial class InterstitialAd2
    {
        /// <summary>
        /// Sent with every request as isTest; set by the constructor.
        /// </summary>
        public bool IsTest { get; set; }
    }
}
