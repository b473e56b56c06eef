namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class AdLoadedEventArgs2 : IAdLoadedEventArgsClass
    {
        /// <summary>
        /// Sets NewAd through the interface cast, so the value lands on the interface member.
        /// </summary>
        public AdLoadedEventArgs2(TextAdInfo newAd)
        {
            var temp = this as IAdLoadedEventArgsClass;
            temp.NewAd = newAd;
        }
    }
}
