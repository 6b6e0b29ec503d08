/*
 * Each frame, keeps the boss chain entity at its spawn position plus the arena's BaseOffset,
 * except in state 1, and makes the chain immune to damage.
 */
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Base;
using Shared.Combat.Spells.Casting;

namespace Calratec.Entities.Controllers.Talos;

public class TalosBossChainController : AbstractController
{
    [Unmanaged] 
    public TalosArenaController Parent;

    public Vector3 BasePos;
    
    public override void EntityInitialize()
    {
        // Spawn position, captured once. Update adds the parent's offset to it each frame instead
        // of accumulating movement.
        BasePos = Entity.Position;
    }
    
    public override void Update(GameTime gameTime)
    {
        // In state 1 the position stays wherever it was last set.
        if (State == 1)
        {
            return;
        }

        // This is BasePos + (Parent?.BaseOffset ?? Zero), so without a parent the
        // chain stays at its base.
        Entity.Position = BasePos+(Parent?.BaseOffset ?? Vector3.Zero); 
    }

    public override void BeforeRender()
    {
        
    }
    
    public override (string text, Color? color) GetToolTip(System.Text.StringBuilder tooltipBuilder)
    {
        return (string.Empty, null);
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        return false;
    }
    
    public override void OnDamaged(DamageResult damageResult)
    {
        // Damage is zeroed, the hit is not counted, and health is restored to full, so the chain
        // cannot be destroyed.
        damageResult.TotalDamageTaken = 0;
        damageResult.CountAsHit = false;
        Entity.Health = Entity.MaxHealth;
    }
}
