/*
 * State of a moving entity: position, velocity, acceleration and its scale, facing direction,
 * health and an optional controller state.
 */
using Shared.Models.Entities;

namespace ObteRa.MessageModels.Entities
{
    public struct EntityInfoMessage2
    {
        public Guid EntityId;
        public Vector3 Position;
        public Vector3 Velocity;
        public Vector3 Acceleration;
        public float AccelerationScale;
        public float Direction;

        public float Health;
        public int? ControllerState;
    }
}
