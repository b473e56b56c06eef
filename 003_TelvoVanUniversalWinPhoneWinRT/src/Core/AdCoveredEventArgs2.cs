namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
	internal sealed partial class AdCoveredEventArgs2 : IAdCoveredEventArgsClass
	{
		/// <summary>
		/// Stores the element found covering the ad through the interface cast.
		/// </summary>
		public AdCoveredEventArgs2(Windows.UI.Xaml.FrameworkElement culpritElement)
		{
			var temp = this as IAdCoveredEventArgsClass;
			temp.CulpritElement = culpritElement;
		}
	}
}
