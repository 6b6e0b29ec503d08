/*
 * Decorative volcanic vent. On initialization it picks a frame from the entity id, and on every
 * Update it asks the effect helper to spawn drifting smoke particles just above the vent.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Graphics;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class VolcanicVentController : AbstractController
{
    /// <summary>
    /// The fires' rising smoke: six frames of a fifth of a second each.
    /// </summary>
    private static readonly DorleZa.Shared.Graphics.SpriteSheet SmokeSprite = DorleZa.Shared.Content.SpriteSheet("media/particles/vfx/smoke1", 16, 48);
    private static readonly DorleZa.Shared.Graphics.FrameAnimation SmokeAnimation = new([0, 1, 2, 3, 4, 5], 0.2f, false);

    public override void EntityInitialize()
    {
        // The frame is drawn from the entity id and bounded by the sprite sheet's column count.
        Entity.Frame = Shared.Helpers.EntityHelper.GetEntityIdBasedRandom(Entity.Id, Entity.SpriteSheet.ColumnCount);
    }

    public override void Update(GameTime gameTime)
    {
        EffectHelper.SpawnParticles(Entity.Fdt, 0.2f, () =>
        {
            var random = Globals.ParticleRandom;
            var p = ParticleSystem.NewParticle();
            ParticleSystem.Mask[p] = ParticleMasks.Animated | ParticleMasks.Acceleration | ParticleMasks.Friction;
            
            ParticleSystem.Position[p] = new Position()
            {
                Vector = Entity.Position + new Vector3(0, 8, 16),
            };
            // A per-particle time scale of 0.9 to 1.1 keeps the puffs out of step.
            ParticleSystem.General[p].TimeScale = random.NextFloat(0.9f, 1.1f);
            ParticleSystem.General[p].MaxLifeLength = 20;
            ParticleSystem.Drawable[p] = new Drawable()
            {
                Sprite = SmokeSprite,
                Frame = 0,
                Offset = new Vector3(0, 0, 0),
                Vertical = true,
                Color = Vector4.One,
                SortOffset = 0,
            };
            // RemoveOnFinish is off, so finishing the six frames does not itself remove the
            // particle.
            ParticleSystem.Animation[p] = new ParticleAnimation()
            {
                TimeScale = 1,
                FrameAnimation = SmokeAnimation,
                AnimateBasedOnMovement = false,
                RemoveOnFinish = false,
            };
            // Mostly upward at 12 to 16, with a slight bias toward negative X from the -6 to 4
            // range.
            ParticleSystem.Velocity[p].Vector = new Vector3(
                random.NextFloat(-6, 4),
                random.NextFloat(-4, 4),
                random.NextFloat(12, 16)
            );
            ParticleSystem.Friction[p].AirFriction = 1;
            // A constant push of 3 along +X and 0.1 upward turns the smoke's drift toward +X over
            // time.
            ParticleSystem.Acceleration[p] = new AccelerationComponent()
            {
                Acceleration = new Vector3(3, 0, 0.1f),
                AngleAcc = 0
            };
        });
    }
}
