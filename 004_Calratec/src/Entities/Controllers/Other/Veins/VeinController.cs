/*
 * Rock vein that takes damage like furniture and bursts into particles when hit. Initialization
 * sets the texture and mesh, then hands the entity and parameters to the furniture behaviour.
 * OnDamaged passes the result to that behaviour first. It then zeroes damage from non-regular
 * sources, applies rock tool damage, and spawns particles sized by the entity's shape and by how
 * much of its health the hit took.
 */
using System;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Calratec.Database;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Toolkit;
using ObteRa.Entities.Controllers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Other.Veins;

[ControllerParameter(typeof(TextEditorFormType), "mesh")]
[ControllerParameter(typeof(int), "extra_particles", DefaultValue = 0)]
public class VeinController : VariableTextureControllerBase
{
    /// <summary>
    /// Handles the shared furniture damage response; initialized with the entity.
    /// </summary>
    public BasicFurnitureBehaviour FurnitureBehaviour;

    public override void EntityInitialize()
    {
        SetVariableTexture("texture");
        SetVariableMesh();
        FurnitureBehaviour.Initialize(Entity, Parameters);
    }

    private void SpawnParticles(float damageResultTotalDamageTaken)
    {
        if (damageResultTotalDamageTaken == 0) return;
        
        var random = Globals.ParticleRandom;
        // A quarter of the width plus a quarter of the height; a 32 by 32 box gives 16, so the
        // base maximum is 16 × 16 × 0.1 = 25.6 particles plus extra_particles.
        var sizeSample = Entity.Shape.BoundingBox.Width / 4 + Entity.Shape.BoundingBox.Height / 4;
        var maxParticleCount = sizeSample * sizeSample * 0.1f +
                               Parameters.GetInt("extra_particles", 0);
        var count = Math.Clamp(damageResultTotalDamageTaken / Entity.Health, 0, 1) * maxParticleCount *
                    random.NextFloat(0.9f, 1.1f);
        // Rounds up with probability equal to the fraction: 6.4 becomes 7 about four times in ten
        // and 6 otherwise, so small hits still average the right count.
        count = count % 1f > random.NextSingle() ? MathF.Ceiling(count) : MathF.Floor(count);
        if (count <= 0) return;

        if (Entity.Shape is CollisionCircle circle)
        {
            // With sizeSample 16 the scale range is 49.2 to 63.6; circle and polygon shapes both
            // use the six-argument SpawnParticles at half the shape's 3D height, one frame ahead
            // along the velocity.
            float patricleScaleMin = 6 + sizeSample * 0.9f * 3;
            float patricleScaleMax = 6 + sizeSample * 1.2f * 3;
            SpawnParticles(
                Entity.Position + Entity.Velocity * Entity.Fdt,
                patricleScaleMin,
                patricleScaleMax,
                (int)count,
                0,
                circle.Height3D * 0.5f
            );
        }
        else if (Entity.Shape is CollisionRectangle rectangle)
        {
            var patricle = GetParticle("particle");
            // Without a particle entry named "particle", rectangles spawn nothing.
            if (patricle == null) return;
            var boundingBox = rectangle.GetBoundingBoxRectangle(Entity.Position.ToVector2());
            // One drawable is reused for every particle; only its frame changes per iteration.
            var patricleDrawable = new Drawable()
            {
                Sprite = patricle.SpriteSheet,
                Offset = patricle.Offset.ToXzy(),
                Vertical = patricle.Vertical,
                Color = Vector4.One,
                SortOffset = 0,
            };
            for (int i = 0; i < count; i++)
            {
                var frame = patricle.Frames.Next(random);
                patricleDrawable.Frame = frame;
                var patricleScale = 6 + sizeSample * random.NextFloat(0.9f, 1.2f) * 2;
                var pPos = CandideMathHelper.SquareDir(random.NextVector2());
                var patricleSpawnPos = new Vector3(
                    boundingBox.Center + pPos * boundingBox.Size / 2,
                    Entity.PositionZ + random.NextFloat(4, rectangle.Height3D)
                ) + Entity.Velocity * Entity.Fdt + random.NextVector3();
                // The offset from the box centre is scaled by the opposite side lengths and
                // normalized, giving an outward horizontal direction that is then multiplied by
                // the particle scale.
                var ppos = patricleSpawnPos.ToVector2() - boundingBox.Center;
                ppos.X *= rectangle.Height;
                ppos.Y *= rectangle.Width;
                ppos = ppos.NormalizeReturnSafe();
                var speed = new Vector3(ppos.X * patricleScale, ppos.Y * patricleScale, random.Next(10, 20));
                ParticleHelper.SpawnBouncyPushableParticle(
                    patricleSpawnPos,
                    speed,
                    ref patricleDrawable);
            }
        }
        else if (Entity.Shape is CollisionPolygon polygon)
        {
            float patricleScaleMin = 6 + sizeSample * 0.9f * 3;
            float patricleScaleMax = 6 + sizeSample * 1.2f * 3;
            SpawnParticles(
                Entity.Position + Entity.Velocity * Entity.Fdt,
                patricleScaleMin,
                patricleScaleMax,
                (int)count,
                0,
                polygon.Height3D * 0.5f
            );
        }
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        return true;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Runs before the checks below, so the furniture behaviour sees the damage even when it is
        // later zeroed.
        FurnitureBehaviour.OnDamaged(damageResult, e => PlayerHelper.IsPlayer(e));
        
        {
            if (damageResult.TotalDamageTaken <= 0) return;
            // Only regular damage counts: other sources are turned into a zero-damage result that
            // does not count as a hit.
            if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.Regular)
            {
                damageResult.CountAsHit = false;
                damageResult.TotalDamageTaken = 0;
                return;
            }

            ClientToolDamageHelper.HandleRockToolDamage(Entity, damageResult, true);

            SpawnParticles(damageResult.TotalDamageTaken);
        }
    }
}
