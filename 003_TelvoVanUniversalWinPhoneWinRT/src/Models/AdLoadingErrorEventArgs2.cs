using System;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class AdLoadingErrorEventArgs2 : IAdLoadingErrorEventArgsClass
    {
        /// <summary>
        /// Stores the exception through the interface cast, so handlers see it through the
        /// interface's Error member.
        /// </summary>
        public AdLoadingErrorEventArgs2(Exception error)
        {
            var temp = this as IAdLoadingErrorEventArgsClass;
            temp.Error = error;
        }
    }
}
