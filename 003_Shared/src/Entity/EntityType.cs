namespace Shared.Entity
{
    /// <summary>
    /// Broad entity category; Doodad is the default value 0.
    /// </summary>
    public enum EntityType
    {
        Doodad,
        Neutral,
        Friendly,
        Hostile,
        Player,
        Boss,
        PlacedInEditor,
        HostileSummon,
        PlayerSummon
    }
}
