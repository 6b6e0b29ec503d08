/*
 * Builds the game's shared static data tables in memory: entity auras, item auras, citizen auras,
 * aura status types, biome categories, blessings and bosses. The three aura methods pass the work
 * to the like-named SharedDataSetup class in the Shared.Data.Auras namespace. The other four
 * methods write out their entries inline as object initializers and build a new list on every
 * call, so there is no shared state between calls and no call order to keep. Entries point to each
 * other and to outside resources through string keys such as ids, icon ids, drop table ids and
 * media paths, plus Guid entity base ids for bosses.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared;
using Shared.Aura.Args;
using Shared.Data.Auras;
using Shared.Models;
using Shared.Models.Auras;
using Shared.Models.AuraStatusType;
using Shared.Models.Boss;
using Shared.Models.Entities;
using Shared.Models.Gods;
using Shared.Text;

namespace Shared.Data
{
    /// <summary>
    /// Database dataset setup.
    /// </summary>
    public partial class SharedDataSetup
    {
        private const float StandardConstructionProgress = 90;
        private const string ObjectiveOne = "1";
        private const string ObjectiveTwo = "2";
        private const string ObjectiveThree = "3";
        private const string ObjectiveFour = "4";
        private const string ObjectiveFive = "5";
        private const int baseVal = 10;
        private const int baseExp = 30;

        /// <summary>
        /// Creates one list and passes it to eight Auras.SharedDataSetup methods in turn, each of
        /// which fills it with one group of entity auras. The Auras. qualifier is needed because an
        /// unqualified SharedDataSetup here would bind to this class instead. Every helper writes
        /// into the same list, so the call order fixes the order of the returned entries:
        /// consumable auras come first and boss auras last.
        /// </summary>
        public static List<EntityAuraInfo> SetupEntityAuras()
        {
            List<EntityAuraInfo> result = [];

            Auras.SharedDataSetup.SetupConsumableEntityAuras(result);
            Auras.SharedDataSetup.SetupFavourEntityAuras(result);
            Auras.SharedDataSetup.SetupGeneralEntityAuras(result);
            Auras.SharedDataSetup.SetupItemsEntityAuras(result);
            Auras.SharedDataSetup.SetupNPCEntityAuras(result);
            Auras.SharedDataSetup.SetupSpecialEntityAuras(result);
            Auras.SharedDataSetup.SetupWorshipUnlocksEntityAuras(result);
            Auras.SharedDataSetup.SetupBossEntityAuras(result);

            return result;
        }

        /// <summary>
        /// Follows the same pattern as SetupEntityAuras with a single helper: this method owns the
        /// list, and the helper only fills it.
        /// </summary>
        public static List<ItemAura> SetUpItemAuras()
        {
            List<ItemAura> result = [];

            Auras.SharedDataSetup.SetupItemsAuras(result);

            return result;
        }

        /// <summary>
        /// Unlike the two methods above, the helper builds and returns the list itself. This method
        /// adds nothing, and whether each call gets a new list depends on that helper.
        /// </summary>
        public static List<CitizenAuraInfo> SetupCitizenAuras()
        {
            return Auras.SharedDataSetup.SetupCitizenAuras();
        }

        /// <summary>
        /// Builds twelve status type entries. Id and IconId are separate string keys with similar
        /// wording, and neither is derived from the other. For example, Id "status:stun" pairs with
        /// IconId "status_type:stunned", and "status:slow" pairs with "status_type:slowed", so
        /// renaming one key does not rename the other. Each DisplayName comes from an explicit
        /// StringId cast of the English text.
        /// </summary>
        public static List<AuraStatusType> SetupAuraStatusTypes()
        {
            return new List<AuraStatusType>
            {
                new ()
                {
                    // The first entry is the only one whose IconId lacks the status_type: prefix.
                    // It points at a generic icon rather than one specific to a status.
                    Id = "status:other_aura_type",
                    DisplayName = (StringId)"Other Aura Type",
                    IconId = "magnifying_glass"
                },
                new ()
                {
                    Id =  "status:burning",
                    DisplayName = (StringId)"Burning",
                    IconId = "status_type:burning"
                },
                new ()
                {
                    Id =  "status:poisoned",
                    DisplayName = (StringId)"Poisoned",
                    IconId = "status_type:poisoned"
                },
                new ()
                {
                    Id =  "status:petrified",
                    DisplayName = (StringId)"Petrified",
                    IconId = "status_type:petrified"
                },
                new ()
                {
                    Id =  "status:stun",
                    DisplayName = (StringId)"Stunned",
                    IconId = "status_type:stunned"
                },
                new ()
                {
                    Id =  "status:slow",
                    DisplayName = (StringId)"Slowed",
                    IconId = "status_type:slowed"
                },
                new ()
                {
                    Id =  "status:disease",
                    DisplayName = (StringId)"Diseased",
                    IconId = "status_type:diseased"
                },
                new ()
                {
                    Id =  "status:curse",
                    DisplayName = (StringId)"Cursed",
                    IconId = "status_type:cursed"
                },
                new ()
                {
                    Id =  "status:confusion",
                    DisplayName = (StringId)"Confused",
                    IconId = "status_type:confused"
                },
                new ()
                {
                    Id =  "status:charm",
                    DisplayName = (StringId)"Charmed",
                    IconId = "status_type:charmed"
                },
                new ()
                {
                    Id =  "status:bleed",
                    DisplayName = (StringId)"Bleeding",
                    IconId = "status_type:bleeding"
                },
                new ()
                {
                    Id =  "status:root",
                    DisplayName = (StringId)"Rooted",
                    IconId = "status_type:rooted"
                },
            };
        }
        
        /// <summary>
        /// Builds nine biome categories. The Id values are distinct, but the IconId values are not:
        /// "flat" and "plains" both use the "plains" icon, so an icon id cannot tell these
        /// categories apart.
        /// </summary>
        public static List<BiomeCategoryData> SetupBiomeCategories()
        {
            return new List<BiomeCategoryData>()
            {
                new BiomeCategoryData
                {
                    // Every category except "flat" uses its Id as its IconId.
                    Id = "other",
                    IconId = "other",
                    Name = (StringId)"Other"
                },
                new BiomeCategoryData
                {
                    Id = "flat",
                    IconId = "plains",
                    Name = (StringId)"Flat Land"
                },
                new BiomeCategoryData
                {
                    Id = "plains",
                    IconId = "plains",
                    Name = (StringId)"Plains"
                },
                new BiomeCategoryData
                {
                    Id = "forest",
                    IconId = "forest",
                    Name = (StringId)"Forest"
                },
                new BiomeCategoryData
                {
                    Id = "desert",
                    IconId = "desert",
                    Name = (StringId)"Desert"
                },
                new BiomeCategoryData
                {
                    Id = "swamp",
                    IconId = "swamp",
                    Name = (StringId)"Swamp"
                },
                new BiomeCategoryData
                {
                    Id = "volcanic",
                    IconId = "volcanic",
                    Name = (StringId)"Volcanic"
                },
                new BiomeCategoryData
                {
                    Id = "ghost_land",
                    IconId = "ghost_land",
                    Name = (StringId)"Ghost Land"
                },
                new BiomeCategoryData
                {
                    Id = "interior",
                    IconId = "interior",
                    Name = (StringId)"Interior"
                }
            };
        }

        /// <summary>
        /// Builds six blessings with a collection expression. GetAura holds a delegate, not a
        /// value, so each call runs the lambda. The lambda ignores its entity argument and yields
        /// the same tuple for every entity: the aura id string paired with the default value of the
        /// tuple's second element type.
        /// </summary>
        public static List<Blessing> SetupBlessings()
        {
            return
            [
                new()
                {
                    // Each blessing follows one naming scheme: Id and IconId are equal, the aura
                    // id is "aura:worship:" plus the god's name plus "_blessing", and
                    // OnApplyNodeName is the capitalised god's name followed by Blessing. Nothing
                    // here derives one key from another, so a new blessing must write out all four
                    // strings by hand.
                    Id = "blessing:mars",
                    IconId = "blessing:mars",
                    Name = (StringId)"Blessing of Mars",
                    GetAura = (entity) => ("aura:worship:mars_blessing", default),
                    OnApplyNodeName = "MarsBlessing",
                },
                new ()
                {
                    Id = "blessing:ceres",
                    IconId = "blessing:ceres",
                    Name = (StringId)"Blessing of Ceres",
                    GetAura = (entity) => ("aura:worship:ceres_blessing", default),
                    OnApplyNodeName = "CeresBlessing",
                },
                new()
                {
                    Id = "blessing:diana",
                    IconId = "blessing:diana",
                    Name = (StringId)"Blessing of Diana",
                    GetAura = (entity) => ("aura:worship:diana_blessing", default),
                    OnApplyNodeName = "DianaBlessing",
                },
                new()
                {
                    Id = "blessing:vulcan",
                    IconId = "blessing:vulcan",
                    Name = (StringId)"Blessing of Vulcan",
                    GetAura = (entity) => ("aura:worship:vulcan_blessing", default),
                    OnApplyNodeName = "VulcanBlessing",
                },
                new()
                {
                    Id = "blessing:venus",
                    IconId = "blessing:venus",
                    Name = (StringId)"Blessing of Venus",
                    GetAura = (entity) => ("aura:worship:venus_blessing", default),
                    OnApplyNodeName = "VenusBlessing",
                },
                new()
                {
                    Id = "blessing:mercury",
                    IconId = "blessing:mercury",
                    Name = (StringId)"Blessing of Mercury",
                    GetAura = (entity) => ("aura:worship:mercury_blessing", default),
                    OnApplyNodeName = "MercuryBlessing",
                },
            ];
        }

        /// <summary>
        /// Builds eight boss entries. Properties an entry leaves out keep whatever default BossData
        /// gives them. For example, "boss:di_inferi" sets no music event, chest style or
        /// ManualHealthUpdates, and only three entries set ExpectedDungeonDataId. Some text fields
        /// are explicitly null: DespawnMessage for "boss:cyclops_eye" and BossDiscoverChatMessage
        /// for "boss:satyrboss". Code that reads these fields therefore has to allow null.
        /// </summary>
        public static List<BossData> SetupBosses()
        {
            // BossEntityBaseId is not unique across entries. "boss:cyclops_eye" and "boss:cyclops"
            // parse the same Guid and differ in Id and in several display and progression fields,
            // so only Id tells them apart. Guid.Parse throws a FormatException on a malformed
            // string, so one bad Guid literal makes the whole method throw.
            List<BossData> bossData =
            [
                new BossData
                {
                    // DropTableId matches Id here, but that holds only per entry: "boss:talos"
                    // uses "boss:talos_prototype" and "boss:medusa" uses "dungeon:medusas_lair".
                    // The drop table key must therefore be set explicitly rather than assumed from
                    // Id. Intro sheet paths can also be shared: "boss:di_inferi" reuses this
                    // entry's owl sheets, and Medusa and Pyzifax both use the unspecified ones.
                    Id = "boss:minervas_owl",
                    BossEntityBaseId = Guid.Parse("08ab1b64-d9fc-4e42-baee-d465aafb0d08"),
                    Name = (StringId)"Guardian of Minerva",
                    IconId = "minervas_owl",
                    DropTableId = "boss:minervas_owl",
                    BaseHealth = 225,
                    HealthScalingPerExtraPlayer = 70,
                    IntroTopSheet = "media/interface/boss/owl/intro_top",
                    IntroBottomSheet = "media/interface/boss/owl/intro_bottom",
                    DespawnMessage = (StringId)"Minervas Guardian has returned to the skies.",
                    BossDiscoverChatMessage = (StringId)"The divine flame reveals a location on your map. The Champion of Minerva awaits.",
                    LocationName = (StringId)"Guardian of Minerva's Nest",
                    BossMusicEventName = "event:/music/bossfight/Bossfight - Additive",
                    BossMusicStickinessOnDefeat = 6,
                    ChestStyle = ChestStyle.Owl
                },
                new BossData
                {
                    Id = "boss:cyclops_eye",
                    BossEntityBaseId = Guid.Parse("f62bb201-544f-441f-8d54-3e3aafc2c06b"),
                    Name = (StringId)"???",
                    IconId = "map_marker:cyclop",
                    DropTableId = "",
                    BaseHealth = 500,
                    HealthScalingPerExtraPlayer = 33,
                    ManualHealthUpdates = true,
                    IntroTopSheet = "media/interface/boss/cyclopes/eye_intro_top",
                    IntroBottomSheet = "media/interface/boss/cyclopes/eye_intro_bottom",
                    DespawnMessage = null,
                    BossDiscoverChatMessage = (StringId)"The divine flame reveals a location on your map. Something awaits below.",
                    LocationName = (StringId)"High Temple of the Satyrs",
                    BossMusicEventName = "event:/music/cyclops/cyclops_additive",
                    ChestStyle = ChestStyle.Cyclops,
                    ExpectedDungeonDataId = "pre_cyclop",
                },
                new BossData
                {
                    Id = "boss:cyclops",
                    BossEntityBaseId = Guid.Parse("f62bb201-544f-441f-8d54-3e3aafc2c06b"),
                    Name = (StringId)"Cyclops",
                    IconId = "map_marker:cyclop",
                    DropTableId = "boss:cyclops",
                    BaseHealth = 500,
                    HealthScalingPerExtraPlayer = 33,
                    ManualHealthUpdates = true,
                    IntroTopSheet = "media/interface/boss/cyclopes/cyclopes_intro_top",
                    IntroBottomSheet = "media/interface/boss/cyclopes/cyclopes_intro_bottom",
                    DespawnMessage = (StringId)"The cyclops slumbers once more.",
                    BossDiscoverChatMessage = (StringId)"The divine flame reveals a location on your map. Something awaits below.",
                    LocationName = (StringId)"Temple of the Eye",
                    BossMusicEventName = "event:/music/cyclops/cyclops_additive",
                    BossMusicStickinessOnDefeat = 10,
                    ChestStyle = ChestStyle.Cyclops
                },
                new BossData
                {
                    Id = "boss:talos",
                    BossEntityBaseId = Guid.Parse("d4519185-e658-4634-b247-913d691f6c4e"),
                    Name = (StringId)"Talos Prototype",
                    IconId = "map_marker:vulcan_temple",
                    DropTableId = "boss:talos_prototype",
                    BaseHealth = 1800,
                    HealthScalingPerExtraPlayer = 33,
                    IntroTopSheet = "media/interface/boss/talos/intro_top",
                    IntroBottomSheet = "media/interface/boss/talos/intro_bottom",
                    DespawnMessage = (StringId)"The work on the Talos Prototype has resumed.",
                    ManualHealthUpdates = true,
                    BossDiscoverChatMessage = (StringId)"The divine flame reveals a location on your map. The Temple of Vulcan awaits.",
                    LocationName = (StringId)"Temple of Vulcan",
                    BossMusicEventName = "event:/music/talos_prototype/talos_prototype_additive",
                    BossMusicStickinessOnDefeat = 15,
                    ChestStyle = ChestStyle.Talos,
                    ExpectedDungeonDataId = "talos_pre_dungeon:entry"
                },
                new BossData
                {
                    Id = "boss:di_inferi",
                    BossEntityBaseId = Guid.Parse("e36cb270-17b5-4ef7-b6b6-caddd673c9ca"),
                    Name = (StringId)"Di Inferi",
                    IconId = "di_inferi_icon",
                    DropTableId = "boss:di_inferi",
                    BaseHealth = 700,
                    HealthScalingPerExtraPlayer = 33,
                    IntroTopSheet = "media/interface/boss/owl/intro_top",
                    IntroBottomSheet = "media/interface/boss/owl/intro_bottom",
                    DespawnMessage = (StringId)"The gods of the underworld have retreated yet again.",
                    BossDiscoverChatMessage = (StringId)"The divine flame reveals a location on your map. Di Inferi await.",
                    LocationName = (StringId)"The Temple of Orcus"
                },
                new BossData
                {
                    Id = "boss:phoenix",
                    BossEntityBaseId = Guid.Parse("8d437789-999f-4aa0-8e79-1c1fc2c97086"),
                    Name = (StringId)"Great Phoenix of Arabia",
                    IconId = "map_marker:giant_phoenix",
                    DropTableId = "boss:phoenix",
                    BaseHealth = 1200,
                    HealthScalingPerExtraPlayer = 100,
                    IntroTopSheet = "media/interface/boss/phoenix/intro_top",
                    IntroBottomSheet = "media/interface/boss/phoenix/intro_bottom",
                    DespawnMessage = (StringId)"The Great Phoenix retreats from the area.",
                    BossDiscoverChatMessage = (StringId)"The strange man reveals a location on your map. The Great Phoenix of Arabia awaits.",
                    LocationName = (StringId)"Scorched Shrine",
                    BossMusicEventName = "event:/music/phoenix/phoenix",
                    ChestStyle = ChestStyle.Phoenix,
                },
                new BossData
                {
                    Id = "boss:medusa",
                    BossEntityBaseId = Guid.Parse("5e1f1aaa-2e8c-403d-8398-3d56f45eb3b3"),
                    Name = (StringId)"Medusa",
                    IconId = "medusa",
                    DropTableId = "dungeon:medusas_lair",
                    BaseHealth = 400,
                    HealthScalingPerExtraPlayer = 33,
                    IntroTopSheet = "media/interface/boss/unspecified/intro_top",
                    IntroBottomSheet = "media/interface/boss/unspecified/intro_bottom",
                    DespawnMessage = (StringId)"Medusa retreats to tend her wounds.",
                    BossDiscoverChatMessage = (StringId)"The divine flame reveals a location on your map. Something awaits.",
                    LocationName = (StringId)"Medusa's Gallery of Souls",
                    ChestStyle = ChestStyle.Medusa,
                },
                new BossData
                {
                    Id = "boss:satyrboss",
                    BossEntityBaseId = Guid.Parse("b6a25302-4c51-4970-9b72-4006be4082b1"),
                    Name = (StringId)"Pyzifax",
                    IconId = "map_marker:pyzifax",
                    DropTableId = "boss:pyzifax",
                    BaseHealth = 500,
                    HealthScalingPerExtraPlayer = 80,
                    IntroTopSheet = "media/interface/boss/unspecified/intro_top",
                    IntroBottomSheet = "media/interface/boss/unspecified/intro_bottom",
                    DespawnMessage = (StringId)"Pyzifax is done with you.",
                    BossDiscoverChatMessage = null,
                    LocationName = (StringId)"Pyzifax",
                    BossMusicEventName = "event:/music/pyzifax/pyzifax_additive",
                    BossMusicStickinessOnDefeat = 6,
                    ChestStyle = ChestStyle.Pyzifax,
                    ExpectedDungeonDataId = "satyr_pre_boss_arena",
                },
            ];

            // Returns the list built above. Because it is rebuilt on every call, a caller that
            // adds, removes or edits entries does not change what the next call returns.
            return bossData;
        }
    }
}
