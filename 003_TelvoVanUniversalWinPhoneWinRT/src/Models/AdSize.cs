/*
 * Banner formats; all but BannerWP name their width and height.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    enum AdSize
    {
        Banner160x600, Banner250x125, Banner250x250, Banner292x60, Banner300x250, Banner500x130, Banner728x90, BannerWP
    }
}
