using System;
using global::Windows.UI.Xaml;
using global::Windows.UI.Xaml.Controls;
using global::Windows.UI.Xaml.Media.Animation;

namespace TelvoVan.Universal.Controls.WinPhone.XAML
{
    // The part the XAML compiler generates from InterstitialUserControl.xaml.
    sealed partial class InterstitialUserControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private global::Windows.UI.Xaml.Controls.UserControl InterstitialUserControlName;
        private global::Windows.UI.Xaml.Media.Animation.Storyboard ShowUserControl2;
        private global::Windows.UI.Xaml.Controls.Grid ContentGrid;
        private global::Windows.UI.Xaml.Controls.Image Image;
        private global::Windows.UI.Xaml.Controls.Grid CloseButtonGrid;

        public void InitializeComponent()
        {
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///Universal/Controls/WinPhone/XAML/InterstitialUserControl.xaml"));
            InterstitialUserControlName = (global::Windows.UI.Xaml.Controls.UserControl)this.FindName("InterstitialUserControlName");
            ShowUserControl2 = (global::Windows.UI.Xaml.Media.Animation.Storyboard)this.FindName("ShowUserControl2");
            ContentGrid = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("ContentGrid");
            Image = (global::Windows.UI.Xaml.Controls.Image)this.FindName("Image");
            CloseButtonGrid = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("CloseButtonGrid");
        }
    }
}
