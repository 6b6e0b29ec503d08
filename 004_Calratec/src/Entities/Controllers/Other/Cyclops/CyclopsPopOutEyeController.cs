/*
 * Controls the popped-out cyclops eye that rolls around the arena. It creates a
 * SharedCyclopsPopOutEyeBehavior at the entity's position and passes it frame updates, damage and
 * collisions. The health ratio it supplies comes from the cyclops boss fight. Around that shared
 * logic it leaves a trail of blood splatter based on distance walked, loops a rolling sound, and
 * plays a rate-limited bounce sound whose pitch depends on health and speed. Rendering draws the
 * eyeball turned to its motion tangent, plus a bloom sprite.
 */
using System.Text;
using Shared.Combat;
using Shared.Entity;
using Calratec.GameModels;
using Calratec.GameModels.Systems;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using ObteRa.Entities.ControllerSets.Cyclops;
using ObteRa.Models.Boss;
using DorleZa.Shared.Helpers;
using Calratec.Graphics;
using Calratec.Sound.AudioEvent;
using Calratec.Sound;

namespace Calratec.Entities.Controllers.Other.Cyclops;

public class CyclopsPopOutEyeController : AbstractController
{
    [Unmanaged] private CyclopsArenaController? _arena;
    public SharedCyclopsPopOutEyeBehavior SharedCyclopsPopOutEyeBehavior;

    private float _spawnBloodDistanceInterval = 22;
    /// <summary>
    /// Update sets the interval to 10 every frame. Because the counter starts at 16, the first
    /// splatter appears on the first Update. Walking 3 units per frame then gives a splatter every
    /// fourth frame (3, 6, 9, 12).
    /// </summary>
    private float _counter = 16;

    private AudioEvent? _rollingAudioEvent;

    /// <summary>
    /// Update counts this timer down by Fdt. A bounce sound is only allowed once it is at or below
    /// zero, which gives at most one bounce sound per 0.25 s.
    /// </summary>
    private float _bounceTimer;

    public void Setup(CyclopsArenaController arena)
    {
        _arena = arena;
    }

    public override void EntityInitialize()
    {
        SharedCyclopsPopOutEyeBehavior = new SharedCyclopsPopOutEyeBehavior(Entity.Position2, 20);
        // The eye starts moving along the normalized direction (0.15, 1) with a speed boost of
        // 300.
        SharedCyclopsPopOutEyeBehavior.VelocityDirection = new Vector2(.15f, 1).NormalizeReturnSafe();
        SharedCyclopsPopOutEyeBehavior.DecayingSpeedBoost = 300;

        _rollingAudioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/creature/cyclops/cyclops_eye_move"));
    }

    public override void Update(GameTime gameTime)
    {
        _spawnBloodDistanceInterval = 10;
        _counter += Entity.DistanceWalked;

        if (_counter > _spawnBloodDistanceInterval)
        {
            // Each splatter lands 2 units lower in Y, plus a random point in a circle scaled by 8.
            Vector3 offset = new Vector3(0, -2, 0) + Globals.ParticleRandom.NextPointInCircle().ToVector3Xy() * 8;
            ParticleHelper.New_SpawnGroundBloodSplatter(Entity.Position2.ToVector3Xy() + offset);

            _counter = 0;
        }

        if (DeadReckoningSystem.Values.TryGetValue(Entity.Id, out EntityDeadReckoning reckoning))
        {
            Vector2 currentVelocity = reckoning.Velocity.ToVector2().NormalizeReturnSafe();
            Vector2 oldVelocity = SharedCyclopsPopOutEyeBehavior.VelocityDirection.NormalizeReturnSafe();

            // A dot product below 0.2 between the new and previous directions means the eye turned
            // by more than about 78 degrees, which is treated as a bounce.
            if (Vector2.Dot(currentVelocity, oldVelocity) < 0.2f)
            {
                BounceSound();
            }

            // The dead-reckoned direction is stored so the next frame compares against it.
            SharedCyclopsPopOutEyeBehavior.VelocityDirection = currentVelocity;
        }

        SharedCyclopsPopOutEyeBehavior.Update(Entity, GetHealthRemaining());

        // The rolling loop stops while the eye is immovable. It only starts when the eye can move
        // and is within 0.5 of the floor, and once started it keeps playing in the air.
        if (Entity.Immovable)
        {
            if (_rollingAudioEvent.Playing)
            {
                _rollingAudioEvent.Stop(true);
            }
        }
        else
        {
            if (!_rollingAudioEvent.Playing && Entity.HeightFromFloor < 0.5f)
            {
                _rollingAudioEvent.Play();
            }
        }

        if (_rollingAudioEvent.Playing)
        {
            _rollingAudioEvent.SetPosition(Entity.Position);
            _rollingAudioEvent.Update(Entity.Fdt);
        }

        _bounceTimer -= Entity.Fdt;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // When the cyclops health ratio has reached zero, the hit is cancelled and does not count
        // as a hit. Otherwise the shared behavior handles the damage.
        float healthRemaining = GetHealthRemaining();
        if (healthRemaining <= 0)
        {
            damageResult.TotalDamageTaken = 0;
            damageResult.CountAsHit = false;
            return;
        }

        SharedCyclopsPopOutEyeBehavior.OnDamaged(damageResult);
    }

