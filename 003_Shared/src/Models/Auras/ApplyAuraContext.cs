/*
 * Carries an optional owner entity id and a spell manager bridge.
 */
using System;
using Shared.Interfaces.Projectiles;

namespace Shared.Models.Auras;

public struct ApplyAuraContext
{
    public Guid? OwnerEntityId;
    public ISpellManagerBridge SpellBridge;
}
