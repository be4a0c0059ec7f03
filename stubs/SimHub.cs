// Stand-in for the parts of SimHub that the plugins call. It is not SimHub's code: it keeps
// properties, delegates and actions in memory under "<plugin type name>.<name>", raises the
// host's events when a host asks it to, and keeps plugin settings as JSON files.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SimHub.Plugins
{
    public enum SupportStatus { Unknown }

    public interface IPlugin
    {
        PluginManager PluginManager { get; set; }
        void Init(PluginManager pluginManager);
        void End(PluginManager pluginManager);
    }

    public interface IDataPlugin : IPlugin
    {
        void DataUpdate(PluginManager pluginManager, ref GameReaderCommon.GameData data);
    }

    // The real interface returns a WPF control; declaring that member here would make every
    // runtime that loads a plugin load WPF, so this stand-in has none.
    public interface IWPFSettings { }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginDescriptionAttribute : Attribute { public PluginDescriptionAttribute(string text) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAuthorAttribute : Attribute { public PluginAuthorAttribute(string text) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class PluginNameAttribute : Attribute { public PluginNameAttribute(string text) { } }

    public class PluginManager
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<string, Func<object>> delegates = new Dictionary<string, Func<object>>();
        private readonly Dictionary<string, Action<PluginManager, string>> actions = new Dictionary<string, Action<PluginManager, string>>();

        public event Action<string, string> InputToActionTriggered;
        public event Action<bool, PluginManager> GameStateChanged;

        private static string Key(string name, Type pluginType) => pluginType.Name + "." + name;

        public void AddProperty(string name, Type pluginType, object defaultValue, string description = null, bool hidden = false)
        {
            delegates.Remove(Key(name, pluginType));
            values[Key(name, pluginType)] = defaultValue;
        }

        // Declares a property of the given value type; it reads as that type's default value.
        public void AddProperty(string name, Type pluginType, Type valueType, string description, bool hidden)
        {
            AddProperty(name, pluginType, valueType.IsValueType ? Activator.CreateInstance(valueType) : null, description, hidden);
        }

        public void SetPropertyValue(string name, Type pluginType, object value) => values[Key(name, pluginType)] = value;

        public void AttachDelegate<T>(string name, Type pluginType, Func<T> valueProvider, string description = null, bool isCalculatedProperty = false, SupportStatus supportStatus = SupportStatus.Unknown)
        {
            values.Remove(Key(name, pluginType));
            delegates[Key(name, pluginType)] = () => valueProvider();
        }

        public object GetPropertyValue(string fullName)
        {
            if (delegates.TryGetValue(fullName, out var provider)) return provider();
            return values.TryGetValue(fullName, out var value) ? value : null;
        }

        public void AddAction(string name, Type pluginType, Action<PluginManager, string> action) => actions[Key(name, pluginType)] = action;

        public void TriggerAction(string fullName)
        {
            if (actions.TryGetValue(fullName, out var action)) action(this, fullName);
        }

        // What the host uses: its own values (DataCorePlugin.*, InputStatus.*, AAA.*), the
        // names to list, and its two events.
        public void SetHostValue(string fullName, object value) => values[fullName] = value;

        public IEnumerable<string> PropertyNames(Type pluginType)
        {
            foreach (var key in values.Keys) if (key.StartsWith(pluginType.Name + ".", StringComparison.Ordinal)) yield return key;
            foreach (var key in delegates.Keys) if (key.StartsWith(pluginType.Name + ".", StringComparison.Ordinal)) yield return key;
        }

        public void RaiseInputToActionTriggered(string input, string actionName) => InputToActionTriggered?.Invoke(input, actionName);

        public void RaiseGameStateChanged(bool running) => GameStateChanged?.Invoke(running, this);
    }

    public static class PluginSettingsExtensions
    {
        private static string SettingsPath(IPlugin plugin, string name) =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PluginsData", "Common", plugin.GetType().Name + "." + name + ".json");

        public static T ReadCommonSettings<T>(this IPlugin plugin, string name, Func<T> defaultFactory)
        {
            string path = SettingsPath(plugin, name);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : defaultFactory();
        }

        public static void SaveCommonSettings<T>(this IPlugin plugin, string name, T value)
        {
            string path = SettingsPath(plugin, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }
}

namespace SimHub.Plugins.Configuration
{
    public static class SimHubVersion
    {
        // The version the host reports; set by the host.
        public static string CurrentVersion { get; set; } = "0.0.0";
        public static int BetaVersion { get; set; }

        public static int CompareToVersion(string version) => new Version(CurrentVersion).CompareTo(new Version(version));
    }
}

namespace SimHub.Plugins.DataPlugins.PersistantTracker
{
    public class LapRecord
    {
        public TimeSpan LapTime { get; set; }
    }

    public class PersistantTrackerPlugin
    {
        // The all-time best lap of the current car and track; set by the host.
        public static LapRecord AllTimeBestRecord { get; set; } = new LapRecord();
    }
}

namespace SimHub.Logging
{
    public static class Current
    {
        public static void Info(string message) => Console.WriteLine(message);
    }
}
