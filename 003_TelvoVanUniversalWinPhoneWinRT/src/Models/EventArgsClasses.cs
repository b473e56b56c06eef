/*
 * Defines, for each ad event, an internal interface naming its one settable property, and the
 * partial event-data class carrying that property. The property holds the loaded ad, the loading
 * error, the no-ad message, the clicked ad, or an interstitial's image bytes. Banner events carry
 * TextAdInfo and interstitial events carry InterstitialAdInfo2. Also declares the public enums for
 * banner sizes and campaign kinds.
 */
using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    // The members of the internal event data classes.
    internal interface IAdLoadedEventArgsClass { TextAdInfo NewAd { get; set; } }
    internal interface IAdLoadingErrorEventArgsClass { Exception Error { get; set; } }
    internal interface INoAdEventArgsClass { string Message { get; set; } }
    internal interface IAdClickEventArgsClass { TextAdInfo Ad { get; set; } }
    internal interface IInterstitialAdLoadedEventArgsClass { InterstitialAdInfo2 NewAd { get; set; } }
    internal interface IInterstitialAdLoadingErrorEventArgsClass { Exception Error { get; set; } }
    internal interface IInterstitialAdClickEventArgsClass { InterstitialAdInfo2 Ad { get; set; } }
    /// <summary>
    /// Unlike the other arguments, which carry ad info, an error or a message, this one carries the
    /// interstitial image as raw bytes.
    /// </summary>
    internal interface IInterstitialImageLoadedEventArgsClass { byte[] ImageData { get; set; } }

    internal sealed partial class AdLoadedEventArgs2 { public TextAdInfo NewAd { get; set; } }
    internal sealed partial class AdLoadingErrorEventArgs2 { public Exception Error { get; set; } }
    internal sealed partial class NoAdEventArgs2 { public string Message { get; set; } }
    internal sealed partial class AdClickEventArgs2 { public TextAdInfo Ad { get; set; } }
    internal sealed partial class InterstitialAdLoadedEventArgs2 { public InterstitialAdInfo2 NewAd { get; set; } }
    internal sealed partial class InterstitialAdLoadingErrorEventArgs2 { public Exception Error { get; set; } }
    internal sealed partial class InterstitialAdClickEventArgs2 { public InterstitialAdInfo2 Ad { get; set; } }
    internal sealed partial class InterstitialImageLoadedEventArgs2 { public byte[] ImageData { get; set; } }

    public enum AdDimension { Banner160x600, Banner250x125, Banner250x250, Banner292x60, Banner300x250, Banner500x130, Banner728x90, BannerWP }
    public enum CampaignType { Text, Image }
}
