/*
 * Component holding a stun duration and the optional id of the stunning entity.
 */
using DorleZa.Shared.Attributes;

namespace Shared.Entity.Components;

[EntityComponent]
public struct StunComponent
{
    public float StunDuration;
    public Guid? StunningEntityId;
}
