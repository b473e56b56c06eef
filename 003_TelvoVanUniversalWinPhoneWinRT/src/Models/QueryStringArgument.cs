/*
 * Name and value pair for one query string argument, both kept as strings.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal class QueryStringArgument
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
