using System.Runtime.Serialization;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    /// <summary>
    /// Members of the full-screen ad as the GetAd reply carries them; the JSON keys are the property names.
    /// </summary>
    [DataContract]
    internal sealed partial class InterstitialAdInfo2
    {
        [DataMember] public string MarketplaceAppId { get; set; }
        [DataMember] public string Url { get; set; }
        [DataMember] public string Hash { get; set; }
        [DataMember] public string SizedAdId { get; set; }
        [DataMember] public string UpdatedOn { get; set; }
        [DataMember] public string ImageURL { get; set; }
        [DataMember] public string Time { get; set; }

        /// <summary>
        /// The public description handed to the public events and return values.
        /// </summary>
        internal InterstitialAdInfo ToAdInfo()
        {
            return new InterstitialAdInfo { Id = SizedAdId, ImageUrl = ImageURL, ClickUrl = Url };
        }
    }

    // Nothing reads the ad through its interface.
    internal interface IInterstitialAdInfoClass
    {
    }
}
