/*
 * Drives a ranged hostile creature. Its behaviour each frame is handed to a state machine, which
 * is built at initialization with idle, aggroed, aiming and backing states and starts in idle.
 * When health runs out, the entity is turned in place into a still corpse sprite snapped to the
 * pixel grid. A projectile hit that carries the Damage flag points the entity's aggro at the owner
 * of that projectile's spell. Every hit spawns a blood particle and an impact sound. The static
 * fields hold sprite sheets and effect models shared by all instances.
 */
using Calratec.Entities.Controllers.Legacy.ControllerState;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Projectiles;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Legacy;

internal class RangedController : AbstractController
{
    public static readonly Vector2 DefaultSpriteSheetOffset = new(0, -14);
    /// <summary>
    /// Ends with '/' so that sheet names such as "dead_body" can be appended directly, as
    /// DeathSheet does.
    /// </summary>
    public static readonly string SpriteSheetName = ContentGlobals.MediaSpritesCreaturesHostilesPath + "bandit_ranger1" + '/';
    public static readonly DorleZa.Shared.Graphics.SpriteSheet DeathSheet = DorleZa.Shared.Content.SpriteSheet(SpriteSheetName + "dead_body", 48, 48);
    /// <summary>
    /// Frames are 16x16; OnProjectileHit picks one of the first ten frames at random for each
    /// splat.
    /// </summary>
    public static readonly DorleZa.Shared.Graphics.SpriteSheet BloodSheet = DorleZa.Shared.Content.SpriteSheet(ContentGlobals.MediaParticlesPath + "blood2", 16, 16);
    /// <summary>
    /// Red flash at 0.8 alpha that lasts for a Duration of 16.
    /// </summary>
    public static readonly DorleZa.Shared.Models.VFX.VfxFlashModel FlashHit = new()
    {
        Color = new Vector4(1f, 0f, 0f, 0.8f),
        Duration = 16
    };
    /// <summary>
    /// Six frames, each with a Duration of 2, step through sprite frames 0, 4, 8, 12, 16 and 20 of
    /// the 80x80 attack_effect sheet at sheet index 0.
    /// </summary>
    private static readonly DorleZa.Shared.Models.VFX.VfxSpritesAnimationModel AnimationPhysicalHit = new()
    {
        SpriteSheets = [DorleZa.Shared.Content.SpriteSheet(ContentGlobals.MediaCombatPath + "attack_effect", 80, 80)],
        Frames = [
            new DorleZa.Shared.Models.VFX.VfxSpritesAnimationFrame
            {
                Duration = 2,
                Sprites = [
                    new DorleZa.Shared.Models.VFX.VfxSpritesAnimationSprite
                    {
                        Angle = 0,
                        Flip= false,
                        Scale= 1f,
                        Frame= 0,
                        Is3D= false,
                        IsHorizontalPlane= false,
                        Offset= Vector3.Zero,
                        Opacity= 1f,
                        SpriteSheetIndex = 0
                    }
                ]
            },
            new DorleZa.Shared.Models.VFX.VfxSpritesAnimationFrame
            {
                Duration = 2,
                Sprites = [
                    new DorleZa.Shared.Models.VFX.VfxSpritesAnimationSprite
                    {
                        Angle = 0,
                        Flip= false,
                        Scale= 1f,
                        Frame= 4,
                        Is3D= false,
                        IsHorizontalPlane= false,
                        Offset= Vector3.Zero,
                        Opacity= 1f,
                        SpriteSheetIndex = 0
                    }
                ]
            },
            new DorleZa.Shared.Models.VFX.VfxSpritesAnimationFrame
            {
                Duration = 2,
                Sprites = [
                    new DorleZa.Shared.Models.VFX.VfxSpritesAnimationSprite
                    {
                        Angle = 0,
                        Flip= false,
                        Scale= 1f,
                        Frame= 8,
                        Is3D= false,
                        IsHorizontalPlane= false,
                        Offset= Vector3.Zero,
                        Opacity= 1f,
                        SpriteSheetIndex = 0
                    }
                ]
            },
            new DorleZa.Shared.Models.VFX.VfxSpritesAnimationFrame
            {
                Duration = 2,
                Sprites = [
                    new DorleZa.Shared.Models.VFX.VfxSpritesAnimationSprite
                    {
                        Angle = 0,
                        Flip= false,
                        Scale= 1f,
                        Frame= 12,
                        Is3D= false,
                        IsHorizontalPlane= false,
                        Offset= Vector3.Zero,
                        Opacity= 1f,
                        SpriteSheetIndex = 0
                    }
                ]
            },
            new DorleZa.Shared.Models.VFX.VfxSpritesAnimationFrame
            {
                Duration = 2,
                Sprites = [
                    new DorleZa.Shared.Models.VFX.VfxSpritesAnimationSprite
                    {
                        Angle = 0,
                        Flip= false,
                        Scale= 1f,
                        Frame= 16,
                        Is3D= false,
                        IsHorizontalPlane= false,
                        Offset= Vector3.Zero,
                        Opacity= 1f,
                        SpriteSheetIndex = 0
                    }
                ]
            },
            new DorleZa.Shared.Models.VFX.VfxSpritesAnimationFrame
            {
                Duration = 2,
                Sprites = [
                    new DorleZa.Shared.Models.VFX.VfxSpritesAnimationSprite
                    {
                        Angle = 0,
                        Flip= false,
                        Scale= 1f,
                        Frame= 20,
                        Is3D= false,
                        IsHorizontalPlane= false,
                        Offset= Vector3.Zero,
                        Opacity= 1f,
                        SpriteSheetIndex = 0
                    }
                ]
            },
        ],
    };

