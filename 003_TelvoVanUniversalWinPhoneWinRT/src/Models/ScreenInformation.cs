/*
 * Screen metrics: height, width, diagonal and DPI as doubles, and the resolution scale as a whole
 * number.
 */
using System.Diagnostics.CodeAnalysis;

namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    internal sealed class ScreenInformation
    {
        public double Height { get; set; }
        public double Width { get; set; }
        public double Diagonal { get; set; }
        public double DPI { get; set; }
        public int ResolutionScale { get; set; }
    }
}
