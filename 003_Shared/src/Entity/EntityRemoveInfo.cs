/*
 * Removal event data carrying why an entity was removed.
 */
namespace Shared.Entity;

public struct EntityRemoveInfo
{
    public EntityRemoveType RemoveType;
}
