/*
 * Sound event path strings, each of the form "event:/<folder>/.../<name>" and grouped by folder:
 * spells, status effects, hits, interface, buildings, environment, creatures, music stingers and
 * items. Because these are const values, each is copied into every assembly that references it, so
 * a changed path reaches those assemblies only when they are rebuilt. Some values keep spaces and
 * capital letters, as in "main menu" or "Village raids", and C# string equality is ordinal by
 * default, so such a value differs from its lower-case spelling. Several constant names differ
 * from their paths, so trace a sound by its value.
 */
namespace Shared;

public static class SoundIds
{
    /// <summary>
    /// One-shot cast sounds for each spell kind; both fire entries point at "cast_fireball" events
    /// rather than "cast_spell_" ones.
    /// </summary>
    public const string CastSpellWater = "event:/spells/cast_spell_water";
    public const string CastSpellStone = "event:/spells/cast_spell_stone";
    public const string CastSpellFire = "event:/spells/cast_fireball";
    public const string CastSpellFireMassive = "event:/spells/cast_fireball_massive";
    public const string CastSpellNecro = "event:/spells/cast_spell_necro";
    public const string CastSpellCosmo = "event:/spells/cast_spell_cosmo";
    public const string CastSpellNature = "event:/spells/cast_spell_nature";
    public const string CastSpellHeal = "event:/spells/cast_spell_healing";
    public const string CastSpellProjectile = "event:/spells/cast_spell_projectile";
    public const string CastSpellSummon = "event:/spells/cast_spell_summon";
    public const string CastSpellProjectileVolley = "event:/spells/cast_spell_projectile_volley";

    /// <summary>
    /// Looping counterparts drop the "cast_" prefix and end in "_looping"; water, fire, heal,
    /// necro, cosmo and nature have one, while stone, summon and the projectile kinds do not.
    /// </summary>
    public const string CastSpellWaterLooping = "event:/spells/spell_water_looping";
    public const string CastSpellFireLooping = "event:/spells/spell_fire_looping";
    public const string CastSpellHealLooping = "event:/spells/spell_healing_looping";
    public const string CastSpellNecroLooping = "event:/spells/spell_necro_looping";
    public const string CastSpellCosmoLooping = "event:/spells/spell_cosmo_looping";
    public const string CastSpellNatureLooping = "event:/spells/spell_nature_looping";

    /// <summary>
    /// A single charge sound with no per-spell variant; ChannelSpell, further down, is a separate
    /// event in the same folder.
    /// </summary>
    public const string ChargeSpell = "event:/spells/charge_spell";


    /// <summary>
    /// Status effect sounds under "effects/"; several constant names match AuraStatusTypeIds
    /// members (Stun, Slow, Root, Poisoned, Bleed, Curse), but nothing here links the two.
    /// </summary>
    public const string Stun = "event:/effects/stun";
    public const string Slow = "event:/effects/slow";
    public const string Petrification = "event:/effects/petrification";
    public const string Root = "event:/effects/root";
    public const string Poisoned = "event:/effects/poisoned";
    public const string Bleed = "event:/effects/bleed";
    /// <summary>
    /// Four buff variants, general, small, regeneration and favour, each its own event.
    /// </summary>
    public const string Buff = "event:/effects/buff";
    public const string BuffSmall = "event:/effects/buff_small";
    public const string BuffRegen = "event:/effects/buff_regeneration";
    public const string BuffFavour = "event:/effects/buff_favour";
    public const string Curse = "event:/effects/curse";
    public const string Ignite = "event:/effects/ignite";

    /// <summary>
    /// Hit sounds under "hits/", split into impact, weapons, destruction and water subfolders,
    /// while FireHit sits directly under "hits/".
    /// </summary>
    public const string ImpactBone = "event:/hits/impact/impact_bone";
    public const string ImpactMaterialStorage = "event:/hits/impact/impact_storage"; // material wood, earth, straw
    public const string ArrowHit = "event:/hits/weapons/arrow_hit";
    public const string FireHit = "event:/hits/hit_fire";
    public const string PotSmash = "event:/hits/destruction/pot_smash";
    public const string WaterSubmerge = "event:/hits/water/water_submerge";

