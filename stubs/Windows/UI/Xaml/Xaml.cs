// Stands in for Windows.UI.Xaml's property system and small types (WinRT): DependencyObject/DependencyProperty, routed event args,
// Thickness, Visibility, alignments, VisualStateManager.
using System;
using System.Collections.Generic;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace Windows.UI.Xaml
{
    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        /// <summary>
        /// This is always the current window's dispatcher, whereas WinRT gives the dispatcher of
        /// the thread the object was created on.
        /// </summary>
        public CoreDispatcher Dispatcher => Window.Current.CoreWindow.Dispatcher;

        public object GetValue(DependencyProperty dp) => _values.TryGetValue(dp, out var value) ? value : dp.DefaultValue;

        // The changed-callback runs on every change of value, also when it sets the property again from inside.
        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            _values[dp] = value;
            if (!Equals(old, value))
                dp.Metadata?.PropertyChangedCallback?.Invoke(this, new DependencyPropertyChangedEventArgs(value));
        }
    }

    public sealed class DependencyProperty
    {
        internal readonly object DefaultValue;
        internal readonly PropertyMetadata Metadata;

        private DependencyProperty(Type propertyType, PropertyMetadata metadata)
        {
            Metadata = metadata;
            DefaultValue = metadata != null ? metadata.DefaultValue : propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) =>
            new DependencyProperty(propertyType, typeMetadata);
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }
        public object DefaultValue { get; }
        public PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object newValue) { NewValue = newValue; }
        public object NewValue { get; }
    }

    public class RoutedEventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public sealed class SizeChangedEventArgs : RoutedEventArgs { }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public enum Visibility { Visible = 0, Collapsed = 1 }

    public enum HorizontalAlignment { Left = 0, Center = 1, Right = 2, Stretch = 3 }

    public enum VerticalAlignment { Top = 0, Center = 1, Bottom = 2, Stretch = 3 }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    // No renderer: a visual state changes nothing that is drawn.
    public static class VisualStateManager
    {
        /// <summary>
        /// This always reports success; WinRT returns false when the control's template defines no
        /// state of that name.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions) => true;
    }
}
