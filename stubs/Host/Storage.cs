// Stands in for Windows.Storage (WinRT): the app's local folder and its local settings, kept under <LocalApplicationData>/<app name>.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IOPath = System.IO.Path;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        static readonly string AppFolder = IOPath.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), Assembly.GetEntryAssembly().GetName().Name);
        public static ApplicationData Current { get; } = new ApplicationData();
        public StorageFolder LocalFolder { get; } = new StorageFolder(Directory.CreateDirectory(IOPath.Combine(AppFolder, "LocalState")).FullName);
        public ApplicationDataContainer LocalSettings { get; } = ApplicationDataContainer.Load(IOPath.Combine(AppFolder, "settings.json"));
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path) { Path = path; }
        public string Path { get; }

        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            string path = IOPath.Combine(Path, name);
            return (File.Exists(path) ? Task.FromResult(new StorageFile(path)) : Task.FromException<StorageFile>(new FileNotFoundException(null, path))).AsAsyncOperation();
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path) { Path = path; }
        public string Path { get; }
    }

    public enum ApplicationDataCreateDisposition { Always, Existing }

    // Settings are written to the file on every change. Values hold copies of composite values, as WinRT's do.
    public sealed class ApplicationDataContainer
    {
        readonly Dictionary<string, ApplicationDataContainer> _containers = new Dictionary<string, ApplicationDataContainer>();
        readonly ApplicationDataContainer _root;
        readonly string _file;

        ApplicationDataContainer(ApplicationDataContainer root, string file)
        {
            _root = root ?? this;
            _file = file;
            Values = new ApplicationDataContainerSettings(_root);
        }

        public ApplicationDataContainerSettings Values { get; }
        public IReadOnlyDictionary<string, ApplicationDataContainer> Containers => _containers;

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            if (!_containers.ContainsKey(name))
            {
                if (disposition == ApplicationDataCreateDisposition.Existing) throw new KeyNotFoundException(name);
                _containers[name] = new ApplicationDataContainer(_root, null);
                _root.Save();
            }
            return _containers[name];
        }

        internal static ApplicationDataContainer Load(string file)
        {
            var root = new ApplicationDataContainer(null, file);
            if (File.Exists(file)) root.Read(JsonNode.Parse(File.ReadAllText(file)));
            return root;
        }

        internal void Save() => File.WriteAllText(_file, Write().ToJsonString());

        JsonObject Write() => new JsonObject
        {
            ["values"] = Values.Write(),
            ["containers"] = new JsonObject(_containers.Select(c => KeyValuePair.Create(c.Key, (JsonNode)c.Value.Write())))
        };

        void Read(JsonNode node)
        {
            foreach (var value in node["values"].AsObject()) Values.Set(value.Key, ApplicationDataCompositeValue.ReadValue(value.Value));
            foreach (var container in node["containers"].AsObject())
                (_containers[container.Key] = new ApplicationDataContainer(_root, null)).Read(container.Value);
        }
    }

    public sealed class ApplicationDataContainerSettings : ApplicationDataCompositeValue
    {
        readonly ApplicationDataContainer _root;
        internal ApplicationDataContainerSettings(ApplicationDataContainer root) { _root = root; }

        /// <summary>
        /// Only this setter and CreateContainer write the file here. Remove, Add or Clear inherited
        /// from Dictionary change the settings in memory only, whereas WinRT also stores those
        /// changes.
        /// </summary>
        public new object this[string key]
        {
            get => Copy(base[key]);
            // Any object is accepted here and later written through its TypeConverter; WinRT
            // settings accept only basic WinRT types and composite values and throw for others.
            set { Set(key, Copy(value)); _root.Save(); }
        }

        internal void Set(string key, object value) => base[key] = value;
        static object Copy(object value) => value is ApplicationDataCompositeValue c ? new ApplicationDataCompositeValue(c) : value;
    }

    // A missing key reads as null, as in WinRT's property sets. Stored values keep their type (Guid, int, bool, string, ...).
    public class ApplicationDataCompositeValue : Dictionary<string, object>
    {
        public ApplicationDataCompositeValue() { }
        internal ApplicationDataCompositeValue(IDictionary<string, object> values) : base(values) { }

        public new object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }

        internal JsonObject Write() => new JsonObject(this.Select(p => KeyValuePair.Create(p.Key, WriteValue(p.Value))));

        static JsonNode WriteValue(object value) => value == null ? null
            : value is ApplicationDataCompositeValue c ? new JsonObject { ["composite"] = c.Write() }
            : new JsonObject { [value.GetType().FullName] = TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value) };

        internal static object ReadValue(JsonNode node)
        {
            if (node == null) return null;
            var (type, value) = node.AsObject().Single();
            if (type == "composite")
            {
                var composite = new ApplicationDataCompositeValue();
                foreach (var p in value.AsObject()) composite[p.Key] = ReadValue(p.Value);
                return composite;
            }
            return TypeDescriptor.GetConverter(Type.GetType(type)).ConvertFromInvariantString((string)value);
        }
    }
}
