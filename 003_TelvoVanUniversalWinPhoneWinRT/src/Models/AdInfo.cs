/*
 * Holds one ad's details as strings, plus a size and a campaign type; ToString reports only the
 * type name, not these values.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class AdInfo
    {
        /// <summary>
        /// The string fields have internal setters, so only this assembly can fill them, while any
        /// caller can set Size and CampaignType.
        /// </summary>
        public string Id
        {
            get;
            internal set;
        }
        public string Title
        {
            get;
            internal set;
        }
        public string Cost
        {
            get;
            internal set;
        }
        public string CostType
        {
            get;
            internal set;
        }
        public string ImageUrl
        {
            get;
            internal set;
        }
        public string VideoUrl
        {
            get;
            internal set;
        }
        public string ClickUrl
        {
            get;
            internal set;
        }
        public string Text
        {
            get;
            internal set;
        }
        public AdDimension Size
        {
            get;
            set;
        }
        public CampaignType CampaignType
        {
            get;
            set;
        }

        public override string ToString()
        {
            return typeof(AdInfo).ToString();
        }
    }
}
