// Loads the plugin once for all tests, as BepInEx does: first with its asset bundle missing, then
// with the placeholder bundle less a few assets, after the rocket swap was saved as off with a
// character that has no model. Helpers build levels and make the user's changes.
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using PluginConfig.API;
using PluginConfig.API.Fields;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UmamusumeSkulls.Tests
{
    public abstract class PluginTest
    {
        /// <summary>
        /// Bundle lines whose second word, the asset's name, appears in this list are left out when
        /// the bundle is rewritten for the second load.
        /// </summary>
        private static readonly string[] MissingAssets = { "Vodka", "Vivlos", "VivlosPickup", "Vivlos_30" };
        private static readonly StringWriter Output = new StringWriter();
        /// <summary>
        /// How much of Output TakeLog has already handed out, so each call returns only what was
        /// written since the previous one: 120 characters logged and then 30 more come back as 120,
        /// then 30.
        /// </summary>
        private static int taken;

        protected static readonly string LogWithoutBundle;
        protected static readonly int PagesWithoutBundle, PatchesWithoutBundle;
        protected static readonly bool SweptWithoutBundle;
        protected static readonly string StartLog;
        protected static readonly string[] StartPage;

        static PluginTest()
        {
            // Runs once, before any test of any derived class, and redirects the console so that
            // every later log line lands in Output.
            Console.SetOut(Output);
            string bundle = Path.Combine(AppContext.BaseDirectory, "umamusumeskulls");
            string config = Path.Combine(AppContext.BaseDirectory, "config");
            Directory.CreateDirectory(config);
            File.WriteAllLines(Path.Combine(config, "com.example.umamusumeskulls.cfg"), new[] { "swapRocket=False", "rocket=Vodka" });
            // The bundle is read into memory first, because the file is deleted next and rewritten
            // without the missing assets only after the first load.
            string[] assets = File.ReadAllLines(bundle).Where(l => !MissingAssets.Contains(l.Split(' ')[1])).ToArray();

            File.Delete(bundle);
            GameObject skull = null;
            // The level is built before the plugin exists, and one frame lets Start run, so the
            // values recorded below reflect an already loaded skull with no bundle.
            Load(() => skull = Skull(ItemType.SkullBlue));
            LoadPlugin();
            Time.Frame(1f);
            LogWithoutBundle = TakeLog();
            PagesWithoutBundle = PluginConfigurator.pages.Count;
            PatchesWithoutBundle = Harmony.GetAllPatchedMethods().Count();
            SweptWithoutBundle = Model(skull) != null;

            File.WriteAllLines(bundle, assets);
            // The first manager is kept, so both plugin components stay in the scene; Page still
            // needs exactly one configurator page, because Single throws otherwise.
            LoadPlugin();
            StartLog = TakeLog();
            // Any field that is not a character picker is cast to BoolField, which throws for a
            // field of any other type.
            StartPage = Page.rootPanel.fields.Select(f => f is EnumField<Character> picker
                ? $"{f.displayName}: {picker.value}{(picker.interactable ? "" : " (greyed)")}"
                : $"{f.displayName}: {((BoolField)f).value}").ToArray();
        }

        /// <summary>
        /// Each test starts with every swap on, the default characters (Oguri Cap for the rocket)
        /// and pickup lines on.
        /// </summary>
        protected PluginTest()
        {
            // xUnit builds a new instance for every test, so these resets run before each one, and
            // TakeLog then discards whatever they logged.
            Set("blueSkull", Character.Verxina);
            Set("redSkull", Character.Gentildonna);
            Set("torch", Character.TamamoCross);
            Set("rocket", Character.OguriCap);
            foreach (string swap in new[] { "swapBlue", "swapRed", "swapTorch", "swapRocket", "pickupLines" }) Set(swap, true);
            TakeLog();
        }

        protected static void LoadPlugin()
        {
            var manager = new GameObject("BepInEx_Manager");
            Object.DontDestroyOnLoad(manager);
            manager.AddComponent<UmamusumeSkullsPlugin>();
        }

        protected static PluginConfigurator Page => PluginConfigurator.pages.Single();

        /// <summary>
        /// The guid must match exactly one root field, and T must be that field's value type, such
        /// as Character for rocket and bool for swapRocket, or the cast throws.
        /// </summary>
        protected static void Set<T>(string guid, T value)
        {
            ((ValueField<T>)Page.rootPanel.fields.Single(f => f.guid == guid)).UserChange(value);
        }

        protected static string TakeLog()
        {
            string all = Output.ToString(), news = all.Substring(taken);
            taken = all.Length;
            return news;
        }

        /// <summary>
        /// Counts trimmed lines across all output since the start, not only what TakeLog has not
        /// yet returned.
        /// </summary>
        protected static int TimesLogged(string line) => Output.ToString().Split('\n').Count(l => l.Trim() == line);

        /// <summary>
        /// Every root object that is not kept is destroyed first, so the plugin managers survive
        /// each test's level.
        /// </summary>
        protected static void Load(Action build) => SceneManager.LoadScene("Test", build);

        protected static GameObject Item(ItemType type)
        {
            var item = new GameObject(type.ToString());
            item.AddComponent<ItemIdentifier>().itemType = type;
            return item;
        }

        /// <summary>
        /// A skull with a pickup sound, whose ModifyMaterial and mesh sit on a child of that scale.
        /// </summary>
        protected static GameObject Skull(ItemType type, float meshScale = 2f)
        {
            GameObject skull = Item(type);
            AudioSource pickup = skull.AddComponent<AudioSource>();
            pickup.outputAudioMixerGroup = new AudioMixerGroup { name = "SFX" };
            GameObject mesh = Child(skull, "Mesh");
            mesh.transform.localScale = Vector3.one * meshScale;
            mesh.AddComponent<MeshRenderer>();
            mesh.AddComponent<ModifyMaterial>();
            return skull;
        }

        protected static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        protected static Transform Model(GameObject thing)
        {
            // SingleOrDefault throws if two objects named UmamusumeSkull sit under the same
            // object.
            return thing.GetComponentsInChildren<Transform>(true).SingleOrDefault(t => t.name == "UmamusumeSkull");
        }

        /// <summary>
        /// Null when there is no model; otherwise the name of the first material on the model's
        /// first renderer.
        /// </summary>
        protected static string ModelName(GameObject thing) => Model(thing)?.GetComponentInChildren<Renderer>().sharedMaterials[0].name;

        protected static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
            Assert.Equal(expected.z, actual.z, 3);
        }

        protected static void AssertPlaced(Transform model, Transform anchor, Vector3 position, Vector3 euler, float scale)
        {
            // The model must be a direct child of the anchor; its local position, stored Euler
            // angles and uniform scale are each checked to three decimal places.
            Assert.Same(anchor, model.parent);
            AssertNear(position, model.localPosition);
            AssertNear(euler, model.localRotation.eulerAngles);
            AssertNear(Vector3.one * scale, model.localScale);
        }
    }
}
