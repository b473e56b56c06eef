/*
 * Loading-error event arguments that hold the exception raised while loading an ad.
 */
using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class AdLoadingErrorEventArgs2 : IAdLoadingErrorEventArgsClass
    {
        public AdLoadingErrorEventArgs2(Exception error)
        {
            Error = error;
        }
    }
}
