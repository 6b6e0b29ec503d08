/*
 * Loads the entity's texture from the texture parameter and spawns debris particles when the
 * entity is damaged or killed. Damage bursts are throttled by a timer that Update accumulates,
 * while a kill spawns a burst without that check.
 */
using DorleZa.Shared.Attributes;

using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using DorleZa.Shared.Models.Particle;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;


public class VariableTextureController : VariableTextureControllerBase
{
    /// <summary>
    /// Time since the last damage burst. It is reset to 0 when a burst spawns, which limits damage
    /// bursts to one per 0.2.
    /// </summary>
    private float _damageTimer;
    
    public override void EntityInitialize()
    {
        SetVariableTexture("texture");
    }

    public override void Update(GameTime gameTime)
    {
        _damageTimer += Entity.Fdt;
    }
    

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }      
        
        if (_damageTimer >= 0.2f)
        {
            SpawnParticles(damageResult);
            _damageTimer = 0f;
        }
    }
    
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        SpawnParticles(info.DamageResult);
        return default;
    }

    public void SpawnParticles(DamageResult damageResult)
    {
        // The particle count grows with damage relative to max health; 150 damage against 100 max
        // health is clamped to t = 1, the 16-particle end.
        float t = CandideMathHelper.Limit0To1(damageResult.TotalDamageTaken / Entity.MaxHealth);
        var particleCount = (int)CandideMathHelper.InterpolateBetween(t, 1, 16);

        var violence = DamageResultHelper.GetViolenceVector(damageResult, Entity.MaxHealth);
        // The push is the larger of half the hit velocity's length and knockback, with 5 used when
        // there is no hit velocity; for example a length of 20 and knockback 4 give 10.
        var propulsion = violence.Direction * MathF.Max(damageResult.DamageInfo.HitVelocity?.Length() / 2 ?? 5, damageResult.HitInfo.Knockback);

        // Spawns one frame ahead along the entity's velocity.
        SpawnParticles(Entity.Position + Entity.Velocity * Entity.Fdt, 50f, 65f, particleCount, 0, 0, propulsion,
            null, -1, null);
    }
}
