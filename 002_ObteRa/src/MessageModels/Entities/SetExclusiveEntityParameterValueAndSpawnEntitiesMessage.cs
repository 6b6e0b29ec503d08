/*
 * Sets one named parameter on an entity and carries a batch of entities to spawn along with it.
 */
namespace ObteRa.MessageModels.Entities;

public class SetExclusiveEntityParameterValueAndSpawnEntitiesMessage
{
    public Guid EntityId;
    /// <summary>
    /// The null! initializer only silences nullable warnings, so the field still holds null until
    /// it is set.
    /// </summary>
    public string ParameterName = null!;
    public string ParameterValue = null!;
    public required RequestSpawnEntitiesMessage SpawnEntitiesMessage;
}
