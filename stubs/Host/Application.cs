// Stands in for Windows.UI.Xaml.Application and Window (WinRT): the app object, how the phone started it, and its one window.
using System.Globalization;
using System.Threading;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public sealed class ApplicationInitializationCallbackParams { }

    public partial class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }

        public event SuspendingEventHandler Suspending;

        protected virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        // What the generated Main calls: launch, run the game until it exits, then suspend.
        public static void Start(ApplicationInitializationCallback callback)
        {
            Launch(callback);
            Stubs.Host.PhoneHost.Run();
            Current.Suspending?.Invoke(Current, new SuspendingEventArgs());
        }

        // Test entry: a fresh launch (empty window and dispatcher); creates the app through the callback and launches it on the
        // calling thread, which becomes the UI thread; nothing runs further until Stubs.Host.PhoneHost.Step is called.
        public static void Launch(ApplicationInitializationCallback callback)
        {
            Window.Current.Content = null;
            CoreDispatcher.Main.Clear();
            // A phone always has a language and region: en-US where the environment gives none (C locale).
            if (CultureInfo.CurrentUICulture.Name == "") CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            if (CultureInfo.CurrentCulture.Name == "") CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            // The app's own awaits resume on the UI thread; the caller's context comes back afterwards.
            var caller = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            callback(new ApplicationInitializationCallbackParams());
            Current.OnLaunched(new LaunchActivatedEventArgs());
            SynchronizationContext.SetSynchronizationContext(caller);
        }
    }

    public sealed class Window
    {
        public static Window Current { get; } = new Window();
        public Rect Bounds => new Rect(0, 0, 480, 800);
        public UIElement Content { get; set; }
        public CoreWindow CoreWindow => CoreWindow.Main;
        public void Activate() => FrameworkElement.RaiseLoadedTree(Content);
    }
}

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs
    {
        public string Arguments => "";
    }
}

namespace Windows.ApplicationModel
{
    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);

    public sealed class SuspendingEventArgs
    {
        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }

    public sealed class SuspendingOperation
    {
        public SuspendingDeferral GetDeferral() => new SuspendingDeferral();
    }

    public sealed class SuspendingDeferral
    {
        public void Complete() { }
    }
}
