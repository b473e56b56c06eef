// Stands in for Windows.Networking.Connectivity (WinRT): the phone is on Wi-Fi (IANA interface type 71).
namespace Windows.Networking.Connectivity
{
    public static class NetworkInformation
    {
        public static ConnectionProfile GetInternetConnectionProfile() => new ConnectionProfile();
    }

    public sealed class ConnectionProfile
    {
        public NetworkAdapter NetworkAdapter { get; } = new NetworkAdapter();
    }

    public sealed class NetworkAdapter
    {
        public uint IanaInterfaceType => 71;
    }
}
