/*
 * Spawns coin and gem pickup particles and draws weighted random items from a loot table.
 * SpawnSmallLoot chooses between a gem and a coin. Each of those picks a frame and a value, and
 * SpawnParticle writes every component of the particle into the ParticleSystem arrays. All
 * randomness comes from LootRandom, whose fixed seed makes the sequence repeat from run to run.
 * ChanceSum must equal the sum of the LootTable weights for GetRandomLoot to pick each item in
 * proportion to its weight.
 */
using System;
using System.Collections.Generic;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models.Items;

namespace Calratec.Database;

public static class LootManager
{
    public static readonly SpriteSheet Gems = Content.SpriteSheet("media/particles/gems", 6, 8);
    public static readonly SpriteSheet Coins = Content.SpriteSheet("media/particles/coins", 6, 8);

    public static readonly Random LootRandom = new(99);

    public static float ChanceSum;
    public static readonly List<(float weight, ItemData itemData)> LootTable = new();

    public static void SpawnSmallLoot(Vector3 positon, Vector3 velocity)
    {
        // About one call in five spawns a gem; the rest spawn coins.
        if (LootRandom.NextDouble() < 0.2)
        {
            SpawnGem(positon, velocity);
            return;
        }
        else
        {
            SpawnCoin(positon, velocity);
            return;
        }
    }

    public static List<ItemData> GetRandomLoot(float value, float minValue)
    {
        return new();
    }

    public static ItemData GetRandomLoot()
    {
        // Walks the weights, subtracting each from t until t drops to zero or below. Example: with
        // weights 1 and 3, ChanceSum 4 and t = 2.5, t becomes 1.5 after the first weight and -1.5
        // after the second, so the second item is returned.
        var t = RandomHelper.NextDouble(LootRandom, 0, ChanceSum);
        foreach (var (weight, itemData) in LootTable)
        {
            t -= weight;
            if (t <= 0) return itemData;
        }
        // Reached when t stays positive after all weights, for example from rounding or from a
        // ChanceSum above the weight total. An empty table throws here.
        return LootTable[^1].itemData;
    }


    public static void SpawnCoin(Vector3 positon, Vector3 velocity)
    {
        // Multiplying two draws skews the result toward small values, so cheaper coins are more
        // common. Example: 0.9 × 0.8 × 3 = 2.16, which truncates to 2 and doubles to frame 4. The
        // frame is always 0, 2 or 4.
        var frame = (int)(LootRandom.NextDouble() * LootRandom.NextDouble() * 3) * 2;

        var value = 1;
        // Frame 0 is worth 1, frame 2 is worth 5 and frame 4 is worth 20.
        if (frame == 2) value = 5;
        if (frame == 4) value = 20;

        SpawnParticle(positon, velocity, Coins, frame, value);
    }

    public static void SpawnGem(Vector3 positon, Vector3 velocity)
    {
        // Gives frames 0 to 3, skewed low in the same way. Example: 0.5 × 0.6 × 4 = 1.2 gives
        // frame 1, worth 10. Values run 5, 10, 15 and 20.
        var frame = (int)(LootRandom.NextDouble() * LootRandom.NextDouble() * 4);

        var value = 5 + frame * 5;

        SpawnParticle(positon, velocity, Gems, frame, value);
    }


    private static void SpawnParticle(Vector3 positon, Vector3 velocity, SpriteSheet sprite, int frame, int value)
    {
        var p = ParticleSystem.NewParticle();
        // The mask tells the particle system which component arrays apply at index p. Each flagged
        // component is filled below, and the Coin flag marks the particle as carrying a pickup
        // value.
        ParticleSystem.Mask[p] = ParticleMasks.Velocity | ParticleMasks.Drawable | ParticleMasks.Collision | ParticleMasks.Gravity | ParticleMasks.Friction | ParticleMasks.Coin;

        ParticleSystem.Position[p] = new Position
        {
            Vector = positon,
            Angle = 0
        };

        ParticleSystem.Drawable[p] = new Drawable
        {
            Color = Vector4.One,
            SortOffset = 0,
            Offset = new Vector3(0, 1, 0),
            Frame = frame,
            Sprite = sprite,
            Vertical = false
        };

        ParticleSystem.Velocity[p] = new Velocity
        {
            Vector = velocity
        };

        ParticleSystem.Gravity[p] = new Gravity
        {
            GravityScale = 1
        };
        ParticleSystem.Friction[p] = new Friction
        {
            GroundFriction = 960f,
            AirFriction = 1,
        };
        ParticleSystem.Coin[p] = new CoinComponent
        {
            Value = value
        };
        ParticleSystem.Collision[p] = new Collision
        {
            Bounciness = 0.2f
        };
    }
}
