namespace ObteRa.Models;

public enum PoiType : byte
{
    /// <summary>
    /// None is zero, the default for an unset poi type.
    /// </summary>
    None,
    ChallengeDungeon,
    HandcraftedDungeon,
    ExteriorMap,
    ScatteredPois,
    RandomDungeons,
    // The client names three of them so.
    outside = ExteriorMap,
    dungeon = HandcraftedDungeon,
    challengeDungeon = ChallengeDungeon,
}
