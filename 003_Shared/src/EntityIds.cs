/*
 * Holds fixed GUID identifiers for the game's entity types as static readonly fields, so other
 * code can compare an entity's type id against a named value instead of a literal. Single ids are
 * grouped under headings by kind. Several collections then gather them for membership tests:
 * arrays for ore nodes, Fallen, satyrs, all creatures, walls and dungeon props; hash sets for
 * chests, supply crates, interactables and doors or keys; and a dictionary from crop entity ids to
 * crop key strings. Every value is built once by the static initializer, in textual order, the
 * first time any member of the class is touched.
 */
using System;
using System.Collections.Generic;

namespace Shared;

/// <summary>
/// Static field initializers run top to bottom on first access, and a field read before its own
/// initializer has run still holds Guid.Empty. Each derived collection therefore sits below every
/// field it lists. If a Guid.Parse string in this class is malformed, Parse throws FormatException
/// inside the type initializer, and every later access to EntityIds then fails with
/// TypeInitializationException.
/// </summary>
public static class EntityIds
{
    /// <summary>
    /// Guid.Parse reads the hyphenated 8-4-4-4-12 hex form, and Guid equality compares all 16
    /// bytes, so this id matches only an entity carrying exactly this value.
    /// </summary>
    public static readonly Guid PlayerBaseEntityGuid = Guid.Parse("ca3fbdc5-db45-438b-9fd8-a048ff27bd6a");

    // Resources / Props
    public static readonly Guid TreeEntityGuid = Guid.Parse("242b8d21-fc9b-4a91-9362-9714f32dee6a");
    /// <summary>
    /// None of the fields from TreeEntityGuid down to SwampTreeGuid appears in any collection in
    /// this class, so code that recognises them must compare against each field directly.
    /// </summary>
    public static readonly Guid FlintEntityGuid = Guid.Parse("6c0cc5f4-5ca0-4040-b6eb-30093e77ff1d");
    public static readonly Guid StoneResourceEntityGuid = Guid.Parse("38d66dd6-e26a-4c6a-a9f1-a2c9f478d82a");
    public static readonly Guid MarbleEntityGuid = Guid.Parse("1493c15f-770d-4d03-83d7-b05afcc5744b");
    public static readonly Guid LumberResourceEntityGuid = Guid.Parse("422e53d4-4862-43c8-acd2-112df85fa031");
    public static readonly Guid BrickEntityGuid = Guid.Parse("1fb18cc2-a1f3-4687-84a3-fb98c07ac339");
    public static readonly Guid BucketEntityGuid = Guid.Parse("dede8444-43bc-4ecf-b385-9dedac4d3707");
    public static readonly Guid WorkbenchGuid = Guid.Parse("2e6101f9-e793-45b6-94ae-9054e8d63f07");
    public static readonly Guid SkinnyTreeGuid = Guid.Parse("963a4ee9-b437-400b-8d5e-943eb8dcb625");
    public static readonly Guid CypressGuid = Guid.Parse("63218dd9-8316-4116-b25e-552e67391e4e");
    public static readonly Guid BushGuid = Guid.Parse("4e3a50ad-f37d-4fad-a5fb-8d6ecc440856");
    public static readonly Guid BigBushGuid = Guid.Parse("74c9de3c-2b13-4a14-b9f9-6b30b7308049");
    /// <summary>
    /// Holds the same GUID string as Bush1Destructable further down, so the two fields compare
    /// equal and either name matches the same entity type.
    /// </summary>
    public static readonly Guid DestructibleBush = Guid.Parse("9e4cd23a-db8f-4f7a-97bc-4e65fde55721");
    public static readonly Guid LilypadLargeGuid = Guid.Parse("7a657b72-253f-4252-89c3-0dd6697ee1de");
    public static readonly Guid LilypadSmallGuid = Guid.Parse("596def1b-ccd3-42c5-9927-1f6b85cb6937");
    public static readonly Guid SwampTreeGuid = Guid.Parse("d44e68ae-3dde-4c1d-869e-9c7ffaff7b08");
    /// <summary>
    /// LootChestPoi, LootChestMinor, LootChestMajor and Chest are also members of ChestIds. A
    /// single ChestIds.Contains call covers them together with the unnamed chest ids listed there.
    /// </summary>
    public static readonly Guid LootChestPoi = Guid.Parse("7323103a-b49e-439e-9bb0-e949a9e81d89");
    public static readonly Guid LootChestMinor = Guid.Parse("832994b8-1cde-4059-a53d-63e30c5a31f1");
    public static readonly Guid LootChestMajor = Guid.Parse("5c213b58-94fd-46ba-ab23-ac3e88d75adc");
    public static readonly Guid Chest = Guid.Parse("5c9a6445-776b-4ba3-92bf-db39eeb2422b");
    /// <summary>
    /// OwlOfMinerva, OwlNest and OwlEgg are three distinct ids, and no collection here groups them.
    /// </summary>
    public static readonly Guid OwlOfMinerva = Guid.Parse("08ab1b64-d9fc-4e42-baee-d465aafb0d08");
    public static readonly Guid OwlNest = Guid.Parse("791f6f28-560c-42f6-b46d-5a0a9372aff7");
    
    public static readonly Guid OwlEgg = Guid.Parse("3c0e246e-a8f8-4991-85d3-69d8b34b097c");

    public static readonly Guid CampFire = Guid.Parse("5a3eea41-dfc3-49d7-ace6-65e511ba4b0f");

