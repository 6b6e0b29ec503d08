/*
 * Builds a visual explosion from optional pieces: a sound, two shockwaves, a push on nearby
 * particles, a sprite animation, a fading light, flying dirt, sparks, a ground crack and camera
 * shake. DoExplosion takes each piece as a flag or value, and its data overload reads them from a
 * VisualExplosionData, such as the shared Data instance that CreateImGui edits in place. Dirt
 * comes from ExplodeDirtDirectional when a direction is requested and from ExplodeDirt otherwise,
 * both spawning bouncy pushable particles from the dirt sheet. Sparks come from VfxHelper.
 */
using System;
using Calratec.Database;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Calratec.Toolkit;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ImGuiNET;
using Microsoft.Xna.Framework;

namespace Calratec.Combat;

public static class VisualExplosionHelper
{
    public static readonly FrameAnimation Explosion3Animation = new(0.33f, [0, 1, 2], true);

    public static readonly SpriteSheet Explosion3 = DorleZa.Shared.Content.SpriteSheet("media/particles/vfx/explosion1", 64, 64, 32f, 32f);

    private static readonly SpriteSheet DirtPartsSheet = DorleZa.Shared.Content.SpriteSheet("media/particles/debris/dirt_particles", 8, 8, default(Vector2));

    public static bool DebugEnabled = false;

    public static readonly VisualExplosionData Data = new();

    public static void DoExplosion(Vector3 pos, VisualExplosionData data) =>
        DoExplosion(pos, data.Radius, data.Strength, data.Speed, data.MakeSound, data.SmokeInShockwave, data.DrawExplosionSprites, data.UseLightSource, data.SpawnDirtParticles, data.SpawnSparkParticles, data.LeaveCrack, data.Screenshake, data.LightColor, data.UseDirection, data.Direction, data.ParticleAmount, data.SparkParticleAmount, data.CrackLifeLength);