    /// <summary>
    /// This returns current over max health for the first cyclops fight, or 1 when there is none.
    /// As a side effect it sets EyeHealth to that fight's max health, so every caller also
    /// refreshes EyeHealth.
    /// </summary>
    private float GetHealthRemaining()
    {
        float fade = 1;
        foreach (BossFightModel bossFight in GameState.ActiveBossFights.Values)
        {
            if (bossFight.BossId != "boss:cyclops")
            {
                continue;
            }

            fade = bossFight.CurrentHealth / bossFight.MaxHealth;
            SharedCyclopsPopOutEyeBehavior.EyeHealth = bossFight.MaxHealth;
            break;
        }

        return fade;
    }

    public void BounceSound()
    {
        if (_bounceTimer > 0)
        {
            return;
        }

        _bounceTimer = 0.25f;

        // Pitch rises as the remaining health drops
        float pitch = GetHealthRemaining().From0To1Between(1, 0)
            .InterpolateBetween(64, 128)
            // Plus a boost from the eye's current speed
            + SharedCyclopsPopOutEyeBehavior.DecayingSpeedBoost.ClampSafe(0, 240);

        // Map pitch into the 0-1 range
        pitch = pitch.From0To1Between(64, 300);
        
        Entity.EmitSoundOneShot("event:/creature/cyclops/cyclops_eye_bounce", "parameter:/cyclops_eye_bounce", pitch);
    }

    public override void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
    {
        SharedCyclopsPopOutEyeBehavior.OnTerrainCollision(previousVelocity, ref velocity);
        // Both collision handlers play the rate-limited bounce sound. The entity collision result
        // and the override velocity come from the shared behavior.
        BounceSound();
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity, Vector3 otherOldVelocity,
        Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        BounceSound();
        return SharedCyclopsPopOutEyeBehavior.OnEntityCollision(Entity, otherEntity, thisOldVelocity, thisNewVelocity, otherOldVelocity, otherNewVelocity, out overrideVelocity);
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // The rolling sound is created in EntityInitialize and released here.
        _rollingAudioEvent?.Unload();
        _rollingAudioEvent = null;
    }

    public override void BeforeRender()
    {
        Vector3 eyeCenter = Entity.Position + new Vector3(0, 20, -2);

        // Don't update the eye rotation here
        Entity.System!.General![Entity.Eid].RotateSprite = false;

        SharedCyclopsPopOutEyeBehavior callOutEyeBehaviorTouse = SharedCyclopsPopOutEyeBehavior;

        // The eyeball is pushed 11 units along the behavior's 3D direction. Its angle is the
        // negated angle of the tangent's XZ part.
        Vector3 reduceSize = (callOutEyeBehaviorTouse.Direction3D * 11);

        // X + Z bounciness
        float angle = callOutEyeBehaviorTouse.Direction3DTangentX.ToVector2Xz().ToAngle();

        DrawImmedateSprite(1, eyeCenter + reduceSize, 0.05f, -angle);

        // Light Bloom
        DrawImmedateSprite(2, eyeCenter + new Vector3(-4, 0, 8), 0.1f, 0);
    }

    /// <summary>
    /// The sprite is placed by Position, Depth and Angle with no matrix. Nothing is drawn if the
    /// entity has no sprite sheet.
    /// </summary>
    private void DrawImmedateSprite(int frame, Vector3 position, float depthOffset, float angle)
    {
        SpriteSheet? spriteSheet = Entity.SpriteSheet;
        if (spriteSheet is null)
            return;

        DeferredRenderer.AddImmediateSprite(new ImmediateSprite
        {
            Position = position,
            Depth = depthOffset,
            Color = Entity.Color.ToVector4(),
            FlashColor = Entity.FlashColor,
            Frame = spriteSheet.GetFrame(frame),
            Texture = spriteSheet.Texture,
            MetalMap = spriteSheet.MetalMap,
            NormalMap = spriteSheet.NormalMap,
            Angle = angle
        });
    }

    private void DrawImmedateSprite(int frame, Vector3 position, float depthOffset, Vector3 forward, Vector3 side1, Vector3 side2)
    {
        int scale = 48;

        SpriteSheet? spriteSheet = Entity.SpriteSheet;
        if (spriteSheet is null)
            return;

        // The rows are side1, forward and side2, each scaled by 48. The translation is moved by
        // half the scaled length along side1 and side2 before the axes are swapped.
        Matrix matrix = new Matrix(
            side1.ToVector4(0f) * scale,
            forward.ToVector4(0f) * scale,
            side2.ToVector4(0f) * scale,
            Vector4.UnitW);

        matrix.Translation = (position + side1 * scale * 0.5f + side2 * scale * 0.5f).ToXzy();

        DeferredRenderer.AddImmediateSprite(new ImmediateSprite
        {
            Position = position,
            Depth = depthOffset,
            Color = Entity.Color.ToVector4(),
            FlashColor = Entity.FlashColor,
            Frame = spriteSheet.GetFrame(frame),
            Texture = spriteSheet.Texture,
            MetalMap = spriteSheet.MetalMap,
            NormalMap = spriteSheet.NormalMap,
            HasMatrix = true,
            Matrix = matrix,
        });
    }

    public override (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
    {
        // The popped eye shows no tooltip.
        return (string.Empty, null);
    }
}
