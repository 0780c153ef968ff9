// Stand-in for the mod loader (BepInEx): the plugin attribute, the plugin base class and its log.
using System;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public readonly string Name;

        public BepInPlugin(string guid, string name, string version)
        {
            Name = name;
        }
    }

    public abstract class BaseUnityPlugin
    {
        /// <summary>The plugin's log, named after the plugin.</summary>
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            Logger = new ManualLogSource(((BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin))).Name);
        }
    }
}

namespace BepInEx.Logging
{
    public enum LogLevel { Error, Debug }

    /// <summary>Writes each entry as one line with its level to the console.</summary>
    public class ManualLogSource
    {
        private readonly string _name;

        public ManualLogSource(string name)
        {
            _name = name;
        }

        public void Log(LogLevel level, object data) => Console.WriteLine($"[{level}: {_name}] {data}");

        public void LogError(object data) => Log(LogLevel.Error, data);
    }
}