    public static void DoExplosion(Vector3 pos, float radius = 32f, float strength = 10f, float speed = 1f, bool makeSound = false, bool smokeInShockwave = true, bool drawExplosionSprites = false, bool makeLight = true, bool spawnDirtParticles = true, bool spawnSparkParticles = true, bool leaveCrack = true, bool makeScreenshake = false, Vector3 lightColor = default, bool spawnParticlesInSpecificDirection = false, Vector3 specificParticleDirection = default, int particleAmount = 5, int sparkParticleAmount = 10, float groundCrackLifeLength = 10f)
    {
        // A default, all-zero light color means white.
        if (lightColor == default)
        {
            lightColor = Vector3.One;
        }
        
        if (makeSound)
        {
            SoundPlayer.Play3DEventOneShot("event:/hits/explosive/bombs", pos);
        }

        // The sound plays before this check, so speed 0 gives only the sound. Otherwise speed
        // divides both shockwave durations; for example, speed 2 gives 0.08 and 0.1 seconds.
        if (speed == 0f) return;

        // Two shockwaves reach twice the radius: first a shorter non-explosion one at four times
        // the strength, then an explosion-flagged one at the given strength.
        VfxPlayer.PlayShockwave(new VfxShockwave
        {
            Position = pos,
            MaxRadius = radius * 2f,
            MaxStrength = strength * 4,
            Duration = 0.16f / speed,
            Explosion = false,
            SmokeyDistortion = smokeInShockwave
        });
        VfxPlayer.PlayShockwave(new VfxShockwave
        {
            Position = pos,
            MaxRadius = radius * 2f,
            MaxStrength = strength,
            Duration = 0.2f / speed,
            Explosion = true,
            SmokeyDistortion = smokeInShockwave
        });
        // Also pushes particles already in the world, using the same radius and strength.
        ParticleSystem.ApplyExplosion(pos, radius, strength);

        if (drawExplosionSprites)
        {
            VfxPlayer.PlaySpacAnimation("explosion", pos);
        }

        if (makeLight)
        {
            // The light is tinted 12 times lightColor, sits 16 units above pos, and lasts and
            // fades out over a third of a second; its attenuation grows with radius.
            VfxPlayer.PlayLightSource(new VfxLightSourceArgs
            {
                Color = lightColor * 12f,
                Attenuation = new Vector3(1, radius * 3f, radius),
                EntityShadows = false,
                TerrainShadows = false,
                Duration = 1/3.0f,
                FadeTime = 1/3.0f,
                Radius = 48,
                Fade = true,
                FadeType = Fade.FadeType.FadeOut,
                Offset = new Vector3(0,0,16)
            }, pos);
        }

        if (spawnDirtParticles)
        {
            if (spawnParticlesInSpecificDirection)
            {
                ExplodeDirtDirectional(specificParticleDirection, pos, particleAmount);
            }
            else
            {
                ExplodeDirt(pos, particleAmount);
            }
        }
        
        if (spawnSparkParticles)
        {
            VfxHelper.SpawnSparks(sparkParticleAmount, pos);
        }
        
        if (leaveCrack)
        {
            var crackData = ParticleDataBase.GetParticleData("smash_crack");
            var groundHeight = WorldHandler.HeightAtPoint(pos.ToVector2(), pos.Z);
            // The crack appears only when the explosion is no higher than radius above the ground,
            // and it is placed on the ground. Example: radius 32, pos.Z 40 and ground 10 give a
            // height of 30, so a crack spawns at Z 10.
            if (pos.Z - groundHeight <= radius)
            {
                ParticleSystem.SpawnParticle(crackData, new Vector3(pos.X, pos.Y, groundHeight), 0f, groundCrackLifeLength, 1f, 1f, false);
            }
        }

        if (makeScreenshake)
        {
            var distance = Vector3.Distance(Globals.Game.Player.Position, pos);
            // Trauma falls off linearly with player distance: 0.5 at distance 0, 0.25 at 64, and
            // none at 128 or more. An explosion inside the camera's hitbox on screen adds 0.4
            // more.
            Globals.Game.Camera.AddTrauma(0.5f * Math.Clamp(1f - (distance/128f), 0f, 1f));
            if (Globals.Game.Camera.HitBox.Contains(pos.ToScreenSpace()))
            {
                Globals.Game.Camera.AddTrauma(0.4f);
            }
        }
    }

