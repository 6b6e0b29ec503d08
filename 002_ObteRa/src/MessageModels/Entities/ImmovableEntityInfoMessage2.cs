/*
 * State of an entity without motion fields: direction, health and an optional controller state.
 */
using Shared.Models.Entities;

namespace ObteRa.MessageModels.Entities
{
    public struct ImmovableEntityInfoMessage2
    {
        public Guid EntityId;
        public float Direction;
        public int? ControllerState;
        public float Health;
    }
}
