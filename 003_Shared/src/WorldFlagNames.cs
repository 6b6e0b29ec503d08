/*
 * World flag name strings. The first group are plain lower snake case names; the later group share
 * a "worship_flag:" prefix, and their constant names start with a god's name that the value leaves
 * out.
 */
namespace Shared;

public static class WorldFlagNames
{
    /// <summary>
    /// The kill and the raid win are recorded under two separate flags.
    /// </summary>
    public const string PyzifaxKilled = "pyzifax_killed";
    public const string PyzifaxRaidBeaten = "pyzifax_raid_beaten";

    public const string SolinusSpawned = "solinus"; // world flag that checks if solinus was already spawned before

    /// <summary>
    /// Four lever flags numbered 1 to 4, followed by the release and craftsman offering flags.
    /// </summary>
    public const string VulcanPotLever1 = "vulcan_pot_lever_1";
    public const string VulcanPotLever2 = "vulcan_pot_lever_2";
    public const string VulcanPotLever3 = "vulcan_pot_lever_3";
    public const string VulcanPotLever4 = "vulcan_pot_lever_4";
    public const string VulcanReleased = "vulcan_released";
    public const string VulcanCraftmanOffering = "vulcan_craftman_offering";

    public const string VulcanTempleOpened = "vulcan_temple_opened";
    
    
    /// <summary>
    /// From here on, values use "worship_flag:" plus the perk alone; for example,
    /// MercuryMarketExtraGoods is "worship_flag:market_extra_goods", with no "mercury" in the
    /// value.
    /// </summary>
    public const string MercuryMarketExtraGoods = "worship_flag:market_extra_goods";

    public const string VulcanVolcanicFurnaces = "worship_flag:volcanic_furnaces";
    
    
    /// <summary>
    /// The three rare-finds flags differ only in their site: lumber yard, clay pit and quarry.
    /// </summary>
    public const string DianaLumberYardRareFinds = "worship_flag:lumber_yard_rare_finds";
    
    public const string MarsClayPitRareFinds = "worship_flag:clay_pit_rare_finds";
    
    public const string VulcanQuarryRareFinds = "worship_flag:quarry_rare_finds";

    public const string CeresManualMillSpeed = "worship_flag:manual_mill_speed";
    
    public const string CeresWateringFarmstead = "worship_flag:watering_farmstead";

    public const string MercuryAltarTeleport = "worship_flag:altar_teleport";
    
    public const string MercuryCartCapacity = "worship_flag:cart_capacity";
}
