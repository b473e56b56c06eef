/*
 * Gathers device and locale details for installation reporting. It also persists the control's own
 * settings in the app's local settings, under container "_TelvoVan" with key "controlSettings", as
 * a single composite value. GetSettings loads that value, or creates and saves fresh settings with
 * a new InstallationId in two cases: when nothing usable is stored, or when resetConfig is set and
 * the stored version is outdated. SaveSettings writes the whole composite back.
 * GetInstallationInfo runs on the thread pool and returns whatever fields it filled before any
 * failure.
 */
using System;
using System.Threading.Tasks;
using Windows.Globalization;
using Windows.Networking.Connectivity;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Storage;
using Windows.System.UserProfile;
using TelvoVan.Universal.WinPhone.WinRT.Models;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal sealed class SettingsManager
    {
        #region Methods

        public static async Task<InstallationInfo> GetInstallationInfo(string installationId, string devPlatform, string controlVersion)
        {
            return await Task.Run(() =>
            {
                var info = new InstallationInfo();

                // Any exception is swallowed, so callers get a partly filled InstallationInfo
                // rather than an error. Fields are set in order, so the ones after a failing step
                // keep their defaults.
                try
                {
                    info.InstallationId = installationId;
                    info.ControlVersion = controlVersion;

                    var clientInfo = new EasClientDeviceInformation();

                    info.DeviceManufacturer = clientInfo.SystemManufacturer;

                    info.DeviceName = clientInfo.SystemProductName;

                    info.OSPlatform = clientInfo.OperatingSystem;
                    info.DevPlatform = devPlatform;

                    // Only the first preferred user language is used, and it feeds both
                    // PreferredLanguage and UICulture.
                    var language = new Language(GlobalizationPreferences.Languages[0]);

                    info.PreferredLanguage = language.LanguageTag;

                    info.UICulture = language.LanguageTag;

                    info.Culture = System.Globalization.CultureInfo.CurrentCulture.Name;

                    // GetInternetConnectionProfile returns null when there is no internet
                    // connection, and ConnectionType is then left unset.
                    var connection = NetworkInformation.GetInternetConnectionProfile();
                    if (connection != null)
                        info.ConnectionType = connection.NetworkAdapter.IanaInterfaceType.ToString();
                }
                catch
                {
                }

                return info;
            }
            );
        }

        public static ControlSettings GetSettings(string controlVersion, bool resetConfig)
        {
            // A missing container or key means nothing has been stored yet, so new settings are
            // created and saved.
            if (!ApplicationData.Current.LocalSettings.Containers.ContainsKey("_TelvoVan") ||
              !ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values.ContainsKey("controlSettings"))
            {
                return CreateSettings(controlVersion);
            }
            else
            {
                var composite = ApplicationData.Current.LocalSettings.Containers["_TelvoVan"].Values["controlSettings"] as ApplicationDataCompositeValue;

                // A stored composite lacking ControlVersion gets the current version for the
                // returned settings. If resetConfig is set, forceSave makes it be replaced the
                // same way as an outdated version.
                bool forceSave = false;
                if (composite != null &&
                    !composite.ContainsKey("ControlVersion"))
                {
                    composite["ControlVersion"] = controlVersion;
                    forceSave = true;
                }

                if (composite != null && resetConfig)
                {
                    // For example, with stored "1.0", controlVersion "1.1" and resetConfig true, a
                    // new InstallationId is generated and the stored settings are overwritten.
                    if (forceSave || (string)composite["ControlVersion"] != controlVersion)
                    {
                        return CreateSettings(controlVersion);
                    }
                }
                // A stored value that is not a composite also leads to fresh settings.
                if (composite == null)
                {
                    return CreateSettings(controlVersion);
                }

                // IsInstallationReported stays null until a report has been stored, so a failed
                // report is tried again.
                return new ControlSettings()
                {
                    InstallationId = (Guid)composite["InstallationId"],
                    IsInstallationReported = composite["InstallationReportedOn"] as bool?,
                    ClickedAdId = composite["ClickedAdId"] as int?,
                    ViewMode = composite["ViewMode"] as string,
                    AdSize = composite["AdSize"] as string,
                    ControlVersion = composite["ControlVersion"] as string
                };
            }
        }

        private static ControlSettings CreateSettings(string controlVersion)
        {
            var settings = new ControlSettings();
            settings.InstallationId = Guid.NewGuid(); settings.ControlVersion = controlVersion;

            // Save failures are ignored and the new settings are still returned. If nothing was
            // stored, the next GetSettings call generates yet another InstallationId.
            try
            {
                SaveSettings(settings);
            }
            catch
            {
            }

            return settings;
        }

        public static void SaveSettings(ControlSettings settings)
        {
            var localSettings = ApplicationData.Current.LocalSettings;

            // With Always, CreateContainer opens the container when it already exists, so repeated
            // saves reuse it.
            localSettings.CreateContainer("_TelvoVan", ApplicationDataCreateDisposition.Always);
            if (localSettings.Containers.ContainsKey("_TelvoVan"))
            {
                // The composite is rebuilt from scratch on each save, so any stored key that is
                // not written below is dropped.
                var composite = new ApplicationDataCompositeValue { { "InstallationId", settings.InstallationId }, { "ClickedAdId", settings.ClickedAdId } };
                if (settings.IsInstallationReported.HasValue)
                {
                    composite["InstallationReportedOn"] = settings.IsInstallationReported;
                }
                else
                {
                    composite["InstallationReportedOn"] = null;
                }

                composite["ViewMode"] = settings.ViewMode;
                composite["AdSize"] = settings.AdSize;
                composite["ControlVersion"] = settings.ControlVersion;

                // Assigning the composite replaces the stored value, so all keys are written
                // together in one step.
                localSettings.Containers["_TelvoVan"].Values["controlSettings"] = composite;
            }
        }

        #endregion Methods
    }
}
