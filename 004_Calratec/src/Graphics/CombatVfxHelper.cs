/*
 * Picks the ground blood effect for one damage event and hands it to ParticleHelper. Hits are
 * dropped unless the victim is flesh, rests on a floor above -16, took more than 1 displayed
 * damage and carries a modifier other than Accurate. When the hit has a position and a source
 * entity, a unit vector from source to victim makes the blood directional; otherwise a
 * non-directional pool or explosion is spawned. The damage type, and for Bullet, Hit and Pierce
 * also the modifier, selects the particle and vfx pair.
 */
using System;
using Calratec.World;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Components;

namespace Calratec.Graphics;

public static class CombatVfxHelper
{
    public static void HandleFleshHitBlood(DamageInfo damageInfo, float displayDamage)
    {
        var preyEntity = damageInfo.Victim;

        if (preyEntity.Material != Material.Flesh) return; // not bleeding
        
        // Anything more than 0.01 above its floor counts as airborne and leaves no ground blood.
        if (preyEntity.HeightFromFloor > 0.01f) return; // is flying
        
        if (preyEntity.FloorHeight <= -16) return; // is not on a floor
        
        // A displayed damage of 1.0 returns here while 1.5 goes on.
        if (displayDamage <= 1) return;

        if (damageInfo.DamageVfx.Modifier == DamageVfxModifier.Accurate) return; // proc's another vfx logic

        // Stays null unless the block below sets it; null picks the non-directional fallback in
        // each case that spawns blood.
        Vector3? direction = default;

        if (damageInfo != null && damageInfo.HitPosition.HasValue && damageInfo.SourceEntity != null)
        {
            // Points from the attacker to the victim, e.g. source at (0,0,0) and victim at (3,4,0)
            // give (0.6,0.8,0) as the direction passed on.
            var difference = preyEntity.Position - damageInfo.SourceEntity.Position;
            difference.Normalize();
            direction = difference;
        }
        
        // Each spawning call uses the victim's position, and the default zero vector as direction
        // when none was found.
        switch (damageInfo.DamageVfx.Type)
        {
            // Slash and Sweep spawn the same pair: a Spray with SlashVfx when directional, else a
            // Pool.
            case DamageVfxType.Slash:
                if (direction.HasValue)
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Spray, ParticleHelper.BloodVfx.SlashVfx, direction.Value);
                }
                else
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Pool, ParticleHelper.BloodVfx.None, default);
                }
            
                break;
            // Bullet and Hit depend on the modifier: Critical gives a Spurt and None a Slash
            // particle, both with SpurtVfx.
            case DamageVfxType.Bullet:
            case DamageVfxType.Hit:
                if (direction.HasValue)
                {
                    switch (damageInfo.DamageVfx.Modifier)
                    {
                        case DamageVfxModifier.Accurate:
                            break;
                        case DamageVfxModifier.Critical:
                            ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.SpurtVfx, direction.Value);
                            break;
                        case DamageVfxModifier.None:
                            ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Slash, ParticleHelper.BloodVfx.SpurtVfx, direction.Value);
                            break;
                        default:
                            // Any modifier other than Accurate, Critical or None throws here.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Pool, ParticleHelper.BloodVfx.None, default);
                }
                
                break;
            // Explode, Magic and Decay all spawn a Splatter with SplatterVfx, or an Explosion when
            // there is no direction.
            case DamageVfxType.Explode:
                if (direction.HasValue)
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Splatter, ParticleHelper.BloodVfx.SplatterVfx, direction.Value);
                }
                else
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Explosion,  ParticleHelper.BloodVfx.None, default);
                }

                break;
            case DamageVfxType.Magic:
                if (direction.HasValue)
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Splatter, ParticleHelper.BloodVfx.SplatterVfx, direction.Value);
                }
                else
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Explosion,  ParticleHelper.BloodVfx.None, default);
                }
                
                break;
            case DamageVfxType.Sweep:
                if (direction.HasValue)
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Spray, ParticleHelper.BloodVfx.SlashVfx, direction.Value);
                }
                else
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Pool, ParticleHelper.BloodVfx.None, default);
                }
                
                break;
            // Cleave uses a Slash particle with SlashVfx where Sweep uses a Spray.
            case DamageVfxType.Cleave:
                if (direction.HasValue)
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Slash, ParticleHelper.BloodVfx.SlashVfx, direction.Value);
                }
                else
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Pool, ParticleHelper.BloodVfx.None, default);
                }
                
                break;
            // Pierce matches Bullet on Critical, but on None spawns its Slash particle with no
            // extra vfx.
            case DamageVfxType.Pierce:
                if (direction.HasValue)
                {
                    switch (damageInfo.DamageVfx.Modifier)
                    {
                        case DamageVfxModifier.Accurate:
                            break;
                        case DamageVfxModifier.Critical:
                            ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.SpurtVfx, direction.Value);
                            break;
                        case DamageVfxModifier.None:
                            ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Slash, ParticleHelper.BloodVfx.None, direction.Value);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Pool, ParticleHelper.BloodVfx.None, default);
                }
                
                break;
            case DamageVfxType.Decay:
                if (direction.HasValue)
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Splatter, ParticleHelper.BloodVfx.SplatterVfx, direction.Value);
                }
                else
                {
                    ParticleHelper.New_SpawnGroundBloodSplatter(preyEntity.Position, ParticleHelper.GroundBloodParticle.Explosion,  ParticleHelper.BloodVfx.None, default);
                }
                
                break;
            // A None type spawns nothing.
            case DamageVfxType.None:
                break;
            default:
                // Defined enum values with no case above spawn nothing; only values outside the
                // enum, such as a cast integer, throw.
                if (Enum.IsDefined(damageInfo.DamageVfx.Type)) break;
                
                throw new ArgumentOutOfRangeException();
        }
    }
}
