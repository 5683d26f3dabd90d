using System.Linq;
using UnityEngine;
using Xunit;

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
}
