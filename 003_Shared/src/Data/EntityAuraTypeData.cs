/*
 * Pairs an aura type id with a factory building an entity aura from info, context and args.
 */
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Entity;
using Shared.Models.Auras;

namespace Shared.Data;

public class EntityAuraTypeData
{
    public required string Id;
    public required Func<EntityAuraInfo, ApplyAuraContext, AbstractAuraArgs, AbstractAura<EntityWrapper>> CreateAuraAction;
}
