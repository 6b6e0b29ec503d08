/*
 * Spawns spark particles, each aimed within 45 degrees of straight up along a random heading, sent
 * at speed 100 and given its own time scale.
 */
using System;
using Calratec.Database;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.Combat;

public static class VfxHelper
{
    public static void SpawnSparks(int amount, Vector3 pos)
    {
        var rand = Globals.ParticleRandom;
        for (var i = 0; i < amount; i++)
        {
            var velocity = GetSparkVelocity() * 100;

            var sparkIndex = ParticleSystem.SpawnParticle(ParticleDataBase.GetParticleData("physical_spark"), pos, velocity, Vector3.Zero, 0f, 0f, 1f, 1f, 1f, false);
            // Each spark gets a time scale between 0.7 and 1.1, so the sparks do not all progress
            // in step.
            ParticleSystem.General[sparkIndex].TimeScale = rand.NextFloat(0.7f, 1.1f);
        }
    }

    public static Vector3 GetSparkVelocity()
    {
        const float angle = MathF.PI / 4;
        const float minStrength = MathF.PI / 2 - angle;

        var random = Globals.ParticleRandom;
        // Z is drawn uniformly from cos 45° ≈ 0.707 to 1 and the XY radius is sqrt(1 - z²), which
        // makes the result a unit vector within 45 degrees of up; a uniform Z spreads directions
        // evenly over that spherical cap.
        var strength = random.NextFloat(MathF.Cos(minStrength), 1);
        var longitude = random.NextSingle() * MathF.PI * 2;

        var vel = new Vector3(MathF.Sqrt(1 - strength * strength) * MathF.Cos(longitude), MathF.Sqrt(1 - strength * strength) * MathF.Sin(longitude), strength);
        return vel;
    }
}
