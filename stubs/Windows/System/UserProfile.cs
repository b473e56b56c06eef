// Stands in for Windows.System.UserProfile (WinRT): the user's languages and advertising id, fixed phone values.
using System.Collections.Generic;

namespace Windows.System.UserProfile
{
    public static class GlobalizationPreferences
    {
        public static IReadOnlyList<string> Languages { get; } = new[] { "en-US" };
    }

    public static class AdvertisingManager
    {
        public static string AdvertisingId => "6f1d2c3b-4a59-4e68-9d70-8a1b2c3d4e5f";
    }
}
