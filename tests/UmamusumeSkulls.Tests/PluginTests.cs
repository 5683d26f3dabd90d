using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace UmamusumeSkulls.Tests
{
    public class StartTests : PluginTest
    {
        [Fact]
        public void LoadedAsBepInExLoadsItThePageShowsAndABlueSkullCarriesVerxina()
        {
            Assert.Equal("Umamusume Skulls", Page.displayName);
            GameObject skull = null;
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
                Child(torch, "Flame").AddComponent<MeshRenderer>();
                rootTorch = Item(ItemType.Torch);
                rootTorch.AddComponent<MeshRenderer>();
                other = Item(ItemType.None);
                other.AddComponent<MeshRenderer>();
            });

            Assert.Equal("Gentildonna", ModelName(red));
            AssertPlaced(Model(blue), blue.transform.Find("Mesh"), new Vector3(0.0037f, 0.0037f, -0.0942f), new Vector3(70f, 180f, 180f), 0.3485f);
            AssertPlaced(Model(torch), torch.transform, new Vector3(0.0106f, -0.5699f, 0.0561f), new Vector3(5f, 93f, 0f), 1.7696f);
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
                Child(skull, "Skin").AddComponent<SkinnedMeshRenderer>();
                Child(skull, "Glow").AddComponent<Renderer>();
                Child(skull, "Off").AddComponent<MeshRenderer>().enabled = false;
            });
            Renderer Part(string name) => skull.transform.Find(name).GetComponent<Renderer>();

            Assert.False(Part("Skin").enabled);
            Assert.True(Part("Glow").enabled);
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
            Load(() => { });
            GameObject skull = Skull(ItemType.SkullRed);
            ItemIdentifier copy = skull.GetComponent<ItemIdentifier>().CreateCopy();

            Assert.Equal("Gentildonna", ModelName(copy.gameObject));
            Assert.Null(Model(skull));
            Time.Frame(0.5f);
            Time.Frame(0.5f);
            Assert.Equal("Gentildonna", ModelName(skull));
            Assert.NotNull(Model(copy.gameObject));
        }

        [Fact]
        public void AMissingModelWarnsOnceAndLeavesItsItemsAlone()
        {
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
}