    // Weapons / Defenses
    public static readonly Guid Catapult = Guid.Parse("0af0b072-2fc4-4848-8a3c-9304465003f6");
    /// <summary>
    /// AutoScorpio0 to AutoScorpio3 are four unrelated GUIDs that share only a numeric suffix in
    /// the name. No array gathers them, so code that treats all four alike has to test each field.
    /// </summary>
    public static readonly Guid AutoScorpio0 = Guid.Parse("5b4a0bfd-9908-432a-9220-b5d4c5d45680");
    public static readonly Guid AutoScorpio1 = Guid.Parse("063ece62-e91f-4376-ba2e-befab3e1b2c1");
    public static readonly Guid AutoScorpio2 = Guid.Parse("7585a0f0-3b22-417c-94bc-e5d537c83a4d");
    public static readonly Guid AutoScorpio3 = Guid.Parse("fc20e867-6339-4024-a80f-8a61675d231a");
    public static readonly Guid CoalTrap = Guid.Parse("9f2d052e-0be1-4b78-ba2a-7b8add25b9e5");
    /// <summary>
    /// DungeonEntrance and DungeonEntranceHidden are different values, so a test against one of
    /// them never matches the other.
    /// </summary>
    public static readonly Guid DungeonEntrance = Guid.Parse("1dbf11dd-5b0d-47ab-bea6-c8dc1ccf6cc5");
    public static readonly Guid DungeonEntranceHidden = Guid.Parse("e855cb15-782d-46dc-8c0a-8fb7d6daa256");
    public static readonly Guid SmallRedRocks = Guid.Parse("67377598-332f-445b-a175-e8c82b8bf254");
    public static readonly Guid OliveTreeEntityGuid = Guid.Parse("a96af578-a5f6-44e9-8992-fc0c2a882829");
    public static readonly Guid AppleTreeEntityGuid = Guid.Parse("db4e49f7-2946-4cac-8f6e-bcf332e5cb8a");
    public static readonly Guid ApricotTreeEntityGuid = Guid.Parse("2b081ca2-5e3b-4920-9ec3-9a5105588137");
    public static readonly Guid PalmTreeEntityGuid = Guid.Parse("d748e7a5-fbcd-4bbe-ad37-6f5fefd0004c");
    public static readonly Guid PineTreeEntityGuid = Guid.Parse("f62e2896-f430-4c77-b337-713670fe5dc7");
    /// <summary>
    /// GrassField and CuttableGrass are separate ids; neither is in a collection here.
    /// </summary>
    public static readonly Guid GrassField = Guid.Parse("4d796fd5-245b-4a10-8d7b-6303c3a809e2");
    public static readonly Guid CuttableGrass = Guid.Parse("4abc3da8-6493-4168-86fa-7cbbfa58f9b2");

    // Dungeon Stuff
    public static readonly Guid DungeonKeyEntityId = Guid.Parse("d962b2ae-97ea-4a9e-8813-8cdf730672e0");
    /// <summary>
    /// DungeonDoorId is not listed in DoorAndKeyIds at the bottom of the class, which holds
    /// DungeonKeyEntityId and one unnamed id. A door test against that set alone returns false for
    /// this value.
    /// </summary>
    public static readonly Guid DungeonDoorId = Guid.Parse("2a33bd32-408b-4573-81fe-cec99aae3927");
    public static readonly Guid WildCitizen = Guid.Parse("d5b6edfc-1c6e-408d-8e86-b314bd94e8ff");
    public static readonly Guid DungeonExitPortalId = Guid.Parse("9b0a4eef-c4e1-4dbf-9860-66ecd38932a3");

    // Environmental / Projectiles
    public static readonly Guid ExplosivePot = Guid.Parse("01c5bbd7-c922-4e2b-8404-32facdb40d2f");
    /// <summary>
    /// The fields under this heading, except MagmaForge, stand alone: none of them is listed in any
    /// collection in this class.
    /// </summary>
    public static readonly Guid LightningStrike = Guid.Parse("17ae8db6-f3de-4d2d-8690-13340b173611");
    public static readonly Guid FallingRock = Guid.Parse("3c741fd6-e852-41d5-99b3-01922df4a6a2");
    /// <summary>
    /// This projectile id is distinct from the LavaSpitter creature id, so a test for one does not
    /// catch the other. The same holds for BigScorpionProjectile and ScorpionBig, and for
    /// SatyrBossProjectile and the satyr creature ids.
    /// </summary>
    public static readonly Guid LavaSpitterProjectile = Guid.Parse("24373264-69a3-48be-a23b-b0e15033abbc");
    public static readonly Guid PlayerGrave = Guid.Parse("dcf71386-b891-4c02-9a7a-e2ac1ca1695c");
    /// <summary>
    /// Same GUID string as DestructibleBush above; both fields compare equal.
    /// </summary>
    public static readonly Guid Bush1Destructable = Guid.Parse("9e4cd23a-db8f-4f7a-97bc-4e65fde55721");
    /// <summary>
    /// SatyrBossDrum and Drum are different ids, so a drum test must name whichever one it means.
    /// </summary>
    public static readonly Guid SatyrBossDrum = Guid.Parse("8489d9b5-a050-4cf4-9395-1b4983c6c7bf");
    public static readonly Guid Drum = Guid.Parse("f54b73cf-1c16-42cd-90b0-730241cd9515");
    public static readonly Guid Lyre = Guid.Parse("3fd42c11-6c2a-4dd9-9dd4-cade61157a75");
    
