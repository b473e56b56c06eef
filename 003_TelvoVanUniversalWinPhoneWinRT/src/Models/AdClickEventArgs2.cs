/*
 * Click event arguments that carry the clicked text ad as Ad.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class AdClickEventArgs2 : IAdClickEventArgsClass
    {
        public AdClickEventArgs2(TextAdInfo ad)
        {
            Ad = ad;
        }
    }
}
