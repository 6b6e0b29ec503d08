/*
 * Component marking an entity as grouped, storing only its leader's Guid.
 */
using DorleZa.Shared.Attributes;

namespace Shared.Entity.Components;

[EntityComponent]
public struct Grouped
{
    public Guid LeaderId;
}
