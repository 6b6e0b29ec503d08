/*
 * Handles throwable resource entities whose sprite rows hold two frames each. The even frame is
 * picked at initialization from the entity id, and Update switches to the odd frame of the same
 * row while the entity is carried, airborne or standing on another entity. One impact sound plays
 * per throw, shared between entity and terrain collisions and re-armed once the entity rests.
 * Collecting the entity scatters stone debris.
 */
namespace Calratec.Entities.Controllers.Other;

using System;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using Database;
using Graphics;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Sound;


[ControllerParameter("min_frame", -1)]
[ControllerParameter("max_frame", -1)]

public class RegularResourceController : AbstractController
{
    private bool _shouldPlayTerrainHitSound = true;
    private bool _shouldPlayEntityHitSound = true;

    public override void EntityInitialize()
    {
        // Defaults of -1 in the attributes are overridden here, to 0 and to the last row.
        int minFrame = Parameters.GetInt("min_frame", 0);
        int maxFrame = Parameters.GetInt("max_frame", Entity.SpriteSheet.RowCount - 1);
        // Inverted bounds are reported as an error before any frame is chosen.
        if (maxFrame < minFrame)
        {
            ExceptionHelper.ThrowException("Max value can not be lower than min value");
        }

        int diff = maxFrame - minFrame;
        // With equal bounds the frame is 0, regardless of min_frame.
        if (diff == 0)
        {
            Entity.Frame = 0;
        }
        else
        {
            // The bound is diff + 1 so that max_frame itself can be picked, and each row spans two
            // frames, hence the doubling. Example: min 1 and max 3 give rows 1 to 3 and frames 2,
            // 4 or 6.
            int randomRow = minFrame + EntityHelper.GetEntityIdBasedRandom(Entity.Id, diff + 1, 2083450161);
            int frame = randomRow * 2;
            Entity.Frame = frame;
        }
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        if (entityRemoveInfo.RemoveType == EntityRemoveType.Collected)
        {
            // Only collection, not other kinds of removal, scatters debris.
            var random = Globals.ParticleRandom;
            if (!DebrisParticleDataBase.DataMap.TryGetValue("stone_grey", out var particleData))
            {
                // Without stone_grey debris data, nothing is spawned.
                return;
            }

            // One drawable is reused for all seven particles and passed by reference; only its
            // frame changes per particle.
            var drawable = new Drawable()
            {
                Sprite = particleData.SpriteSheet,
                Offset = particleData.Offset.ToXzy(),
                Vertical = particleData.Vertical,
                Color = Vector4.One,
                SortOffset = 0
            };

            // Debris starts one unit above the entity.
            var basePosition = Entity.Position + new Vector3(0, 0, 1);
            for (int i = 0; i < 7; i++)
            {
                drawable.Frame = particleData.Frames.Next(random);
                // Each particle gets a random offset from the raised base position and a
                // random-direction velocity whose speed is drawn between 10 and 130.
                ParticleHelper.SpawnBouncyPushableParticle(
                    position: basePosition + random.NextVector3(),
                    velocity: ParticleHelper.GetRandomDirectionVelocity(random.NextFloat(10, 130), 60, 100),
                    ref drawable,
                    1,
                    -1,
                    -1,
                    120
                );
            }
        }
    }

    public override void OnThrown(EntityWrapper throwingEntity)
    {
        base.OnThrown(throwingEntity);
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        var baseEntityCollision = base.OnEntityCollision(otherEntity, thisOldVelocity, thisNewVelocity,
            otherOldVelocity, otherNewVelocity, out overrideVelocity);
        // Touching a carried entity silences both impact sounds until the entity rests again,
        // without playing either one.
        if (otherEntity.Mask.HasFlags(Component.Carried))
        {
            _shouldPlayEntityHitSound = false;
            _shouldPlayTerrainHitSound = false;
            return baseEntityCollision;
        }

        // Plays only for a thrown entity whose sound has not yet been used.
        if (!Entity.IsThrown || !_shouldPlayEntityHitSound)
        {
            return baseEntityCollision;
        }
        // Wooden and clayish share the wood sound, stone has its own, the listed materials are
        // silent, and any unlisted value throws.
        switch (Entity.Material)
        {
            case Shared.Entity.Components.Material.Wooden:
            case Shared.Entity.Components.Material.Clayish:
                Entity.EmitSoundOneShot("event:/hits/impact/generic_impact_wood");
                break;
            case Shared.Entity.Components.Material.Stone:
				Entity.EmitSoundOneShot("event:/hits/impact/generic_impact_stone");
                break;
            case Shared.Entity.Components.Material.None:
            case Shared.Entity.Components.Material.Glass:
            case Shared.Entity.Components.Material.Metal:
            case Shared.Entity.Components.Material.UndergroundStone:
            case Shared.Entity.Components.Material.SandStone:
            case Shared.Entity.Components.Material.Leafy:
            case Shared.Entity.Components.Material.Cloth:
            case Shared.Entity.Components.Material.Bone:
                break;
			default:
                throw new ArgumentOutOfRangeException();
        }
        // Clearing both flags keeps a terrain hit after this entity hit silent, and
        // OnTerrainCollision does the reverse.
        _shouldPlayEntityHitSound = false;
        _shouldPlayTerrainHitSound = false;
        return baseEntityCollision;
    }

    public override void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
    {
        base.OnTerrainCollision(previousVelocity, ref velocity);

        if (!_shouldPlayTerrainHitSound || !Entity.IsThrown)
        {
            return;
        }
        switch (Entity.Material)
        {
            case Shared.Entity.Components.Material.Wooden:
            case Shared.Entity.Components.Material.Clayish:
				Entity.EmitSoundOneShot("event:/hits/impact/generic_impact_wood");
				break;
            case Shared.Entity.Components.Material.Stone:
				Entity.EmitSoundOneShot("event:/hits/impact/generic_impact_stone");
				break;
            case Shared.Entity.Components.Material.None:
            case Shared.Entity.Components.Material.Glass:
            case Shared.Entity.Components.Material.Metal:
            case Shared.Entity.Components.Material.UndergroundStone:
            case Shared.Entity.Components.Material.SandStone:
            case Shared.Entity.Components.Material.Leafy:
            case Shared.Entity.Components.Material.Cloth:
            case Shared.Entity.Components.Material.Bone:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        _shouldPlayTerrainHitSound = false;
        _shouldPlayEntityHitSound = false;
    }

    /// <summary>
    /// Projectiles hit the resource only while nobody carries it.
    /// </summary>
    public override bool OnProjectileHit(int id, CastSpell spell) => Entity.CarrierEntity == null;


    public override void Update(GameTime gameTime)
    {
        // Re-arms both impact sounds once the entity lies still and is no longer thrown.
        if (Entity.Velocity == Vector3.Zero && !Entity.IsThrown)
        {
            _shouldPlayTerrainHitSound = true;
            _shouldPlayEntityHitSound = true;
        }

        if (Entity.CarrierId is not null || Entity.HeightFromFloor > 0 || Entity.StandingOnEntityId >= 0)
        {
            // Example: frame 4 is row 2 and becomes 5, while frame 5 stays 5.
            int row = Entity.Frame / 2;
            Entity.Frame = row * 2 + 1;
        }
    }
}
