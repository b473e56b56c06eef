// Stands in for the Vungle video ad SDK (VungleSDK), a service: the ad is ready at once, and playing it is reported on the console.
using System;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Core;

namespace VungleSDK
{
    public static class AdFactory
    {
        public static VungleAd GetInstance(string appId, string[] placements) => new VungleAd();
    }

    public sealed class VungleAd
    {
        // Like the service, it reports later (once the caller has attached its handlers) that it is initialised and an ad playable.
        internal VungleAd()
        {
            CoreDispatcher.Main.Post(() =>
            {
                OnInitCompleted?.Invoke(this, new ConfigEventArgs { Initialized = true });
                OnAdPlayableChanged?.Invoke(this, new AdPlayableEventArgs { AdPlayable = true });
            });
        }

        public event EventHandler<AdPlayableEventArgs> OnAdPlayableChanged;
        public event EventHandler<DiagnosticLogEvent> Diagnostic;
        public event EventHandler<AdEndEventArgs> OnAdEnd;
        public event EventHandler<ConfigEventArgs> OnInitCompleted;

        public bool IsAdPlayable(string placement) => true;

        public IAsyncAction PlayAdAsync(AdConfig settings)
        {
            Console.WriteLine("Vungle: playing ad");
            OnAdEnd?.Invoke(this, new AdEndEventArgs());
            return Task.CompletedTask.AsAsyncAction();
        }
    }

    public sealed class AdConfig { }
    public sealed class AdPlayableEventArgs : EventArgs { public bool AdPlayable { get; set; } }
    public sealed class ConfigEventArgs : EventArgs { public bool Initialized { get; set; } }
    public sealed class AdEndEventArgs : EventArgs { }
    public sealed class AdViewEventArgs : EventArgs { }
    public sealed class DiagnosticLogEvent : EventArgs { }
}
