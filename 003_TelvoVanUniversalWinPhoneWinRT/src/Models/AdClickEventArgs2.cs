namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class AdClickEventArgs2 : IAdClickEventArgsClass
    {
        /// <summary>
        /// The property is set through the interface cast, so it is the interface's implementation
        /// that receives the ad.
        /// </summary>
        public AdClickEventArgs2(TextAdInfo ad)
        {
            var temp = this as IAdClickEventArgsClass;
            temp.Ad = ad;
        }
    }
}