    public static readonly Guid BigScorpionProjectile = Guid.Parse("07b7d2d4-96c5-4ee1-af87-b50cfdf3a844");
    public static readonly Guid AloeBush = Guid.Parse("d75da870-355a-4ed9-aaf4-a931046aea76");
    public static readonly Guid PotDesertLarge = Guid.Parse("68b7dc5f-d0b1-4b8f-8cf4-b26b275f06b0");
    public static readonly Guid PotDesert = Guid.Parse("66d90c02-7210-4555-b1a4-b94ecca354fb");
    /// <summary>
    /// MagmaForge is the only named member of InteractableIds; the other three entries in that set
    /// have no field here.
    /// </summary>
    public static readonly Guid MagmaForge = Guid.Parse("55e704f3-1277-479c-893f-e4f02e0a2aa8");
    /// <summary>
    /// SatyrAutoBallista and EngineerAutoBallista are not in SatyrGuids or AllCreatureGuids, so
    /// membership tests on those arrays return false for them.
    /// </summary>
    public static readonly Guid SatyrAutoBallista = Guid.Parse("8f75ff04-224f-418c-be44-3155cead6c25");
    public static readonly Guid EngineerAutoBallista = Guid.Parse("3ecf23ff-4f5d-4d10-b2b8-c701bbf6cb0f");
    public static readonly Guid PotAsh = Guid.Parse("d81c57bf-6c86-41b5-9c61-41247c09e4a9");
    public static readonly Guid PotMetal = Guid.Parse("19875843-c096-462c-88b7-c397ab9b1dd4");
    public static readonly Guid ExplosiveBoulder = Guid.Parse("47e1cafa-393c-4254-9f1b-31a60376f6bf");
    public static readonly Guid BrittleStone = Guid.Parse("22c25267-9f9f-4556-a0ad-694078b3a534");
    public static readonly Guid MagicusDianaProjectile = Guid.Parse("6afaa624-7f7e-4328-be22-750721cde48d");
    public static readonly Guid SatyrBossProjectile = Guid.Parse("efa00491-6b78-4a19-867f-d01cc0cf2862");
    public static readonly Guid VolcanoLeverMissingRod = Guid.Parse("134cc8d7-52e7-48fa-aa2e-c586bdbcdfd4");
    public static readonly Guid VulcanPot = Guid.Parse("4ab5dd3d-f4e1-417c-a1fa-7b6e84efecad");
    /// <summary>
    /// PyzifaxScout differs from the Pyzifax id declared under the satyr heading. Neither of them
    /// is in SatyrGuids or AllCreatureGuids.
    /// </summary>
    public static readonly Guid PyzifaxScout = Guid.Parse("69c6e6b3-df1f-4ae7-a8e4-06c8a948fcbd");
    public static readonly Guid MassivePot = Guid.Parse("0e8b6511-0acc-4ea3-bae2-52b973ddba60");
    /// <summary>
    /// PhoenixEgg is separate from the Phoenix creature id, which is in AllCreatureGuids; the egg
    /// is not.
    /// </summary>
    public static readonly Guid PhoenixEgg = Guid.Parse("1b93cc70-d603-4f79-9c01-341eecf989a2");
    public static readonly Guid SatyrBossArenaFlag = Guid.Parse("e386586e-d912-478f-b3bf-4a3feb7a97c7");
    
    // Ore Veins
    public static readonly Guid CopperVeinGuid = Guid.Parse("89eb41cf-ffe7-4038-93e5-c5790e0928c2");
    /// <summary>
    /// There are four single vein ids here (copper, tin, coal, iron), and they are separate from
    /// the five ore-node arrays below, whose ids never equal any vein id.
    /// </summary>
    public static readonly Guid TinVeinGuid = Guid.Parse("7db1b0a5-5aa2-4553-8714-77790a6afa15");
    public static readonly Guid CoalVeinGuid = Guid.Parse("78fa8de0-e0a8-4cf9-b031-8d73ce97f9d5");
    public static readonly Guid IronVeinGuid = Guid.Parse("9daa4efd-464a-4f05-9397-d5ed473e9a17");
   
    // -----------------------------------------------------------------
    // Ore Nodes
    // -----------------------------------------------------------------
   
    public static readonly Guid[] IronOreGuids =
    {
        Guid.Parse("a0afb570-cdf4-440b-be16-1bea5d59d734"),
    };
   
    /// <summary>
    /// Each ore-node array holds one id today. Callers that loop over the array, or call Contains
    /// from System.Linq on it, pick up added variants without changes. The search is linear in the
    /// array length.
    /// </summary>
    public static readonly Guid[] CopperOreGuids =
    {
        Guid.Parse("b69bbc51-23d3-455c-b5fb-6c6f455efa2f"),
    };
   
    public static readonly Guid[] TinOreGuids =
    {
        Guid.Parse("36eacd96-6410-4322-ae5a-205e0bbf6a2b"),
    };

    public static readonly Guid[] SilverOreGuids =
    {
        Guid.Parse("12f16233-54b5-4865-ba9d-fc5813174106"),
    };

    /// <summary>
    /// readonly fixes only the array reference. Any code with access can still overwrite an
    /// element, and that change is seen by every reader because the array is shared.
    /// </summary>
    public static readonly Guid[] GoldOreGuids =
    {
        Guid.Parse("d6cce32a-7970-449a-945d-6a50d7823747"),
    };

    // -----------------------------------------------------------------
    // Creatures
    // -----------------------------------------------------------------

