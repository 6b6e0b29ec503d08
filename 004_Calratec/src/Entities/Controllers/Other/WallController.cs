/*
 * Destructible wall whose material, read from the wall_material parameter, picks its debris.
 * Update shows damage as frames. Interaction offers repair when the repair helper allows it in the
 * current furniture mode. Running out of health throws two waves of 25 debris particles before the
 * furniture base handles destruction. Incoming damage goes through the base first, and then the
 * world's wall damage resistance is applied to the result.
 */
using System;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Models;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.Graphics;
using ObteRa.Entities.Controllers;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Interaction;
using DorleZa.Shared.Helpers;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(WallMaterial), "wall_material", DefaultValue = WallMaterial.Wood)]
public class WallController : FurnitureController
{
    private WallMaterial _wallMaterial;
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        _wallMaterial = Parameters.GetEnum<WallMaterial>("wall_material", WallMaterial.Wood);
        Entity.MaskRef.SetFlag(Component.Damageable);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        // Full health gives frame 0; the lost fraction is scaled by 3 and truncated by the int
        // cast, so an emptied health bar shows frame 3.
        Entity.Frame = (int)((1 - Entity.Health / Entity.MaxHealth) * 3);
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        if (EntityRepairHelper.ShouldRepairClient(Entity, GameState.FurnitureMode))
        {
            // Repair is the only interaction offered; otherwise there is none.
            return new Interaction(InteractionType.Repair, Entity);
        }

        return null;
    }

    public override bool OnOutOfHealth(Shared.Combat.DamageResult damageResult)
    {
        (string primary, string secondary) = new ValueTuple<string, string>
            ("wood_splinters", "bark_fragments");
        
        // Wood and any material not listed keep the splinter and bark debris set above.
        switch (_wallMaterial)
        {
            case WallMaterial.Stone:
                primary = "stone_grey";
                secondary = "stone_red";
                break;
            case WallMaterial.Concrete:
                primary = "concrete";
                secondary = "stone_red";
                break;
            case WallMaterial.Marble:
                primary = "marble_white";
                secondary = "marble_white";
                break;
        }

        

        var boundingBox = Entity.Shape.BoundingBox;
        var violenceVector = damageResult.GetViolenceVector(Entity.MaxHealth);
        var random = Globals.ParticleRandom;
        
        
        //first wave of debris
        (var primaryDebris, var primaryDebrisFrames) = DebrisParticleDataBase.GetDebrisDrawable(primary);
        // Each particle starts at a random point within the bounding box footprint, from the
        // entity's base up to its 3D height.
        for (var i = 0; i < 25; i++)
        {
            var pos = Entity.Position;
            pos.X += random.NextFloat(-1, 1) * boundingBox.Width / 2;
            pos.Y += random.NextFloat(-1, 1) * boundingBox.Height / 2;
            pos.Z += random.NextFloat(0, 1) * Entity.Shape.Height3D;
            
            var speed = random.NextFloat(10f, 13f) * 5f;
            
            primaryDebris.Frame = primaryDebrisFrames.Next(random);
            
            // The random velocity of 50 to 65 is divided by a third of the absolute Z, so a
            // particle at Z 30 keeps a tenth of it; the hit's direction times 60 is then added.
            ParticleHelper.SpawnBouncyPushableParticle(pos,
                ParticleHelper.GetRandomDirectionVelocity(speed)
                / (pos.Z / 3) + violenceVector.Direction * 60,
                ref primaryDebris);
        }
        
        //second wave of debris
        (var secondaryDebris, var secondaryDebrisFrames) = DebrisParticleDataBase.GetDebrisDrawable(secondary);
        // Same spread as the first wave, using the secondary material's debris.
        for (var i = 0; i < 25; i++)
        {
            var pos = Entity.Position;
            pos.X += random.NextFloat(-1, 1) * boundingBox.Width / 2;
            pos.Y += random.NextFloat(-1, 1) * boundingBox.Height / 2;
            pos.Z += random.NextFloat(0, 1) * Entity.Shape.Height3D;
            var speed = random.NextFloat(10f, 13f) * 5f;
            
            secondaryDebris.Frame = secondaryDebrisFrames.Next(random);
            
            ParticleHelper.SpawnBouncyPushableParticle(pos,
                ParticleHelper.GetRandomDirectionVelocity(speed)
                / (pos.Z / 3) + violenceVector.Direction * 60,
                ref secondaryDebris);
        }

        return base.OnOutOfHealth(damageResult);
    }

    public override void OnDamaged(Shared.Combat.DamageResult damageResult)
    {
        base.OnDamaged(damageResult);
        
        // Applied after the base handler, so the base sees the result before the world resistance
        // is applied.
        SharedCombatHandler.ApplyDamageResistToResult(damageResult, 
            GameState.GetWorldStat("WorldStats_WallDamageResistance"));
    }
}
