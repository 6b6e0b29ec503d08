/*
 * Handles a fallen tree's hit and death effects. Its frame comes from the biome variation at init.
 * Each damaging hit throws two or three bark particles, rate-limited by a timer that Update
 * advances. An explosion kill breaks the entity into debris parts through DeathHelper.
 */
using System;
using Calratec.Combat;
using Calratec.Data;
using Calratec.Database;
using Calratec.Graphics;
using Calratec.Graphics.VisualDebug;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other;

public class FallenTreeController : AbstractController
{
    public static readonly DorleZa.Shared.Graphics.SpriteSheet BarkParticlesSheet = Content.SpriteSheet("media/particles/variable_particles/bark_parts_1");
    public static readonly DorleZa.Shared.Graphics.SpriteSheet DebrisParticles1 = Content.SpriteSheet("media/particles/variable_particles/exploded_tree2");
    public static readonly DorleZa.Shared.Graphics.SpriteSheet DebrisParticles2 = Content.SpriteSheet("media/particles/variable_particles/exploded_tree3");

    /// <summary>
    /// Time since the last bark burst; Update advances it by Entity.Fdt and each burst resets it.
    /// </summary>
    private double _damageTimer;

    public override void EntityInitialize()
    {
        Entity.Frame = BiomeSpriteVariationHelper.GetFrameFromBiomeVariation(Entity);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0f)
            return;
        
        // Bursts happen at most once per 0.2 of accumulated time; hits inside that gap spawn
        // nothing.
        if (_damageTimer > 0.2)
        {
            var healthForOnePiece = Entity.MaxHealth / 4f;
            // The loop runs from amountOfParts to 2. With MaxHealth 100 a piece is 25: a hit of 10
            // gives (int)(2*0.6)=1 and two particles, and a hit of 25 or more gives 0 and three. A
            // positive hit always yields 0 or 1, so there are never fewer than two particles.
            var amountOfParts = (int)(2 * (1 - Math.Min(damageResult.TotalDamageTaken / healthForOnePiece, 1)));
            for (int i = amountOfParts; i < 3; i++)
            {
                var random = Globals.ParticleRandom;
                var drawable = new Drawable()
                {
                    Sprite = BarkParticlesSheet,
                    Frame = random.Next(0, 11),
                    Offset = new Vector3(0, .5f, 6),
                    Vertical = false,
                    Color = Vector4.One,
                    SortOffset = 0
                };
                var speed = RandomHelper.NextFloat(random, 10, 13) * 5f;
                // Starts where the entity will be after this frame's velocity, jittered by a
                // random vector.
                var position = Entity.Position + Entity.Velocity * Entity.Fdt + RandomHelper.NextVector3(random);
                ParticleHelper.SpawnBouncyPushableParticle(position,
                    ParticleHelper.GetRandomDirectionVelocity(speed, 60, 100),
                    ref drawable);
                _damageTimer = 0;
            }
        }
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        if (info.DamageResult.DamageInfo.DamageVfx.Type == DamageVfxType.Explode)
        {
            // Only explosion kills produce debris; the returned behaviour is a default instance in
            // every case.
            DeathHelper.SyncExplodeAsParts(Entity, info.DamageResult, 50, 230, 270, DebrisParticles2, 10, Vector3.Zero, false);
        }

        return new OnKilledBehaviour();
    }

    public override void Update(GameTime gameTime)
    {
        _damageTimer += Entity.Fdt;
    }
}
