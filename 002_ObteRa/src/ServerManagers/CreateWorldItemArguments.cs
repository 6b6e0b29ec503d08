/*
 * Position, velocity and item instance used to create an item in the world.
 */
using Shared.Models.Items;

namespace ObteRa.ServerManagers;

public struct CreateWorldItemArguments
{
    public Vector3 Position;
    public Vector3 Velocity;
    public ItemInstanceModel ItemInstance;
}
