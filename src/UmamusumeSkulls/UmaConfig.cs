/*
 * Builds this mod's in-game settings menu and exposes the chosen values to the rest of the mod.
 * Build creates an on/off toggle and a character dropdown for each of the blue skull, red skull,
 * torch and rocket, plus a pickup-lines toggle. Link wires each pair so the dropdown is greyed out
 * while its toggle is off. Any change to a pair preloads the chosen character through
 * UmamusumeSkullsPlugin.Preload and clears Replacer's cached replacements. The properties and
 * PreloadSelected read the fields directly, so Build must run before any of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PluginConfig.API;
using PluginConfig.API.Fields;
using UnityEngine;

namespace UmamusumeSkulls
{
    internal static class UmaConfig
    {
        /// <summary>
        /// Manifest resource name of the embedded menu icon. It must match the embedded file's
        /// logical name: GetManifestResourceStream returns null for an unknown name, and LoadIcon
        /// would then fail at CopyTo.
        /// </summary>
        private const string IconResource = "UmamusumeSkulls.Resources.icon.png";
        /// <summary>
        /// The menu created by Build. It is assigned once there and kept so the menu and its image
        /// stay referenced for the life of the mod.
        /// </summary>
        private static PluginConfigurator configurator;

        /// <summary>
        /// Per-slot swap toggles. Each stays null until Build runs, so the Enabled properties throw
        /// if read earlier.
        /// </summary>
        private static BoolField swapBlue;
        private static BoolField swapRed;
        private static BoolField swapTorch;
        private static BoolField swapRocket;
        /// <summary>
        /// Global toggle read through PickupLinesEnabled. Unlike the four swap toggles, it has no
        /// paired dropdown and is not passed to Link.
        /// </summary>
        private static BoolField pickupLines;

        /// <summary>
        /// Per-slot character dropdowns. Each is paired with the toggle of the same slot in Build's
        /// Link calls.
        /// </summary>
        private static EnumField<Character> blueSkull;
        private static EnumField<Character> redSkull;
        private static EnumField<Character> torch;
        private static EnumField<Character> rocket;

        /// <summary>
        /// Each property reads the field's current value on every access rather than a cached copy,
        /// so callers always see the latest menu state.
        /// </summary>
        internal static bool BlueEnabled => swapBlue.value;
        internal static bool RedEnabled => swapRed.value;
        internal static bool TorchEnabled => swapTorch.value;
        internal static bool RocketEnabled => swapRocket.value;
        internal static bool PickupLinesEnabled => pickupLines.value;

        /// <summary>
        /// These return the selected character even while the slot's toggle is off, so callers
        /// should check the matching Enabled property first, as PreloadSelected does.
        /// </summary>
        internal static Character Blue => blueSkull.value;
        internal static Character Red => redSkull.value;
        internal static Character Torch => torch.value;
        internal static Character Rocket => rocket.value;

        /// <summary>
        /// Turns the embedded PNG into a sprite for the menu header. The image is decoded in full
        /// each time this is called.
        /// </summary>
        private static Sprite LoadIcon()
        {
            // The resource stream is copied into a MemoryStream because Texture2D.LoadImage takes
            // a byte array, not a stream.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(IconResource))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                // The 2x2 size is only a starting size; LoadImage replaces the texture's
                // dimensions with those of the decoded image.
                var texture = new Texture2D(2, 2);
                texture.LoadImage(memory.ToArray());
                // The sprite rectangle covers the whole loaded texture, and the (0.5, 0.5) pivot
                // puts the sprite's origin at its centre.
                return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }

        /// <summary>
        /// Creates the menu and all its fields, then wires each toggle to its dropdown. It must run
        /// once before anything reads the properties or calls PreloadSelected.
        /// </summary>
        internal static void Build()
        {
            // The second argument is this menu's identifier, separate from the visible title in
            // the first argument.
            configurator = PluginConfigurator.Create("Umamusume Skulls", "com.example.umamusumeskulls");
            configurator.image = LoadIcon();

            // Every field below is attached directly to the root panel, so the menu has no
            // sub-panels.
            var panel = configurator.rootPanel;

            // The third constructor argument is the key the field's value is saved under, and
            // defaultValue applies only when nothing has been saved. Renaming a key loses the
            // user's stored choice for that field.
            swapBlue = new BoolField(panel, "Swap Blue Skull", "swapBlue", defaultValue: true);
            blueSkull = new EnumField<Character>(panel, "Blue Skull", "blueSkull", defaultValue: Character.Verxina);

            swapRed = new BoolField(panel, "Swap Red Skull", "swapRed", defaultValue: true);
            redSkull = new EnumField<Character>(panel, "Red Skull", "redSkull", defaultValue: Character.Gentildonna);

            swapTorch = new BoolField(panel, "Swap Torch", "swapTorch", defaultValue: true);
            torch = new EnumField<Character>(panel, "Torch", "torch", defaultValue: Character.TamamoCross);

            swapRocket = new BoolField(panel, "Swap Rocket", "swapRocket", defaultValue: true);
            rocket = new EnumField<Character>(panel, "Rocket", "rocket", defaultValue: Character.OguriCap);

            pickupLines = new BoolField(panel, "Enable Pickup Lines", "pickupLines", defaultValue: true);

            // Linking happens after all fields exist, so each toggle's value read inside Link is
            // already its loaded value, not just its default.
            Link(swapBlue, blueSkull);
            Link(swapRed, redSkull);
            Link(swapTorch, torch);
            Link(swapRocket, rocket);
        }

        /// <summary>
        /// Connects one toggle to one dropdown. It gives the dropdown readable labels, sets its
        /// starting enabled state, and adds handlers for both controls. Each call adds new
        /// handlers, so calling it twice for the same pair would preload and clear twice per
        /// change.
        /// </summary>
        private static void Link(BoolField toggle, EnumField<Character> field)
        {
            // Every entry in DisplayNames is applied to this dropdown. An enum member with no
            // entry keeps the label the library gives it by default.
            foreach (var pair in DisplayNames)
            {
                field.SetEnumDisplayName(pair.Key, pair.Value);
            }

            // This sets the starting state once. For example, if swapRocket was saved as false,
            // the rocket dropdown opens greyed out.
            field.interactable = toggle.value;
            // When the dropdown changes, the newly picked character (evt.value) is preloaded and
            // the replacement cache is cleared, so the next lookup uses the new choice. This runs
            // even if the slot's toggle is off, since the handler does not check it.
            field.onValueChange += evt =>
            {
                UmamusumeSkullsPlugin.Preload(evt.value);
                Replacer.ClearReplacements();
            };
            // When the toggle changes, the dropdown is enabled or disabled to match. The cache is
            // cleared in both directions so replacements stop or start at once.
            toggle.onValueChange += evt =>
            {
                field.interactable = evt.value;
                // Preloading happens only when a slot is turned on. For example, re-enabling the
                // torch with its default selection preloads TamamoCross, while turning it off
                // preloads nothing.
                if (evt.value)
                {
                    UmamusumeSkullsPlugin.Preload(field.value);
                }
                Replacer.ClearReplacements();
            };
        }

        /// <summary>
        /// Preloads the character for each slot whose toggle is on and skips disabled slots. If two
        /// enabled slots pick the same character, Preload is called once for each slot.
        /// </summary>
        internal static void PreloadSelected()
        {
            if (BlueEnabled) { UmamusumeSkullsPlugin.Preload(Blue); }
            if (RedEnabled) { UmamusumeSkullsPlugin.Preload(Red); }
            if (TorchEnabled) { UmamusumeSkullsPlugin.Preload(Torch); }
            if (RocketEnabled) { UmamusumeSkullsPlugin.Preload(Rocket); }
        }

        /// <summary>
        /// Maps each Character member to the label shown in every dropdown, and Link copies it into
        /// all four. Members with a numeric suffix are outfit variants, labelled with the base name
        /// plus a parenthesised outfit. A duplicate key would make the initializer's Add throw,
        /// which would break UmaConfig's static initialization, so each member must appear only
        /// once.
        /// </summary>
        private static readonly Dictionary<Character, string> DisplayNames = new Dictionary<Character, string>
        {
            { Character.AdmireGroove, "Admire Groove" },
            { Character.AdmireVega, "Admire Vega" },
            { Character.AdmireVega_46, "Admire Vega (Christmas)" },
            { Character.AgnesDigital, "Agnes Digital" },
            { Character.AgnesDigital_40, "Agnes Digital (Halloween)" },
            { Character.AgnesTachyon, "Agnes Tachyon" },
            { Character.AgnesTachyon_02, "Agnes Tachyon (Sigma Experiment)" },
            { Character.AgnesTachyon_30, "Agnes Tachyon (Summer)" },
            { Character.AirGroove, "Air Groove" },
            { Character.AirGroove_26, "Air Groove (Wedding)" },
            { Character.AirGroove_40, "Air Groove (Halloween)" },
            { Character.AirMessiah, "Air Messiah" },
            { Character.AirShakur, "Air Shakur" },
            { Character.AirShakur_40, "Air Shakur (Halloween)" },
            { Character.AlmondEye, "Almond Eye" },
            { Character.AstonMachan, "Aston Machan" },
            { Character.AstonMachan_13, "Aston Machan (Valentine)" },
            { Character.BambooMemory, "Bamboo Memory" },
            { Character.BambooMemory_23, "Bamboo Memory (Ultra Marine)" },
            { Character.BikoPegasus, "Biko Pegasus" },
            { Character.BiwaHayahide, "Biwa Hayahide" },
            { Character.BiwaHayahide_02, "Biwa Hayahide (Engineered Victory)" },
            { Character.BiwaHayahide_46, "Biwa Hayahide (Christmas)" },
            { Character.BubbleGumFellow, "Bubble Gum Fellow" },
            { Character.BubbleGumFellow_10, "Bubble Gum Fellow (New Year)" },
            { Character.BuenaVista, "Buena Vista" },
            { Character.CalstoneLightO, "Calstone Light O" },
            { Character.Cesario, "Cesario" },
            { Character.Cesario_26, "Cesario (Wedding)" },
            { Character.ChevalGrand, "Cheval Grand" },
            { Character.ChevalGrand_30, "Cheval Grand (Summer)" },
            { Character.ChronoGenesis, "Chrono Genesis" },
            { Character.CopanoRickey, "Copano Rickey" },
            { Character.CopanoRickey_50, "Copano Rickey (Lucky Charm)" },
            { Character.CurrenBouquetdOr, "Curren Bouquetd'or" },
            { Character.CurrenChan, "Curren Chan" },
            { Character.CurrenChan_26, "Curren Chan (Wedding)" },
            { Character.DaiichiRuby, "Daiichi Ruby" },
            { Character.DaiichiRuby_20, "Daiichi Ruby (Ballroom)" },
            { Character.DaitakuHelios, "Daitaku Helios" },
            { Character.DaitakuHelios_20, "Daitaku Helios (Ballroom)" },
            { Character.DaiwaScarlet, "Daiwa Scarlet" },
            { Character.DaiwaScarlet_02, "Daiwa Scarlet (Smalt Gale)" },
            { Character.DaiwaScarlet_46, "Daiwa Scarlet (Christmas)" },
            { Character.DantsuFlame, "Dantsu Flame" },
            { Character.DaringHeart, "Daring Heart" },
            { Character.DaringTact, "Daring Tact" },
            { Character.DreamJourney, "Dream Journey" },
            { Character.DreamJourney_46, "Dream Journey (Christmas)" },
            { Character.Duramente, "Duramente" },
            { Character.Duramente_40, "Duramente (Halloween)" },
            { Character.EishinFlash, "Eishin Flash" },
            { Character.EishinFlash_13, "Eishin Flash (Valentine)" },
            { Character.EishinFlash_30, "Eishin Flash (Summer)" },
            { Character.ElCondorPasa, "El Condor Pasa" },
            { Character.ElCondorPasa_16, "El Condor Pasa (Fantasy)" },
            { Character.EspoirCity, "Espoir City" },
            { Character.Fenomeno, "Fenomeno" },
            { Character.Fenomeno_23, "Fenomeno (Purple Flame)" },
            { Character.FineMotion, "Fine Motion" },
            { Character.FineMotion_02, "Fine Motion (Noodle Legend)" },
            { Character.FineMotion_26, "Fine Motion (Wedding)" },
            { Character.ForeverYoung, "Forever Young" },
            { Character.FujiKiseki, "Fuji Kiseki" },
            { Character.FujiKiseki_20, "Fuji Kiseki (Ballroom)" },
            { Character.FujiKiseki_50, "Fuji Kiseki (Blanche Etoile)" },
            { Character.FusaichiPandora, "Fusaichi Pandora" },
            { Character.FusaichiPandora_30, "Fusaichi Pandora (Summer)" },
            { Character.Gentildonna, "Gentildonna" },
            { Character.Gentildonna_26, "Gentildonna (Wedding)" },
            { Character.GoldCity, "Gold City" },
            { Character.GoldCity_02, "Gold City (Boho Flare)" },
            { Character.GoldCity_43, "Gold City (Cosmos Danzatrice)" },
            { Character.GoldShip, "Gold Ship" },
            { Character.GoldShip_02, "Gold Ship (La Mode 564)" },
            { Character.GoldShip_30, "Gold Ship (Summer)" },
            { Character.GranAlegria, "Gran Alegria" },
            { Character.GrassWonder, "Grass Wonder" },
            { Character.GrassWonder_02, "Grass Wonder (Blue Flame)" },
            { Character.GrassWonder_16, "Grass Wonder (Fantasy)" },
            { Character.HaruUrara, "Haru Urara" },
            { Character.HaruUrara_10, "Haru Urara (New Year)" },
            { Character.HishiAkebono, "Hishi Akebono" },
            { Character.HishiAkebono_40, "Hishi Akebono (Halloween)" },
            { Character.HishiAmazon, "Hishi Amazon" },
            { Character.HishiAmazon_26, "Hishi Amazon (Wedding)" },
            { Character.HishiMiracle, "Hishi Miracle" },
            { Character.HishiMiracle_23, "Hishi Miracle (Happy Little Notes)" },
            { Character.HokkoTarumae, "Hokko Tarumae" },
            { Character.HokkoTarumae_30, "Hokko Tarumae (Summer)" },
            { Character.IkunoDictus, "Ikuno Dictus" },
            { Character.IkunoDictus_10, "Ikuno Dictus (New Year)" },
            { Character.InariOne, "Inari One" },
            { Character.InariOne_43, "Inari One (Golden Field Dream)" },
            { Character.InesFujin, "Ines Fujin" },
            { Character.InesFujin_02, "Ines Fujin (Hello Hello Island)" },
            { Character.InesFujin_13, "Ines Fujin (Valentine)" },
            { Character.JunglePocket, "Jungle Pocket" },
            { Character.JunglePocket_50, "Jungle Pocket (Vermilion Head)" },
            { Character.KSMiracle, "K.S.Miracle" },
            { Character.KSMiracle_23, "K.S.Miracle (Autumn Andante)" },
            { Character.KatsuragiAce, "Katsuragi Ace" },
            { Character.KatsuragiAce_10, "Katsuragi Ace (New Year)" },
            { Character.KawakamiPrincess, "Kawakami Princess" },
            { Character.KawakamiPrincess_43, "Kawakami Princess (Suikan Nadeshiko)" },
            { Character.KingHalo, "King Halo" },
            { Character.KingHalo_26, "King Halo (Wedding)" },
            { Character.KingHalo_50, "King Halo (Cheerleader)" },
            { Character.KitasanBlack, "Kitasan Black" },
            { Character.KitasanBlack_02, "Kitasan Black (Final Blossom)" },
            { Character.KitasanBlack_10, "Kitasan Black (New Year)" },
            { Character.LovesOnlyYou, "Loves Only You" },
            { Character.LovesOnlyYou_02, "Loves Only You (Love-Linked Aster)" },
            { Character.LuckyLilac, "Lucky Lilac" },
            { Character.ManhattanCafe, "Manhattan Cafe" },
            { Character.ManhattanCafe_13, "Manhattan Cafe (Valentine)" },
            { Character.ManhattanCafe_26, "Manhattan Cafe (Wedding)" },
            { Character.MarcheLorraine, "Marche Lorraine" },
            { Character.Maruzensky, "Maruzensky" },
            { Character.Maruzensky_10, "Maruzensky (New Year)" },
            { Character.Maruzensky_30, "Maruzensky (Summer)" },
            { Character.MarvelousSunday, "Marvelous Sunday" },
            { Character.MarvelousSunday_40, "Marvelous Sunday (Halloween)" },
            { Character.Matikanefukukitaru, "Matikanefukukitaru" },
            { Character.Matikanefukukitaru_23, "Matikanefukukitaru (Lucky Omen)" },
            { Character.Matikanetannhauser, "Matikanetannhauser" },
            { Character.Matikanetannhauser_50, "Matikanetannhauser (Blue Turbulence)" },
            { Character.MayanoTopGun, "Mayano Top Gun" },
            { Character.MayanoTopGun_26, "Mayano Top Gun (Wedding)" },
            { Character.MayanoTopGun_40, "Mayano Top Gun (Halloween)" },
            { Character.MeishoDoto, "Meisho Doto" },
            { Character.MeishoDoto_40, "Meisho Doto (Halloween)" },
            { Character.MejiroArdan, "Mejiro Ardan" },
            { Character.MejiroArdan_20, "Mejiro Ardan (Ballroom)" },
            { Character.MejiroBright, "Mejiro Bright" },
            { Character.MejiroBright_30, "Mejiro Bright (Summer)" },
            { Character.MejiroBright_46, "Mejiro Bright (Christmas)" },
            { Character.MejiroDober, "Mejiro Dober" },
            { Character.MejiroDober_23, "Mejiro Dober (Vacances Saphir)" },
            { Character.MejiroMcQueen, "Mejiro McQueen" },
            { Character.MejiroMcQueen_02, "Mejiro McQueen (End of the Sky)" },
            { Character.MejiroMcQueen_30, "Mejiro McQueen (Summer)" },
            { Character.MejiroPalmer, "Mejiro Palmer" },
            { Character.MejiroPalmer_46, "Mejiro Palmer (Christmas)" },
            { Character.MejiroRamonu, "Mejiro Ramonu" },
            { Character.MejiroRamonu_26, "Mejiro Ramonu (Wedding)" },
            { Character.MejiroRyan, "Mejiro Ryan" },
            { Character.MejiroRyan_13, "Mejiro Ryan (Valentine)" },
            { Character.MihonoBourbon, "Mihono Bourbon" },
            { Character.MihonoBourbon_13, "Mihono Bourbon (Valentine)" },
            { Character.MrCB, "Mr. C.B." },
            { Character.MrCB_10, "Mr. C.B. (New Year)" },
            { Character.NakayamaFesta, "Nakayama Festa" },
            { Character.NakayamaFesta_46, "Nakayama Festa (Christmas)" },
            { Character.NaritaBrian, "Narita Brian" },
            { Character.NaritaBrian_02, "Narita Brian (Hungry Wolf)" },
            { Character.NaritaTaishin, "Narita Taishin" },
            { Character.NaritaTaishin_02, "Narita Taishin (Stray Light Override)" },
            { Character.NaritaTaishin_16, "Narita Taishin (Fantasy)" },
            { Character.NaritaTopRoad, "Narita Top Road" },
            { Character.NaritaTopRoad_02, "Narita Top Road (Dragon Soup Legend)" },
            { Character.NaritaTopRoad_46, "Narita Top Road (Christmas)" },
            { Character.NeoUniverse, "Neo Universe" },
            { Character.NeoUniverse_23, "Neo Universe (Like ZEER)" },
            { Character.NiceNature, "Nice Nature" },
            { Character.NiceNature_10, "Nice Nature (New Year)" },
            { Character.NiceNature_50, "Nice Nature (Run & Win)" },
            { Character.NishinoFlower, "Nishino Flower" },
            { Character.NishinoFlower_26, "Nishino Flower (Wedding)" },
            { Character.NoReason, "No Reason" },
            { Character.NorthFlight, "North Flight" },
            { Character.NorthFlight_20, "North Flight (Ballroom)" },
            { Character.OguriCap, "Oguri Cap" },
            { Character.OguriCap_02, "Oguri Cap (Cinderella Gray)" },
            { Character.OguriCap_46, "Oguri Cap (Christmas)" },
            { Character.RedDesire, "Red Desire" },
            { Character.RheinKraft, "Rhein Kraft" },
            { Character.RheinKraft_02, "Rhein Kraft (Eternal Fairytale)" },
            { Character.RiceShower, "Rice Shower" },
            { Character.RiceShower_02, "Rice Shower (Yummy Dreamy Fairy)" },
            { Character.RiceShower_40, "Rice Shower (Halloween)" },
            { Character.RoseKingdom, "Rose Kingdom" },
            { Character.RoyceAndRoyce, "Royce and Royce" },
            { Character.SakuraBakushinO, "Sakura Bakushin O" },
            { Character.SakuraBakushinO_20, "Sakura Bakushin O (Ballroom)" },
            { Character.SakuraBakushinO_50, "Sakura Bakushin O (Red Hot Leader)" },
            { Character.SakuraChiyonoO, "Sakura Chiyono O" },
            { Character.SakuraChiyonoO_20, "Sakura Chiyono O (Ballroom)" },
            { Character.SakuraLaurel, "Sakura Laurel" },
            { Character.SakuraLaurel_10, "Sakura Laurel (New Year)" },
            { Character.SatonoCrown, "Satono Crown" },
            { Character.SatonoCrown_30, "Satono Crown (Summer)" },
            { Character.SatonoDiamond, "Satono Diamond" },
            { Character.SatonoDiamond_02, "Satono Diamond (Chevalier Bleu)" },
            { Character.SatonoDiamond_10, "Satono Diamond (New Year)" },
            { Character.SeekingThePearl, "Seeking the Pearl" },
            { Character.SeekingThePearl_40, "Seeking the Pearl (Halloween)" },
            { Character.SeiunSky, "Seiun Sky" },
            { Character.SeiunSky_20, "Seiun Sky (Ballroom)" },
            { Character.SeiunSky_30, "Seiun Sky (Summer)" },
            { Character.ShinkoWindy, "Shinko Windy" },
            { Character.ShinkoWindy_23, "Shinko Windy (Chomp Chomp Scamp)" },
            { Character.SilenceSuzuka, "Silence Suzuka" },
            { Character.SilenceSuzuka_30, "Silence Suzuka (Summer)" },
            { Character.SiriusSymboli, "Sirius Symboli" },
            { Character.SiriusSymboli_02, "Sirius Symboli (Louve Stellaire)" },
            { Character.SmartFalcon, "Smart Falcon" },
            { Character.SmartFalcon_02, "Smart Falcon (Twilight Triumph)" },
            { Character.SmartFalcon_50, "Smart Falcon (Luminous Twirler)" },
            { Character.SoundsOfEarth, "Sounds of Earth" },
            { Character.SoundsOfEarth_13, "Sounds of Earth (Valentine)" },
            { Character.SpecialWeek, "Special Week" },
            { Character.SpecialWeek_02, "Special Week (Japan's Finest)" },
            { Character.SpecialWeek_30, "Special Week (Summer)" },
            { Character.StayGold, "Stay Gold" },
            { Character.StillInLove, "Still in Love" },
            { Character.SuperCreek, "Super Creek" },
            { Character.SuperCreek_40, "Super Creek (Halloween)" },
            { Character.SuperCreek_50, "Super Creek (Blessed Rain)" },
            { Character.SweepTosho, "Sweep Tosho" },
            { Character.SweepTosho_26, "Sweep Tosho (Wedding)" },
            { Character.SymboliKrisS, "Symboli Kris S" },
            { Character.SymboliKrisS_40, "Symboli Kris S (Halloween)" },
            { Character.SymboliRudolf, "Symboli Rudolf" },
            { Character.SymboliRudolf_40, "Symboli Rudolf (Halloween)" },
            { Character.SymboliRudolf_43, "Symboli Rudolf (Moonlit Archer)" },
            { Character.TMOperaO, "T.M. Opera O" },
            { Character.TMOperaO_10, "T.M. Opera O (New Year)" },
            { Character.TaikiShuttle, "Taiki Shuttle" },
            { Character.TaikiShuttle_13, "Taiki Shuttle (Valentine)" },
            { Character.TaikiShuttle_23, "Taiki Shuttle (Bubblegum Memories)" },
            { Character.TamamoCross, "Tamamo Cross" },
            { Character.TamamoCross_43, "Tamamo Cross (Raging Thunder)" },
            { Character.TaninoGimlet, "Tanino Gimlet" },
            { Character.TaninoGimlet_20, "Tanino Gimlet (Ballroom)" },
            { Character.TapDanceCity, "Tap Dance City" },
            { Character.TapDanceCity_20, "Tap Dance City (Ballroom)" },
            { Character.TokaiTeio, "Tokai Teio" },
            { Character.TokaiTeio_02, "Tokai Teio (Beyond the Horizon)" },
            { Character.TokaiTeio_43, "Tokai Teio (Purple Cloud Dream)" },
            { Character.TosenJordan, "Tosen Jordan" },
            { Character.TosenJordan_23, "Tosen Jordan (Aurore Vacances)" },
            { Character.TosenJordan_40, "Tosen Jordan (Halloween)" },
            { Character.Transcend, "Transcend" },
            { Character.Transcend_02, "Transcend (Twilight Neo Kagura)" },
            { Character.TsurumaruTsuyoshi, "Tsurumaru Tsuyoshi" },
            { Character.TwinTurbo, "Twin Turbo" },
            { Character.VictoirePisa, "Victoire Pisa" },
            { Character.Vivlos, "Vivlos" },
            { Character.Vivlos_30, "Vivlos (Summer)" },
            { Character.Vodka, "Vodka" },
            { Character.Vodka_46, "Vodka (Christmas)" },
            { Character.WinVariation, "Win Variation" },
            { Character.WinningTicket, "Winning Ticket" },
            { Character.WinningTicket_02, "Winning Ticket (Glorious Coat)" },
            { Character.WinningTicket_16, "Winning Ticket (Fantasy)" },
            { Character.WonderAcute, "Wonder Acute" },
            { Character.WonderAcute_02, "Wonder Acute (Hot Spring)" },
            { Character.YaenoMuteki, "Yaeno Muteki" },
            { Character.YaenoMuteki_50, "Yaeno Muteki (Black General Zen)" },
            { Character.YamaninZephyr, "Yamanin Zephyr" },
            { Character.YamaninZephyr_13, "Yamanin Zephyr (Valentine)" },
            { Character.YukinoBijin, "Yukino Bijin" },
            { Character.YukinoBijin_02, "Yukino Bijin (Harvest Princess)" },
            { Character.YukinoBijin_13, "Yukino Bijin (Valentine)" },
            { Character.ZennoRobRoy, "Zenno Rob Roy" },
            { Character.ZennoRobRoy_23, "Zenno Rob Roy (Inlaid Stories)" },
        };
    }
}
