namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class InterstitialAdInfo2 : IInterstitialAdInfoClass
    {
    }
}
