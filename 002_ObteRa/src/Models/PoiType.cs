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
}