    // --- Common Wildlife & Livestock ---
    public static readonly Guid Deer = Guid.Parse("0b45de6a-0037-4cc9-a462-191f0e69f661");
    /// <summary>
    /// Every wildlife field from Deer to Squirrel is copied by value into AllCreatureGuids below. A
    /// new creature field is not added automatically; it has to be listed in that array by hand as
    /// well.
    /// </summary>
    public static readonly Guid Frog = Guid.Parse("fcd87d55-85f2-4b9c-a609-dd410ac72274");
    public static readonly Guid Rabbit = Guid.Parse("f705bb47-a880-4deb-9853-5cd8daea4697");
    public static readonly Guid Mouse = Guid.Parse("eb34b4d7-5c86-48bc-a28c-6bbc88f1f46b");
    public static readonly Guid Bird = Guid.Parse("58c73097-f7c6-4ac5-9c88-288fc68b02d0");
    public static readonly Guid GoatMale = Guid.Parse("f6560a75-f2b3-4cfd-a19f-667796d47989");
    public static readonly Guid GoatFemale = Guid.Parse("2bed71f4-c937-42a2-b10a-40aad213d4c6");
    public static readonly Guid Squirrel = Guid.Parse("917b1b83-bbc4-43a9-a52b-2fa4ace0fa13");

    // --- Aberrations & Rare Creatures ---
    public static readonly Guid DeerWhite = Guid.Parse("037204d0-0d86-4143-87fc-c6747f16077d");
    /// <summary>
    /// DeerWhite and Turtle sit in AllCreatureGuids' wildlife group. TurtleExplosive under the
    /// engineers heading is a different id.
    /// </summary>
    public static readonly Guid Turtle = Guid.Parse("657c4003-f46a-40cf-ab8b-ec6f31da99ae");

    // --- Hostile Creatures: Critters ---
    public static readonly Guid Potman = Guid.Parse("ae7a0ffd-8d55-41f4-8339-9468863f26af");
    /// <summary>
    /// Rat, RatBig and RatGiant are three unrelated GUIDs. A test for rats in general needs all
    /// three, or a Contains on AllCreatureGuids, which lists each of them.
    /// </summary>
    public static readonly Guid Rat = Guid.Parse("461e875b-7336-4fa5-9d6c-5c6d7d4d9be7");
    public static readonly Guid RatBig = Guid.Parse("e3264c76-9720-467a-a664-69372afe5612");
    public static readonly Guid RatGiant = Guid.Parse("3a362f95-39ae-49df-baf4-14d7ffd14131");
    public static readonly Guid Boar = Guid.Parse("66f27d31-9c36-456d-83ed-799cc4052fa5");
    public static readonly Guid Wolf = Guid.Parse("2980b3d2-5cd8-4cdc-b629-8620fcb6fc56");
    public static readonly Guid WolfAlpha = Guid.Parse("e4923315-eafc-454c-b61f-248d109f94ed");
    public static readonly Guid Bear = Guid.Parse("5c13e960-82bd-4bf0-b227-d728a80ad82e");
    public static readonly Guid BearCub = Guid.Parse("ffd896c7-2f8b-4db0-81be-61b254b8b3b2");
    public static readonly Guid Bushcrab = Guid.Parse("4a99976f-d12b-4859-878f-06f8cde0c12c");
    public static readonly Guid Lizard = Guid.Parse("cbe26d47-525c-4861-a098-3b4155189bbd");
    public static readonly Guid Scarab = Guid.Parse("275df452-a809-4dd1-94fe-32617e01ea77");
    public static readonly Guid CrabRock = Guid.Parse("c70fdbb7-d0d6-45a4-96a6-f9be7b4e89c1");
    public static readonly Guid ScorpionSmall = Guid.Parse("b89bf239-ab73-4e64-b1a3-0abe6150ca18");
    public static readonly Guid ScorpionBig = Guid.Parse("93278380-63ba-4318-86dc-d3608315109a");
    public static readonly Guid Vulture = Guid.Parse("72ab7ed8-b9d2-40e3-81d3-ccb54cc1ea50");
    public static readonly Guid Snake = Guid.Parse("e829325b-03e3-4e3a-87cc-dc46cb5720a4");
    /// <summary>
    /// Medusa is listed in AllCreatureGuids and Gorgon is not, so Contains on that array returns
    /// true for Medusa's id and false for Gorgon's.
    /// </summary>
    public static readonly Guid Medusa = Guid.Parse("5e1f1aaa-2e8c-403d-8398-3d56f45eb3b3");
    public static readonly Guid Gorgon = Guid.Parse("0ea50660-a18d-4497-8515-8ab1cb646aa3");
    public static readonly Guid CrabBone = Guid.Parse("8b227420-5049-4a93-830b-72728b8f68d4");

    // --- Hostile Creatures: Elder Monsters & Bosses ---
    public static readonly Guid LavaConstruct = Guid.Parse("fcb2fedf-6731-4056-9a1a-8e32c78884ec");
    /// <summary>
    /// All six fields in this group appear in AllCreatureGuids under its elder monsters and bosses
    /// comment, in the same order.
    /// </summary>
    public static readonly Guid LavaSpitter = Guid.Parse("09a3f796-073d-47b2-866c-8c300031212e");
    public static readonly Guid Phoenix = Guid.Parse("4681b69c-5742-4733-88ba-79b0dd3a4dc8");
    public static readonly Guid SnakeLava = Guid.Parse("a3f0dd66-fd7b-4f2d-b108-d97779a7e102");
    public static readonly Guid Ashman = Guid.Parse("5c8cbb6a-235b-4c0b-930d-425d8b4612cb");
    public static readonly Guid FireElemental = Guid.Parse("e51b9804-7dd4-4459-ae25-dc332141ebe8");

