/*
 * Shows a single message dialog that says why the ad control was judged not fully visible. The
 * dialog is shown on the main view's UI dispatcher, and the Task-based work is wrapped as an
 * IAsyncOperation for Windows Runtime callers. IsShowing blocks stacked dialogs: a call made while
 * one is pending or open returns null at once. The returned operation always yields null. The
 * closed handler runs when the user presses OK.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Popups;
using TelvoVan.Universal.WinPhone.WinRT.Models;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
	static class DialogHelper
	{
		public static IAsyncOperation<object> DisplayDialog(
			AdCoveredState adCoveredState, UICommandInvokedHandler closed)
		{
			return DisplayDialogAsync(adCoveredState, closed).AsAsyncOperation();
		}

		async static Task<object> DisplayDialogAsync(
			AdCoveredState adCoveredState, UICommandInvokedHandler closed)
		{
			// A call made while IsShowing is true shows nothing, so only the first of several
			// quick calls produces a dialog.
			if (IsShowing) return null;
			// Set before the work is queued, so a second call made before it runs is turned away too.
			IsShowing = true;

			// RunAsync takes a void-returning handler, so the async lambda finishes at its first
			// await. The outer await therefore resumes once ShowAsync has started, not when the
			// dialog is closed.
			await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
				async () =>
				{
					string message = GetAdCoveredMessage(adCoveredState);

					try
					{
						var dlg = new MessageDialog(message);
						// Pressing the single OK command invokes the caller's closed handler.
						dlg.Commands.Add(new UICommand("OK", closed));
						await dlg.ShowAsync();
					}
					catch
					{
					}
					// Cleared also when ShowAsync throws, so later dialogs are still shown.
					IsShowing = false;
				});

			return null;
		}

        private static string GetAdCoveredMessage(AdCoveredState adCoveredState)
        {
            switch (adCoveredState)
            {
                case AdCoveredState.Resized:
					return "TelvoVan ad control is resized. Make sure the control is fully visible and is not hidden or resized by other elements or animations.";

                case AdCoveredState.Transparent:
					return "TelvoVan ad control is transparent. Make sure the control opacity is more than 0.9.";

                case AdCoveredState.OffScreen:
					return "TelvoVan ad control is partly or fully off screen. Make sure the whole ad control is visible.";

                case AdCoveredState.Covered:
					return "Some element is covering TelvoVan ad control. Make sure the control is fully visible and is not hidden or resized by other elements or animations.";

                case AdCoveredState.Collapsed:
					return "Ad control is collapsed. Make sure that the ad control is fully visible.";

                case AdCoveredState.IsHitTestVisible:
					return "TelvoVan ad control seems not to be HitTestVisible. Make sure the ad control is clickable.";

                case AdCoveredState.FullyVisible:
                    return "The ad control is fully visible and is working properly";
            }

			// Values with no case of their own, including any added to AdCoveredState later, get
			// the generic covered message.
			return "Some element is covering TelvoVan ad control. Make sure the control is fully visible and is not hidden or resized by other elements or animations.";
		}

		/// <summary>
		/// Only this class can change the flag; other code can read it to see whether a dialog is
		/// pending or open.
		/// </summary>
		public static bool IsShowing { get; private set; }
	}
}
