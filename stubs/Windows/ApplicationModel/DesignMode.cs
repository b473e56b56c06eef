// Stands in for Windows.ApplicationModel.DesignMode (WinRT): the code never runs in a designer here.
namespace Windows.ApplicationModel
{
    public static class DesignMode
    {
        public static bool DesignModeEnabled => false;
    }
}
