// The part of GamePage that WinRT's XAML compiler generated from GamePage.xaml.
namespace Roll_the_ball
{
    partial class GamePage : global::Windows.UI.Xaml.Controls.SwapChainBackgroundPanel
    {
        private global::Windows.UI.Xaml.Controls.Grid ads;
        private global::TelvoVan.Universal.Controls.WinPhone.XAML.AdControl telvovan;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///GamePage.xaml"));
            ads = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("ads");
            telvovan = (global::TelvoVan.Universal.Controls.WinPhone.XAML.AdControl)this.FindName("telvovan");
        }
    }
}
