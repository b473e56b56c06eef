/*
 * Gives AdCoveredEventArgs2 a settable CulpritElement property, matching an internal interface of
 * the same shape.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal interface IAdCoveredEventArgsClass { Windows.UI.Xaml.FrameworkElement CulpritElement { get; set; } }

    internal sealed partial class AdCoveredEventArgs2 { public Windows.UI.Xaml.FrameworkElement CulpritElement { get; set; } }
}
