/*
 * Wraps the exception from a failed ad load for handlers; Error is set once in the constructor and
 * may be null.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using System;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class AdLoadingErrorEventArgs
    {
        public Exception Error
        {
            get;
            private set;
        }

        public AdLoadingErrorEventArgs(Exception error)
        {
            this.Error = error;
        }

        /// <summary>
        /// Gives the type name only, not the error text.
        /// </summary>
        public override string ToString()
        {
            return typeof(AdLoadingErrorEventArgs).ToString();
        }
    }
}
