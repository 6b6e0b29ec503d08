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
        PlayerSummon,
        // Kinds only the server tells apart: a falling rock that hits nothing, a cart, and the
        // hosts a dungeon is cleared of.
        NoCollider,
        Cart,
        Host,
        Fertilehost,
        // The same values under the names that the server gives: animals that do not attack,
        // enemies, and props of the scene.
        Critter = Neutral,
        Enemy = Hostile,
        Mob = Hostile,
        Prop = Doodad,
        SceneObject = Doodad
    }
}
