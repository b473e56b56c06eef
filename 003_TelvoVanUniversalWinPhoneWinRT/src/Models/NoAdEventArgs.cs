/*
 * Carries a message for the no-ad case; Message is set once by the constructor, and ToString
 * returns the type name.
 */
using TelvoVan.Universal.WinPhone.WinRT.Models;
using Windows.UI.Xaml;
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    public sealed class NoAdEventArgs
    {
        public string Message
        {
            get;
            private set;
        }

        public NoAdEventArgs(string message)
        {
            this.Message = message;
        }

        public override string ToString()
        {
            return typeof(NoAdEventArgs).ToString();
        }
    }
}
