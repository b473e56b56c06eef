namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class TextAdInfo : IAdInfoClass
    {
    }
}
