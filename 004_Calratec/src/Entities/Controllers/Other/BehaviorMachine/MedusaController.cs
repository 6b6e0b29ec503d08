/*
 * Animates a medusa whose colors come from a palette row chosen by the palette_row parameter.
 * EntityInitialize loads the palette version of the animation data and builds a machine that maps
 * State 0–4 to idle, slither, petrify, whip and summon. Before each advance, Update sets a
 * movement-driven time scale for slither and a fixed one for whip. On death the same palette path
 * and row go to the death effect, so the remains use the living colors.
 */
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using DorleZa.Shared.Helpers;
using AnimationState = DorleZa.Shared.SpacSystem.State;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

/// <summary>
/// Declares palette_row with a default of 0, matching the default EntityInitialize uses.
/// </summary>
[ControllerParameter("palette_row", 0)]
public class MedusaController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    public const string PalettePath = "media/sprites/creatures/hostiles/medusa1/medusa_palette";
    /// <summary>
    /// Read once in EntityInitialize and reused in OnKilled, so both use the same row.
    /// </summary>
    private int _paletteRow;

    public override void EntityInitialize()
    {
        State = 0;
        _paletteRow = Parameters.GetInt("palette_row", 0);

        var spac = SpacCopyManager.GetPaletteVersion("medusa_new_animations", PalettePath, _paletteRow);

        // A missing palette version aborts initialization.
        if (spac == null) throw new EntityInitializeException();

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
        [
            new AnimationState("idle", loop: true),
            new AnimationState("slither", loop: true),
            new AnimationState("petrify"),
            new AnimationState("whip"),
            new AnimationState("summon"),
        ], [
            new Transition("*", "idle", () => State == 0),
            new Transition("*", "slither", () => State == 1),
            new Transition("*", "petrify", () => State == 2),
            new Transition("*", "whip", () => State == 3),
            new Transition("*", "summon", () => State == 4),
        ]);

        // Starts in idle, matching State 0 set above.
        _animationStateMachine.SetState("idle");
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void Update(GameTime gameTime)
    {
        var state = _animationStateMachine.CurrentState;

        // The scales are set only once the animation of the state is current, so an animation still
        // playing out (a whip set to slither) keeps its own speed.
        if (State == 1 && state.StateName == "slither")
        {
            // Movement at 76.92 units per second plays slither at scale 1, and half that speed
            // plays it at 0.5.
            state.TimeScale = Entity.DistanceWalked / Entity.Fdt / 76.92f;
        }
        else if (State == 3 && state.StateName == "whip")
        {
            // Whip always plays at a fixed 1.4 speed.
            state.TimeScale = 1.40f;
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0) return;

        // Hits of 1 or less, or hits that bring health to 0 or below, play no hurt sound.
        if (damageResult.TotalDamageTaken > 1f && (Entity.Health - damageResult.TotalDamageTaken) > 0f)
        {
            Entity.EmitSoundOneShot("event:/creature/medusa/medusa_hurt");
        }

        base.OnDamaged(damageResult);
    }


    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/hits/destruction/gore");
        Entity.EmitSoundOneShot("event:/creature/medusa/medusa_die");
        // No parts args are given, so the animation machine and the Large size drive the death
        // effect, tinted with the same palette row.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, null, CreatureDeathHandler.Size.Large, palettePath: PalettePath,
            paletteRow: _paletteRow);

        return OnKilledBehaviour.PlayedCustomSound;
    }
}
