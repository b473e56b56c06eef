using System.Runtime.Serialization;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Members of the banner ad as the GetAd reply carries them; the JSON keys are the property names.
    /// AdId is not in the reply: NetworkManager copies it from TextAdId.
    /// </summary>
    [DataContract]
    internal sealed partial class TextAdInfo
    {
        [DataMember] public int TextAdId { get; set; }
        public int AdId { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string AdType { get; set; }
        [DataMember] public string Line1 { get; set; }
        [DataMember] public string Line2 { get; set; }
        [DataMember] public string Line3 { get; set; }
        [DataMember] public string Line4 { get; set; }
        [DataMember] public string Url { get; set; }
        [DataMember] public string MarketplaceAppId { get; set; }
        [DataMember] public string ImageURL { get; set; }
        [DataMember] public string PhoneNumber { get; set; }
        [DataMember] public string Hash { get; set; }
        [DataMember] public string Time { get; set; }
        [DataMember] public bool ShowLogo { get; set; }

        /// <summary>
        /// The public description handed to the control's public events.
        /// </summary>
        internal AdInfo ToAdInfo()
        {
            return new AdInfo { Id = AdId.ToString(), Title = Line1, Text = Line2, ImageUrl = ImageURL, ClickUrl = Url };
        }
    }

    // Nothing reads the ad through its interface.
    internal interface IAdInfoClass
    {
    }
}
