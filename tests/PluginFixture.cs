using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The hooks are static, as in the game, so the plugin is loaded once for the whole run, the way the
/// example loads it. Each test puts the options back to their defaults and sets those it relies on.
/// </summary>
public class PluginFixture
{
    public readonly OptionInterface Options;
    public readonly string Log;
    private readonly Dictionary<string, object> _defaults;

    public PluginFixture()
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Options = Program.Load();
        }
        finally
        {
            Console.SetOut(console);
        }
        Log = log.ToString();
        _defaults = Options.config.configurables.ToDictionary(c => c.Key, c => c.Value.BoxedValue);
    }

    public void Set(params (string key, object value)[] options)
    {
        foreach (KeyValuePair<string, object> option in _defaults)
        {
            Options.config.configurables[option.Key].BoxedValue = option.Value;
        }
        foreach ((string key, object value) in options)
        {
            Options.config.configurables[key].BoxedValue = value;
        }
        ModManager.MMF = false;
    }
}

[CollectionDefinition("plugin")]
public class PluginCollection : ICollectionFixture<PluginFixture> { }
