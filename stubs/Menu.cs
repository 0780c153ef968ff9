// Stand-in for the game's options menu and Futile's label alignment: the options interface with its
// configurables, the registry of the mods' interfaces, and the menu items, each keeping its position and
// whether it is hidden. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using Menu.Remix.MixedUI;
using UnityEngine;

public enum FLabelAlignment { Left }

public class OptionInterface
{
    public readonly ConfigHolder config = new();
    public OpTab[] Tabs;

    public virtual void Initialize() { }

    public virtual void Update() { }

    public class ConfigHolder
    {
        /// <summary>Every configurable bound, by its key.</summary>
        public readonly Dictionary<string, ConfigurableBase> configurables = new();

        public Configurable<T> Bind<T>(string key, T defaultValue) => (Configurable<T>)(configurables[key] = new Configurable<T>(key, defaultValue));
    }
}

public abstract class ConfigurableBase
{
    public readonly string key;

    protected ConfigurableBase(string key)
    {
        this.key = key;
    }

    /// <summary>The value; it takes any value that converts to the configurable's type, such as a saved string.</summary>
    public abstract object BoxedValue { get; set; }
}

public class Configurable<T> : ConfigurableBase
{
    public T Value;

    public Configurable(string key, T value) : base(key)
    {
        Value = value;
    }

    public override object BoxedValue
    {
        get => Value;
        set => Value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}

public static class MachineConnector
{
    private static readonly Dictionary<string, OptionInterface> registered = new();

    public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;

    /// <summary>The host's look-up of the interface that a mod registered, or null.</summary>
    public static OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out OptionInterface oi) ? oi : null;
}

namespace Menu.Remix.MixedUI
{
    public abstract class UIelement
    {
        public Vector2 pos;

        protected UIelement(Vector2 pos)
        {
            this.pos = pos;
        }

        public bool IsHidden { get; private set; }

        public void Hide() => IsHidden = true;

        public void Show() => IsHidden = false;
    }

    public class OpTab
    {
        public readonly string name;
        public readonly List<UIelement> items = new();

        public OpTab(OptionInterface owner, string name)
        {
            this.name = name;
        }

        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class OpLabel : UIelement
    {
        public FLabelAlignment alignment;

        public OpLabel(float posX, float posY, string text, bool bigText) : base(new Vector2(posX, posY)) { }

        public OpLabel(Vector2 pos, Vector2 size, string text, FLabelAlignment alignment) : base(pos)
        {
            this.alignment = alignment;
        }
    }

    /// <summary>An item that shows and sets one configurable.</summary>
    public abstract class UIconfig : UIelement
    {
        public readonly ConfigurableBase cfgEntry;

        protected UIconfig(ConfigurableBase config, Vector2 pos) : base(pos)
        {
            cfgEntry = config;
        }
    }

    public class OpCheckBox : UIconfig
    {
        public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(config, pos) { }
    }

    public class OpSlider : UIconfig
    {
        public int min, max;

        public OpSlider(Configurable<int> config, Vector2 pos, int length, bool vertical) : base(config, pos) { }
    }

    public class OpComboBox : UIconfig
    {
        public readonly string[] list;
        private string _value;

        public OpComboBox(Configurable<string> config, Vector2 pos, float width, string[] list) : base(config, pos)
        {
            this.list = list;
            _value = config.Value;
        }

        public event Action OnChange;

        /// <summary>The picked entry: setting it raises OnChange.</summary>
        public string value
        {
            get => _value;
            set
            {
                _value = value;
                OnChange?.Invoke();
            }
        }
    }
}
