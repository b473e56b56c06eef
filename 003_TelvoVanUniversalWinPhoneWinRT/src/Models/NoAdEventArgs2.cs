namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed partial class NoAdEventArgs2 : INoAdEventArgsClass
    {
        /// <summary>
        /// Sets Message through the interface cast, so it lands on the interface member.
        /// </summary>
        public NoAdEventArgs2(string message)
        {
            var temp = this as INoAdEventArgsClass;
            temp.Message = message;
        }
    }
}
