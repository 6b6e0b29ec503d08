using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Helpers;
using Shared.Models.Construction;

namespace Shared.Entity.Components;

/// <summary>
/// Component for entities that can be carried, pushed, pulled or thrown.
/// </summary>
[EntityComponent]
public struct Movable
{
    public Vector3 Offset;
    public bool Carriable;
    public bool Pushable;
    public bool Pullable;

    public float
        StrengthRequirement; //Determines how strong an entity needs to be to push/pull/drag it (See MovingEntityConfig.cs StrengthLevel)

    //For carring it's 1 higher than regular strength req, so there are atleast 2 bearers
    public float CarryStrengthRequirement;

    //Entities thrown by crates
    public DamageTypesArray Damage;
    /// <summary>
    /// The fields below apply when the entity is thrown or launched and hits something.
    /// </summary>
    public float CatapultedDamage;
    public float CatapultedImpactRadius;
    public float DamageVelocityThreshold;
    public float ImpactRadius;
    public ConstructionMaterialsAggregate ConstructionMaterials;
    public DamageVfxType DamageVfxType;
    public bool KillWhenThrown;
    /// <summary>
    /// Null when nobody is carrying the entity.
    /// </summary>
    public Guid? CarrierId;
    /// <summary>
    /// Null when the entity was not thrown by anyone.
    /// </summary>
    public Guid? ThrowerId;
    public CastSpellArgs ThrownCastSpellArgs;
    public bool IsThrown;
}