    // --- Hostile Creatures: Engineers ---
    public static readonly Guid MasterEngineer = Guid.Parse("f6c01f12-f7c1-4811-a013-181a1ec7ad22");
    /// <summary>
    /// MasterEngineer, Engineer, TurtleExplosive and LavaLizard make up AllCreatureGuids' engineer
    /// group. LavaLizard and Lizard are separate ids.
    /// </summary>
    public static readonly Guid Engineer = Guid.Parse("f0d488df-f26a-4cb5-b3bb-ed09e72e5207");
    public static readonly Guid TurtleExplosive = Guid.Parse("71b34d2d-7d86-497f-a613-7975e826eaec");
    public static readonly Guid LavaLizard = Guid.Parse("e2341518-6caf-4e51-b7e0-378487b762cd");

    // --- Hostile Creatures: Fallen ---
    public static readonly Guid SwampPlant = Guid.Parse("1e8b0b05-1bdf-4a99-a9b5-230d98f7cbe8");
    /// <summary>
    /// SwampPlant sits under this heading but is listed only in AllCreatureGuids, not in
    /// FallenGuids. JumpingSkull, Fallen, FallenBloat, FallenCrawler, FallenCenturion,
    /// SkeletonArcher, SkeletonWarrior and Wraith go into both arrays.
    /// </summary>
    public static readonly Guid JumpingSkull = Guid.Parse("7aa34b5b-6133-4064-b865-3c6d8c7bc0d0");
    public static readonly Guid Fallen = Guid.Parse("4834fae8-d4b2-400b-a5ac-bdf5d027bf19");
    /// <summary>
    /// FallenSword and FallenSpear are in neither FallenGuids nor AllCreatureGuids, so membership
    /// tests on those arrays return false for these two ids.
    /// </summary>
    public static readonly Guid FallenSword = Guid.Parse("62de0892-ddf0-4fd3-9ddd-1f9a164282c8");
    public static readonly Guid FallenSpear = Guid.Parse("c2cb8055-7b58-43d7-b7c8-19d7f315d1bb");
    public static readonly Guid FallenBloat = Guid.Parse("13bd9feb-5867-43be-bd06-7208d30c1191");
    public static readonly Guid FallenCrawler = Guid.Parse("547bf74f-8612-437c-800f-2051df20596f");
    public static readonly Guid FallenCenturion = Guid.Parse("c7638a46-2385-4e72-b7d4-db6b4295183d");
    public static readonly Guid SkeletonArcher = Guid.Parse("e41496dd-dd36-44bb-8f1e-a50c2e3391e3");
    public static readonly Guid SkeletonWarrior = Guid.Parse("1b4b5ff1-f865-4db0-9b5e-0062be065728");
    public static readonly Guid Wraith = Guid.Parse("6b502dbd-7109-4dcb-9ebb-53283f7d1abb");

    // --- Hostile Creatures: Magi ---
    public static readonly Guid MagusMinerva = Guid.Parse("ffa7a408-1723-41e0-844e-13c6487f5228");
    /// <summary>
    /// None of the eight Magus fields is listed in AllCreatureGuids or any other collection here,
    /// so recognising a Magus means comparing each field. MagusDiana is also distinct from
    /// MagicusDianaProjectile.
    /// </summary>
    public static readonly Guid MagusDiana = Guid.Parse("94e95e4c-e8eb-4688-9aa5-d81b5be3a97a");
    public static readonly Guid MagusMars = Guid.Parse("7b7a694a-e79e-4524-8c0d-2562ee84e54d");
    public static readonly Guid MagusMercury = Guid.Parse("27dbe950-db7c-47f2-bad2-b58156e641b7");
    public static readonly Guid MagusVulcan = Guid.Parse("80d0c333-43fc-42b9-b7dc-1f57c8408471");
    public static readonly Guid MagusCeres = Guid.Parse("1c4f68d1-9891-4846-aff5-14818267626d");
    public static readonly Guid MagusVenus = Guid.Parse("bdb42590-8ee8-4b52-8adb-bdf45c54adc0");
    public static readonly Guid MagusOrcus = Guid.Parse("d2358e9c-febf-4e65-a6ba-ee00b85959f7");
    
    // --- Hostile Creatures: Burning Fallen ---
    public static readonly Guid BurningFallen = Guid.Parse("1a2505dc-c825-4a01-8c04-fc18b84bd000");
    /// <summary>
    /// The burning and ashen fields here all go into both FallenGuids and AllCreatureGuids, which
    /// makes a burning variant count as Fallen in any FallenGuids test.
    /// </summary>
    public static readonly Guid BurningFallenBloat = Guid.Parse("d3ce9751-d6b2-4850-87d2-f86d95600628");
    public static readonly Guid BurningFallenCrawler = Guid.Parse("30be62c9-ebc5-4e6b-a4b3-10e85e91269b");
    public static readonly Guid BurningFallenCenturion = Guid.Parse("5cf6acea-d5d1-4dfd-b7fe-6acaf15eea70");
    public static readonly Guid AshenSkeletonArcher = Guid.Parse("6e58171a-ac89-4c38-a818-d03335a087ea");
    public static readonly Guid AshenSkeletonWarrior = Guid.Parse("1ce5e74e-6e03-4a46-b0af-e88b44d343d2");
    /// <summary>
    /// FallenGuids, declared next, reads this field and the fourteen other Fallen ids during static
    /// initialization, so it must stay below all of them. Its 15 entries equal AllCreatureGuids'
    /// Fallen and Burning Fallen groups minus SwampPlant.
    /// </summary>
    public static readonly Guid AshenJumpingSkull = Guid.Parse("297cfe90-d389-4d7a-a746-60498c809f1a");

