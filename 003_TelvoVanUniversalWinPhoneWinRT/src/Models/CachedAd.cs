/*
 * Cache entry for one text ad. AdCacher checks CachedOn against the refresh interval and Size
 * against the requested size.
 */
using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class CachedAd
    {
        public DateTimeOffset CachedOn { get; set; }
        public TextAdInfo AdInfo { get; set; }
        public AdSize Size { get; set; }
    }
}
