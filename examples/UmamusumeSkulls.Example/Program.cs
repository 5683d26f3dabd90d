// The host's part, as the game and BepInEx would play it: loads the plugin, builds a level and
// plays it, opens the mod menu and applies the user's changes given as arguments (guid=value),
// printing after each step what a player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using PluginConfig.API;
using PluginConfig.API.Fields;
using PluginConfiguratorComponents;
using TMPro;
using UmamusumeSkulls;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the plugin through one scripted session. Main moves game time only through Play, a
/// quarter second a frame, and after each step calls Report, which prints every item and grenade
/// with any UmamusumeSkull model under it, plus the voice source if there is one. The order of
/// steps matters. The plugin's manager is kept and added before the level is built. OpenMenu must
/// run before Apply, because it fills the Toggles and Pickers lookups that Apply reads, and the
/// arguments are applied one after another.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Each Play frame advances Time.time by this much, so Play(2) moves the clock half a second
    /// and every time Step prints is a multiple of 0.25.
    /// </summary>
    private const float FrameLength = 0.25f;
    /// <summary>
    /// Filled by OpenMenu and keyed by field guid; before the menu is opened, Apply finds no entry
    /// and reports every change as an unknown setting.
    /// </summary>
    private static readonly Dictionary<string, BoolField> Toggles = new Dictionary<string, BoolField>();
    private static readonly Dictionary<string, TMP_Dropdown> Pickers = new Dictionary<string, TMP_Dropdown>();

    private static void Main(string[] args)
    {
        Step("BepInEx loads the plugin");
        var manager = new GameObject("BepInEx_Manager");
        // Kept so that LoadScene, which clears every root object that is not kept, leaves the
        // plugin in place when the level is built.
        Object.DontDestroyOnLoad(manager);
        manager.AddComponent<UmamusumeSkullsPlugin>();

        Step("A level loads");
        SceneManager.LoadScene("Level", BuildLevel);
        // Two frames give Start time to run on the level's and the plugin's behaviours before the
        // first report.
        Play(2);
        Report();

        Step("A rocket and a plain grenade are fired, and the game puts its texture override under the rocket");
        Grenade rocket = Fire("Rocket", true);
        Fire("Grenade", false);
        Play(1);
        // The overrides are added only after the rocket has had a frame, and the next step plays
        // one more frame before it reports again.
        foreach (Renderer renderer in rocket.GetComponentsInChildren<Renderer>(true))
            renderer.gameObject.AddComponent<TextureOverWatch>();
        Report();

        Step("One frame later");
        Play(1);
        Report();

        Step("The player picks up the blue skull");
        // First throws InvalidOperationException if the level holds no item of that type.
        Object.FindObjectsOfType<ItemIdentifier>(true).First(i => i.itemType == ItemType.SkullBlue).PickUp();
        Report();
        // Notes whether a voice exists right after the pickup, then plays quarter-second frames
        // until it is gone, so the printed time is the first frame boundary at or after its
        // removal.
        bool spoke = Voice() != null;
        while (Voice() != null) Play(1);
        Console.WriteLine(spoke ? $"  the voice object is gone at t={Time.time} s" : "  no voice");

        Step("The red skull is copied");
        Object.FindObjectsOfType<ItemIdentifier>(true).First(i => i.itemType == ItemType.SkullRed).CreateCopy();
        Report();

        Step("The user opens the mod menu");
        OpenMenu();

        Step("The user's changes: " + string.Join(" ", args));
        // Changes are applied in argument order, so a later change to the same guid overrides an
        // earlier one.
        foreach (string change in args) Apply(change);
        Play(2);
        Report();
    }

    private static void Step(string title)
    {
        Console.WriteLine();
        Console.WriteLine($"== {title} (t={Time.time} s)");
    }

    private static void Play(int frames)
    {
        for (int i = 0; i < frames; i++) Time.Frame(FrameLength);
    }

    private static void BuildLevel()
    {
        Skull("Blue Skull", ItemType.SkullBlue, new Vector3(2f, 1f, 0f));
        Skull("Red Skull", ItemType.SkullRed, new Vector3(-2f, 1f, 0f));
        // The torch's renderer sits on a child at scale 1, while the soap, whose type is None,
        // carries its renderer on itself.
        Child(Item("Torch", ItemType.Torch, new Vector3(0f, 1f, 3f)), "Flame", 1f).AddComponent<MeshRenderer>();
        Item("Soap", ItemType.None, new Vector3(0f, 1f, -3f)).AddComponent<MeshRenderer>();
    }

    private static GameObject Item(string name, ItemType type, Vector3 position)
    {
        var item = new GameObject(name);
        item.transform.position = position;
        item.AddComponent<ItemIdentifier>().itemType = type;
        return item;
    }

    private static void Skull(string name, ItemType type, Vector3 position)
    {
        GameObject skull = Item(name, type, position);
        AudioSource pickup = skull.AddComponent<AudioSource>();
        pickup.clip = new AudioClip { name = "SkullPickup", length = 0.5f };
        pickup.outputAudioMixerGroup = new AudioMixerGroup { name = "SFX" };
        // The mesh child is scaled 2.5 under a root at scale 1, so its world scale is 2.5.
        GameObject mesh = Child(skull, "Mesh", 2.5f);
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<ModifyMaterial>();
    }

    private static GameObject Child(GameObject parent, string name, float scale)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localScale = Vector3.one * scale;
        return child;
    }

    private static Grenade Fire(string name, bool rocket)
    {
        var shot = new GameObject(name);
        shot.transform.position = new Vector3(0f, 1f, 1f);
        shot.transform.localScale = Vector3.one * 0.5f;
        shot.AddComponent<MeshRenderer>();
        Grenade grenade = shot.AddComponent<Grenade>();
        grenade.rocket = rocket;
        return grenade;
    }

    private static AudioSource Voice()
    {
        return Object.FindObjectsOfType<AudioSource>(true).FirstOrDefault(s => s.name == "UmamusumeSkullVoice");
    }

    private static void Report()
    {
        foreach (ItemIdentifier item in Object.FindObjectsOfType<ItemIdentifier>(true)) Show(item.gameObject);
        foreach (Grenade grenade in Object.FindObjectsOfType<Grenade>(true)) Show(grenade.gameObject);
        AudioSource voice = Voice();
        if (voice == null) return;
        Console.WriteLine($"  voice: clip {voice.clip.name} ({voice.clip.length} s) at {voice.transform.position}, " +
            $"spatialBlend {voice.spatialBlend}, mixer group {voice.outputAudioMixerGroup?.name ?? "none"}, playing {voice.isPlaying}");
    }

    private static void Show(GameObject thing)
    {
        // GetComponentsInChildren includes the object's own transform, so an object that is itself
        // named UmamusumeSkull also counts; the search is depth first.
        Transform model = thing.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == "UmamusumeSkull");
        string shown = model == null ? "original" : "model with materials " +
            string.Join(", ", model.GetComponentsInChildren<Renderer>(true).SelectMany(r => r.sharedMaterials).Select(m => m.name)) +
            $", scale {model.localScale}, at {model.position}";
        // Checks every renderer under the object, including the model's, so a single disabled
        // renderer anywhere prints hidden.
        bool hidden = thing.GetComponentsInChildren<Renderer>(true).Any(r => !r.enabled);
        Console.WriteLine($"  {thing.name}: {shown}; own meshes {(hidden ? "hidden" : "shown")}");
    }

    private static void OpenMenu()
    {
        foreach (PluginConfigurator page in PluginConfigurator.pages)
        {
            Console.WriteLine($"  page \"{page.displayName}\" ({page.guid}), icon {page.image.rect.width}x{page.image.rect.height}");
            // The transform of the opened panel is where each dropdown is looked up below, as a
            // direct child named after the field.
            Transform content = page.rootPanel.Open().transform;
            foreach (ConfigField field in page.rootPanel.fields)
            {
                if (field is BoolField toggle)
                {
                    Toggles[field.guid] = toggle;
                    Console.WriteLine($"    {field.displayName} [{field.guid}]: {(toggle.value ? "on" : "off")}");
                    continue;
                }
                // Every field that is not a BoolField is treated as a dropdown; if no direct child
                // has the field's display name, Find returns null and the next call throws.
                TMP_Dropdown dropdown = content.Find(field.displayName).GetComponent<ConfigDropdownField>().dropdown;
                Pickers[field.guid] = dropdown;
                // Width of the closed box, read before Show, compared with the width of the opened
                // list's child after it.
                float before = ((RectTransform)dropdown.transform).rect.width;
                dropdown.Show();
                float after = ((RectTransform)dropdown.transform.Find("Dropdown List")).rect.width;
                Console.WriteLine($"    {field.displayName} [{field.guid}]: {dropdown.options[dropdown.value]}" +
                    $"{(dropdown.interactable ? "" : " (greyed)")}, {dropdown.options.Count} options, list width {before} -> {after}");
            }
        }
    }

    private static void Apply(string change)
    {
        // Splits at the first '=' only, so "a=b=c" gives guid a and value b=c; with no '=' the
        // value is empty and matches nothing.
        string[] parts = change.Split(new[] { '=' }, 2);
        string value = parts.Length == 2 ? parts[1] : "";
        // bool.TryParse accepts true or false in any letter case; a dropdown is set by option
        // index, so its value must equal one option exactly.
        if (Toggles.TryGetValue(parts[0], out BoolField toggle) && bool.TryParse(value, out bool on))
            toggle.UserChange(on);
        else if (Pickers.TryGetValue(parts[0], out TMP_Dropdown dropdown) && dropdown.options.Contains(value))
            dropdown.value = dropdown.options.IndexOf(value);
        else
        {
            // A known guid with a value that fails to parse or match prints unknown value, such as
            // a toggle given "yes"; a guid found in neither lookup prints unknown setting.
            bool known = Toggles.ContainsKey(parts[0]) || Pickers.ContainsKey(parts[0]);
            Console.WriteLine($"  {(known ? "unknown value" : "unknown setting")}: {change}");
            return;
        }
        Console.WriteLine($"  applied {change}");
    }
}
