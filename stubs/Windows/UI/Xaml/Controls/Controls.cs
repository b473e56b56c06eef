// Stands in for Windows.UI.Xaml.Controls (WinRT): templated controls, user controls, panels and the simple elements the code uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Controls
{
    public class Control : FrameworkElement
    {
        private UIElement _templateRoot;
        private Dictionary<string, object> _templateNames;

        protected object DefaultStyleKey { get; set; }
        public ControlTemplate Template { get; set; }

        internal override IEnumerable<UIElement> VisualChildren => _templateRoot != null ? new[] { _templateRoot } : base.VisualChildren;

        // Once: the template (else the one the default style in Themes/Generic.xaml of the control's assembly sets) is built, then OnApplyTemplate.
        public bool ApplyTemplate()
        {
            // Once built, the template is kept even if Template is later replaced; WinRT discards
            // the old visuals and applies the new template.
            if (_templateRoot != null) return false;
            if (Template == null && DefaultStyleKey is Type key) XamlBuilder.ApplyDefaultStyle(this, key);
            if (Template == null) return false;
            var builder = new XamlBuilder(null);
            _templateRoot = (UIElement)builder.Build(Template.Xaml);
            _templateNames = builder.Names;
            Adopt(_templateRoot);
            OnApplyTemplate();
            return true;
        }

        protected virtual void OnApplyTemplate() { }

        protected DependencyObject GetTemplateChild(string childName) =>
            _templateNames != null && _templateNames.TryGetValue(childName, out var child) ? child as DependencyObject : null;
    }

    public sealed class ControlTemplate : DependencyObject
    {
        internal readonly XElement Xaml;
        internal ControlTemplate(XElement templateXaml) { Xaml = templateXaml.Elements().Single(); }
    }

    public class UserControl : Control
    {
        private UIElement _content;

        public UIElement Content
        {
            get => _content;
            set { if (_content != null) Release(_content); _content = value; if (value != null) Adopt(value); }
        }

        internal override IEnumerable<UIElement> VisualChildren => _content != null ? new[] { _content } : base.VisualChildren;
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement _owner;
        internal UIElementCollection(UIElement owner) { _owner = owner; }

        protected override void InsertItem(int index, UIElement item) { base.InsertItem(index, item); _owner.Adopt(item); }
        protected override void SetItem(int index, UIElement item) { _owner.Release(this[index]); base.SetItem(index, item); _owner.Adopt(item); }
        protected override void RemoveItem(int index) { _owner.Release(this[index]); base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var item in this) _owner.Release(item); base.ClearItems(); }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
        internal override IEnumerable<UIElement> VisualChildren => Children;
        internal override bool HasHitArea => Background != null;
    }

    public class Grid : Panel
    {
        public static DependencyProperty RowProperty { get; } = DependencyProperty.Register("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));
        public static DependencyProperty ColumnProperty { get; } = DependencyProperty.Register("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));
    }

    public class Canvas : Panel
    {
        public static DependencyProperty ZIndexProperty { get; } = DependencyProperty.Register("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));
    }

    public class SwapChainBackgroundPanel : Grid { }

    public class SwapChainPanel : Grid { }

    public sealed class Border : FrameworkElement
    {
        private UIElement _child;

        public UIElement Child
        {
            get => _child;
            set { if (_child != null) Release(_child); _child = value; if (value != null) Adopt(value); }
        }

        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        internal override IEnumerable<UIElement> VisualChildren => _child != null ? new[] { _child } : base.VisualChildren;
        /// <summary>
        /// Only a Background makes a Border hittable here; in WinRT a BorderBrush with a non-zero
        /// BorderThickness also makes the border area hittable.
        /// </summary>
        internal override bool HasHitArea => Background != null;
    }

    public sealed class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public double FontSize { get; set; } = 15;
        public Brush Foreground { get; set; }
        internal override bool HasHitArea => true;
        // One line of text, about 0.6 em a character.
        internal override double ContentSize(bool horizontal) => horizontal ? Text.Length * FontSize * 0.6 : FontSize * 4 / 3;
    }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; } = Stretch.Uniform;
        internal override bool HasHitArea => Source != null;
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    // An open popup lies over the window at its origin; its child is loaded while it is open.
    public sealed class Popup : FrameworkElement
    {
        internal static readonly List<Popup> Open = new List<Popup>();
        private UIElement _child;
        private bool _isOpen;

        public UIElement Child
        {
            get => _child;
            set { if (_child != null) Release(_child); _child = value; if (value != null) Adopt(value); }
        }

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                if (_isOpen == value) return;
                _isOpen = value;
                if (value) { Open.Add(this); RaiseLoadedTree(this); }
                else { Open.Remove(this); RaiseUnloadedTree(this); }
            }
        }

        internal override IEnumerable<UIElement> VisualChildren => _child != null ? new[] { _child } : base.VisualChildren;
    }
}