    /// <summary>
    /// Interface sounds; Back and StartGame live in the "main menu" folder, whose name contains a
    /// space.
    /// </summary>
    public const string Back = "event:/interface/main menu/ui_mainmenu_back";
    public const string StartGame = "event:/interface/main menu/ui_mainmenu_startgame";
    public const string HolderPickup = "event:/interface/holder_pickup";
    public const string HolderDrop = "event:/interface/holder_drop";
    public const string Cancel = "event:/interface/cancel";
    /// <summary>
    /// Holds the same path as SacrificeCitizen below, so both constants name one event.
    /// </summary>
    public const string SelectGod = "event:/interface/offering/ui_worship_accept_quest";
    public const string Navigate = "event:/interface/navigate";
    public const string Select = "event:/interface/select";
    public const string ChatMessage = "event:/interface/ui_chat_message";
    public const string OpenMap = "event:/interface/open_map";
    public const string OpenInventory = "event:/interface/player inventory/ui_inventory_open";
    public const string CloseInventory = "event:/interface/player inventory/ui_inventory_close";
    /// <summary>
    /// Same value as SelectGod; ConfirmSacrificeCitizen is the separate "ui_worship_sacrifice"
    /// event.
    /// </summary>
    public const string SacrificeCitizen = "event:/interface/offering/ui_worship_accept_quest";
    public const string ConfirmSacrificeCitizen = "event:/interface/offering/ui_worship_sacrifice";

    /// <summary>
    /// These three share the "ui_chat_" event prefix with ChatMessage above.
    /// </summary>
    public const string SaveGame = "event:/interface/ui_chat_savegame";
    public const string CitizenAddedToTown = "event:/interface/ui_chat_citizen_added";
    public const string ReceiveChatMessage = "event:/interface/ui_chat_scribble";

    /// <summary>
    /// Generic window open and close events, separate from the inventory pair above.
    /// </summary>
    public const string OpenWindow = "event:/interface/open_window";
    public const string CloseWindow = "event:/interface/close_window";

    /// <summary>
    /// Furniture handling sounds under "buildings/"; FurnitureMove's event is named
    /// "furniture_style_move".
    /// </summary>
    public const string FurnitureDeselect = "event:/buildings/furniture_entity_deselect";
    public const string FurnitureEntitySelect = "event:/buildings/furniture_entity_select";
    public const string FurniturePlaceFail = "event:/buildings/furniture_fail_place";
    public const string FurniturePlaceSuccess = "event:/buildings/furniture_place";
    public const string FurnitureRemove = "event:/buildings/furniture_remove";
    public const string FurnitureRotate = "event:/buildings/furniture_rotate";
    public const string FurnitureStyleChange = "event:/buildings/furniture_style_change";
    public const string FurnitureStyleChangeClick = "event:/buildings/furniture_style_change_click";
    public const string FurnitureMove = "event:/buildings/furniture_style_move";

    /// <summary>
    /// Mode-entry and furniture-view sounds; the furniture entries sit in an "interface/furniture"
    /// subfolder, while the construction and logistics entries sit directly under "interface/".
    /// </summary>
    public const string FurnitureModeEnter = "event:/interface/furniture/ui_furniture_mode_enter";
    public const string ConstructionModeEnter = "event:/interface/ui_construction_mode_enter";
    public const string LogisitcsModeEnter = "event:/interface/ui_logistics_mode_enter";
    public const string FurnitureViewSelect = "event:/interface/furniture/ui_furniture_select";
    public const string FurnitureStyleViewClose = "event:/interface/furniture/ui_furniture_style_close";
    public const string FurnitureStyleViewOpen = "event:/interface/furniture/ui_furniture_style_open";