    /// <summary>
    /// Null until EntityInitialize runs, so Update needs initialization to have happened first.
    /// Each state receives this machine so it can switch to the others.
    /// </summary>
    public ControllerStateMachine StateMachine;

    public override void EntityInitialize()
    {
        // A fresh machine and a fresh set of states are built on every initialization, so no state
        // carries over between entities.
        StateMachine = new ControllerStateMachine();
        var rangedIdleState = new RangedControllerStates.RangedControllerStates.RangedIdleState(this, StateMachine);
        var rangedAggroedState = new RangedControllerStates.RangedControllerStates.RangedAggroedState(this, StateMachine);
        var rangedAimingState = new RangedControllerStates.RangedControllerStates.RangedAimingState(this, StateMachine);
        var rangedBackingState = new RangedControllerStates.RangedControllerStates.RangedBackingState(this, StateMachine);

        // States are registered under their class names, so any SetState call made from a state
        // must use the same nameof strings.
        StateMachine.AddState(nameof(RangedControllerStates.RangedControllerStates.RangedIdleState), rangedIdleState);
        StateMachine.AddState(nameof(RangedControllerStates.RangedControllerStates.RangedAggroedState), rangedAggroedState);
        StateMachine.AddState(nameof(RangedControllerStates.RangedControllerStates.RangedAimingState), rangedAimingState);
        StateMachine.AddState(nameof(RangedControllerStates.RangedControllerStates.RangedBackingState), rangedBackingState);

        // The starting state has to be registered before it can be selected.
        StateMachine.SetState(nameof(RangedControllerStates.RangedControllerStates.RangedIdleState));
    }

    public override void Update(GameTime gameTime)
    {
        // Every per-frame decision lives in whichever state is current; the controller itself adds
        // nothing.
        StateMachine.CurrentState.Update(gameTime);
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        Entity.EmitSoundOneShot("event:/creature/bandit/human_death", 1f, 1f);
        // Clears the Hurtable and Collision component flags so the body stops taking hits and
        // stops blocking.
        Entity.MaskRef.RemoveFlag(Component.Hurtable | Component.Collision);
        Entity.SortOffset = -8f;
        Entity.Render3D = false;
        Entity.SpriteSheet = DeathSheet;
        Entity.Frame = 0;
        // Timer is the base controller's timer, restarted for the corpse.
        Timer = 0f;
        // Zeroing motion and height and marking the entity Immovable leaves the corpse resting on
        // the floor.
        Entity.Velocity = Vector3.Zero;
        Entity.Acceleration = Vector3.Zero;
        Entity.HeightFromFloor = 0f;
        Entity.Immovable = true;
        // Snaps the position to the camera's pixel grid: multiply by CameraScale, truncate to int,
        // divide back. With scale 3, an X of 10.5 becomes 31.5, then 31, then about 10.333.
        // Truncation moves negative values toward zero.
        var position = Entity.Position2;
        position.X = (int)(position.X * Globals.CameraScale) / Globals.CameraScale;
        position.Y = (int)(position.Y * Globals.CameraScale) / Globals.CameraScale;
        Entity.Position2 = position;
        return false;
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        // Only projectiles carrying the Damage flag transfer aggro; the blood and sound below
        // happen for any hit.
        if (GameModels.GameState.ProjectileSystem.Mask[id].HasFlags(ProjectileMask.Damage))
        {
            // The aggro target is the owner of the spell stored for this projectile id, not the
            // spell parameter.
            var owner = GameModels.GameState.ProjectileSystem.Cast[id].Spell.Owner;
            Entity.TargetOfAggro = owner;
        }

        var particleHandle = Calratec.Graphics.ParticleSystem.NewParticle();
        // Assigning the mask replaces any flags the new particle had, leaving it only Drawable.
        Calratec.Graphics.ParticleSystem.Mask[particleHandle] = Calratec.Graphics.ParticleMasks.Drawable;
        Calratec.Graphics.ParticleSystem.General[particleHandle].MaxLifeLength = 300;
        Calratec.Graphics.ParticleSystem.Position[particleHandle].Vector = Entity.Position;
        Calratec.Graphics.ParticleSystem.Position[particleHandle].Angle = 0f;
        // A flat splat sorted 16 units back. Next(0, 10) excludes 10, so the frame is 0 to 9.
        Calratec.Graphics.ParticleSystem.Drawable[particleHandle] = new()
        {
            Vertical = false,
            SortOffset = -16f,
            Offset = new Vector3(0f, 0.1f, 0f),
            Color = Vector4.One,
            Frame = Globals.ParticleRandom.Next(0, 10),
            Sprite = BloodSheet
        };
        Entity.EmitSoundOneShot("event:/hits/impact/impact_flesh", 1f, 1f);
        return true;
    }
}
