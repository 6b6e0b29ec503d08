/*
 * Asks to spawn an entity from a base id, with a flag for instant aggro.
 */
namespace ObteRa.MessageModels.Entities
{
    public struct RequestDynamicSpawnEntityMessage
    {
        public Guid EntityBaseId;
        public bool InstantAggro;
    }
}
