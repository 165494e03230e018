// Stand-in for the BepInEx mod loader: the plug-in attribute, the plug-in base class with its log
// source and config file, and the config entries with their acceptable ranges. Only what the plug-in calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The version argument is ignored in this stub, whereas BepInEx parses it into a Version
        /// and keeps it.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            Guid = guid;
            Name = name;
        }

        public string Guid { get; }
        public string Name { get; }
    }

    public abstract class BaseUnityPlugin
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.Guid + ".cfg"));
        }

        protected ManualLogSource Logger { get; }
        protected ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string source;

        public ManualLogSource(string source) => this.source = source;

        public void LogInfo(object data) => Write("Info", data);
        public void LogWarning(object data) => Write("Warning", data);
        public void LogError(object data) => Write("Error", data);

        private void Write(string level, object data) => Console.WriteLine($"[{level}: {source}] {data}");
    }
}

namespace BepInEx.Configuration
{
    /// <summary>Reads `Key = Value` lines under `[Section]` headers; `#` lines are comments. Never written.</summary>
    public class ConfigFile
    {
        private readonly Dictionary<(string, string), string> values = new();

        public ConfigFile(string path)
        {
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith('[') && line.EndsWith(']')) section = line[1..^1].Trim();
                else if (!line.StartsWith('#') && equals > 0) values[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description)
        {
            var entry = new ConfigEntry<T>(description.AcceptableValues as AcceptableValueRange<T>);
            entry.Value = values.TryGetValue((section, key), out string text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            return entry;
        }
    }

    public class ConfigEntry<T>
    {
        private readonly AcceptableValueRange<T> range;
        private T value;

        internal ConfigEntry(AcceptableValueRange<T> range) => this.range = range;

        /// <summary>Set values are clamped into the entry's acceptable range.</summary>
        public T Value
        {
            get => value;
            set => this.value = range == null ? value : range.Clamp(value);
        }
    }

    public class ConfigDescription
    {
        /// <summary>
        /// The description text is dropped in this stub, whereas BepInEx keeps it as the
        /// description of the entry.
        /// </summary>
        public ConfigDescription(string description, object acceptableValues) => AcceptableValues = acceptableValues;

        public object AcceptableValues { get; }
    }

    public class AcceptableValueRange<T>
    {
        private readonly T min;
        private readonly T max;

        public AcceptableValueRange(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        internal T Clamp(T value)
        {
            Comparer<T> order = Comparer<T>.Default;
            return order.Compare(value, min) < 0 ? min : order.Compare(value, max) > 0 ? max : value;
        }
    }
}
