// Stands in for Windows.UI.Core and Windows.ApplicationModel.Core (WinRT): the app's one UI thread dispatcher and its window.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.UI.Core
{
    public delegate void DispatchedHandler();

    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }

    public enum CoreProcessEventsOption { ProcessOneAndAllPending, ProcessOneIfPresent, ProcessUntilQuit, ProcessAllIfPresent }

    public sealed class CoreDispatcher
    {
        // The app's one UI dispatcher (DependencyObject.Dispatcher and CoreWindow.Dispatcher give it); pumped once a frame on the game thread.
        internal static readonly CoreDispatcher Main = new CoreDispatcher();
        internal static readonly Stopwatch Clock = Stopwatch.StartNew();
        internal readonly List<Xaml.DispatcherTimer> Timers = new List<Xaml.DispatcherTimer>();
        private readonly Queue<Action> _queue = new Queue<Action>();

        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            var done = new TaskCompletionSource();
            Post(() => { agileCallback(); done.SetResult(); });
            return done.Task.AsAsyncAction();
        }

        internal void Post(Action work) { lock (_queue) _queue.Enqueue(work); }

        internal void Clear()
        {
            lock (_queue) _queue.Clear();
            foreach (var timer in Timers.ToArray()) timer.Stop();
        }

        // Runs the work queued so far, then the ticks of the timers that are due.
        public void ProcessEvents(CoreProcessEventsOption options)
        {
            int count;
            lock (_queue) count = _queue.Count;
            for (int i = 0; i < count; i++)
            {
                Action work;
                lock (_queue) work = _queue.Dequeue();
                work();
            }
            foreach (var timer in Timers.ToArray())
                timer.TickIfDue(Clock.Elapsed);
        }
    }

    // Continuations of awaits made on the UI thread come back to it through the dispatcher, as on the phone.
    internal sealed class UiSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => CoreDispatcher.Main.Post(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    public sealed class CoreWindow
    {
        internal static readonly CoreWindow Main = new CoreWindow();
        public static CoreWindow GetForCurrentThread() => Main;
        public CoreDispatcher Dispatcher => CoreDispatcher.Main;
    }
}

namespace Windows.ApplicationModel.Core
{
    public static class CoreApplication
    {
        public static CoreApplicationView MainView { get; } = new CoreApplicationView();
    }

    public sealed class CoreApplicationView
    {
        public Windows.UI.Core.CoreWindow CoreWindow => Windows.UI.Core.CoreWindow.Main;
    }
}

namespace Windows.UI.Xaml
{
    public class DispatcherTimer
    {
        private TimeSpan _last;
        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        public event EventHandler<object> Tick;

        public void Start()
        {
            if (!IsEnabled) Core.CoreDispatcher.Main.Timers.Add(this);
            IsEnabled = true;
            _last = Core.CoreDispatcher.Clock.Elapsed;
        }

        public void Stop()
        {
            IsEnabled = false;
            Core.CoreDispatcher.Main.Timers.Remove(this);
        }

        // The due time is worked out from the current Interval, so a change on a running timer takes effect.
        internal void TickIfDue(TimeSpan now)
        {
            if (!IsEnabled || now - _last < Interval) return;
            _last = now;
            Tick?.Invoke(this, null);
        }
    }
}
