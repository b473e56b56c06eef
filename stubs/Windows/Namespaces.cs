// Stands in for WinRT namespaces the game imports without using any of their members
// (Windows.ApplicationModel.Store, Windows.Phone.System.UserProfile, Windows.UI.Xaml.Navigation, Windows.UI.Xaml.Documents).
namespace Windows.ApplicationModel.Store { public static class CurrentApp { } }
namespace Windows.Phone.System.UserProfile { public static class LockScreen { } }
namespace Windows.UI.Xaml.Navigation { public sealed class NavigationEventArgs { } }
namespace Windows.UI.Xaml.Documents { public sealed class Run { } }
