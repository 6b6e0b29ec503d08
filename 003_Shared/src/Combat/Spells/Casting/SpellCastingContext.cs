/*
 * Inputs for one spell cast: a required SpellDataModel plus optional position, direction, casting
 * entity, item instance, untyped spell-type args, attack-arg overrides, whitelist and target,
 * where null marks an input not given. Because Spell is required, an object initializer that
 * leaves it out does not compile, although default(SpellCastingContext) still leaves it null.
 */
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Models.Items;
using Shared.Models.Spells;
using System;
using System.Collections.Generic;

namespace Shared.Combat.Spells.Casting;

public struct SpellCastingContext()
{
    public  Vector3? Position;

    public float? Direction;

    public required SpellDataModel Spell;

    public EntityWrapper? CastingEntity;

    public SpellCastingContextItemData? ItemData;

    public object? SpellTypeArgs;

    public AttackSpellArgs? OverrideAttackSpellArgs;

    public Dictionary<Guid, float>? WhitelistEntities;

    public Guid? Target;
}

public struct SpellCastingContextItemData
{
    public ItemInstanceModel ItemInstance;
}
