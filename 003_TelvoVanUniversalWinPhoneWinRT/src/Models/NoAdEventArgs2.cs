/*
 * No-ad event arguments that keep the given text as Message.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class NoAdEventArgs2 : INoAdEventArgsClass
    {
        public NoAdEventArgs2(string message)
        {
            Message = message;
        }
    }
}