    // --- Collections derived from above ---
    public static readonly Guid[] FallenGuids = new[]
    {
        JumpingSkull, Fallen, FallenBloat, FallenCrawler, FallenCenturion,
        SkeletonArcher, SkeletonWarrior, Wraith, BurningFallen, BurningFallenBloat,
        BurningFallenCrawler, BurningFallenCenturion, AshenSkeletonArcher, AshenSkeletonWarrior, AshenJumpingSkull
    };

    // --- Hostile Creatures: Satyrs ---
    public static readonly Guid Pyzifax = Guid.Parse("b6a25302-4c51-4970-9b72-4006be4082b1");
    /// <summary>
    /// The four spectator satyrs are not in SatyrGuids or AllCreatureGuids, so code using those
    /// arrays treats a spectator id as no satyr and no creature.
    /// </summary>
    public static readonly Guid SatyrTinySpectator = Guid.Parse("46b3499b-f5f2-460a-b120-b52e2666b88e");
    public static readonly Guid SatyrBarbarianSpectator = Guid.Parse("2ab6859d-3edb-41b7-87d8-66633b6fee4f");
    public static readonly Guid SatyrRangerSpectator = Guid.Parse("d24353aa-c57d-4e76-9b6e-75875fc971e1");
    public static readonly Guid SatyrBruteSpectator = Guid.Parse("5219a44a-d4b6-4b0b-827f-df6f47b631a8");
    public static readonly Guid SatyrTiny = Guid.Parse("8907f5b2-5cde-4e96-9fdd-deaa28be86d2");
    public static readonly Guid SatyrBarbarian = Guid.Parse("6af0aeac-e9f8-41ce-9ca7-eb43085ce16a");
    public static readonly Guid SatyrRanger = Guid.Parse("1602378e-45b3-4408-b044-947e48cb8763");
    public static readonly Guid SatyrBrute = Guid.Parse("7c020933-9f5b-4aac-b1f6-323d5897da2e");
    /// <summary>
    /// SatyrWatchtower is counted as a satyr: it appears in both SatyrGuids and AllCreatureGuids
    /// next to the walking satyrs.
    /// </summary>
    public static readonly Guid SatyrWatchtower = Guid.Parse("3b44a185-b688-499d-95d9-3ea0ff2d908d");
    public static readonly Guid GreySatyrTiny = Guid.Parse("d82885c6-9abf-488f-b7d4-0cb10dbc7e81");
    public static readonly Guid GreySatyrBarbarian = Guid.Parse("e02eb81f-291a-4bae-b4cb-c63eeaba054d");
    public static readonly Guid GreySatyrRanger = Guid.Parse("bac32d2a-c59a-4458-8c50-580865e1f205");
    /// <summary>
    /// SatyrGuids, next, lists nine ids: four satyrs, the watchtower and four grey satyrs.
    /// AllCreatureGuids after it lists 64 ids in seven commented groups (10 + 19 + 6 + 4 + 9 + 7 +
    /// 9). A Contains on it compares entries one by one, so a miss costs 64 comparisons.
    /// </summary>
    public static readonly Guid GreySatyrBrute = Guid.Parse("1ef43ea5-310d-4388-b150-19358f08d5dc");

    // --- Collections Derived ---
    public static readonly Guid[] SatyrGuids = new[]
    {
        SatyrTiny, SatyrBarbarian, SatyrRanger, SatyrBrute, SatyrWatchtower,
        GreySatyrTiny, GreySatyrBarbarian, GreySatyrRanger, GreySatyrBrute
    };

    // --- Overall Creature Collection (for spawning checks) ---
    public static readonly Guid[] AllCreatureGuids = new[]
    {
        // Wildlife
        Deer, Frog, Rabbit, Mouse, Bird, GoatMale, GoatFemale, Squirrel,
        DeerWhite, Turtle,
        // Critters
        Potman, Rat, RatBig, RatGiant, Boar, Wolf, WolfAlpha, Bear, BearCub, Bushcrab, Lizard, Scarab, CrabRock, ScorpionSmall, ScorpionBig, Vulture, Snake, Medusa, CrabBone,
        // Elder Monsters / Bosses
        LavaConstruct, LavaSpitter, Phoenix, SnakeLava, Ashman, FireElemental,
        // Engineers
        MasterEngineer, Engineer, TurtleExplosive, LavaLizard,
        // Fallen
        SwampPlant, JumpingSkull, Fallen, FallenBloat, FallenCrawler, FallenCenturion, SkeletonArcher, SkeletonWarrior, Wraith,
        // Burning Fallen
        BurningFallen, BurningFallenBloat, BurningFallenCrawler, BurningFallenCenturion, AshenSkeletonArcher, AshenSkeletonWarrior, AshenJumpingSkull,
        // Satyrs
        SatyrTiny, SatyrBarbarian, SatyrRanger, SatyrBrute, SatyrWatchtower,
        GreySatyrTiny, GreySatyrBarbarian, GreySatyrRanger, GreySatyrBrute
    };

