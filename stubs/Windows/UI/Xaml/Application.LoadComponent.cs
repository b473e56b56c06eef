// Stands in for Application.LoadComponent (WinRT) and the XAML parser behind it: an embedded .xaml is built by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml
{
    public partial class Application
    {
        // The .xaml embedded in the component's assembly whose resource name and the uri's path end alike
        // (ms-appx:///GamePage.xaml finds "Roll_the_ball/GamePage.xaml"); its root element is the component itself.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var builder = new XamlBuilder(component);
            builder.Build(XamlBuilder.Load(component.GetType().Assembly, resourceLocator.AbsolutePath)
                ?? throw new InvalidOperationException("XAML: no resource for " + resourceLocator), component);
            if (component is FrameworkElement element) element.NameScope = builder.Names;
        }
    }

    // Element → type (default xmlns: Windows.UI.Xaml.*; "using:" namespaces), attribute → property or event handler on the
    // handlers' object, x:Name → Names, property elements (Resources only build their named items), child elements → content.
    // Attributes with no such property, attached attributes and markup extensions ({…}) are skipped: nothing is drawn.
    internal sealed class XamlBuilder
    {
        private const string XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string DefaultNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static Dictionary<string, Type> _xamlTypes;
        private static readonly Dictionary<Assembly, XDocument> Generic = new Dictionary<Assembly, XDocument>();
        private readonly object _handlers;
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        internal XamlBuilder(object handlers) { _handlers = handlers; }

        internal static XElement Load(Assembly assembly, string path)
        {
            path = "/" + path.TrimStart('/');
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n =>
                path.EndsWith("/" + n.Replace('\\', '/')) || ("/" + n.Replace('\\', '/')).EndsWith(path));
            if (name == null) return null;
            using (var stream = assembly.GetManifestResourceStream(name))
                return XDocument.Load(stream).Root;
        }

        // The style for the control type in Themes/Generic.xaml of its assembly: its setters, Template among them.
        internal static void ApplyDefaultStyle(Control control, Type key)
        {
            XDocument generic;
            lock (Generic)
                if (!Generic.TryGetValue(key.Assembly, out generic))
                    Generic[key.Assembly] = generic = Load(key.Assembly, "Themes/Generic.xaml")?.Document;
            var style = generic?.Root.Elements(XName.Get("Style", DefaultNs)).FirstOrDefault(s => TypeOf(s, s.Attribute("TargetType").Value) == key);
            if (style == null) return;
            foreach (var setter in style.Elements(XName.Get("Setter", DefaultNs)))
            {
                var property = key.GetProperty(setter.Attribute("Property").Value);
                var value = setter.Elements().FirstOrDefault()?.Elements().FirstOrDefault();
                if (value != null) property.SetValue(control, new XamlBuilder(null).Build(value));
                else Set(control, property, setter.Attribute("Value").Value);
            }
        }

        internal object Build(XElement element, object instance = null)
        {
            var type = instance?.GetType() ?? TypeOf(element.Name);
            if (type == typeof(ControlTemplate)) return new ControlTemplate(element);
            var target = instance ?? Activator.CreateInstance(type);
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                if (name == "Name")
                {
                    // A repeated name quietly replaces the earlier entry here, whereas WinRT
                    // rejects a name already used in the same namescope.
                    Names[attribute.Value] = target;
                    if (target is FrameworkElement named) named.Name = attribute.Value;
                }
                else if (attribute.Name.NamespaceName == XamlNs || name.Contains('.')) { }
                else if (type.GetEvent(name) is EventInfo e)
                {
                    if (_handlers != null)
                        e.AddEventHandler(target, _handlers.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).CreateDelegate(e.EventHandlerType, _handlers));
                }
                else Set(target, type.GetProperty(name), attribute.Value);
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0) { AddContent(target, Build(child)); continue; }
                var propertyName = child.Name.LocalName.Substring(dot + 1);
                // A property element naming no property of the type is dropped without error,
                // unlike the WinRT parser, which rejects unknown members.
                var property = type.GetProperty(propertyName);
                if (propertyName == "Resources") foreach (var item in child.Elements()) Build(item);
                else if (property == null) { }
                else if (!property.CanWrite && property.GetValue(target) is IList list) foreach (var item in child.Elements()) list.Add(Build(item));
                else property.SetValue(target, Build(child.Elements().Single()));
            }
            return target;
        }

        private static void AddContent(object target, object child)
        {
            var type = target.GetType();
            if ((type.GetProperty("Children") ?? type.GetProperty("KeyFrames"))?.GetValue(target) is IList list) list.Add(child);
            else (type.GetProperty("Content") ?? type.GetProperty("Child") ?? throw new InvalidOperationException("XAML: " + type.Name + " takes no content")).SetValue(target, child);
        }

        private static void Set(object target, PropertyInfo property, string value)
        {
            if (property == null || !property.CanWrite || value.StartsWith("{")) return;
            var type = property.PropertyType;
            object converted;
            if (type == typeof(string) || type == typeof(object)) converted = value;
            else if (type.IsEnum) converted = Enum.Parse(type, value, true);
            else if (type == typeof(Thickness))
            {
                var n = value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                converted = n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            else if (type == typeof(Color)) converted = ParseColor(value);
            else if (type.IsAssignableFrom(typeof(SolidColorBrush))) converted = new SolidColorBrush(ParseColor(value));
            else if (type == typeof(double) && value == "Auto") converted = double.NaN;
            else converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            property.SetValue(target, converted);
        }

        // #AARRGGBB, #RRGGBB or a name in Colors.
        private static Color ParseColor(string value)
        {
            // Only the names on this stub's Colors are known: Black, White and Transparent.
            // WinRT's XAML parser accepts every named colour, such as Red.
            if (!value.StartsWith("#"))
                return (Color)(typeof(Colors).GetProperty(value) ?? throw new FormatException("XAML: unknown colour " + value)).GetValue(null);
            var argb = uint.Parse(value.Substring(1), NumberStyles.HexNumber);
            if (value.Length == 7) argb |= 0xFF000000;
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        private static Type TypeOf(XElement scope, string qualifiedName)
        {
            var colon = qualifiedName.IndexOf(':');
            var ns = colon < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(qualifiedName.Substring(0, colon));
            return TypeOf(ns + qualifiedName.Substring(colon + 1));
        }

        private static Type TypeOf(XName name)
        {
            if (name.NamespaceName == DefaultNs)
            {
                lock (Generic)
                    _xamlTypes = _xamlTypes ?? typeof(UIElement).Assembly.GetTypes()
                        .Where(t => t.IsPublic && t.Namespace.StartsWith("Windows.UI.Xaml")).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
                if (_xamlTypes.TryGetValue(name.LocalName, out var type)) return type;
            }
            else if (name.NamespaceName.StartsWith("using:"))
            {
                var fullName = name.NamespaceName.Substring(6) + "." + name.LocalName;
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
                if (type != null) return type;
            }
            throw new InvalidOperationException("XAML: no type for element " + name);
        }
    }
}
