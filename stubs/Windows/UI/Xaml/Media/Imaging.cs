// Stands in for Windows.UI.Xaml.Media.Imaging (WinRT): bitmaps keep their bytes or their address; nothing is drawn.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.UI.Xaml.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal byte[] Bytes;

        // Reads the stream from its position to its end.
        public void SetSource(IRandomAccessStream streamSource)
        {
            var bytes = new MemoryStream();
            ((InMemoryRandomAccessStream)streamSource).Stream.CopyTo(bytes);
            Bytes = bytes.ToArray();
        }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }

    public sealed class RenderTargetBitmap : ImageSource
    {
        public IAsyncAction RenderAsync(UIElement element) => Task.CompletedTask.AsAsyncAction();
    }
}