    // Walls
    public static readonly Guid WoodGateHorizontal = Guid.Parse("76041293-b631-41e5-b493-87428c684884");
    /// <summary>
    /// Each wall material has horizontal, vertical and corner ids, while the gates exist only as
    /// horizontal and vertical wood pieces.
    /// </summary>
    public static readonly Guid WoodGateVertical = Guid.Parse("7a239b03-aa1c-463a-8c83-5302091fa78b");
    public static readonly Guid WoodWallHorizontal = Guid.Parse("d869bbba-da6c-4054-a11c-7e5925e2475e");
    public static readonly Guid WoodWallVertical = Guid.Parse("cfb8f8f0-1682-42ae-87e0-10cf85a6a611");
    public static readonly Guid WoodWallCorner = Guid.Parse("6ba9594b-e783-4fb4-9580-458cacfaf494");
    public static readonly Guid StoneWallHorizontal = Guid.Parse("656766b9-8cc7-483d-8f2b-7b3a9906c2f0");
    public static readonly Guid StoneWallVertical = Guid.Parse("5c16c9c6-b1eb-452b-81e5-8434645fc140");
    public static readonly Guid StoneWallCorner = Guid.Parse("cd860cbc-c104-4c38-88bc-fdfa7b537e9d");
    public static readonly Guid ConcreteWallHorizontal = Guid.Parse("2586b702-67d7-4fd4-b4bb-13169693a38f");
    public static readonly Guid ConcreteWallVertical = Guid.Parse("4076405b-a32d-4df0-9b85-825f795995e0");
    public static readonly Guid ConcreteWallCorner = Guid.Parse("930c9bfa-89bf-4e8b-af94-db0eb2e46263");
    public static readonly Guid MarbleWallHorizontal = Guid.Parse("e94fb699-248d-4e44-90cd-aa5242f2d06f");
    public static readonly Guid MarbleWallVertical = Guid.Parse("5f55407c-bf43-4ce1-9504-9d68865c9c62");
    /// <summary>
    /// WallGuids, declared next, holds fourteen ids: three each for wood, stone, concrete and
    /// marble, then the two wood gates, so a gate also passes any Contains test on that array.
    /// DungeonPropGuids after it holds seventeen ids that no single field names, so that array is
    /// the only handle on them.
    /// </summary>
    public static readonly Guid MarbleWallCorner = Guid.Parse("24450401-03ab-4d9d-8df3-b310362543ae");

    // Collections
    public static readonly Guid[] WallGuids = new[]
    {
        WoodWallHorizontal, WoodWallVertical, WoodWallCorner,
        StoneWallHorizontal, StoneWallVertical, StoneWallCorner,
        ConcreteWallHorizontal, ConcreteWallVertical, ConcreteWallCorner,
        MarbleWallHorizontal, MarbleWallVertical, MarbleWallCorner,
        WoodGateHorizontal, WoodGateVertical
    };

    // Dungeon Prop Collection
    public static readonly Guid[] DungeonPropGuids = new[]
    {
        Guid.Parse("6f35458f-6e4a-4142-ad07-36fe6d628def"),
        Guid.Parse("308d8e8a-fd5b-4c90-a5d1-54d48d6b8fd3"),
        Guid.Parse("cd94240f-4ea1-4278-a843-86bf0312e0e1"),
        Guid.Parse("18673b10-7606-443a-af28-a67e459dbf77"),
        Guid.Parse("566e3cce-0786-4704-8f3b-12706c5235fb"),
        Guid.Parse("f5ef26d8-7038-4e1f-84d2-65bd9048021c"),
        Guid.Parse("bdca7a55-98e5-4b71-a2b4-dd078e4288c1"),
        Guid.Parse("f5adb5a5-7266-4afb-8e1d-8383cc27b2dc"),
        Guid.Parse("59e1432b-b408-4cd0-986b-e80bce41b8bc"),
        Guid.Parse("e0a142e5-a419-4c23-99a2-47c3598df548"),
        Guid.Parse("6b721ce1-6b73-4d9a-92ef-a004b68352de"),
        Guid.Parse("99d8e42d-cd75-4663-88dc-78d7b6590368"),
        Guid.Parse("ed14d0c2-5389-4f61-8b95-a4643c42961e"),
        Guid.Parse("ea44a3a0-99b2-4cd5-ac7c-433b4ca7a990"),
        Guid.Parse("724e4e9d-e5f9-49e5-9b6e-8b0bbc942aa7"),
        Guid.Parse("2c3d0891-6113-4990-aa17-ebfd06e7ff5e"),
        Guid.Parse("d31a4f2a-b688-4207-9339-2fdcc491626c")
    };

    // Stones
    public static readonly Guid BigRoundRock = Guid.Parse("d411b526-8cc7-438f-accf-d34c7cf3e51c");
    /// <summary>
    /// BigRoundRock and SmallRoundRock are separate from StoneResourceEntityGuid and SmallRedRocks.
    /// Each rock id matches only itself.
    /// </summary>
    public static readonly Guid SmallRoundRock = Guid.Parse("0888f90d-bfd5-47c2-bfa7-f949bb1170c6");
    /// <summary>
    /// CropEntities, declared next, maps thirteen crop entity ids to colon-separated keys. Two
    /// different ids both map to crop:pepper, so going from a key back to an id is not one-to-one.
    /// Its initializer calls Dictionary.Add, which throws ArgumentException on a repeated id and
    /// would fail the whole type initializer.
    /// </summary>
    public static readonly Guid GenericCitizenBaseId = Guid.Parse("23a5d6d3-16f3-4527-8261-0386ec42ddbe");

