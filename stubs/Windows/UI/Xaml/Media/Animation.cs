// Stands in for Windows.UI.Xaml.Media.Animation (WinRT). No renderer: a storyboard animates nothing; Begin completes it at once.
using System;
using System.Collections.Generic;

namespace Windows.UI.Xaml.Media.Animation
{
    public enum ClockState { Active = 0, Filling = 1, Stopped = 2 }

    public enum EasingMode { EaseOut = 0, EaseIn = 1, EaseInOut = 2 }

    public class Timeline : DependencyObject { }

    public sealed class Storyboard : Timeline
    {
        private ClockState _state = ClockState.Stopped;

        public List<Timeline> Children { get; } = new List<Timeline>();
        public event EventHandler<object> Completed;

        public static void SetTarget(Timeline timeline, DependencyObject target) { }
        public static void SetTargetProperty(Timeline element, string path) { }

        public void Begin()
        {
            _state = ClockState.Filling;
            // Handlers run before Begin returns, whereas WinRT raises Completed later on the UI
            // thread, after Begin's caller has gone on.
            Completed?.Invoke(this, null);
        }

        public void Stop() => _state = ClockState.Stopped;

        public ClockState GetCurrentState() => _state;
    }

    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        public List<DoubleKeyFrame> KeyFrames { get; } = new List<DoubleKeyFrame>();
    }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }
        public static KeyTime FromTimeSpan(TimeSpan timeSpan) => new KeyTime { TimeSpan = timeSpan };
    }

    public class DoubleKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public double Value { get; set; }
    }

    public sealed class EasingDoubleKeyFrame : DoubleKeyFrame
    {
        public EasingFunctionBase EasingFunction { get; set; }
    }

    public class EasingFunctionBase : DependencyObject
    {
        public EasingMode EasingMode { get; set; }
    }

    public sealed class BackEase : EasingFunctionBase { }
}
