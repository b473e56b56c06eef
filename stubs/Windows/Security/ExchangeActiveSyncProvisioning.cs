// Stands in for Windows.Security.ExchangeActiveSyncProvisioning.EasClientDeviceInformation (WinRT): fixed phone values.
namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        public string SystemManufacturer => "PhoneMaker";
        public string SystemProductName => "Phone-480x800";
        public string OperatingSystem => "WindowsPhone";
    }
}
