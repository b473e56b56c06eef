/*
 * Ways an ad can be hidden; Visible is another name for FullyVisible.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    enum AdCoveredState
    {
        Resized, Transparent, OffScreen, Covered, Collapsed, IsHitTestVisible, FullyVisible, Visible = FullyVisible
    }
}