    /// <summary>
    /// Furniture pickup lives under "items/", not under "buildings/" or "interface/".
    /// </summary>
    public const string FurnitureWorldItemPickup = "event:/items/pickup_furniture"; 

    //#nodoc Ambience Events
    public const string PlantSeed = "event:/environment/plant_seed";

    /// <summary>
    /// Four raid events named announce, start, end_success and end_fail, in a "Village raids"
    /// folder that has a capital letter and a space.
    /// </summary>
    public const string RaidApproach = "event:/environment/Village raids/village_raid_announce";
    public const string RaidStart = "event:/environment/Village raids/village_raid_start";
    public const string RaidSucceeded = "event:/environment/Village raids/village_raid_end_success";
    public const string RaidFailed = "event:/environment/Village raids/village_raid_end_fail";

    public const string LazerWallSparks = "event:/environment/ancient_temple/lazer_wall_sparks";

    public const string PuzzleComplete = "event:/environment/puzzles/puzzle_complete";

    /// <summary>
    /// Two geyser sizes in the "biomes/volcanic" folder; ConstructionRemove right after them is a
    /// "buildings/" event.
    /// </summary>
    public const string VolcanicGeyser = "event:/biomes/volcanic/volcanic_geyser";
    public const string VolcanicGeyserLarge = "event:/biomes/volcanic/volcanic_geyser_large";
    public const string ConstructionRemove = "event:/buildings/construction_remove";

    //#nodoc Entities
    public const string DartTrapActive = "event:/buildings/traps/dart_trap_active";
    /// <summary>
    /// The ballista's wind-up and its shot are two separate events.
    /// </summary>
    public const string BallistaChargeUp = "event:/buildings/ballista/ballista_chargeup";
    public const string BallistaFire = "event:/buildings/ballista/ballista_fire";
    /// <summary>
    /// Interaction sounds drawn from the interface, player and items folders.
    /// </summary>
    public const string OpenTable = "event:/interface/open_table";
    public const string PickUpKey = "event:/player/interact/pick_up_key";
    public const string ChestClose = "event:/items/chests/chest_close";
    public const string Flames = "event:/effects/flames";

    public const string CompleteQuestObjective = "event:/interface/offering/ui_complete_quest_objective";
    public const string GlassSmash = "event:/hits/destruction/glass_smash";
    public const string EquipGeneral = "event:/interface/player inventory/ui_inventory_equip_general";
    /// <summary>
    /// Named for discovering a boss location, yet its path is a music stinger under
    /// "music/stingers/".
    /// </summary>
    public const string DiscoverBossLocation = "event:/music/stingers/guardian_of_minerva_nest_discovered_2";
    /// <summary>
    /// This event's name ends in "_looping".
    /// </summary>
    public const string BeeHive = "event:/environment/beehive_looping";

    /// <summary>
    /// Citizen vocalizations are split into a female event and a male event.
    /// </summary>
    public const string CitizenFemaleVocalization = "event:/citizens/citizen_generic_vocalization_female";
    public const string CitizenMaleVocalization = "event:/citizens/citizen_generic_vocalization_male";
    /// <summary>
    /// Channel sound in "spells/", beside ChargeSpell.
    /// </summary>
    public const string ChannelSpell = "event:/spells/channel_spell";

    public const string InfrastructureBuilt = "event:/buildings/infrastructure_built";
    
    /// <summary>
    /// Archer creature bow sounds, grab arrow, tighten string and shoot, each a separate event in
    /// the "general archers" folder.
    /// </summary>
    public const string BowGrabArrow = "event:/creature/general archers/creature_grab_arrow";
    public const string BowTightenString = "event:/creature/general archers/creature_bow_string_tighten";
    public const string BowShoot = "event:/creature/general archers/creature_bow_shoot";
    /// <summary>
    /// Beast bite sounds in three sizes: small, medium and large.
    /// </summary>
    public const string BeastBiteSmall = "event:/creature/generic beast/beast_bite_small";
    public const string BeastBiteMedium = "event:/creature/generic beast/beast_bite_medium";
    public const string BeastBiteLarge = "event:/creature/generic beast/beast_bite_large";
    /// <summary>
    /// A charge sound specific to the Magus creature, separate from ChargeSpell.
    /// </summary>
    public const string MagusChargeSpell = "event:/creature/Magus/magus_charge_spell";

