/*
 * Replaces skull, torch and rocket visuals with character models loaded from an asset bundle, and
 * plays a character voice clip when an item is picked up. The plugin's Awake loads the bundle,
 * applies the Harmony patches, builds the config and starts a coroutine. Every half second, and on
 * each scene load, that coroutine scans all ItemIdentifier objects and routes each through
 * Replacer.TryReplace to the torch or skull replacer. Copies from CreateCopy are replaced at once,
 * and rockets are handled when a Grenade starts. Each replacement hides the item's visible meshes
 * and parents a tagged model under an anchor, and prefabs and clips are cached per character in
 * static dictionaries.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UmamusumeSkulls
{
    /// <summary>
    /// Marker on each spawned model. It holds the renderers that were hidden for it, so destroying
    /// the model brings back the item's own look, and its presence stops an item from being
    /// replaced twice.
    /// </summary>
    internal class UmamusumeSkullTag : MonoBehaviour
    {
        internal Renderer[] hidden;

        void OnDestroy()
        {
            // Renderers that were already destroyed compare equal to null under Unity's overloaded
            // operator, so they are skipped.
            foreach (Renderer r in hidden)
            {
                if (r != null) r.enabled = true;
            }
        }
    }

    internal static class Replacer
    {
        /// <summary>
        /// Seconds between full scans. Each scan walks every ItemIdentifier in the loaded scenes.
        /// </summary>
        private const float SweepInterval = 0.5f;

        internal static IEnumerator SweepForever()
        {
            WaitForSeconds wait = new WaitForSeconds(SweepInterval);
            while (true)
            {
                SweepNow();
                yield return wait;
            }
        }

        internal static void SweepNow()
        {
            // Passing true includes inactive objects, so items in disabled hierarchies are
            // replaced too.
            foreach (ItemIdentifier item in Object.FindObjectsOfType<ItemIdentifier>(true))
            {
                TryReplace(item);
            }
        }

        /// <summary>
        /// Destroying each tagged model fires its tag's OnDestroy, which re-enables the hidden
        /// meshes. Object.Destroy takes effect at the end of the frame, so a later sweep can then
        /// replace the items again with the current settings.
        /// </summary>
        internal static void ClearReplacements()
        {
            foreach (UmamusumeSkullTag tag in Object.FindObjectsOfType<UmamusumeSkullTag>(true))
            {
                Object.Destroy(tag.gameObject);
            }
        }

        /// <summary>
        /// Checks run in order: null item, already tagged, item type not enabled in config, prefab
        /// missing from the bundle. Any failed check leaves the item untouched.
        /// </summary>
        internal static void TryReplace(ItemIdentifier item)
        {
            if (item == null) return;
            // The search includes inactive children, so a model that is switched off still counts
            // and the repeating sweep never stacks a second model.
            if (item.GetComponentInChildren<UmamusumeSkullTag>(true) != null) return;
            if (!TryCharacterFor(item.itemType, out Character character)) return;
            if (!HasPrefab(character)) return;

            // Only torches take the torch path; both skull types go to SkullReplacer.
            if (item.itemType == ItemType.Torch)
                TorchReplacer.Replace(item, character);
            else
                SkullReplacer.Replace(item, character);
        }

        /// <summary>
        /// SetParent with false keeps the model's local values, so the position, rotation and scale
        /// set next are relative to the anchor.
        /// </summary>
        internal static GameObject Attach(Character character, Transform anchor, Renderer[] hidden,
            Vector3 position, Vector3 euler, float scale)
        {
            GameObject model = Object.Instantiate(UmamusumeSkullsPlugin.Prefab(character));
            model.name = "UmamusumeSkull";
            UmamusumeSkullTag tag = model.AddComponent<UmamusumeSkullTag>();
            tag.hidden = hidden;
            model.transform.SetParent(anchor, false);
            model.transform.localPosition = position;
            model.transform.localRotation = Quaternion.Euler(euler);
            model.transform.localScale = Vector3.one * scale;
            return model;
        }

        /// <summary>
        /// Moves the model in world space so the centre of its combined bounds lands on the centre
        /// of the target's bounds. For example, a target centre of (1,2,0) and a model centre of
        /// (1,1.5,0) move the model up by 0.5. If either side has no renderers, the model is not
        /// moved.
        /// </summary>
        internal static void CenterOn(GameObject model, Renderer[] target)
        {
            if (!TryGetBounds(target, out Bounds hiddenBounds)) return;
            if (!TryGetBounds(model.GetComponentsInChildren<Renderer>(true), out Bounds modelBounds)) return;
            model.transform.position += hiddenBounds.center - modelBounds.center;
        }

        private static bool TryGetBounds(Renderer[] renderers, out Bounds bounds)
        {
            bounds = default;
            bool found = false;
            foreach (Renderer r in renderers)
            {
                // A disabled renderer reports empty bounds at the origin, so each is read while on.
                bool enabled = r.enabled;
                r.enabled = true;
                Bounds rendererBounds = r.bounds;
                r.enabled = enabled;
                // The first renderer seeds the bounds and every later one enlarges it to cover
                // both.
                if (found) bounds.Encapsulate(rendererBounds);
                else { bounds = rendererBounds; found = true; }
            }
            return found;
        }

        /// <summary>
        /// Only renderers that are enabled and are MeshRenderer or SkinnedMeshRenderer get disabled
        /// and returned. Renderers already off, and other kinds, stay as they were and are not
        /// switched on later by the tag.
        /// </summary>
        internal static Renderer[] HideMeshes(GameObject root)
        {
            List<Renderer> shown = new List<Renderer>();
            foreach (Renderer r in root.GetComponentsInChildren<Renderer>(true))
            {
                if (!r.enabled) continue;
                if (!(r is MeshRenderer) && !(r is SkinnedMeshRenderer)) continue;
                r.enabled = false;
                shown.Add(r);
            }
            return shown.ToArray();
        }

        internal static bool HasPrefab(Character character)
        {
            return UmamusumeSkullsPlugin.Prefab(character) != null;
        }

        /// <summary>
        /// Gives the configured character for an item type only when that type's toggle is on. Any
        /// other type, or a disabled toggle, returns false.
        /// </summary>
        private static bool TryCharacterFor(ItemType type, out Character character)
        {
            switch (type)
            {
                case ItemType.SkullBlue:
                    if (UmaConfig.BlueEnabled) { character = UmaConfig.Blue; return true; }
                    break;
                case ItemType.SkullRed:
                    if (UmaConfig.RedEnabled) { character = UmaConfig.Red; return true; }
                    break;
                case ItemType.Torch:
                    if (UmaConfig.TorchEnabled) { character = UmaConfig.Torch; return true; }
                    break;
            }
            // The out value must be assigned even on failure; callers ignore it when the result is
            // false.
            character = Character.AdmireGroove;
            return false;
        }

        internal static void PlayPickupVoice(ItemIdentifier item)
        {
            if (!UmaConfig.PickupLinesEnabled) return;
            if (!TryCharacterFor(item.itemType, out Character character)) return;
            AudioClip clip = UmamusumeSkullsPlugin.Clip(character);
            if (clip == null) return;

            // The voice plays on its own new object rather than on the item.
            GameObject voiceObject = new GameObject("UmamusumeSkullVoice");
            voiceObject.transform.position = item.transform.position;
            AudioSource source = voiceObject.AddComponent<AudioSource>();
            source.clip = clip;
            // A spatial blend of 0 plays the clip as 2D, so its volume does not depend on
            // distance.
            source.spatialBlend = 0f;
            AudioSource pickupSource = item.GetComponentInChildren<AudioSource>();
            if (pickupSource != null)
                source.outputAudioMixerGroup = pickupSource.outputAudioMixerGroup;
            source.Play();
            // The object is removed half a second after the clip ends; for example, a 2.0 s clip
            // is cleaned up after 2.5 s.
            Object.Destroy(voiceObject, clip.length + 0.5f);
        }
    }

    [HarmonyPatch(typeof(ItemIdentifier), nameof(ItemIdentifier.PickUp))]
    internal static class ItemIdentifierPickUpPatch
    {
        static void Postfix(ItemIdentifier __instance)
        {
            Replacer.PlayPickupVoice(__instance);
        }
    }

    [HarmonyPatch(typeof(ItemIdentifier), nameof(ItemIdentifier.CreateCopy))]
    internal static class ItemIdentifierCreateCopyPatch
    {
        /// <summary>
        /// The new copy is handled at once instead of waiting up to one sweep interval.
        /// </summary>
        static void Postfix(ItemIdentifier __result)
        {
            Replacer.TryReplace(__result);
        }
    }

    // A rocket is a Grenade with its rocket flag set.
    [HarmonyPatch(typeof(Grenade), "Start")]
    internal static class GrenadeStartPatch
    {
        /// <summary>
        /// Priority.Last makes this postfix run after other patches' postfixes on Start.
        /// </summary>
        [HarmonyPriority(Priority.Last)]
        static void Postfix(Grenade __instance)
        {
            RocketReplacer.Replace(__instance);
        }
    }

    [BepInPlugin(PluginGuid, PluginName, PluginVersion)]
    [BepInDependency("com.eternalUnion.pluginConfigurator")]
    public class UmamusumeSkullsPlugin : BaseUnityPlugin
    {
        public const string PluginGuid = "com.lorrerex.umamusumeskulls";
        public const string PluginName = "Umamusume Skulls";
        public const string PluginVersion = "3.0.2";

        /// <summary>
        /// File name of the bundle, looked up in the folder that holds the plugin assembly.
        /// </summary>
        private const string BundleFile = "umamusumeskulls";

        /// <summary>
        /// Results are cached even when they are null, so a missing asset is looked up, and warned
        /// about, only once.
        /// </summary>
        private static readonly Dictionary<Character, GameObject> Prefabs = new Dictionary<Character, GameObject>();
        private static readonly Dictionary<Character, AudioClip> Clips = new Dictionary<Character, AudioClip>();

        internal static UmamusumeSkullsPlugin Instance;
        internal static ManualLogSource Log;
        private static AssetBundle bundle;

        void Awake()
        {
            Instance = this;
            Log = Logger;

            string folder = Path.GetDirectoryName(Info.Location);
            bundle = AssetBundle.LoadFromFile(Path.Combine(folder, BundleFile));
            // If the bundle fails to load, no patches, config or sweep are set up, and the game
            // runs unchanged.
            if (bundle == null)
            {
                Log.LogError("Could not load the asset bundle '" + BundleFile + "' next to the plugin.");
                return;
            }

            // Applies every HarmonyPatch class in this assembly, including the dropdown patches.
            new Harmony(PluginGuid).PatchAll(Assembly.GetExecutingAssembly());
            UmaConfig.Build();
            UmaConfig.PreloadSelected();
            SceneManager.sceneLoaded += OnSceneLoaded;
            StartCoroutine(Replacer.SweepForever());
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The anchor scale is measured per scene, so it is cleared before the sweep measures
            // it again.
            SkullReplacer.ResetAnchorScale();
            Replacer.SweepNow();
        }

        internal static GameObject Prefab(Character character)
        {
            if (Prefabs.TryGetValue(character, out GameObject prefab)) return prefab;
            // Assets are named after the enum member; for example, Character.AdmireGroove loads
            // "AdmireGroove".
            prefab = bundle.LoadAsset<GameObject>(character.ToString());
            if (prefab == null) Log.LogWarning("Model '" + character + "' missing from the bundle.");
            Prefabs[character] = prefab;
            return prefab;
        }

        internal static AudioClip Clip(Character character)
        {
            if (Clips.TryGetValue(character, out AudioClip clip)) return clip;
            // The clip name is the character name plus "Pickup". A null result is cached without a
            // warning.
            clip = bundle.LoadAsset<AudioClip>(character + "Pickup");
            Clips[character] = clip;
            return clip;
        }

        /// <summary>
        /// Runs both lookups ahead of time, so bundle loads happen before the first replacement or
        /// pickup needs them.
        /// </summary>
        internal static void Preload(Character character)
        {
            Prefab(character);
            Clip(character);
        }
    }

    internal static class RocketReplacer
    {
        private static readonly Vector3 Euler = new Vector3(-85f, 180f, 0f);
        /// <summary>
        /// Extra enlargement on top of the skull size.
        /// </summary>
        private const float SizeFactor = 1.8f;

        /// <summary>
        /// The component is matched by its type name, so no reference to its type is needed.
        /// </summary>
        private const string SkinWatcher = "TextureOverWatch";

        internal static void Replace(Grenade grenade)
        {
            if (!grenade.rocket) return;
            if (!UmaConfig.RocketEnabled) return;
            if (grenade.GetComponentInChildren<UmamusumeSkullTag>(true) != null) return;

            Character character = UmaConfig.Rocket;
            if (!Replacer.HasPrefab(character)) return;

            Renderer[] hidden = Replacer.HideMeshes(grenade.gameObject);
            // A rocket with no visible mesh gets no model.
            if (hidden.Length == 0) return;

            // Dividing by the rocket's world scale cancels it out. With the fallback anchor scale,
            // 0.3485 × 5.4 × 1.8 ≈ 3.387 world units; on a rocket scaled 2 the local scale is ≈
            // 1.694. A near-zero scale is treated as 1 to avoid dividing by zero.
            float parentScale = Mathf.Abs(grenade.transform.lossyScale.x);
            if (parentScale < 0.0001f) parentScale = 1f;
            float scale = SkullReplacer.Scale * SkullReplacer.AnchorScale * SizeFactor / parentScale;

            GameObject model = Replacer.Attach(character, grenade.transform, hidden, Vector3.zero, Euler, scale);
            Replacer.CenterOn(model, hidden);
            // RocketReplacer is static, so the coroutine runs on the plugin instance.
            UmamusumeSkullsPlugin.Instance.StartCoroutine(KeepOwnMaterials(model));
        }

        /// <summary>
        /// Records each renderer's shared materials, then waits one frame so components added to
        /// the model during that frame are caught. Afterwards it destroys any component with the
        /// watcher's type name and restores the recorded materials, but only on renderers that had
        /// one.
        /// </summary>
        private static IEnumerator KeepOwnMaterials(GameObject model)
        {
            Renderer[] renderers = model.GetComponentsInChildren<Renderer>(true);
            Material[][] original = new Material[renderers.Length][];
            for (int i = 0; i < renderers.Length; i++)
                original[i] = renderers[i].sharedMaterials;

            yield return null;

            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer r = renderers[i];
                // The renderer may have been destroyed during the wait, for example along with its
                // rocket.
                if (r == null) continue;
                bool swapped = false;
                foreach (Component c in r.GetComponents<Component>())
                {
                    if (c == null || c.GetType().Name != SkinWatcher) continue;
                    Object.Destroy(c);
                    swapped = true;
                }
                if (swapped) r.sharedMaterials = original[i];
            }
        }
    }

    /// <summary>
    /// Besides attaching skull models, it records the smallest world scale of any skull anchor in
    /// the scene, which RocketReplacer uses for sizing.
    /// </summary>
    internal static class SkullReplacer
    {
        internal const float Scale = 0.3485f;
        private static readonly Vector3 Offset = new Vector3(0.0037f, 0.0037f, -0.0942f);
        private static readonly Vector3 Euler = new Vector3(70f, 180f, 180f);

        private const float FallbackAnchorScale = 5.4f;
        /// <summary>
        /// Positive infinity means no skull has been measured in this scene yet; AnchorScale then
        /// gives the fallback of 5.4.
        /// </summary>
        private static float anchorScale = float.PositiveInfinity;

        internal static float AnchorScale
        {
            get { return float.IsInfinity(anchorScale) ? FallbackAnchorScale : anchorScale; }
        }

        internal static void ResetAnchorScale()
        {
            anchorScale = float.PositiveInfinity;
        }

        internal static void Replace(ItemIdentifier item, Character character)
        {
            ModifyMaterial mod = item.GetComponentInChildren<ModifyMaterial>(true);
            if (mod == null) return;

            mod.SetValues();
            // mod.rend is read only after SetValues has run. If it is still null, nothing is
            // replaced.
            if (mod.rend == null) return;

            Transform anchor = mod.rend.transform;
            float scale = Mathf.Abs(anchor.lossyScale.x);
            // Keeps the smallest positive scale seen; anchors at 6 and then 5.4 leave 5.4.
            // Near-zero scales are ignored.
            if (scale > 0.0001f && scale < anchorScale) anchorScale = scale;

            // The model hangs from the renderer's transform, while the meshes hidden are those of
            // the whole item.
            Replacer.Attach(character, anchor, Replacer.HideMeshes(item.gameObject), Offset, Euler, Scale);
        }
    }

    internal static class TorchReplacer
    {
        private const float Scale = 1.7696f;
        private static readonly Vector3 Offset = new Vector3(0.0106f, -0.5699f, 0.0561f);
        private static readonly Vector3 Euler = new Vector3(5f, 93f, 0f);

        internal static void Replace(ItemIdentifier item, Character character)
        {
            // The first MeshRenderer found, including inactive ones, decides the anchor.
            MeshRenderer flame = item.GetComponentInChildren<MeshRenderer>(true);
            if (flame == null) return;
            // The renderer's parent is the anchor when there is one; otherwise the renderer's own
            // transform is used.
            Transform anchor = flame.transform.parent ?? flame.transform;
            Replacer.Attach(character, anchor, Replacer.HideMeshes(item.gameObject), Offset, Euler, Scale);
        }
    }
}
