// Stand-in for the PluginConfigurator mod menu library: pages with their fields, values saved
// beside the running program, and the dropdown an enum field shows in the opened page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using PluginConfig.API.Fields;
using PluginConfiguratorComponents;
using TMPro;
using UnityEngine;

namespace PluginConfig.API
{
    public class PluginConfigurator
    {
        /// <summary>
        /// The pages the mod menu lists.
        /// </summary>
        public static readonly List<PluginConfigurator> pages = new List<PluginConfigurator>();

        private Dictionary<string, string> saved;
        public string displayName, guid;
        public Sprite image;
        public ConfigPanel rootPanel;

        public static PluginConfigurator Create(string displayName, string guid)
        {
            var page = new PluginConfigurator { displayName = displayName, guid = guid };
            page.rootPanel = new ConfigPanel(page);
            page.saved = File.Exists(page.SavePath)
                ? File.ReadAllLines(page.SavePath).Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1])
                : new Dictionary<string, string>();
            pages.Add(page);
            return page;
        }

        /// <summary>
        /// A file named after the page's guid in a config folder beside the running program.
        /// </summary>
        private string SavePath => Path.Combine(AppContext.BaseDirectory, "config", guid + ".cfg");

        internal bool TryGetSaved(string fieldGuid, out string value) => saved.TryGetValue(fieldGuid, out value);

        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
            File.WriteAllLines(SavePath, rootPanel.fields.Select(f => f.guid + "=" + f.SavedText));
        }
    }

    public class ConfigPanel
    {
        internal readonly PluginConfigurator page;
        public readonly List<ConfigField> fields = new List<ConfigField>();

        internal ConfigPanel(PluginConfigurator page)
        {
            this.page = page;
        }

        /// <summary>
        /// The menu's call when the user opens the page: builds each field's UI under one content
        /// object.
        /// </summary>
        public GameObject Open()
        {
            var content = new GameObject("Content", typeof(RectTransform));
            foreach (ConfigField field in fields) field.CreateUI(content.transform);
            return content;
        }
    }
}

namespace PluginConfig.API.Fields
{
    public abstract class ConfigField
    {
        protected readonly ConfigPanel panel;
        public readonly string displayName, guid;

        protected ConfigField(ConfigPanel parentPanel, string displayName, string guid)
        {
            panel = parentPanel;
            this.displayName = displayName;
            this.guid = guid;
            panel.fields.Add(this);
        }

        /// <summary>
        /// A toggle needs no UI here: the menu's toggle is a call on the field.
        /// </summary>
        public virtual GameObject CreateUI(Transform content) => null;

        internal abstract string SavedText { get; }
    }

    public class ValueChangeEvent<T>
    {
        public T value;
    }

    /// <summary>
    /// Holds the saved value, else the default.
    /// </summary>
    public abstract class ValueField<T> : ConfigField
    {
        protected ValueField(ConfigPanel parentPanel, string displayName, string guid, T defaultValue)
            : base(parentPanel, displayName, guid)
        {
            value = !panel.page.TryGetSaved(guid, out string text) ? defaultValue
                : (T)(typeof(T).IsEnum ? Enum.Parse(typeof(T), text) : Convert.ChangeType(text, typeof(T)));
        }

        public T value { get; private set; }

        public event Action<ValueChangeEvent<T>> onValueChange;

        internal override string SavedText => value.ToString();

        /// <summary>
        /// The user's change: the handlers see the new value first, then it is stored and saved.
        /// </summary>
        public void UserChange(T newValue)
        {
            onValueChange?.Invoke(new ValueChangeEvent<T> { value = newValue });
            value = newValue;
            panel.page.Save();
        }
    }

    public class BoolField : ValueField<bool>
    {
        public BoolField(ConfigPanel parentPanel, string displayName, string guid, bool defaultValue)
            : base(parentPanel, displayName, guid, defaultValue)
        {
        }
    }

    public class EnumField<T> : ValueField<T> where T : struct, Enum
    {
        private const float DropdownWidth = 300f, DropdownHeight = 40f;
        private readonly Dictionary<T, string> labels = new Dictionary<T, string>();
        private TMP_Dropdown dropdown;
        private bool enabled = true;

        public EnumField(ConfigPanel parentPanel, string displayName, string guid, T defaultValue)
            : base(parentPanel, displayName, guid, defaultValue)
        {
        }

        /// <summary>
        /// While false, the field's dropdown is greyed.
        /// </summary>
        public bool interactable
        {
            get => enabled;
            set
            {
                enabled = value;
                if (dropdown != null) dropdown.interactable = value;
            }
        }

        public void SetEnumDisplayName(T enumValue, string displayName) => labels[enumValue] = displayName;

        /// <summary>
        /// A dropdown listing every value in enum order by its label: the display name, else the
        /// enum name. Picking an option is the user's change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GameObject CreateUI(Transform content)
        {
            var row = new GameObject(displayName, typeof(RectTransform));
            row.transform.SetParent(content, false);
            var box = new GameObject("Dropdown", typeof(RectTransform));
            box.transform.SetParent(row.transform, false);
            ((RectTransform)box.transform).offsetMax = new Vector2(DropdownWidth, DropdownHeight);
            dropdown = box.AddComponent<TMP_Dropdown>();
            T[] values = (T[])Enum.GetValues(typeof(T));
            dropdown.options.AddRange(values.Select(v => labels.TryGetValue(v, out string label) ? label : v.ToString()));
            dropdown.value = Array.IndexOf(values, value);
            dropdown.interactable = enabled;
            dropdown.onValueChanged += i => UserChange(values[i]);
            row.AddComponent<ConfigDropdownField>().dropdown = dropdown;
            return row;
        }
    }
}

namespace PluginConfiguratorComponents
{
    public class ConfigDropdownField : MonoBehaviour
    {
        public TMP_Dropdown dropdown;
    }
}
