/*
 * Describes this device and app to an interstitial ad server and talks to it over HTTP: it reports
 * an installation, fetches ad info as JSON, downloads the ad image, logs impressions and builds a
 * click-logging URI. Every POST body comes from three stacked parameter builders: the base device
 * fields, then IsTest, then HostAppId and ViewMode. Ad and image loading each come in a blocking
 * form that reports through events and an IAsyncOperation form that returns the result. Load
 * failures go to AdLoadingError, while failures of the two logging calls raise nothing.
 * InstallationInfo must be set before any request method runs, because the builders read it
 * without a null check.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.System.UserProfile;
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System.Threading.Tasks;
using System.Collections.Generic;
using Windows.UI.ViewManagement;
using System.Linq;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    /// <summary>
    /// Instances keep no state besides the three public properties; each request creates its own
    /// HttpClient and disposes it when the call finishes.
    /// </summary>
    internal sealed class InterstitialNetworkManager
    {
        /// <summary>
        /// Gets or sets <see cref="ScreenInformation"/>.
        /// </summary>
        public ScreenInformation ScreenInformation
        {
            // When null, the five screen fields are left out of both the POST parameters and the
            // click URI, and no error results.
            get;
            set;
        }

        /// <summary>
        /// Gets host from the server, against which the requests should be carried.
        /// </summary>
        private static string Host
        {
            get
            {
                // Every request passes this value as the host argument of a UriBuilder with the
                // "http" scheme, then sets its own Path.
                return "serve.ads-network.example/ServeInt";
            }
        }

        /// <summary>
        /// Gets or sets OsVersion.
        /// </summary>
        public string OsVersion
        {
            // Kept apart from InstallationInfo and sent as "OSVersion" in POST bodies and as
            // "osVersion" in the click URI.
            get;
            set;
        }
        /// <summary>
        /// Supplies most device fields and the InstallationId, which is also mixed into the
        /// impression hash. It is dereferenced with no null check by every parameter builder and by
        /// GetClickLogRequestUri.
        /// </summary>
        public InstallationInfo InstallationInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Occurs after the installation has been reported to TelvoVan server.
        /// </summary>
        public event EventHandler<object> InstallationLogCompleted;

        /// <summary>
        /// Occurs after the ad informaion has been received from TelvoVan server.
        /// </summary>
        public event EventHandler<InterstitialAdLoadedEventArgs2> AdLoaded;

        /// <summary>
        /// Occurs after an error has occurred while loading ad.
        /// </summary>
        public event EventHandler<InterstitialAdLoadingErrorEventArgs2> AdLoadingError;

        /// <summary>
        /// Occurs after the image data of the ad has been received from TelvoVan server.
        /// </summary>
        public event EventHandler<InterstitialImageLoadedEventArgs2> ImageLoaded;

        /// <summary>
        /// Occurs after the ad impression has been logged in TelvoVan server.
        /// </summary>
        public event EventHandler<object> AdImpressionLogCompleted;

        /// <summary>
        /// Occurs after a NoAd response has arrived from TelvoVan server.
        /// </summary>
        public event EventHandler<NoAdEventArgs2> NoAd;

        /// <summary>
        /// Returns a new list on each call, so callers can append to it freely. It always holds
        /// sixteen fixed pairs in this order, plus five screen pairs when ScreenInformation is set
        /// and AdvertisingId when that is non-empty, so at most 22 pairs.
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParameters(string appKey)
        {
            var result = new List<KeyValuePair<string, string>>
                {
                   new KeyValuePair<string, string>("AppKey", appKey),
                   new KeyValuePair<string, string>("InstallationId", this.InstallationInfo.InstallationId),
                   new KeyValuePair<string, string>("ControlVersion", this.InstallationInfo.ControlVersion),
                   new KeyValuePair<string, string>("DeviceManufacturer", this.InstallationInfo.DeviceManufacturer),
                   new KeyValuePair<string, string>("DeviceName", this.InstallationInfo.DeviceName),
                   new KeyValuePair<string, string>("DeviceFirmwareVersion", this.InstallationInfo.DeviceFirmwareVersion),
                   new KeyValuePair<string, string>("DeviceHardwareVersion", this.InstallationInfo.DeviceHardwareVersion),
                   new KeyValuePair<string, string>("OSPlatform", this.InstallationInfo.OSPlatform),
                   new KeyValuePair<string, string>("OSVersion", this.OsVersion),
                   new KeyValuePair<string, string>("DevPlatform", this.InstallationInfo.DevPlatform),
                   new KeyValuePair<string, string>("Culture", this.InstallationInfo.Culture),
                   new KeyValuePair<string, string>("UICulture", this.InstallationInfo.UICulture),
                   new KeyValuePair<string, string>("ConnectionType", this.InstallationInfo.ConnectionType),
                   new KeyValuePair<string, string>("MobileOperator", this.InstallationInfo.MobileOperator),
                   new KeyValuePair<string, string>("ProcessorArchitecture", this.InstallationInfo.ProcessorArchicture.ToString()),
                   new KeyValuePair<string, string>("PreferredLanguage", this.InstallationInfo.PreferredLanguage)
                };

            if (this.ScreenInformation != null)
            {
                result.Add(new KeyValuePair<string, string>("ScaleFactor", this.ScreenInformation.ResolutionScale.ToString()));
                // The cast to int truncates, so a width of 480.6 is sent as "480" and never
                // rounded up.
                result.Add(new KeyValuePair<string, string>("ScreenWidth", ((int)this.ScreenInformation.Width).ToString()));
                result.Add(new KeyValuePair<string, string>("ScreenHeight", ((int)this.ScreenInformation.Height).ToString()));
                // Two decimals with the invariant culture always give a dot separator: a DPI of
                // 4.5 becomes "4.50" even on a device whose culture uses a comma.
                result.Add(new KeyValuePair<string, string>("DPI", this.ScreenInformation.DPI.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)));
                result.Add(new KeyValuePair<string, string>("ScreenDiagonal", this.ScreenInformation.Diagonal.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)));
            }

            // A null or empty id leaves the key out entirely, so the server never receives an
            // empty AdvertisingId value.
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                result.Add(new KeyValuePair<string, string>("AdvertisingId", AdvertisingManager.AdvertisingId));
            }
            
            return result;
        }

        /// <summary>
        /// bool.ToString() yields "True" or "False" with a capital letter, which is the exact text
        /// the server receives.
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParametersWithIsTest(string appKey, bool isTest)
        {
            var result = this.GetGeneralParameters(appKey);
            result.Add(new KeyValuePair<string, string>("IsTest", isTest.ToString()));

            return result;
        }

        /// <summary>
        /// Adds HostAppId and ViewMode after the IsTest set, in that order. The enum name goes out
        /// as is, for example "Landscape". Both GetAd requests and impression logging use this full
        /// set.
        /// </summary>
        private List<KeyValuePair<string, string>> GetGeneralParameters(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            var result = this.GetGeneralParametersWithIsTest(appKey, isTest);
            result.Add(new KeyValuePair<string, string>("HostAppId", adUnitId));
            result.Add(new KeyValuePair<string, string>("ViewMode", orientation.ToString()));

            return result;
        }

        /// <summary>
        /// Logs the installation of the app by using the registration of the AppKey for the app and the InstallationId of the device.
        /// </summary>
        /// <param name="appKey">The AppKey provided by TelvoVan platform for the app.</param>
        public async void ReportInstallation(string appKey)
        {
            // Installation reporting sends only the base set: no IsTest, HostAppId or ViewMode.
            // Because the method is async void, callers cannot await it and learn of success only
            // through InstallationLogCompleted.
            var encodedContent = new FormUrlEncodedContent(this.GetGeneralParameters(appKey));
            await this.ReportInstallationPost(encodedContent);
        }

        private async Task ReportInstallationPost(HttpContent encodedContent)
        {
            using (var client = new HttpClient())
            {
                var uriBuilder = new UriBuilder("http", InterstitialNetworkManager.Host);
                // The path is set after construction, so it replaces whatever path UriBuilder
                // derived from the host string.
                uriBuilder.Path = "/LogInstallation";

                try
                {
                    var result = await client.PostAsync(uriBuilder.Uri, encodedContent);
                    // The event fires only when the body is exactly "OK"; any other body,
                    // including "ok" or "OK" with a trailing newline, raises nothing.
                    if (result.Content.ReadAsStringAsync().Result == "OK")
                    {
                        this.OnInstallationLogCompleted();
                    }
                }
                catch
                { }
            }
        }

        private void OnInstallationLogCompleted()
        {
            if (this.InstallationLogCompleted != null)
            {
                // The event is declared as EventHandler<object>, so a plain EventArgs instance is
                // passed as its argument.
                this.InstallationLogCompleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Loads ad information. Returns the loaded ad; if an error has occurred, sets off AdLoadingError and returns null.
        /// </summary>
        /// <param name="appKey">The AppKey, provided by TelvoVan platform.</param>
        /// <param name="adUnitId">The unique identifier of the ad unit that carries the ad request.</param>
        /// <param name="orientation">Specifies the viewing mode of the device that carries the ad request.</param>
        /// <param name="isTest">If true, the ad request will be identified as a test request.</param>
        /// <returns>The new ad, if one is available, otherwise null.</returns>
        public IAsyncOperation<InterstitialAdInfo2> LoadNewAdAsync(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            // Wraps the Task-based worker in a WinRT IAsyncOperation; the result and any fault
            // flow through unchanged.
            return this.LoadNewAdTaskAsync(appKey, adUnitId, orientation, isTest).AsAsyncOperation<InterstitialAdInfo2>();
        }

        private async Task<InterstitialAdInfo2> LoadNewAdTaskAsync(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            // Parameters are built before the try, so an exception here, such as a null
            // InstallationInfo, faults the returned operation instead of raising AdLoadingError.
            var encodedContent = new FormUrlEncodedContent(this.GetGeneralParameters(appKey, adUnitId, orientation, isTest));
            using (var client = new HttpClient())
            {
                try
                {
                    var uriBuilder = new UriBuilder("http", InterstitialNetworkManager.Host);
                    uriBuilder.Path = "/GetAd";

                    var result = await client.PostAsync(uriBuilder.Uri, encodedContent);
                    // The HTTP status is never inspected: whatever body arrives is parsed as
                    // InterstitialAdInfo2 JSON, and a body that fails to parse ends in the catch
                    // below.
                    var serializer = new DataContractJsonSerializer(typeof(InterstitialAdInfo2));
                    var stream = await result.Content.ReadAsStreamAsync();
                    var ad = (InterstitialAdInfo2)serializer.ReadObject(stream);

                    // Unlike LoadNewAd, this path raises no AdLoaded event and does not pass the
                    // ad through EliminateNullStrings, so its string fields may still be null.
                    return ad;
                }
                catch (Exception e)
                {
                    // A failure is reported twice: through the event and as a null result.
                    this.OnAdLoadingError(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Loads ad information. Sets off AdLoaded event (if loaded successfully), or AdLoadingError (if an error has occurred). In case there is no ad to load invokes neither an AdLoaded nor an AdLoadingError event.
        /// </summary>
        /// <param name="appKey">The AppKey, provided by TelvoVan platform.</param>
        /// <param name="adUnitId">The unique identifier of the ad unit that carries the ad request.</param>
        /// <param name="orientation">Specifies the viewing mode of the device that carries the ad request.</param>
        /// <param name="isTest">If true, the ad request will be identified as a test request.</param>
        public void LoadNewAd(string appKey, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            // Parameters are built outside the try, so a missing InstallationInfo throws straight
            // to the caller instead of reaching AdLoadingError.
            var encodedContent = new FormUrlEncodedContent(this.GetGeneralParameters(appKey, adUnitId, orientation, isTest));
            using (var client = new HttpClient())
            {
                try
                {
                    var uriBuilder = new UriBuilder("http", InterstitialNetworkManager.Host);
                    uriBuilder.Path = "/GetAd";

                    // Waiting on Result means this method returns only after the response has been
                    // parsed and any event has been raised. Faults surface as AggregateException,
                    // so AdLoadingError receives the wrapper rather than the inner exception.
                    var result = client.PostAsync(uriBuilder.Uri, encodedContent).Result;
                    var serializer = new DataContractJsonSerializer(typeof(InterstitialAdInfo2));
                    var stream = result.Content.ReadAsStreamAsync().Result;
                    var ad = (InterstitialAdInfo2)serializer.ReadObject(stream);

                    // A null result from deserialization raises no event at all, matching the "no
                    // ad" case described in the summary.
                    if (ad != null)
                        this.OnAdLoaded(ad);
                }
                catch (Exception e)
                {
                    this.OnAdLoadingError(e);
                }
            }
        }

        private void OnNoAd(string message)
        {
            if (this.NoAd != null)
            {
                this.NoAd(this, new NoAdEventArgs2(message));
            }
        }

        private void OnAdLoaded(InterstitialAdInfo2 newAd)
        {
            // Null strings are replaced before subscribers see the ad, so AdLoaded handlers can
            // read these seven fields without checking for null.
            newAd = InterstitialNetworkManager.EliminateNullStrings(newAd);
            if (this.AdLoaded != null)
            {
                this.AdLoaded(this, new InterstitialAdLoadedEventArgs2(newAd));
            }
        }

        private void OnAdLoadingError(Exception error)
        {
            if (this.AdLoadingError != null)
            {
                this.AdLoadingError(this, new InterstitialAdLoadingErrorEventArgs2(error));
            }
        }

        /// <summary>
        /// Only the seven listed string fields are normalized; all other members of the ad are left
        /// as they are. A null adInfo would throw, so the caller checks for null first.
        /// </summary>
        private static InterstitialAdInfo2 EliminateNullStrings(InterstitialAdInfo2 adInfo)
        {
            adInfo.MarketplaceAppId = adInfo.MarketplaceAppId ?? string.Empty;
            adInfo.Url = adInfo.Url ?? string.Empty;
            adInfo.Hash = adInfo.Hash ?? string.Empty;
            adInfo.SizedAdId = adInfo.SizedAdId ?? string.Empty;
            adInfo.UpdatedOn = adInfo.UpdatedOn ?? string.Empty;
            adInfo.ImageURL = adInfo.ImageURL ?? string.Empty;
            adInfo.Time = adInfo.Time ?? string.Empty;
            return adInfo;
        }

        /// <summary>
        /// Loads the image data by using the ImageURL provided in the ad information. Returns the image data, or null if none was received; sets off AdLoadingError in case there is an error.
        /// </summary>
        /// <param name="ad">The ad, which ImageURL property should be used to load the image.</param>
        public IAsyncOperation<object> LoadAdImageAsync(InterstitialAdInfo2 ad)
        {
            // The byte array is exposed as object because the IAsyncOperation is declared over
            // object.
            return this.LoadAdImageTaskAsync(ad).AsAsyncOperation<object>();
        }

        private async Task<object> LoadAdImageTaskAsync(InterstitialAdInfo2 ad)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // ad.ImageURL is read inside the try, so a null ad or a bad URL raises
                    // AdLoadingError and returns null rather than faulting the operation.
                    var imageData = await client.GetByteArrayAsync(ad.ImageURL);
                    // A zero-length body is turned into null, so callers cannot tell an empty
                    // image apart from no image.
                    return imageData != null && imageData.Length > 0 ? imageData : null;
                }
                catch (Exception e)
                {
                    this.OnAdLoadingError(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Loads the image data by using the ImageURL provided in the ad information. Sets off an ImageLoaded event or AdLoadingError in case there is an error.
        /// </summary>
        public void LoadAdImage(InterstitialAdInfo2 ad)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    // Unlike the async form, an empty array is passed on to ImageLoaded unchanged.
                    // Errors arrive wrapped in AggregateException because the code waits on
                    // Result.
                    var imageData = client.GetByteArrayAsync(ad.ImageURL).Result;
                    this.OnImageLoaded(imageData);
                }
                catch (Exception e)
                {
                    this.OnAdLoadingError(e);
                }
            }
        }

        private void OnImageLoaded(byte[] imageData)
        {
            if (this.ImageLoaded != null)
            {
                this.ImageLoaded(this, new InterstitialImageLoadedEventArgs2(imageData));
            }
        }

        /// <summary>
        /// Logs the impression of the specified ad at the TelvoVan server.
        /// </summary>
        /// <param name="appKey">The AppKey provided by TelvoVan platform for the app.</param>
        /// <param name="ad">The ad for which the impression should be logged.</param>
        /// <param name="adUnitId">The Ad Unit Id, provided by TelvoVan and matching the AppKey. If the ad response has specified this value, the AdUnitId must be the same.</param>
        /// <param name="orientation">Specifies the viewing mode of the device that carries the ad request.</param>
        /// <param name="isTest">If true, the ad request will be identified as a test request.</param>
        public async void LogAdImpression(string appKey, InterstitialAdInfo2 ad, string adUnitId, ApplicationViewOrientation orientation, bool isTest)
        {
            // An impression uses the full ad-request set plus the ad's SizedAdId, Hash and Time,
            // and they are built outside the try. Any null InstallationInfo or null ad therefore
            // throws before any request is sent.
            var _parameters = this.GetGeneralParameters(appKey, adUnitId, orientation, isTest);
            _parameters.Add(new KeyValuePair<string, string>("SizedAdId", ad.SizedAdId));
            // The value hashed is the ad's Hash followed directly by InstallationId with no
            // separator: "abc" and "42" become HashGenerator.Generate("abc42").
            _parameters.Add(new KeyValuePair<string, string>("Hash", HashGenerator.Generate(string.Format("{0}{1}", ad.Hash, this.InstallationInfo.InstallationId))));
            _parameters.Add(new KeyValuePair<string, string>("Time", ad.Time));
            var encodedContent = new FormUrlEncodedContent(_parameters);
            using (var client = new HttpClient())
            {
                try
                {
                    var uriBuilder = new UriBuilder("http", InterstitialNetworkManager.Host);
                    uriBuilder.Path = "/LogAd";

                    var response = await client.PostAsync(uriBuilder.Uri, encodedContent);
                    // As with installation reporting, only a body of exactly "OK" raises
                    // AdImpressionLogCompleted, and the empty catch below means a failure raises
                    // nothing.
                    if (response.Content.ReadAsStringAsync().Result == "OK")
                    {
                        this.OnLogAdImpressionCompleted();
                    }
                }
                catch
                {
                }
            }
        }

        private void OnLogAdImpressionCompleted()
        {
            if (this.AdImpressionLogCompleted != null)
            {
                // The plain EventArgs is passed as the object argument that EventHandler<object>
                // expects.
                this.AdImpressionLogCompleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Sends nothing; it only builds the URI a click should open. Unlike the POST bodies, the
        /// names are camelCase, viewMode is a caller-supplied string rather than the enum, and the
        /// ad id goes out as sizedAdId.
        /// </summary>
        public Uri GetClickLogRequestUri(string appKey, string adUnitId, string adId, string viewMode, bool isTest)
        {
            UriBuilder uriBuilder = new UriBuilder("http", InterstitialNetworkManager.Host);
            // This is the only path set without a leading slash; all the POST requests use
            // "/GetAd", "/LogAd" and "/LogInstallation".
            uriBuilder.Path = @"LogClick";

            var queryStringBuilder = new QueryStringBuilder();
            queryStringBuilder.AddArgument("appKey", appKey);
            queryStringBuilder.AddArgument("hostAppId", adUnitId);
            queryStringBuilder.AddArgument("installationId", this.InstallationInfo.InstallationId);
            queryStringBuilder.AddArgument("controlVersion", this.InstallationInfo.ControlVersion);
            queryStringBuilder.AddArgument("isTest", isTest.ToString());
            queryStringBuilder.AddArgument("deviceManufacturer", this.InstallationInfo.DeviceManufacturer);
            queryStringBuilder.AddArgument("deviceName", this.InstallationInfo.DeviceName);
            queryStringBuilder.AddArgument("deviceFirmwareVersion", this.InstallationInfo.DeviceFirmwareVersion);
            queryStringBuilder.AddArgument("deviceHardwareVersion", this.InstallationInfo.DeviceHardwareVersion);
            queryStringBuilder.AddArgument("osPlatform", this.InstallationInfo.OSPlatform);
            queryStringBuilder.AddArgument("osVersion", this.OsVersion);
            queryStringBuilder.AddArgument("devPlatform", this.InstallationInfo.DevPlatform);
            queryStringBuilder.AddArgument("viewMode", viewMode);
            queryStringBuilder.AddArgument("preferredLanguage", this.InstallationInfo.PreferredLanguage);
            queryStringBuilder.AddArgument("culture", this.InstallationInfo.Culture);
            queryStringBuilder.AddArgument("uiCulture", this.InstallationInfo.UICulture);
            queryStringBuilder.AddArgument("mobileOperator", this.InstallationInfo.MobileOperator);
            queryStringBuilder.AddArgument("connectionType", this.InstallationInfo.ConnectionType);
            // TickCount changes every millisecond, so two clicks on the same ad yield different
            // URIs. It can be negative once the system has run long enough for the counter to
            // wrap.
            queryStringBuilder.AddArgument("nocache", Environment.TickCount.ToString());
            queryStringBuilder.AddArgument("processorArchitecture", this.InstallationInfo.ProcessorArchicture.ToString());
            queryStringBuilder.AddArgument("sizedAdId", adId);
            // The screen values use the same truncation and invariant two-decimal formatting as
            // GetGeneralParameters, but in a different order and with lowercase names apart from
            // DPI.
            if (this.ScreenInformation != null)
            {
                queryStringBuilder.AddArgument("screenWidth", ((int)this.ScreenInformation.Width).ToString());
                queryStringBuilder.AddArgument("screenHeight", ((int)this.ScreenInformation.Height).ToString());
                queryStringBuilder.AddArgument("DPI", this.ScreenInformation.DPI.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                queryStringBuilder.AddArgument("screenDiagonal", this.ScreenInformation.Diagonal.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
                queryStringBuilder.AddArgument("scaleFactor", this.ScreenInformation.ResolutionScale.ToString());
            }
            // As in the POST bodies, the advertising id is left out entirely when it is null or
            // empty.
            if (!string.IsNullOrEmpty(AdvertisingManager.AdvertisingId))
            {
                queryStringBuilder.AddArgument("advertisingId", AdvertisingManager.AdvertisingId);
            }

            // The query string comes wholly from QueryStringBuilder in the order the arguments
            // were added; UriBuilder then combines it with the host and the LogClick path.
            uriBuilder.Query = queryStringBuilder.ToString();

            return uriBuilder.Uri;
        }
    }
}
