/*
 * Loaded event arguments that carry the newly received text ad as NewAd.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class AdLoadedEventArgs2 : IAdLoadedEventArgsClass
    {
        public AdLoadedEventArgs2(TextAdInfo newAd)
        {
            NewAd = newAd;
        }
    }
}
