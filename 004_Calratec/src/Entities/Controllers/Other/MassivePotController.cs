/*
 * Controls a carryable pot that the local player can sit on. Picking it up plays a sound. While it
 * is carried, its interaction is hidden, its carrying offset follows the carrier's facing, and an
 * extra sprite frame is drawn above it. When it is killed, it bursts into 24 physics-driven shards
 * and plays a smash sound.
 */
using System;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other
{
    public class MassivePotController : AbstractController
    {
        public override void EntityInitialize()
        {
        }

        public override void OnAttached(EntityWrapper carrierEntity)
        {
            Entity.EmitSoundOneShot("event:/player/interact/pick_up_pot", 1F, 1F);
            base.OnAttached(carrierEntity);
        }

        public override void OnInteract(EntityWrapper otherEntity)
        {
            if (PlayerHelper.IsLocalPlayer(otherEntity))
            {
                // Only the local player's own controller is asked to enter the sitting state.
                Globals.Game.PlayerController.TryEnterSittingState(Entity, false);
            }
        }

        public override Interaction? GetInteraction(EntityWrapper otherEntity)
        {
            // The interaction is withheld only when the pot is movable, pushable and carried all
            // at once; every other case falls through to the base.
            if (Entity.Mask.HasFlags(Component.Movable) && Entity.Pushable)
            {
                if (Entity.CarriedId.HasValue)
                {
                    return null;
                }
            }

            return base.GetInteraction(otherEntity);
        }

        public override void Update(GameTime gameTime)
        {
            // Both the carried ID and the resolved carrier entity are required before the offset
            // can be computed.
            if (Entity.CarriedId == null || Entity.CarriedEntity == null)
            {
                return;
            }

            // Facing indices 5, 6 and 7 of the eight directions keep the pot level (Y 0); all
            // other facings lower it by 1 on Y. Every case uses Z -5.
            Entity.CarryingOffset = Entity.CarriedEntity.Direction.DirectionTo8IntDirection() switch
            {
                5 => new Vector3(0, 0, -5),
                6 => new Vector3(0, 0, -5),
                7 => new Vector3(0, 0, -5),
                _ => new Vector3(0, -1, -5),
            };
        }

        private void Die()
        {
            var random = Globals.ParticleRandom;
            // Each of the 24 shards starts at the position the pot will reach after one more frame
            // of its current velocity.
            for (var i = 0; i < 24; i++)
            {
                var newParticleId = ParticleSystem.NewParticle();
                ParticleSystem.Mask[newParticleId] = ParticleMasks.Velocity | ParticleMasks.Drawable | ParticleMasks.Pushable | ParticleMasks.Collision | ParticleMasks.Gravity | ParticleMasks.Friction;
                ParticleSystem.Position[newParticleId] = new Position
                {
                    Vector = Entity.Position + (Entity.Velocity * Entity.Fdt)
                };

                ParticleSystem.Drawable[newParticleId] = new Drawable
                {
                    Sprite = BreakableController.PotParticleSheet2,
                    Frame = random.Next(2, 11),
                    Offset = new Vector3(0, 4F, 0),
                    Vertical = true,
                    Color = Vector4.One,
                    SortOffset = 0F,
                };

                // The shard velocity is a horizontal speed of 10 to 130 at a random angle, plus an
                // upward 10 to 40, plus half the pot's own velocity.
                var length = random.NextFloat(10F, 130F);
                var angle = random.NextDouble(0, Math.PI * 2); // In radians
                ParticleSystem.Velocity[newParticleId] = new Velocity
                {
                    Vector = length * new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0) + Vector3.UnitZ * random.NextFloat(10F, 40F) + Entity.Velocity / 2F,
                };

                ParticleSystem.Gravity[newParticleId] = new Gravity
                {
                    GravityScale = 1,
                };

                ParticleSystem.Friction[newParticleId] = new Friction
                {
                    GroundFriction = 60 * 4 * 4,
                };

                ParticleSystem.Collision[newParticleId] = new Calratec.Graphics.Collision
                {
                    Bounciness = 0.2F,
                };
            }

            Entity.EmitSoundOneShot("event:/hits/destruction/pot_smash", 1F, 0.8F);
        }

        public override OnKilledBehaviour OnKilled(EntityKillInfo info)
        {
            Die();

            // Reports PlayedCustomSound because Die has already emitted the smash sound.
            return OnKilledBehaviour.PlayedCustomSound;
        }

        public override void BeforeRender()
        {
            // The extra frame-1 sprite is drawn only while the pot is carried, visible and not
            // removed.
            if (Entity.SpriteSheet != null && Entity.Visible && Entity.Removed == false && Entity.CarriedId != null)
            {
                DeferredRenderer.AddImmediateSprite(new ImmediateSprite
                {
                    Texture = Entity.SpriteSheet.Texture,
                    Frame = Entity.SpriteSheet.GetFrame(1),
                    Color = Vector4.One,
                    MetalMap = Entity.SpriteSheet.MetalMap,
                    NormalMap = Entity.SpriteSheet.NormalMap,
                    NoShadows = true,
                    Position = Entity.Position + new Vector3(0, 9, -2),
                    FlashColor = Entity.FlashColor,
                });
            }
        }
    }
}
