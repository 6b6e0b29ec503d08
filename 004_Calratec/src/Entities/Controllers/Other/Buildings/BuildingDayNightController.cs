/*
 * Makes a building follow the time of day and sheds particles when it is hit. At initialization it
 * loads the "NightSheet" sprite as a texture-transform sheet and sets the flag that enables it.
 * Each frame, the transform value is set from the ambience light curve. Damage and death both go
 * through SpawnParticles, whose particle count grows with the size of the hit.
 */
using System;
using Calratec.Combat;
using Calratec.GameModels.Systems;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Combat;

namespace Calratec.Entities.Controllers.Other.Buildings;

[ControllerParameter(typeof(SpriteSheet), "NightSheet")]
[ControllerParameter(typeof(TextEditorFormType), "particle")]
public class BuildingDayNightController : AbstractController
{
    public override void EntityInitialize()
    {
        Entity.TextureTransformSheet = Parameters.GetSprite("NightSheet");
        // The flag is set together with the sheet; Update's per-frame value feeds this transform.
        Entity.MaskRef.SetFlag(Component.TEXTURE_TRANSFORM);
    }

    public override void Update(GameTime gameTime)
    {
        Entity.TextureTransformValue = AmbienceSystem.GetTimeBasedLightCurve();
    }
    
    public override void OnDamaged(DamageResult damageResult)
    {
        // Zero or negative damage spawns no particles; OnKilled has no such check.
        if(damageResult.TotalDamageTaken <= 0) return;
        SpawnParticles(damageResult);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        SpawnParticles(info.DamageResult);
        return default;
    }

    public void SpawnParticles(DamageResult damageResult)
    {
        // A quarter of MaxHealth is the hit size that gives the maximum particle count.
        var lightPerDamage = Entity.MaxHealth / 4;
        // Any hit of at least a quarter of MaxHealth makes the ratio 1, so lightAmount is 0. Zero
        // damage gives lightAmount 2.
        var lightAmount = (int)(2 * (1 - Math.Min(damageResult.TotalDamageTaken / lightPerDamage, 1)));
        // The last argument is 4 - lightAmount, so it lies between 2 for no damage and 4 for a hit
        // of a quarter of MaxHealth or more.
        VariableTextureControllerBase.SpawnParticlesBase(Entity.SpriteSheet, Entity.Frame, Parameters, Entity.Position + Entity.Velocity * Entity.Fdt, 50, 65, 4 - lightAmount);
    }
}