    // Crops
    public static readonly Dictionary<Guid, string> CropEntities = new()
    {
        { Guid.Parse("4e264bc4-3bbe-4924-a3b8-8ae9447dcf17"), "crop:ember_orchid" },
        { Guid.Parse("4fc6934f-b70b-4612-94eb-8c96d7620764"), "crop:grape" },
        { Guid.Parse("4346dea3-4f50-4c95-a6e2-2bd7acf82965"), "crop:wheat" },
        { Guid.Parse("56c29e6e-d1d8-4734-9681-d8be2a1905a0"), "crop:berry:blackberry" },
        { Guid.Parse("b73824c5-5f2b-4220-8d21-edfc3a7a3a55"), "crop:berry:redcurrant" },
        { Guid.Parse("49777b50-e67e-4519-9d07-60ce7e7c969c"), "crop:berry:whitecurrant" },
        { Guid.Parse("de807285-0f2e-4a52-bb31-a71a5560ffb5"), "crop:herb:bay_leaf" },
        { Guid.Parse("24e0db4a-4c10-464b-8e45-1d135575ac9a"), "crop:herb:mint" },
        { Guid.Parse("8fc05869-4c24-4065-b716-441461fead52"), "crop:cabbage" },
        { Guid.Parse("a6abaef4-391e-42e6-a8e3-c5f4b6f5fb6a"), "crop:flax" },
        { Guid.Parse("7ef84741-9262-4db1-a95f-def6a90a34fc"), "crop:pepper" },
        { Guid.Parse("c934ad67-309f-4ade-b334-a9563f3b3578"), "crop:pepper" },
        { Guid.Parse("e2543905-b2e7-467d-843a-a3355428a464"), "crop:coriander" }
    };

    /// <summary>
    /// Holds 23 ids: the four named chest fields plus nineteen unnamed ones, the last five of which
    /// are the SupplyCrateIds entries. A HashSet initializer calls Add, which returns false on a
    /// repeat instead of throwing, so a duplicate here would be dropped silently. Contains is a
    /// hash lookup, not a scan.
    /// </summary>
    public static readonly HashSet<Guid> ChestIds = new()
    {
        Chest, LootChestMinor, LootChestMajor, LootChestPoi,
        Guid.Parse("24286a92-af8b-41d8-a368-510deeb49054"),
        Guid.Parse("01235bc8-0bfe-4687-a63d-0016c02f2d69"),
        Guid.Parse("b8153eae-e7aa-4201-88b6-5544bc694635"),
        Guid.Parse("f4ad31fb-174a-4ceb-8e79-5c56d3cd8b1d"),
        Guid.Parse("8a67829c-2743-4e99-9b6d-912348e673cd"),
        Guid.Parse("215eabd5-d7ad-473c-8063-6a60e6b75654"),
        Guid.Parse("d2293098-9510-4e4c-81ef-8a12b0b052c3"),
        Guid.Parse("9083fe95-2cb6-4e55-9730-8988ee27ce7e"),
        Guid.Parse("70094dd7-8bc4-421c-b504-0b387909e43e"),
        Guid.Parse("8c0af1ad-5d0e-4a62-96e5-8c5a4691ca33"),
        Guid.Parse("39837519-fabb-4f8c-b784-6347e4528047"),
        Guid.Parse("a6243da8-f04c-48e5-838d-9d1753156ed8"),
        Guid.Parse("0b4d0d2c-968e-419f-994b-1c63f2e998d1"),
        Guid.Parse("50d40254-ec20-4739-8f75-a915b6b186ce"),
        Guid.Parse("bb5397b0-ac3b-4a89-8b08-5f15f05c7f06"),
        Guid.Parse("b9f3bc89-9070-4a9d-9292-818aee05af73"),
        Guid.Parse("fecc6013-089a-485a-b858-56774f18acd0"),
        Guid.Parse("8f1eb6c2-9831-4916-8581-40603fd81802"),
        Guid.Parse("489a4d2d-37db-4e0d-961d-8406ff6c4830"),
    };

    /// <summary>
    /// All five ids here are also in ChestIds, so a supply crate passes a ChestIds test too. A
    /// caller that handles crates apart from chests has to test this set before ChestIds; in the
    /// reverse order, crates take the chest branch.
    /// </summary>
    public static readonly HashSet<Guid> SupplyCrateIds = new()
    {
        Guid.Parse("bb5397b0-ac3b-4a89-8b08-5f15f05c7f06"),
        Guid.Parse("b9f3bc89-9070-4a9d-9292-818aee05af73"),
        Guid.Parse("fecc6013-089a-485a-b858-56774f18acd0"),
        Guid.Parse("8f1eb6c2-9831-4916-8581-40603fd81802"),
        Guid.Parse("489a4d2d-37db-4e0d-961d-8406ff6c4830"),
    };

    /// <summary>
    /// readonly guards only the field reference. Add or Remove on this set at runtime changes it
    /// for every caller sharing the class, and the same goes for the other sets and the crop
    /// dictionary.
    /// </summary>
    public static readonly HashSet<Guid> InteractableIds = new()
    {
        MagmaForge,
        Guid.Parse("db2d1517-7187-4ea4-ad2e-88efdd601abd"),
        Guid.Parse("f63b8bcd-a702-40ba-a455-31533845788c"),
        Guid.Parse("c9171b5f-f221-4f05-94ee-9329e94ff057"),
    };

    /// <summary>
    /// Holds DungeonKeyEntityId and one unnamed id. Any id not listed here, including
    /// DungeonDoorId, makes Contains return false.
    /// </summary>
    public static readonly HashSet<Guid> DoorAndKeyIds = new()
    {
        DungeonKeyEntityId,
        Guid.Parse("e7ead833-844b-4ea4-a4fb-c7da1591f52b"),
    };
}
