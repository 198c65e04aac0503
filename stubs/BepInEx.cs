// Stand-in for the BepInEx mod loader (BepInEx, BepInEx.Configuration, BepInEx.Logging), written
// from the plug-in's callers: the plug-in attribute, its base class with Logger and Config, a
// config file of "[section]" and "key = value" lines, and a log source printing to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The Version argument is dropped in this stub; BepInEx keeps it as the plug-in's Version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }

        /// <summary>
        /// BepInEx/config/&lt;GUID&gt;.cfg under the working folder.
        /// </summary>
        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        internal ConfigEntry(T value) => Value = value;

        public T Value { get; set; }
    }

    public class ConfigFile
    {
        private readonly string _path;
        private readonly List<string> _lines;

        public ConfigFile(string configPath)
        {
            _path = configPath;
            _lines = File.Exists(configPath) ? File.ReadAllLines(configPath).ToList() : new List<string>();
        }

        /// <summary>
        /// The value stored under [section] as "key = value", else the default, which is then
        /// written there under its description.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // Unlike BepInEx, which returns the entry already bound for a key and also writes the
            // setting's type and default, this returns a new entry on every call and writes only
            // the description.
            int start = _lines.IndexOf($"[{section}]");
            int end = start < 0 ? -1 : _lines.FindIndex(start + 1, l => l.StartsWith("["));
            if (end < 0) end = _lines.Count;
            for (int i = start + 1; start >= 0 && i < end; i++)
            {
                string[] pair = _lines[i].Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim() == key)
                {
                    string stored = pair[1].Trim();
                    object value = typeof(T).IsEnum ? Enum.Parse(typeof(T), stored) : Convert.ChangeType(stored, typeof(T), CultureInfo.InvariantCulture);
                    return new ConfigEntry<T>((T)value);
                }
            }

            if (start < 0)
            {
                _lines.Add($"[{section}]");
                end = _lines.Count;
            }
            _lines.InsertRange(end, new[] { "# " + description, $"{key} = {Convert.ToString(defaultValue, CultureInfo.InvariantCulture)}", "" });
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllLines(_path, _lines);
            return new ConfigEntry<T>(defaultValue);
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public string SourceName { get; }

        public void LogInfo(object data) => Log("Info", data);
        public void LogWarning(object data) => Log("Warning", data);
        public void LogError(object data) => Log("Error", data);

        private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
    }
}
