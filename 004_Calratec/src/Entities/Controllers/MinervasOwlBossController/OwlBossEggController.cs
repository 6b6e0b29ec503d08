/*
 * Runs a breakable egg that only players can damage. Each player hit deals a fixed one-fifth of
 * maximum health, advances the crack frame and throws shell fragments. The number of fragments
 * grows with the crack stage, and the killing hit throws the most.
 */
using System;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;

namespace Calratec.Entities.Controllers.MinervasOwlBossController;

public class OwlBossEggController : Shared.Entity.Base.AbstractController
{
    public static readonly SpriteSheet ShellSheet =
        DorleZa.Shared.Content.SpriteSheet("media/sprites/boss/minerva/egg_particles", 16, 16);

    public static readonly SpriteSheet EggSplatSheet = 
        DorleZa.Shared.Content.SpriteSheet("media/yolk/boss/minerva/yolk", 16, 16);
    
    public override void EntityInitialize()
    {
        // eighth holds MaxHealth / 5, and the frame counts missing fifths. For example, MaxHealth
        // 100 and Health 60 give 5 - 60 / 20 = 2.
        var eighth = Entity.MaxHealth / 5;
        var frame = (int)MathF.Round(5 - (Entity.Health / eighth));
        Entity.Frame = frame;

    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Hits from non-players are zeroed, so only players can crack the egg.
        if (!PlayerHelper.IsPlayer(damageResult.SourceEntity))
        {
            damageResult.TotalDamageTaken = 0;
            return;
        }

        Entity.EmitSoundOneShot("event:/hits/destruction/egg_crack", 1f, 1f);

        var eighth = Entity.MaxHealth / 5;
        // The tiny extra over one fifth makes five hits take Health to zero or below, instead of
        // leaving a float remainder.
        damageResult.TotalDamageTaken = eighth + .0001f;
        // The frame uses Health from before this hit, plus one. With MaxHealth 100 and Health 60,
        // it gives 1 + 2 = 3.
        var frame = 1 + (int)MathF.Round(5 - (Entity.Health / eighth));
        Entity.Frame = frame;
        // On the killing hit, frame is raised to 20 only to set the fragment count. Entity.Frame
        // keeps the value already assigned above.
        if (Entity.Health - damageResult.TotalDamageTaken <= 0)
        {
            frame = 20;
            Entity.EmitSoundOneShot("event:/hits/destruction/gore", .6f, 1f);
            SpawnDeathParticles();
        }

        // Three fragments per frame step: a third-stage hit throws 9, and the killing hit throws
        // 60.
        for (int i = 0; i < frame * 3; i++)
        {
            var rand = Globals.ParticleRandom;
            var randomMagnitude = rand.NextFloat(40f, 75f);
            var iii = new Drawable
            {
                Color = Vector4.One,
                SortOffset = 0f,
                Sprite = ShellSheet,
                Frame = rand.Next(0, 9),
                Offset = new Vector3(0, 1, 0),
                Vertical = false
            };

            // Fragments start at the entity's position advanced by one tick of velocity, scattered
            // within a radius of 24, raised 22 in Z and shifted 16 in Y.
            ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + Entity.Velocity * Entity.Fdt +
                                                       new Vector3(rand.NextPointInCircle() * 24, 22) +
                                                       new Vector3(0, 16, 0),
                ParticleHelper.GetRandomDirectionVelocity(randomMagnitude, 60f, 100f),
                ref iii,
                1f, -1f, -1f, 120f);
        }
    }

    private void SpawnDeathParticles()
    {
    }
}
