namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
	internal sealed partial class AdCoveredEventArgs2 : IAdCoveredEventArgsClass
	{
		/// <summary>
		/// Stores the element found covering the ad.
		/// </summary>
		public AdCoveredEventArgs2(Windows.UI.Xaml.FrameworkElement culpritElement)
		{
			CulpritElement = culpritElement;
		}
	}
}
