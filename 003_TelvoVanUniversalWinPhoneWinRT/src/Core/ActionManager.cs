using System;
using Windows.System;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    /// <summary>
    ///     Manages actions like launchings the browser or Store command
    /// </summary>
	internal sealed class ActionManager
    {
		/// <summary>
		/// Both launch methods share this timestamp, so a store click and a web click cannot both
		/// fire within one second.
		/// </summary>
		private DateTime _lastClickHandled = DateTime.MinValue;

		/// <summary>
		///     Displays the store
		/// </summary>
		/// <param name="marketplaceAppId">The Marketplace App Id to show</param>
		public async void DisplayStore(string marketplaceAppId)
        {
            // Clicks within one second of the last handled one are dropped, so one tap cannot open
            // the store twice.
            if (DateTime.Now <= _lastClickHandled.AddSeconds(1)) return;
            _lastClickHandled = DateTime.Now;
            // The id goes into the PFN query as it is, without escaping.
            await Launcher.LaunchUriAsync(new Uri(string.Format("ms-windows-store:PDP?PFN={0}", marketplaceAppId)));
        }

        /// <summary>
        ///     Displays the web page
        /// </summary>
        /// <param name="webURI">URI of the web page</param>
        public async void DisplayWebPage(Uri webURI)
		{
			// Same one-second guard as DisplayStore, sharing the same timestamp.
			if (DateTime.Now <= _lastClickHandled.AddSeconds(1)) return;
			_lastClickHandled = DateTime.Now;
			await Launcher.LaunchUriAsync(webURI);
		}
    }
}