    //minotaur & satyr
    public const string SatyrBossLand = "event:/creature/Satyr/boss/satyr_boss_land";
    /// <summary>
    /// The jump has a normal event and an enraged event; SatyrBossLand above covers the landing.
    /// </summary>
    public const string SatyrBossJump = "event:/creature/Satyr/boss/satyr_boss_jump";
    public const string SatyrBossJumpEnraged = "event:/creature/Satyr/boss/satyr_boss_jump_enraged"; // play when satyr jumps in enraged mode

    //bear
    public const string BearCubDie = "event:/creature/bear/bear_cub_die";
    /// <summary>
    /// Cub hurt sound; BearCubDie above covers the cub's death.
    /// </summary>
    public const string BearCubHurt = "event:/creature/bear/bear_cub_hurt";

    //goat
    public const string GoreSmall = "event:/hits/destruction/gore_small"; // play when goat attacks
    public const string GoatCharge = "event:/creature/goat/goat_charge"; // play when goat starts charge attack
    public const string GoatStunned = "event:/creature/goat/goat_stunned"; // play when goat gets stunned
    /// <summary>
    /// Listed under the goat heading, but its path is in the Satyr boss folder.
    /// </summary>
    public const string SatyrBossThrow = "event:/creature/Satyr/boss/satyr_boss_throw"; // play when throwing a rock
    /// <summary>
    /// The spin's event is a looping one, unlike the other Satyr boss sounds.
    /// </summary>
    public const string SatyrBossSpin = "event:/creature/Satyr/boss/satyr_boss_wirlwind_looping";
    public const string MinervaFlyOver = "event:/creature/minerva/minerva_flyover";

    //Secrets
    public const string SecretBig = "event:/music/stingers/secret_big_discovered";
    /// <summary>
    /// Dungeon variant of SecretBig.
    /// </summary>
    public const string SecretBigDungeon = "event:/music/stingers/secret_big_discovered_dungeon";
    public const string SecretSmall = "event:/music/stingers/secret_small_discovered";
    public const string SecretHint = "event:/music/stingers/secret_hint";

    /// <summary>
    /// Spatialized counterparts of the four stingers above, one each; the dungeon one's path puts
    /// "_spatialized" before "_dungeon".
    /// </summary>
    public const string SecretBigSpatialized = "event:/music/stingers/secret_big_discovered_spatialized";
    public const string SecretBigDungeonSpatialized = "event:/music/stingers/secret_big_discovered_spatialized_dungeon";
    public const string SecretSmallSpatialized = "event:/music/stingers/secret_small_discovered_spatialized";
    public const string SecretHintSpatialized = "event:/music/stingers/secret_hint_spatialized";

    /// <summary>
    /// Quest completion stinger; CompleteQuestObjective above is the interface sound for a single
    /// objective.
    /// </summary>
    public const string QuestComplete = "event:/music/stingers/quest_complete";

    public const string CoinDrop = "event:/items/coin_drop";
    public const string BowFullCharge = "event:/items/bow/bow_full_charge"; // play when bow has been fully charged

    /// <summary>
    /// Eating start ("player_charge_eat") and end ("eat") events; the drink pair below uses the
    /// same start and end split.
    /// </summary>
    public const string EatStart = "event:/items/player_charge_eat";
    public const string EatEnd = "event:/items/eat";

    public const string DrinkStart = "event:/items/player_charge_drink";
    public const string DrinkEnd = "event:/items/drink";
}
