/*
 * Music track ids. Most are "event:/music/" paths, while BiomeBased and None are asterisk-wrapped
 * markers, so they can never equal an event path.
 */
namespace Shared;

/// <summary>
/// Special track ids for placeholders
/// </summary>
public static class TempMusicTrack
{
    public const string BiomeBased = "*biome ambience*";
    public const string DefaultDayMusic = "event:/music/day/village";
    public const string DefaultNightMusic = "event:/music/night/village_night";
    public const string None = "*none*";
    public const string DefaultDungeonMusic = "event:/music/dungeon/Dungeon";

    /// <summary>
    /// Named Hopeful, but its value is the dawn track, "event:/music/dawn/dawn".
    /// </summary>
    public const string Hopeful = "event:/music/dawn/dawn";

    //Dungeon
    public const string VolcanoDungeonAdditive = "event:/music/volcano/Volcano Dungeon - Additive";

    // Boss
    public const string BossDefaultMusic = "event:/music/bossfight/Bossfight - Additive";
    /// <summary>
    /// Like the default boss track, these end in "additive", except BossPhoenix, whose path is
    /// "phoenix/phoenix".
    /// </summary>
    public const string BossPyzifax = "event:/music/pyzifax/pyzifax_additive";
    public const string BossCyclops = "event:/music/cyclops/cyclops_additive";
    public const string BossTalos = "event:/music/talos_prototype/talos_prototype_additive";
    public const string BossPhoenix = "event:/music/phoenix/phoenix";
}
