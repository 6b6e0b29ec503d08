/*
 * Creates projectiles on the client. Each Create method lets the shared factory allocate the
 * projectile index and base data, then ApplyClientProjectileData adds presentation. That step
 * marks spells cast by other peers, plays a spac VFX, and looks up display data to fill the
 * sprite, animation, mesh transform, light, audio, terrain-hit sound and particle emitter
 * components. Components live in arrays indexed by the projectile index, and each one written is
 * paired with setting its flag in Mask. The area-of-effect and single variants may attach an
 * emitter from their own arguments afterwards, which replaces any emitter set from the display
 * data.
 */
using Calratec.Database;
using Calratec.Data;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.ProjectileFactory;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Combat.Projectiles;

public static class ClientProjectileFactory
{
    public static int CreateAreaOfEffectProjectile(ClientProjectileSystem projectileSystem, EntityWrapper ownerEntity,
        BaseProjectileArgs args, AreaOfEffectProjectileArgs aoeProjArgs)
    {
        int projectileIndex =
            SharedProjectileFactory.CreateAreaOfEffectProjectile(projectileSystem, ownerEntity, args, aoeProjArgs);

        // Presentation is applied before the emitter below, so an emitter id in the area-of-effect
        // arguments overrides the display data's emitter.
        ApplyClientProjectileData(projectileSystem, ownerEntity, args, projectileIndex);

        if (aoeProjArgs.ParticleEmitterId != null)
        {
            projectileSystem.Mask[projectileIndex].SetFlag(ProjectileMask.Emitter);
            projectileSystem.Emitter[projectileIndex].Emitter =
                ParticleEmitterDataBase.GetNewParticleEmitter(aoeProjArgs.ParticleEmitterId);
        }

        return projectileIndex;
    }

    public static int CreateConeProjectile(ClientProjectileSystem projectileSystem, EntityWrapper ownerEntity,
        BaseProjectileArgs args, ConeProjectileArgs coneArgs)
    {
        int projectileIndex =
            SharedProjectileFactory.CreateConeProjectile(projectileSystem, ownerEntity, args, coneArgs);

        ApplyClientProjectileData(projectileSystem, ownerEntity, args, projectileIndex);

        return projectileIndex;
    }

    public static int CreateLineProjectile(ClientProjectileSystem projectileSystem, EntityWrapper ownerEntity,
        BaseProjectileArgs args, LineProjectileArgs lineArgs)
    {
        int projectileIndex =
            SharedProjectileFactory.CreateLineProjectile(projectileSystem, ownerEntity, args, lineArgs);

        ApplyClientProjectileData(projectileSystem, ownerEntity, args, projectileIndex);

        return projectileIndex;
    }

