using Shared.Entity;

namespace ObteRa.Models.SpawnSystem;

/// <summary>
/// What one pick from a spawn table brings: a single entity (EntityBaseId), groups drawn from
/// SubSpawnTables, or both.
/// </summary>
public class SpawnModel
{
    public Guid EntityBaseId;
    public EntityType EntityType;
    /// <summary>
    /// Set on the undead that climb out of the ground (the fallen, the burning fallen, the ashman)
    /// and on the pyzifax scout; their "Non" variants leave it off.
    /// </summary>
    public bool SpawnFromGround;
    /// <summary>
    /// Each entry spawns a count between min and max, with the given chance, of picks from its
    /// weighted spawns.
    /// </summary>
    public ((int min, int max) count, float chance, (float chance, SpawnModel spawn)[] spawns)[]? SubSpawnTables;

    public static SpawnModel EntitySpawn(Guid entityBaseId, EntityType entityType, bool spawnFromGround)
    {
        return new SpawnModel
        {
            EntityBaseId = entityBaseId,
            EntityType = entityType,
            SpawnFromGround = spawnFromGround,
        };
    }
}

/// <summary>
/// A weighted list of spawns under an id; TotalWeight is the sum of the weights, set when the
/// table is registered.
/// </summary>
public class SpawnTable
{
    public string Id = string.Empty;
    public (float Probability, SpawnModel spawn)[] Spawns = [];
    public float TotalWeight;
}
