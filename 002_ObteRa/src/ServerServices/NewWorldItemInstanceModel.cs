/*
 * Describes a new world item: required item id, amount, position and velocity, plus an optional
 * aura id and an instance id that isn't required.
 */
using Shared.Models.Entities;

namespace ObteRa.ServerServices
{
    public struct NewWorldItemInstanceModel
    {
        public Guid NewItemInstanceId;
        public required string ItemId;
        public required int Amount;
        public string? AuraId;
        public required Vector3 Position;
        public required Vector3 Velocity;
    }
}
