/*
 * Carries the element blamed for covering an ad to event handlers; the constructor sets it once
 * and stores null without a check.
 */
using TelvoVan.Universal.WinPhone.WinRT.Core;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    public sealed class AdCoveredEventArgs
    {
        public FrameworkElement CulpritElement
        {
            get;
            private set;
        }

        public AdCoveredEventArgs(FrameworkElement culpritElement)
        {
            this.CulpritElement = culpritElement;
        }

        public override string ToString()
        {
            // Returns only the full type name, never the element.
            return typeof(AdCoveredEventArgs).ToString();
        }
    }
}