    /// <summary>
    /// hitProjectileId is the index returned by the shared factory. A missing display id skips the
    /// display setup, and a display id with no data logs a warning and returns early.
    /// </summary>
    public static void ApplyClientProjectileData(ClientProjectileSystem projectileSystem, EntityWrapper ownerEntity,
        BaseProjectileArgs args, int hitProjectileId)
    {
        if (args.CastSpell != null)
        {
            // True when the owner is not the local player.
            args.CastSpell.OwnedByOtherPeer = !PlayerHelper.IsLocalPlayer(ownerEntity);
        }

        if (!string.IsNullOrWhiteSpace(args.ProjectileSpacVfxId))
        {
            VfxSpacAnimationData spac = VfxSpacAnimationDataBase.GetAnimation(args.ProjectileSpacVfxId);
            // The spac animation is played against this projectile's index.
            VfxPlayer.PlaySpacAnimation(spac.SpacId, spac.AnimationName, hitProjectileId, spac.SpacRenderingArgs);
        }

        //Set projectile display (Sprite, Animation, MeshTransform and AudioEvent)
        if (!string.IsNullOrWhiteSpace(args.ProjectileDisplayId))
        {
            // Held by ref, so each SetFlag below changes the stored mask element itself.
            ref ProjectileMask mask = ref projectileSystem.Mask[hitProjectileId];

            ProjectileDisplayData displayData =
                ProjectileDisplayDataBase.GetProjectileDisplayDataOrNull(args.ProjectileDisplayId);

            // An unknown display id leaves the projectile with only shared data and any spac VFX;
            // the caller's emitter step still runs afterwards.
            if (displayData == null)
            {
                WarningHelper.Warning("Couldn't find projectile display with ID " + args.ProjectileDisplayId);

                return;
            }

            if (displayData.SpriteSheet != null)
            {
                //Setup sprite data
                SpriteSheet sprite = displayData.SpriteSheet;
                // The offset is chosen in order: a single Offset if set, otherwise the entry of an
                // 8-item Offsets array picked from the angle's 8-way direction, otherwise zero.
                // Offsets arrays of any other length are ignored.
                var offset = Vector3.Zero;

                if (displayData.Offset != null)
                {
                    offset = displayData.Offset.Value;
                }
                else if (displayData.Offsets is { Length: 8 })
                {
                    int index = args.Angle.AngleToDirection().DirectionTo8IntDirection();

                    offset = displayData.Offsets[index];
                }

                mask.SetFlag(ProjectileMask.Drawable);

                // The sort offset is always 0 here.
                projectileSystem.Drawable[hitProjectileId] = new Drawable
                {
                    Frame = displayData.Frame, Color = displayData.Color, Offset = offset, SortOffset = 0,
                    Sprite = sprite, Vertical = displayData.Vertical,
                    DoNotRotateSprite = displayData.DoNotRotateSprite
                };
            }

            if (displayData.Animation != null)
            {
                mask.SetFlag(ProjectileMask.Animated);

                projectileSystem.Animation[hitProjectileId] = new AnimationComponent
                {
                    TimeScale = displayData.AnimationTimeScale, FrameAnimation = displayData.Animation.Value
                };
            }

            if (displayData.MeshTransform != null)
            {
                Matrix data = displayData.MeshTransform.Value;

                // Unless disabled, the matrix is multiplied on the right by a Y rotation of minus
                // the projectile angle, so the rotation is applied after the stored transform.
                if (!displayData.DoNotRotateMeshTransform)
                {
                    Matrix rotationMatrix = Matrix.CreateRotationY(-args.Angle);
                    Matrix.Multiply(ref data, ref rotationMatrix, out data);
                }

                mask.SetFlag(ProjectileMask.MeshTransform);

                projectileSystem.MeshTransform[hitProjectileId] = new MeshTransformComponent
                {
                    Matrix = data
                };
            }

            if (displayData.LightSource != null)
            {
                mask.SetFlag(ProjectileMask.Lightsource);

                projectileSystem.LightSourceComponent[hitProjectileId] = new Shared.Combat.Projectiles.LightSourceComponent
                {
                    Color = displayData.LightSource.Value.Color, Radius = displayData.LightSource.Value.Radius
                };
            }

            if (displayData.AudioEventArgs != null)
            {
                mask.SetFlag(ProjectileMask.AudioEvent);

                // The audio event is created now from the display's event name, volume and pitch.
                projectileSystem.AudioEvent[hitProjectileId].AudioEvent = AudioEventFactory.CreateAudioEvent(
                    new AudioEventArgs(displayData.AudioEventArgs.Value.EventName, true,
                        displayData.AudioEventArgs.Value.Volume, displayData.AudioEventArgs.Value.Pitch), false, false,
                    null);
            }

            if (displayData.TerrainHitSound != null)
            {
                mask.SetFlag(ProjectileMask.OnRemoveAudio);

                // Only the arguments are stored, under the OnRemoveAudio flag.
                projectileSystem.OnRemoveAudio[hitProjectileId].AudioEventArgs = displayData.TerrainHitSound.Value;
            }

            // Both the emitter and whether it rotates come from the display data.
            if (!string.IsNullOrEmpty(displayData.ParticleEmitterId))
            {
                mask.SetFlag(ProjectileMask.Emitter);

                ref ParticleEmitterProjectileComponent emitterComponent = ref projectileSystem.Emitter[hitProjectileId];
                emitterComponent.Emitter =
                    ParticleEmitterDataBase.GetNewParticleEmitter(displayData.ParticleEmitterId);
                emitterComponent.RotateEmitter = displayData.RotateParticleEmitter;
            }
        }
    }

    /// <summary>
    /// partIndex defaults to 0 and is passed straight to the shared factory.
    /// </summary>
    public static int CreateSingleProjectile(ClientProjectileSystem projectileSystem, EntityWrapper ownerEntity,
        BaseProjectileArgs args, SingleProjectileArgs singleProjArgs, short partIndex = 0)
    {
        int projectileIndex = SharedProjectileFactory.CreateSingleProjectile(projectileSystem, ownerEntity, args,
            singleProjArgs, partIndex);

        ApplyClientProjectileData(projectileSystem, ownerEntity, args, projectileIndex);

        // The trail emitter replaces any emitter set from the display data, but RotateEmitter
        // keeps the value set there.
        if (singleProjArgs.UseParticleTrail)
        {
            //Add particle emitter to projectile
            projectileSystem.Mask[projectileIndex].SetFlag(ProjectileMask.Emitter);
            projectileSystem.Emitter[projectileIndex].Emitter =
                ParticleEmitterDataBase.GetNewParticleEmitter(singleProjArgs.ParticleEmitterId);
        }

        return projectileIndex;
    }
}
