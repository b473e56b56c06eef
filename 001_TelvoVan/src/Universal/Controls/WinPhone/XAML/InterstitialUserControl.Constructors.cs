using global::Windows.UI.Xaml.Media;
using global::Windows.UI.Xaml.Media.Imaging;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    sealed partial class InterstitialUserControl
    {
        /// <summary>
        /// The ad's image, sized and placed once the control is loaded into the popup.
        /// </summary>
        public InterstitialUserControl(ImageSource image)
        {
            InitializeComponent();
            Loaded += InterstitialUserControl_Loaded;
            Image.Source = image;
        }

        public InterstitialUserControl(string imageUrl)
            : this(new BitmapImage(new System.Uri(imageUrl)))
        {
        }
    }
}