    /// <summary>
    /// Throws particleAmount dirt bits around direction, each turned up to 45 degrees around Z and
    /// X and scaled by 75 to 120 before its vertical speed is replaced.
    /// </summary>
    public static void ExplodeDirtDirectional(Vector3 direction, Vector3 position, int particleAmount)
    {
        var random = Globals.Random;

        const float angleRange = MathF.PI / 4f;
        const float velocityBoost = 30f;
        const float strengthMod = 0.5f;
        var velocityNormal = direction;

        for (var i = 0; i < particleAmount; i++)
        {
            var velocityLength = random.NextFloat(5f, 8f) * velocityBoost * strengthMod;

            var rotationMatrix = Matrix.CreateRotationZ(random.NextFloat(-angleRange, angleRange))
                                 * Matrix.CreateRotationX(random.NextFloat(-angleRange, angleRange));

            Vector3.Transform(ref velocityNormal, ref rotationMatrix, out var velocity);
            
            velocity *= velocityLength;
            // Overwriting Z gives every bit the same upward speed, whatever Z the direction had.
            velocity.Z = 100f;
            
            // position is a local copy whose Z grows on each pass, so each bit starts 0 to 5 units
            // above the one before.
            position.Z += random.NextFloat(0f, 5f);

            // The frame is a random index from 0 to ColumnCount - 1.
            var drawable = new Drawable
            {
                Sprite = DirtPartsSheet,
                Frame = random.Next(DirtPartsSheet.ColumnCount),
                Offset = new Vector3(0f, 4f, 0f),
                Vertical = true,
                Color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f),
                SortOffset = 0.0f
            };

            var particleIndex = ParticleHelper.SpawnBouncyPushableParticle(position, velocity, ref drawable);
            ParticleSystem.General[particleIndex].MaxLifeLength = 10f;
        }
    }
    
    /// <summary>
    /// Throws dirt outward in a ring around position, each bit on a random heading at a speed of 75
    /// to 120.
    /// </summary>
    public static void ExplodeDirt(Vector3 position, int particleAmount)
    {
        var random = Globals.Random;
        
        const float velocityBoost = 30f;
        const float strengthMod = 0.5f;
        const int latitudeMin = 3;
        const int latitudeMax = 32;

        for (var i = 0; i < particleAmount; i++)
        {
            var velocityLength = random.NextFloat(5f, 8f) * velocityBoost * strengthMod;
            
            // latitude (3 to 32) sets both the start distance and the elevation. The Y rotation
            // tilts (1,0,0) up by an angle lerped from 67.5 toward 22.5 degrees as latitude/32
            // goes from 0 to 1, so bits launch at about 63 degrees at latitude 3 and at 22.5
            // degrees at 32.
            var latitude = random.NextFloat(latitudeMin, latitudeMax);
            var rotationMatrix = Matrix.CreateRotationY(-MathHelper.Lerp(MathHelper.PiOver2 - MathHelper.PiOver4 / 2, MathHelper.PiOver4 / 2, latitude / latitudeMax));
            var upVec = new Vector3(1f, 0f, 0f);
            Vector3.Transform(ref upVec, ref rotationMatrix, out var velocityNormal);

            var normalRotationMatrix = Matrix.CreateRotationZ(random.NextFloat(-MathHelper.Pi, MathHelper.Pi));

            Vector3.Transform(ref velocityNormal, ref normalRotationMatrix, out var normal);

            // The start point lies along the launch normal, so farther bits also start higher; for
            // example, latitude 32 starts about 12 units up (32 × sin 22.5°).
            var startPosition = position + normal * latitude;
            var velocity = normal;

            velocity *= velocityLength;

            var drawable = new Drawable
            {
                Sprite = DirtPartsSheet,
                Frame = random.Next(DirtPartsSheet.ColumnCount),
                Vertical = true,
                Offset = new Vector3(0f, 4f, 0f),
                Color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f),
                SortOffset = 0.0f
            };

            var particleIndex = ParticleHelper.SpawnBouncyPushableParticle(startPosition, velocity, ref drawable);
            ParticleSystem.General[particleIndex].MaxLifeLength = 10f;
        }
    }



    /// <summary>
    /// Edits the shared Data fields in place through refs; spark amount and crack lifetime are not
    /// exposed here, and nothing here triggers an explosion.
    /// </summary>
    public static void CreateImGui()
    {
        ImGui.PushItemWidth(210);
        ImGui.Checkbox("Use direction", ref Data.UseDirection);
        ImGuiAssist.InputFloat("Direction", ref Data.Direction);
        ImGui.Checkbox("Use lightsource", ref Data.UseLightSource);
        ImGuiAssist.InputFloat("Light color", ref Data.LightColor);
        ImGui.Checkbox("Make dirt particles", ref Data.SpawnDirtParticles);
        ImGui.Checkbox("Make spark particles", ref Data.SpawnSparkParticles);
        ImGui.InputInt("Particle amount", ref Data.ParticleAmount);
        ImGui.Checkbox("Use Smoke", ref Data.SmokeInShockwave);
        ImGui.Checkbox("Make Sound", ref Data.MakeSound);
        ImGui.Checkbox("Use explosion sprite animation", ref Data.DrawExplosionSprites);
        ImGui.Checkbox("Add screenshake", ref Data.Screenshake);
        ImGui.Checkbox("Leave crack", ref Data.LeaveCrack);
        ImGui.DragFloat("Radius", ref Data.Radius);
        ImGui.InputFloat("Strength", ref Data.Strength);
        ImGui.InputFloat("Speed", ref Data.Speed);
    }
}
