/*
 * Kinds of ad content: text, still image, animated image, video.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Models
{
    enum AdType
    {
        DynamicText, StaticImage, AnimatedImage, VideoImage
    }
}
