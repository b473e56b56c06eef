/*
 * Tests whether one rectangle contains another while letting each edge of the inner one stick out
 * by less than 10% of its size.
 */
using Windows.Foundation;

namespace TelvoVan.Controls.Shared.XAML.Helpers
{
    internal static class TelvoVanRectHelper
    {
        public static bool IsRectInsideRectApprox(Rect outRect, Rect inRect)
        {
            // Example: outRect (5,5,90,90) contains inRect (0,0,100,100), since 5 < 10 and 95 + 10
            // > 100.
            return outRect.X < inRect.X + inRect.Width * 0.1 && outRect.Y < inRect.Y + inRect.Height * 0.1 &&
               outRect.X + outRect.Width + inRect.Width * 0.1 > inRect.X + inRect.Width && outRect.Y + outRect.Height + inRect.Height * 0.1 > inRect.Y + inRect.Height;
        }
    }
}
