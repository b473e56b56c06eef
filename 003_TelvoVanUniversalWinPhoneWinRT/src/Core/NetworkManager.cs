/*
 * Builds HTTPS GET requests to an ad server and turns the replies into events for an ad control.
 * It fetches an ad, downloads its image, and logs installations, impressions and clicks. Each
 * network operation is an async void method that creates a fresh HttpClient and reports its
 * outcome only by raising events, so callers never await a result. The four URI builders read the
 * shared configuration properties and InstallationInfo, which must be set before any call, and
 * pick the server through Host from InstallationInfo.DevPlatform. Ad replies are JSON deserialized
 * into TextAdInfo; the logging calls count as successful only when the body is exactly "OK", and
 * their failures are swallowed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Runtime.Serialization.Json;
using Windows.ApplicationModel;
using Windows.System.UserProfile;
using TelvoVan.Universal.WinPhone.WinRT.Models;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    /// <summary>
    /// Instances carry mutable configuration that every URI builder reads at the moment it runs, so
    /// a property changed between calls affects all later requests.
    /// </summary>
    internal sealed class NetworkManager
    {
        /// <summary>
        /// Sent as isTest using bool.ToString, so the server receives "True" or "False".
        /// </summary>
        public bool IsTest { get; set; }
        /// <summary>
        /// Not read by any request builder here; the installationId argument comes from
        /// InstallationInfo.InstallationId instead.
        /// </summary>
        public string InstallationId { get; set; }
        /// <summary>
        /// Added as appKey only when non-empty and not "0". ReportInstallation(string, ContextType)
        /// overwrites it.
        /// </summary>
        public string AppKey { get; set; }
        /// <summary>
        /// Preferred source for hostAppId: used unless it is empty or "0", in which case AppId is
        /// tried.
        /// </summary>
        public string AdUnitId { get; set; }
        /// <summary>
        /// Fallback for hostAppId; if both this and AdUnitId are unusable, no hostAppId argument is
        /// sent at all.
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// Sent as osVersion from this property rather than from InstallationInfo.
        /// </summary>
        public string OsVersion { get; set; }
        public string AdSize { get; set; }

        /// <summary>
        /// True from the start of LoadNewAd until its download finishes or fails. LoadNewAd does
        /// not consult it before starting, so it only informs callers.
        /// </summary>
        public bool IsLoadingAd { get; private set; }

        /// <summary>
        /// Optional; when null, every builder leaves out the screen size, DPI, diagonal and scale
        /// arguments.
        /// </summary>
        public ScreenInformation screenInformation { get; set; }

        /// <summary>
        /// Chooses the server host and base path from InstallationInfo.DevPlatform. Any value other
        /// than the four cases, including null, keeps the initial default, which is the same host
        /// as the "UWPXAML" case. Reading it while InstallationInfo is null throws.
        /// </summary>
        private string Host
        {
            get
            {
                var host = "su-x.adserver.example/Serve2";
                switch (InstallationInfo.DevPlatform)
                {
                    case "UWXAML":
                        host = "swu-x.adserver.example/ServeWin";
                        break;
                    case "UWPXAML":
                        host = "su-x.adserver.example/Serve2";
                        break;
                    case "UWJS":
                        host = "swu-j.adserver.example/ServeWin";
                        break;
                    case "UWPJS":
                        host = "su-j.adserver.example/Serve2";
                        break;
                }

                return host;
            }
        }

        /// <summary>
        /// Set by the second constructor, but the controlVersion argument in requests comes from
        /// InstallationInfo.ControlVersion.
        /// </summary>
        public string ControlVersion { get; set; }

        /// <summary>
        /// Must be assigned before any request method runs: every builder dereferences it, and Host
        /// reads DevPlatform from it.
        /// </summary>
        public InstallationInfo InstallationInfo { get; set; }

        /// <summary>
        /// Raised only when the installation log reply is exactly "OK"; it carries a plain
        /// EventArgs.
        /// </summary>
        public event EventHandler<object> InstallationLogCompleted;

        /// <summary>
        /// Carries the deserialized ad after its null string members have been replaced with empty
        /// strings.
        /// </summary>
        public event EventHandler<AdLoadedEventArgs2> AdLoaded;

        /// <summary>
        /// Raised for a failed ad request, a too-short reply, a deserialization failure, an
        /// exception thrown by an AdLoaded or NoAd handler, and a failed image download.
        /// </summary>
        public event EventHandler<AdLoadingErrorEventArgs2> AdLoadingError;

        /// <summary>
        /// Receives the undecoded image bytes downloaded by LoadAdImage.
        /// </summary>
        public event EventHandler<ImageLoadedEventArgs> ImageLoaded;

        public event EventHandler<object> AdImpressionLogCompleted;

        public event EventHandler<object> ClickLogCompleted;

        /// <summary>
        /// Raised when a reply deserializes with Status equal to "noAd".
        /// </summary>
        public event EventHandler<NoAdEventArgs2> NoAd;

        public NetworkManager()
        {
            IsLoadingAd = false;
        }

        public NetworkManager(string controlVersion)
        {
            IsLoadingAd = false;
            ControlVersion = controlVersion;
        }

        /// <summary>
        /// Builds the GetAd URI. The query starts with ctx, which is left out for ContextType.None,
        /// then the optional appKey and hostAppId, then device, locale and network details from
        /// InstallationInfo, and finally the optional screen and advertising values.
        /// </summary>
        private Uri GetAdRequestUri(string appKey, ContextType contextType)
        {
            var uriBuilder = new UriBuilder("https", Host)
                {
                    Path = "GetAd"
                };
            var queryBuilder = new QueryStringBuilder();
            if (contextType != ContextType.None)
            {
                queryBuilder.AddArgument("ctx", ContextHelper.ContextToString(contextType));
            }
            // A key of "0" is treated like a missing one, so neither an empty key nor "0" reaches
            // the server.
            if (!string.IsNullOrEmpty(AppKey) && AppKey != "0")
            {
                queryBuilder.AddArgument("appKey", AppKey);
            }
            // At most one hostAppId is sent and AdUnitId wins when usable; for example, AdUnitId
            // "0" with AppId "abc" sends hostAppId=abc.
            if (!string.IsNullOrEmpty(AdUnitId) && AdUnitId != "0")
            {
                queryBuilder.AddArgument("hostAppId", AdUnitId);
            }
            else if (!string.IsNullOrEmpty(AppId))
            {
                queryBuilder.AddArgument("hostAppId", AppId);
            }
            queryBuilder.AddArgument("installationId", InstallationInfo.InstallationId);
            queryBuilder.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            queryBuilder.AddArgument("isTest", IsTest.ToString());
            queryBuilder.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            queryBuilder.AddArgument("deviceName", InstallationInfo.DeviceName);
            queryBuilder.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            queryBuilder.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            queryBuilder.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            queryBuilder.AddArgument("osVersion", OsVersion);
            queryBuilder.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            queryBuilder.AddArgument("viewMode", InstallationInfo.ViewMode);
            queryBuilder.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            queryBuilder.AddArgument("culture", InstallationInfo.Culture);
            queryBuilder.AddArgument("uiCulture", InstallationInfo.UICulture);
            queryBuilder.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            queryBuilder.AddArgument("connectionType", InstallationInfo.ConnectionType);
            // Environment.TickCount changes every millisecond, so successive requests get distinct
            // URIs and a cached reply is not reused.
            queryBuilder.AddArgument("nocache", Environment.TickCount.ToString());
            if (screenInformation != null)
            {
                // The cast truncates toward zero; for example, a width of 480.9 is sent as "480".
                queryBuilder.AddArgument("screenWidth", ((int) screenInformation.Width).ToString());
                queryBuilder.AddArgument("screenHeight", ((int) screenInformation.Height).ToString());
                // Invariant culture with two decimals keeps a dot separator on every device; for
                // example, 96 becomes "96.00" rather than "96,00" under a comma-decimal culture.
                queryBuilder.AddArgument("DPI", screenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("screenDiagonal", screenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("scaleFactor", screenInformation.ResolutionScale.ToString());
            }
            
            // Sent only when the static AdvertisingManager.AdvertisingId is non-empty.
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                queryBuilder.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            queryBuilder.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchicture.ToString());

            uriBuilder.Query = queryBuilder.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the LogAdImpression URI from the same base arguments as GetAdRequestUri, plus the
        /// ad's identifiers, its time, its type and a hash. Unlike the ad request, it sends no ctx
        /// argument.
        /// </summary>
        private Uri GetLogAdImpressionUri(TextAdInfo ad, ContextType contextType)
        {
            var uriBuilder = new UriBuilder("https", Host)
                {
                    Path = "LogAdImpression"
                };
            var queryBuilder = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(AppKey) && AppKey != "0")
            {
                queryBuilder.AddArgument("appKey", AppKey);
            }
            if (!string.IsNullOrEmpty(AdUnitId) && AdUnitId != "0")
            {
                queryBuilder.AddArgument("hostAppId", AdUnitId);
            }
            else if (!string.IsNullOrEmpty(AppId))
            {
                queryBuilder.AddArgument("hostAppId", AppId);
            }
            queryBuilder.AddArgument("installationId", InstallationInfo.InstallationId);
            queryBuilder.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            queryBuilder.AddArgument("isTest", IsTest.ToString());
            queryBuilder.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            queryBuilder.AddArgument("deviceName", InstallationInfo.DeviceName);
            queryBuilder.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            queryBuilder.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            queryBuilder.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            queryBuilder.AddArgument("osVersion", OsVersion);
            queryBuilder.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            queryBuilder.AddArgument("viewMode", InstallationInfo.ViewMode);
            queryBuilder.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            queryBuilder.AddArgument("culture", InstallationInfo.Culture);
            queryBuilder.AddArgument("uiCulture", InstallationInfo.UICulture);
            queryBuilder.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            queryBuilder.AddArgument("connectionType", InstallationInfo.ConnectionType);
            // Hashes the ad's server-supplied Hash followed directly by the installation id; for
            // example, "ab12" and "xyz" hash the string "ab12xyz". string.Format renders a null
            // Hash as empty.
            queryBuilder.AddArgument("hash",
                                     HashGenerator.Generate(string.Format("{0}{1}", ad.Hash, InstallationInfo.InstallationId)));
            // For ads delivered through LoadNewAd, adId and textAdId carry the same number,
            // because LoadNewAd copies TextAdId into AdId.
            queryBuilder.AddArgument("adId", ad.AdId.ToString());
            queryBuilder.AddArgument("time", ad.Time.ToString());
            queryBuilder.AddArgument("nocache", Environment.TickCount.ToString());
            queryBuilder.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchicture.ToString());
            queryBuilder.AddArgument("textAdId", ad.TextAdId.ToString());
            queryBuilder.AddArgument("adType", ad.AdType);
            if (screenInformation != null)
            {
                queryBuilder.AddArgument("screenWidth", ((int) screenInformation.Width).ToString());
                queryBuilder.AddArgument("screenHeight", ((int) screenInformation.Height).ToString());
                queryBuilder.AddArgument("DPI", screenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("screenDiagonal", screenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("scaleFactor", screenInformation.ResolutionScale.ToString());
            }
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                queryBuilder.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            uriBuilder.Query = queryBuilder.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the LogInstallation URI. Compared with the ad request, it has no ctx, viewMode or
        /// nocache argument, so two calls with unchanged settings yield the same URI.
        /// </summary>
        private Uri GetLogInstallationUri(ContextType contextType)
        {
            var uriBuilder = new UriBuilder("https", Host)
                {
                    Path = "LogInstallation"
                };
            var queryBuilder = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(AppKey) && AppKey != "0")
            {
                queryBuilder.AddArgument("appKey", AppKey);
            }
            if (!string.IsNullOrEmpty(AdUnitId) && AdUnitId != "0")
            {
                queryBuilder.AddArgument("hostAppId", AdUnitId);
            }
            else if (!string.IsNullOrEmpty(AppId))
            {
                queryBuilder.AddArgument("hostAppId", AppId);
            }
            queryBuilder.AddArgument("installationId", InstallationInfo.InstallationId);
            queryBuilder.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            queryBuilder.AddArgument("isTest", IsTest.ToString());
            queryBuilder.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            queryBuilder.AddArgument("deviceName", InstallationInfo.DeviceName);
            queryBuilder.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            queryBuilder.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            queryBuilder.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            queryBuilder.AddArgument("osVersion", OsVersion);
            queryBuilder.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            queryBuilder.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            queryBuilder.AddArgument("culture", InstallationInfo.Culture);
            queryBuilder.AddArgument("uiCulture", InstallationInfo.UICulture);
            queryBuilder.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            queryBuilder.AddArgument("connectionType", InstallationInfo.ConnectionType);
            queryBuilder.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchicture.ToString());
            if (screenInformation != null)
            {
                queryBuilder.AddArgument("screenWidth", ((int)screenInformation.Width).ToString());
                queryBuilder.AddArgument("screenHeight", ((int)screenInformation.Height).ToString());
                queryBuilder.AddArgument("DPI", screenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("screenDiagonal", screenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("scaleFactor", screenInformation.ResolutionScale.ToString());
            }
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                queryBuilder.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            uriBuilder.Query = queryBuilder.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the LogAdClick URI. viewMode and adType come from the caller rather than from
        /// InstallationInfo or an ad object, and the given adId is sent as textAdId.
        /// </summary>
        public Uri GetClickLogRequestUri(int adId, string viewMode, string clickedAdType, ContextType contextType)
        {
            var uriBuilder = new UriBuilder("https", Host)
                {
                    Path = "LogAdClick"
                };
            var queryBuilder = new QueryStringBuilder();
            if (!string.IsNullOrEmpty(AppKey) && AppKey != "0")
            {
                queryBuilder.AddArgument("appKey", AppKey);
            }
            if (!string.IsNullOrEmpty(AdUnitId) && AdUnitId != "0")
            {
                queryBuilder.AddArgument("hostAppId", AdUnitId);
            }
            else if (!string.IsNullOrEmpty(AppId))
            {
                queryBuilder.AddArgument("hostAppId", AppId);
            }
            queryBuilder.AddArgument("installationId", InstallationInfo.InstallationId);
            queryBuilder.AddArgument("controlVersion", InstallationInfo.ControlVersion);
            queryBuilder.AddArgument("isTest", IsTest.ToString());
            queryBuilder.AddArgument("deviceManufacturer", InstallationInfo.DeviceManufacturer);
            queryBuilder.AddArgument("deviceName", InstallationInfo.DeviceName);
            queryBuilder.AddArgument("deviceFirmwareVersion", InstallationInfo.DeviceFirmwareVersion);
            queryBuilder.AddArgument("deviceHardwareVersion", InstallationInfo.DeviceHardwareVersion);
            queryBuilder.AddArgument("osPlatform", InstallationInfo.OSPlatform);
            queryBuilder.AddArgument("osVersion", OsVersion);
            queryBuilder.AddArgument("devPlatform", InstallationInfo.DevPlatform);
            queryBuilder.AddArgument("viewMode", viewMode);
            queryBuilder.AddArgument("preferredLanguage", InstallationInfo.PreferredLanguage);
            queryBuilder.AddArgument("culture", InstallationInfo.Culture);
            queryBuilder.AddArgument("uiCulture", InstallationInfo.UICulture);
            queryBuilder.AddArgument("mobileOperator", InstallationInfo.MobileOperator);
            queryBuilder.AddArgument("connectionType", InstallationInfo.ConnectionType);
            queryBuilder.AddArgument("nocache", Environment.TickCount.ToString());
            queryBuilder.AddArgument("processorArchitecture", InstallationInfo.ProcessorArchicture.ToString());
            queryBuilder.AddArgument("textAdId", adId.ToString());
            queryBuilder.AddArgument("adType", clickedAdType);
            if (screenInformation != null)
            {
                queryBuilder.AddArgument("screenWidth", ((int)screenInformation.Width).ToString());
                queryBuilder.AddArgument("screenHeight", ((int)screenInformation.Height).ToString());
                queryBuilder.AddArgument("DPI", screenInformation.DPI.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("screenDiagonal", screenInformation.Diagonal.ToString("0.00", CultureInfo.InvariantCulture));
                queryBuilder.AddArgument("scaleFactor", screenInformation.ResolutionScale.ToString());
            }

            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                queryBuilder.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            uriBuilder.Query = queryBuilder.ToString();
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Stores appKey in AppKey first, so the key also applies to every later request, then
        /// makes the same call as the other overload.
        /// </summary>
        public async void ReportInstallation(string appKey, ContextType contextType)
        {
            AppKey = appKey;

            var client = new HttpClient();
            try
            {
                // Any failure, including a null InstallationInfo, a network error or an HTTP error
                // status, lands in the empty catch, and a body other than "OK" is ignored. The
                // event is therefore the only success signal.
                var result = await client.GetStringAsync(GetLogInstallationUri(contextType));
                if (result == "OK")
                {
                    OnInstallationLogCompleted();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses whatever AppKey is already set, which may be none.
        /// </summary>
        public async void ReportInstallation(ContextType contextType)
        {
            var client = new HttpClient();
            try
            {
                var result = await client.GetStringAsync(GetLogInstallationUri(contextType));
                if (result == "OK")
                {
                    OnInstallationLogCompleted();
                }
            }
            catch
            {
            }
        }

        private void OnInstallationLogCompleted()
        {
            // The handler list is copied to a local before the null-conditional call, so the
            // handlers are invoked as captured even if subscribers change meanwhile.
            var logCompleted = InstallationLogCompleted;
            logCompleted?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Downloads and decodes one ad, ending in one of AdLoaded, NoAd or AdLoadingError. A
        /// handler that throws from AdLoaded or NoAd also causes AdLoadingError. Calls are not
        /// serialized, so overlapping calls each raise their own events.
        /// </summary>
        public async void LoadNewAd(ContextType contextType)
        {
            IsLoadingAd = true;
            var cli = new HttpClient();
            try
            {
                var localData = await cli.GetByteArrayAsync(GetAdRequestUri(AppKey, contextType));
                var ser = new DataContractJsonSerializer(typeof(TextAdInfo));
                // Cleared right after the download and before validation, so it is already false
                // when any event is raised.
                IsLoadingAd = false;
                // Replies under 10 bytes, such as an empty body or a short plain-text message, are
                // reported as a server error instead of being deserialized.
                if (localData.Length < 10)
                {
                    OnAdLoadingError(new Exception("Server returned an error. This might have been caused by a too little interval between the last ad request"));
                    return;
                }
                var ms = new MemoryStream(localData);
                // Malformed or mismatched JSON makes ReadObject throw, which the catch below
                // reports through AdLoadingError.
                var newAd = (TextAdInfo)ser.ReadObject(ms);
                // AdId is overwritten with TextAdId, so later impression logs carry the server's
                // text ad id in both fields.
                newAd.AdId = newAd.TextAdId;
                // A "noAd" status skips EliminateNullStrings and AdLoaded entirely.
                if (newAd.Status == "noAd")
                {
                    OnNoAd("No ad is currently available");
                }
                else
                {
                    OnAdLoaded(newAd);
                }
            }
            catch (Exception exception)
            {
                // Reset here as well, because the exception can come from the download before the
                // earlier reset ran.
                IsLoadingAd = false;
                OnAdLoadingError(exception);
            }
        }

        private void OnNoAd(string message)
        {
            var noAd = NoAd;
            noAd?.Invoke(this, new NoAdEventArgs2(message));
        }

        private void OnAdLoaded(TextAdInfo newAd)
        {
            // Null strings are replaced before handlers see the ad, so they can bind or
            // concatenate its text fields without null checks.
            newAd = EliminateNullStrings(newAd);
            var loaded = AdLoaded;
            loaded?.Invoke(this, new AdLoadedEventArgs2(newAd));
        }

        private void OnAdLoadingError(Exception error)
        {
            var loadingError = AdLoadingError;
            loadingError?.Invoke(this, new AdLoadingErrorEventArgs2(error));
        }

        /// <summary>
        /// Mutates and returns the same instance. Only these ten string members are normalized, and
        /// non-null values are left as they are.
        /// </summary>
        private static TextAdInfo EliminateNullStrings(TextAdInfo textAdInfo)
        {
            textAdInfo.Line1 = textAdInfo.Line1 ?? string.Empty;
            textAdInfo.Line2 = textAdInfo.Line2 ?? string.Empty;
            textAdInfo.Line3 = textAdInfo.Line3 ?? string.Empty;
            textAdInfo.Line4 = textAdInfo.Line4 ?? string.Empty;
            textAdInfo.MarketplaceAppId = textAdInfo.MarketplaceAppId ?? string.Empty;
            textAdInfo.Url = textAdInfo.Url ?? string.Empty;
            textAdInfo.ImageURL = textAdInfo.ImageURL ?? string.Empty;
            textAdInfo.PhoneNumber = textAdInfo.PhoneNumber ?? string.Empty;
            textAdInfo.Hash = textAdInfo.Hash ?? string.Empty;
            textAdInfo.AdType = textAdInfo.AdType ?? string.Empty;
            return textAdInfo;
        }

        /// <summary>
        /// Downloads the raw bytes at ad.ImageURL and passes them to ImageLoaded without decoding.
        /// Any failure goes through AdLoadingError, the same event LoadNewAd uses, so subscribers
        /// cannot tell the two sources apart from the event alone.
        /// </summary>
        public async void LoadAdImage(TextAdInfo ad)
        {
            var cli = new HttpClient();
            try
            {
                var localData = await cli.GetByteArrayAsync(ad.ImageURL);
                OnImageLoaded(localData);
            }
            catch (Exception ex)
            {
                OnAdLoadingError(ex);
            }
        }

        private void OnImageLoaded(Byte[] imageData)
        {
            var loaded = ImageLoaded;
            loaded?.Invoke(this, new ImageLoadedEventArgs(imageData));
        }

        /// <summary>
        /// Errors are swallowed, and only a reply of exactly "OK" raises AdImpressionLogCompleted.
        /// </summary>
        public async void LogAdImpression(TextAdInfo ad, ContextType contextType)
        {
            var client = new HttpClient();
            try
            {
                var result = await client.GetStringAsync(GetLogAdImpressionUri(ad, contextType));
                if (result == "OK")
                {
                    OnLogAdImpressionCompleted();
                }
            }
            catch
            {
            }
        }

        private void OnLogAdImpressionCompleted()
        {
            var logCompleted = AdImpressionLogCompleted;
            logCompleted?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Set while a click log request is outstanding, so overlapping LogPreviousClick calls are
        /// dropped rather than queued.
        /// </summary>
        private bool _clickLoggingInProgress;

        public async void LogPreviousClick(int adId, string viewMode, string adSize, string adType, ContextType contextType)
        {
            // A second call made while an earlier one is still awaiting returns at once, and its
            // click is never logged.
            if(_clickLoggingInProgress)
                return;
            _clickLoggingInProgress = true;
            var client = new HttpClient();
            try
            {
                var result = await client.GetStringAsync(GetClickLogRequestUri(adId, viewMode, adType, contextType));
                if (result == "OK")
                {
                    OnClickLogCompleted();
                }
            }
            catch
            {
            }
            finally
            {
                // Cleared in finally so that a failed or non-OK request does not block later click
                // logs.
                _clickLoggingInProgress = false;
            }
        }

        private void OnClickLogCompleted()
        {
            // Cleared before the event is raised, so a ClickLogCompleted handler that starts
            // another LogPreviousClick is not dropped. The finally block in LogPreviousClick still
            // runs after this.
            _clickLoggingInProgress = false;
            var logCompleted = ClickLogCompleted;
            logCompleted?.Invoke(this, new EventArgs());
        }
    }
}
