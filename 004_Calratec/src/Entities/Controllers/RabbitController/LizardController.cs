/*
 * Shows a lizard whose sprites are a palette-swapped copy of "lizard_animations", with the row
 * chosen by the PaletteRow controller parameter. An animation state machine maps the controller's
 * State to idle, walk or run. Update rescales walk and run playback by speed, sets the 8-way
 * facing and advances the machine, and BeforeRender draws it. Lizards flagged with IsLavaLizard
 * also move and tick a spark emitter each frame. The death handler receives the same palette path
 * and row used for the sprites, and ground hits leave blood splatters.
 */
namespace Calratec.Entities.Controllers.RabbitController;

using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Particles;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

/// <summary>
/// Declares PaletteRow with a default of 0, which matches the fallback used when EntityInitialize
/// reads the parameter.
/// </summary>
[ControllerParameter(EntityConstants.Parameters.PaletteRow, 0)]
public class LizardController : AbstractController
{
    private int _paletteRow;

    private EntitySpacAnimationStateMachine _animationStateMachine;

    private ParticleEmitter _emitter;

    /// <summary>
    /// Read once at initialization and used in Update to decide whether the spark emitter runs.
    /// </summary>
    private bool _isLavaLizard;

    /// <summary>
    /// The sprite palette lookup and the death handler both use this path, so both refer to the
    /// same palette image.
    /// </summary>
    private static readonly string PalettePath = "media/sprites/creatures/wildlife/lizard/lizard_palette";

    public override void EntityInitialize()
    {
        _paletteRow = Parameters.GetInt(EntityConstants.Parameters.PaletteRow, 0);
        var basePaletteImage = PalettePath;
        // The copy is keyed by asset name, palette image and row; a lizard with no PaletteRow
        // parameter gets row 0.
        var spac = SpacCopyManager.GetPaletteVersion("lizard_animations", basePaletteImage, _paletteRow);

        _isLavaLizard = Parameters.GetBool(EntityConstants.Parameters.IsLavaLizard, false);

        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac: spac,
            states: new State[]
            {
                new(IdleString, true, null, 1f, false),
                new(WalkString, true, null, 1f, false),
                new(RunString, true, null, 1f, false),
            },
            transitions: new Transition[]
            {
                new(TransitionPosition.Any, IdleString, () => State == 0, ""),
                new(TransitionPosition.Any, WalkString, () => State == 1, ""),
                new(TransitionPosition.Any, RunString, () => State == 2, "")
            });
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);


        // The emitter is created for every lizard, but only lava lizards move it and update it in
        // Update.
        _emitter = ParticleEmitterDataBase.GetNewParticleEmitter("lava_lizard_sparks");
    }

    public override void Update(GameTime gameTime)
    {
        var state = _animationStateMachine.CurrentState;
        // The switch is keyed on State rather than the animation name, and idle (State 0) keeps
        // its existing time scale. For example, 0.4 units in a 1/60 s frame is 24 units per
        // second, which gives 24 / 23 ≈ 1.04 while walking or 24 / 76 ≈ 0.32 while running.
        switch (State)
        {
            case 1:
                state.TimeScale = (Entity.DistanceWalked / Entity.Fdt / 23f);
                break;
            case 2:
                state.TimeScale = (Entity.DistanceWalked / Entity.Fdt / 76f);
                break;
        }
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);

        if (_isLavaLizard)
        {
            // The position is set before the emitter update, so sparks start from where the lizard
            // is this frame.
            _emitter.Position = Entity.Position;
            _emitter.Update(Entity.Fdt);
        }

        base.Update(gameTime);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // A hit that dealt no damage stops here and never reaches the base handler.
        if (damageResult.TotalDamageTaken <= 0) return;

        base.OnDamaged(damageResult);
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, FmodFmodSounds.GoreSmall);

        // Passes the same palette path and row as the sprite lookup, together with the Small
        // creature size.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null!, CreatureDeathHandler.Size.Small, PalettePath, _paletteRow);
        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void OnHitTheGround()
    {
        // At 1 health or less, three splatters land at random offsets, each scaled by 1.5, around
        // the body; otherwise a single splatter lands exactly at the position.
        if (Entity.Health <= 1)
        {
            ParticleHelper.New_SpawnGroundBloodSplatter(
                Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
                ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
            ParticleHelper.New_SpawnGroundBloodSplatter(
                Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
                ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
            ParticleHelper.New_SpawnGroundBloodSplatter(
                Entity.Position + SharedGlobals.Random.NextVector2().ToVector3Xy() * 1.5f,
                ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
        }
        else
        {
            ParticleHelper.New_SpawnGroundBloodSplatter(
                Entity.Position , ParticleHelper.GroundBloodParticle.Spurt, ParticleHelper.BloodVfx.None);
        }

        base.OnHitTheGround();
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
