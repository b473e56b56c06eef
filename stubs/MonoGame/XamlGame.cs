// Stands in for MonoGame's XamlGame<T> (MonoGame for Windows Phone 8.1), which made the game inside the page's swap-chain panel.
using Microsoft.Xna.Framework;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace MonoGame.Framework
{
    public static class XamlGame<T> where T : Game, new()
    {
        // The game gets its own window here; the host runs it (Application.Start).
        public static T Create(string launchParameters, CoreWindow window, SwapChainBackgroundPanel swapChainBackgroundPanel)
        {
            var game = new T();
            Stubs.Host.PhoneHost.Attach(game);
            return game;
        }
    }
}
