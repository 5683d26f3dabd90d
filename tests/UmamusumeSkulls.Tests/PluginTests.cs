/*
 * Drives the skull-swapping plugin through the PluginTest base. Load runs a setup action as part
 * of a scene load, Time.Frame advances time by the given seconds, and Set changes a config entry
 * the way the settings page would. Skull, Item and Child build item hierarchies, and Model and
 * ModelName read back whatever model the plugin attached. Each test then checks the plugin's
 * effects: models placed on skulls, torches and rockets, original renderers hidden and restored,
 * pickup voice lines, saved settings and dropdown list widths.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace UmamusumeSkulls.Tests
{
    /// <summary>
    /// The first test needs the bundle present. The second only reads values the base class records
    /// from a start without the bundle, where nothing is built, patched or swept.
    /// </summary>
    public class StartTests : PluginTest
    {
        [Fact]
        public void LoadedAsBepInExLoadsItThePageShowsAndABlueSkullCarriesVerxina()
        {
            Assert.Equal("Umamusume Skulls", Page.displayName);
            GameObject skull = null;
            // The skull is built inside Load, so the scene-load sweep swaps it without waiting for
            // a timed sweep.
            Load(() => skull = Skull(ItemType.SkullBlue));
            Assert.Equal("Verxina", ModelName(skull));
        }

        [Fact]
        public void WithoutTheBundleItLogsAndPatchesBuildsAndSweepsNothing()
        {
            Assert.Equal("[Error:Umamusume Skulls] Could not load the asset bundle 'umamusumeskulls' next to the plugin.", LogWithoutBundle.Trim());
            Assert.Equal(0, PagesWithoutBundle);
            Assert.Equal(0, PatchesWithoutBundle);
            Assert.False(SweptWithoutBundle);
        }
    }

    public class SwapTests : PluginTest
    {
        [Fact]
        public void SkullsAndTorchesCarryThePickedModelsInPlaceOfTheirMeshes()
        {
            GameObject blue = null, red = null, torch = null, rootTorch = null, other = null;
            Load(() =>
            {
                blue = Skull(ItemType.SkullBlue);
                red = Skull(ItemType.SkullRed);
                torch = Item(ItemType.Torch);
                // This torch's renderer sits on a child named Flame, while rootTorch carries its
                // renderer on the root, so both anchoring cases are covered.
                Child(torch, "Flame").AddComponent<MeshRenderer>();
                rootTorch = Item(ItemType.Torch);
                rootTorch.AddComponent<MeshRenderer>();
                // ItemType.None is not a swapped type, so it must get no model and its renderer
                // must stay enabled.
                other = Item(ItemType.None);
                other.AddComponent<MeshRenderer>();
            });

            Assert.Equal("Gentildonna", ModelName(red));
            // The blue skull's model anchors under its Mesh child with a fixed local offset,
            // rotation and uniform scale. The torch's model hangs from the torch root instead.
            AssertPlaced(Model(blue), blue.transform.Find("Mesh"), new Vector3(0.0037f, 0.0037f, -0.0942f), new Vector3(70f, 180f, 180f), 0.3485f);
            AssertPlaced(Model(torch), torch.transform, new Vector3(0.0106f, -0.5699f, 0.0561f), new Vector3(5f, 93f, 0f), 1.7696f);
            // Even with the renderer on the root itself, the model is parented directly to that
            // root.
            Assert.Same(rootTorch.transform, Model(rootTorch).parent);
            Assert.Equal("TamamoCross", ModelName(torch));
            Assert.False(blue.transform.Find("Mesh").GetComponent<MeshRenderer>().enabled);
            Assert.False(torch.transform.Find("Flame").GetComponent<MeshRenderer>().enabled);
            Assert.Null(Model(other));
            Assert.True(other.GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void OnlyMeshesThatWereShownAreHiddenAndDestroyingTheModelShowsThemAgain()
        {
            GameObject skull = null;
            Load(() =>
            {
                skull = Skull(ItemType.SkullBlue);
                // Only enabled MeshRenderer and SkinnedMeshRenderer parts are hidden, so Glow's
                // plain Renderer stays on. Off was disabled beforehand, so it is never counted as
                // hidden.
                Child(skull, "Skin").AddComponent<SkinnedMeshRenderer>();
                Child(skull, "Glow").AddComponent<Renderer>();
                Child(skull, "Off").AddComponent<MeshRenderer>().enabled = false;
            });
            Renderer Part(string name) => skull.transform.Find(name).GetComponent<Renderer>();

            Assert.False(Part("Skin").enabled);
            Assert.True(Part("Glow").enabled);
            // Destroying the model re-enables only what the swap hid, so Mesh and Skin come back
            // while Off stays disabled.
            Object.Destroy(Model(skull).gameObject);
            Assert.True(Part("Mesh").enabled);
            Assert.True(Part("Skin").enabled);
            Assert.False(Part("Off").enabled);
        }

        [Fact]
        public void SkullsWithoutARendererToAnchorOnAreLeftAlone()
        {
            GameObject bare = null, unset = null;
            Load(() =>
            {
                // Both objects are built with Item rather than Skull. Neither gets a model, and
                // both keep their renderers enabled.
                bare = Item(ItemType.SkullBlue);
                bare.AddComponent<MeshRenderer>();
                unset = Item(ItemType.SkullRed);
                unset.AddComponent<ModifyMaterial>();
                Child(unset, "Mesh").AddComponent<MeshRenderer>();
            });

            Assert.Null(Model(bare));
            Assert.Null(Model(unset));
            Assert.True(bare.GetComponent<MeshRenderer>().enabled);
            Assert.True(unset.GetComponentInChildren<MeshRenderer>().enabled);
        }

        [Fact]
        public void CopiesAreSwappedAtOnceOthersAtTheNextSweepAndNoneTwice()
        {
            // The skull is created after Load, so no scene-load sweep covers it. Only the copy
            // made through CreateCopy is swapped immediately.
            Load(() => { });
            GameObject skull = Skull(ItemType.SkullRed);
            ItemIdentifier copy = skull.GetComponent<ItemIdentifier>().CreateCopy();

            Assert.Equal("Gentildonna", ModelName(copy.gameObject));
            Assert.Null(Model(skull));
            // Two half-second frames reach a periodic sweep, which swaps the original, and the
            // copy still has its model afterwards.
            Time.Frame(0.5f);
            Time.Frame(0.5f);
            Assert.Equal("Gentildonna", ModelName(skull));
            Assert.NotNull(Model(copy.gameObject));
        }

        [Fact]
        public void AMissingModelWarnsOnceAndLeavesItsItemsAlone()
        {
            // Both skulls point at a model the bundle lacks. The warning is expected once across
            // two items, the scene sweep and a timed sweep.
            Set("blueSkull", Character.Vivlos);
            Set("redSkull", Character.Vivlos);
            GameObject blue = null, red = null;
            Load(() => { blue = Skull(ItemType.SkullBlue); red = Skull(ItemType.SkullRed); });
            Time.Frame(0.5f);

            Assert.Null(Model(blue));
            Assert.True(red.GetComponentInChildren<MeshRenderer>().enabled);
            Assert.Equal(1, TimesLogged("[Warning:Umamusume Skulls] Model 'Vivlos' missing from the bundle."));
        }
    }

    public class RocketTests : PluginTest
    {
        /// <summary>
        /// A shot whose mesh sits on a child two units up.
        /// </summary>
        private static Grenade Fire(bool rocket, float scale = 0.5f)
        {
            var shot = new GameObject("Shot");
            // The shot's root scale is divided out of the model's local scale in the expected
            // values below.
            shot.transform.localScale = Vector3.one * scale;
            GameObject body = Child(shot, "Body");
            body.transform.localPosition = new Vector3(0f, 2f, 0f);
            body.AddComponent<MeshRenderer>();
            Grenade grenade = shot.AddComponent<Grenade>();
            grenade.rocket = rocket;
            return grenade;
        }

        [Fact]
        public void ARocketCarriesItsModelSizedLikeTheSkullsOverItsMeshAndKeepsItsMaterials()
        {
            // Blue and red skulls are sized 2 and 3. The rocket expectation uses only the 2, so
            // the blue skull's size is the one carried over.
            Load(() => { Skull(ItemType.SkullBlue, 2f); Skull(ItemType.SkullRed, 3f); });
            Grenade rocket = Fire(true);
            Time.Frame(0.01f);
            Transform model = Model(rocket.gameObject), body = rocket.transform.Find("Body");

            Assert.Same(rocket.transform, model.parent);
            AssertNear(new Vector3(-85f, 180f, 0f), model.localRotation.eulerAngles);
            // 0.3485 × 2 × 1.8 / 0.5 = 2.5092 per axis: the skull model scale, times the blue
            // skull's size, times 1.8, divided by the shot's 0.5 scale.
            AssertNear(Vector3.one * (0.3485f * 2f * 1.8f / 0.5f), model.localScale);
            // The model sits at the Body child's world position rather than at the shot's origin.
            AssertNear(body.position, model.position);
            Assert.False(body.GetComponent<MeshRenderer>().enabled);
            // Every renderer's object gets a TextureOverWatch after the swap. A frame later the
            // model must have none, so it keeps its own materials.
            foreach (Renderer r in rocket.GetComponentsInChildren<Renderer>(true)) r.gameObject.AddComponent<TextureOverWatch>();
            Time.Frame(0.01f);
            Assert.Null(model.GetComponent<TextureOverWatch>());
            Assert.Equal("OguriCap", ModelName(rocket.gameObject));
        }

        [Fact]
        public void ASceneLoadForgetsTheSkullScale()
        {
            Load(() => Skull(ItemType.SkullBlue, 2f));
            // The second Load drops the size of 2 recorded in the first. With shot scale 1 the
            // expected size becomes 0.3485 × 5.4 × 1.8 ≈ 3.3874.
            Load(() => { });
            Grenade rocket = Fire(true, 1f);
            Time.Frame(0.01f);
            AssertNear(Vector3.one * (0.3485f * 5.4f * 1.8f), Model(rocket.gameObject).localScale);
        }

        [Fact]
        public void GrenadesRocketsWithNothingToHideAndRocketsWhileTheSwapIsOffAreLeftAlone()
        {
            Load(() => { });
            // grenade is not a rocket, and hidden's only mesh renderer is switched off before the
            // frame, so neither has anything to replace.
            Grenade grenade = Fire(false), hidden = Fire(true);
            hidden.GetComponentInChildren<MeshRenderer>().enabled = false;
            Time.Frame(0.01f);
            Assert.All(new[] { grenade, hidden }, g => Assert.Null(Model(g.gameObject)));
            // A rocket fired after swapRocket is turned off gets no model and keeps its renderer
            // enabled.
            Set("swapRocket", false);
            Grenade off = Fire(true);
            Time.Frame(0.01f);

            Assert.Null(Model(off.gameObject));
            Assert.True(grenade.GetComponentInChildren<MeshRenderer>().enabled);
            Assert.True(off.GetComponentInChildren<MeshRenderer>().enabled);
        }
    }

    public class PickupLineTests : PluginTest
    {
        /// <summary>
        /// Searches inactive objects too. SingleOrDefault throws if more than one voice exists,
        /// which fails the test.
        /// </summary>
        private static AudioSource Voice() => Object.FindObjectsOfType<AudioSource>(true).SingleOrDefault(s => s.name == "UmamusumeSkullVoice");

        [Fact]
        public void PickingUpASwappedItemPlaysItsLineUntilHalfASecondAfterItsEnd()
        {
            GameObject skull = null, torch = null;
            Load(() => { skull = Skull(ItemType.SkullBlue); torch = Item(ItemType.Torch); });
            // The position set before pickup must be copied to the voice object.
            skull.transform.position = new Vector3(1f, 2f, 3f);
            skull.GetComponent<ItemIdentifier>().PickUp();
            AudioSource voice = Voice();

            Assert.Equal("VerxinaPickup", voice.clip.name);
            AssertNear(new Vector3(1f, 2f, 3f), voice.transform.position);
            // A spatialBlend of 0 plays the line fully 2D.
            Assert.Equal(0f, voice.spatialBlend);
            Assert.Equal("SFX", voice.outputAudioMixerGroup.name);
            Assert.True(voice.isPlaying);
            // The voice must still exist at 2.4 s and be gone by 2.6 s, so the clip's end plus
            // half a second falls between the two.
            Time.Frame(2.4f);
            Assert.NotNull(Voice());
            Time.Frame(0.2f);
            Assert.Null(Voice());
            // The torch pickup also plays a line, but its voice ends up with no mixer group
            // assigned.
            torch.GetComponent<ItemIdentifier>().PickUp();
            Assert.Null(Voice().outputAudioMixerGroup);
        }

        [Fact]
        public void NoLineWhenLinesAreOffTheSwapIsOffOrTheClipIsMissing()
        {
            GameObject blue = null, red = null, torch = null;
            Load(() => { blue = Skull(ItemType.SkullBlue); red = Skull(ItemType.SkullRed); torch = Item(ItemType.Torch); });
            // Each pickup is blocked by a different rule. Red's swap is off, the torch points at a
            // character the bundle lacks, and blue is picked up only after pickupLines is off.
            Set("swapRed", false);
            Set("torch", Character.Vivlos);
            red.GetComponent<ItemIdentifier>().PickUp();
            torch.GetComponent<ItemIdentifier>().PickUp();
            Set("pickupLines", false);
            blue.GetComponent<ItemIdentifier>().PickUp();

            Assert.Null(Voice());
        }
    }

    public class SettingsTests : PluginTest
    {
        [Fact]
        public void ThePageShowsItsIconAndFieldsWithTheirStartValuesAndLabels()
        {
            Assert.Equal("com.example.umamusumeskulls", Page.guid);
            // The page icon must come through at 64 by 64.
            Assert.Equal(64f, Page.image.rect.width);
            Assert.Equal(64f, Page.image.rect.height);
            Assert.Equal(new[]
            {
                "Swap Blue Skull: True", "Blue Skull: Verxina", "Swap Red Skull: True", "Red Skull: Gentildonna",
                "Swap Torch: True", "Torch: TamamoCross", "Swap Rocket: False", "Rocket: Vodka (greyed)", "Enable Pickup Lines: True",
            }, StartPage);
            // The start log never names the greyed rocket default, so no rocket model is loaded
            // while its swap is off.
            Assert.DoesNotContain("Vodka", StartLog);
            TMP_Dropdown picker = Page.rootPanel.Open().GetComponentInChildren<TMP_Dropdown>();
            // There is one option per Character value, indexed by the enum's integer, with
            // suffixed values shown under readable labels.
            Assert.Equal(Enum.GetValues(typeof(Character)).Length, picker.options.Count);
            Assert.Equal("Admire Vega (Christmas)", picker.options[(int)Character.AdmireVega_46]);
            Assert.Equal("Verxina", picker.options[(int)Character.Verxina]);
        }

        [Fact]
        public void ChangesAreSavedUnderTheirKeys()
        {
            Set("blueSkull", Character.GoldShip_30);
            Set("swapTorch", false);
            // Set writes through to the config file at once. Enums are saved by value name and
            // booleans as True or False.
            string[] saved = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "config", "com.example.umamusumeskulls.cfg"));
            Assert.Contains("blueSkull=GoldShip_30", saved);
            Assert.Contains("swapTorch=False", saved);
        }

        [Fact]
        public void PickingLoadsTheCharacterAndClearsEveryModelUntilTheNextSweep()
        {
            GameObject blue = null, red = null;
            Load(() => { blue = Skull(ItemType.SkullBlue); red = Skull(ItemType.SkullRed); });
            Set("blueSkull", Character.Vivlos_30);
            // The warning appears as soon as the pick is made, so picking loads the character
            // immediately.
            Assert.Contains("Model 'Vivlos_30' missing", TakeLog());
            Set("blueSkull", Character.GoldShip_30);
            // A successful pick clears every model, including red's, which did not change, and
            // re-enables the original renderers.
            Assert.Null(Model(red));
            Assert.True(blue.GetComponentInChildren<MeshRenderer>().enabled);
            // The next sweep restores red and applies the newly picked blue model.
            Time.Frame(0.5f);
            Assert.Equal("GoldShip_30", ModelName(blue));
            Assert.Equal("Gentildonna", ModelName(red));
        }

        [Fact]
        public void ASwapTurnedOffGreysItsPickerAndLeavesItsItemsOriginalUntilTurnedOn()
        {
            GameObject blue = null, red = null;
            Load(() => { blue = Skull(ItemType.SkullBlue); red = Skull(ItemType.SkullRed); });
            TMP_Dropdown picker = Page.rootPanel.Open().GetComponentInChildren<TMP_Dropdown>();
            Set("swapBlue", false);
            // Turning one swap off greys its picker and clears every model at once. The following
            // sweep restores only red.
            Assert.False(picker.interactable);
            Assert.Null(Model(red));
            Time.Frame(0.5f);
            Assert.Null(Model(blue));
            Assert.Equal("Gentildonna", ModelName(red));
            Set("swapBlue", true);
            // Turning it back on makes the picker interactive again, and the next sweep gives blue
            // its model.
            Assert.True(picker.interactable);
            Time.Frame(0.5f);
            Assert.Equal("Verxina", ModelName(blue));
        }
    }

    public class WideDropdownTests : PluginTest
    {
        private static RectTransform ShowList(TMP_Dropdown dropdown)
        {
            dropdown.Show();
            // Show builds the list as a child named Dropdown List, which is the RectTransform
            // measured below.
            return (RectTransform)dropdown.transform.Find("Dropdown List");
        }

        [Fact]
        public void ACharacterPickersListGrowsLeftwardToFitItsWidestLabel()
        {
            RectTransform list = ShowList(Page.rootPanel.Open().GetComponentInChildren<TMP_Dropdown>());

            // 37 characters at the stand-in's 12 units each, and 24 of padding, from a 300-wide list.
            Assert.Equal(300f - 468f, list.offsetMin.x);
            // The right edge stays at 300 while the left edge moves to -168, widening the list to
            // 468 toward the left.
            Assert.Equal(300f, list.offsetMax.x);
        }

        [Fact]
        public void ListsThatFitAndOtherDropdownsKeepTheirWidth()
        {
            TMP_Dropdown picker = Page.rootPanel.Open().GetComponentInChildren<TMP_Dropdown>();
            ((RectTransform)picker.transform).offsetMax = new Vector2(1000f, 40f);
            // plain is not a character picker, so its list keeps its 100 width despite the long
            // label.
            TMP_Dropdown plain = new GameObject("Plain", typeof(RectTransform)).AddComponent<TMP_Dropdown>();
            ((RectTransform)plain.transform).offsetMax = new Vector2(100f, 40f);
            plain.options.Add("A label much wider than its dropdown");

            Assert.Equal(1000f, ShowList(picker).rect.width);
            Assert.Equal(100f, ShowList(plain).rect.width);
        }
    }
}
