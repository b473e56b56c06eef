// Stands in for Windows.UI.Color and Windows.UI.Colors (WinRT).
namespace Windows.UI
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
    }

    /// <summary>
    /// Only three of WinRT's named colors are here.
    /// </summary>
    public static class Colors
    {
        public static Color Black => Color.FromArgb(255, 0, 0, 0);
        public static Color White => Color.FromArgb(255, 255, 255, 255);
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
    }
}
