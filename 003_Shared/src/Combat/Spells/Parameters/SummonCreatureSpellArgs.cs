/*
 * Holds a spawn base id, an optional id and entity type for the spawned entity, a dynamic flag and
 * optional string parameters.
 */
using Shared.Entity;

namespace Shared.Combat.Spells.Parameters;

public class SummonCreatureSpellArgs
{
    public Guid SpawnBaseId;
    public Guid? SetIdOfSpawnedEntity;
    public EntityType? EntityType;
    public bool IsDynamicSpawn;
    public Dictionary<string, string>? Parameters;


}
