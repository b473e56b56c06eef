/*
 * Describes an installation's device, operating system, culture, mobile operator and connection as
 * plain strings, together with the control version. IsTest is nullable, so an unset flag stays
 * null instead of false. ProcessorArchicture is the only numeric member and is stored as an
 * unsigned 16-bit value, not as a string.
 */
using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class InstallationInfo
    {
        public string InstallationId { get; set; }
        public string ControlVersion { get; set; }
        public bool? IsTest { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceName { get; set; }
        public string DeviceFirmwareVersion { get; set; }
        public string DeviceHardwareVersion { get; set; }
        public string OSPlatform { get; set; }
        public string OSVersion { get; set; }
        public string DevPlatform { get; set; }
        public string DeviceId { get; set; }
        public string ViewMode { get; set; }
        public string Culture { get; set; }
        public string UICulture { get; set; }
        public string PreferredLanguage { get; set; }
        public string MobileOperator { get; set; }
        public string ConnectionType { get; set; }
        public UInt16 ProcessorArchicture { get; set; }
    }
}
