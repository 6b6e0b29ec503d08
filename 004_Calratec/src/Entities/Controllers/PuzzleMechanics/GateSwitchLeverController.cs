/*
 * Drives a lever entity's animation and sound from the integer State the server sets.
 * EntityInitialize builds an animation state machine over the "lever_animations" asset. Its
 * transition guards read State, and it starts in the pose that matches the current State.
 * OnServerSetState sets or clears the Blocking mask flag and plays lever sounds by comparing the
 * incoming value with the State it still holds before base.OnServerSetState runs. Update advances
 * the animation and BeforeRender draws it. Projectile hits from the local player's own spells
 * return true and never reach the base handling.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Projectiles;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class GateSwitchLeverController : AbstractController
{
    // Core variables
    private EntitySpacAnimationStateMachine _animationStateMachine;

    public override void EntityInitialize()
    {
        // GetSpacOrNull can return null, so initialization throws EntityInitializeException
        // instead of continuing with no animation data.
        var lever = SpacDataBase.GetSpacOrNull("lever_animations");

        if (lever == null)
        {
            throw new EntityInitializeException();
        }

        // Every transition guard is a lambda that reads State whenever it is evaluated, so a
        // server state change drives the animation without any SetState call outside
        // initialization. The two missing-rod poses are listed with the source "*" and are guarded
        // by ShowMissing and ShowMissingU.
        _animationStateMachine = new EntitySpacAnimationStateMachine(lever,
            [
                // States
                new State("on", hold: true),
                new State("off", hold: true),
                new State("flip_on", hold: false),
                new State("flip_off", hold: false),
                new State("flip_on_retract", hold: false),
                new State("flip_off_retract", hold: false),
                new State("off_retracted", hold: false),
                new State("on_retracted", hold: false),
                new State("on_missing_rod", hold: false),
                new State("off_missing_rod", hold: false),
            ],
            [
                // Transitions
                new Transition("off", "flip_on", () => State == (int)LeverState.Extended),
                new Transition("flip_on", "on", () => State == (int)LeverState.Extended),
                new Transition("off", "flip_on_retract", () => State == (int)LeverState.Retracted),
                new Transition("on", "on_retracted", () => State == (int)LeverState.Retracted),
                
                new Transition("on", "flip_off", () => State == (int)LeverState.Off),
                new Transition("flip_off", "off", () => State == (int)LeverState.Off),
                new Transition("on", "flip_off_retract", () => State == (int)LeverState.ResetRetracted),
                new Transition("flip_off_retract", "off_retracted", () => State == (int)LeverState.ResetRetracted),
                new Transition("off", "off", () => State == (int)LeverState.Off),
                
                // Missing rod
                new Transition("on_missing_rod", "on", () => State == (int)LeverState.Extended),
                new Transition("off_missing_rod", "off", () => State == (int)LeverState.Off),
                new Transition("*", "on_missing_rod", () => State == (int)LeverState.ShowMissing),
                new Transition("*", "off_missing_rod", () => State == (int)LeverState.ShowMissingU)
            ]);

        // Picks the starting pose from the State already present. A lever that loads mid-puzzle
        // shows on or off directly instead of replaying a flip. Retracted and ResetRetracted start
        // on their retract animations, and any unlisted value falls back to "off".
        switch (State)
        {
            case (int)LeverState.Off:
                _animationStateMachine.SetState("off");
                break;
            case (int)LeverState.Extended:
                _animationStateMachine.SetState("on");
                break;
            case (int)LeverState.Retracted:
                _animationStateMachine.SetState("flip_on_retract");
                break;
            case (int)LeverState.ResetRetracted:
                _animationStateMachine.SetState("flip_off_retract");
                break;
            case (int)LeverState.ShowMissingU:
                _animationStateMachine.SetState("off_missing_rod");
                break;
            case (int)LeverState.ShowMissing:
                _animationStateMachine.SetState("on_missing_rod");
                break;
            default:
                _animationStateMachine.SetState("off");
                break;
        }
        
        // Rendering arguments are replaced with SpacRenderingArgs.Default first, then offset from
        // the entity. Reversing these two steps would throw the offset away.
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    public override void OnServerSetState(int state)
    {
        // Extended and Off play their sound only when the value actually changes. ResetRetracted
        // plays the off sound only when coming from Extended, and Retracted plays the on sound
        // only when coming from Off. For example, Off to Retracted plays lever1_on, while Extended
        // to Retracted is silent.
        switch (state)
        {
            case (int)LeverState.Extended:
                Entity.MaskRef.SetFlag(Component.Blocking);
                if (State != state)
                {
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_on");
                }
                break;
            case (int)LeverState.Off:
                Entity.MaskRef.SetFlag(Component.Blocking);
                if (State != state)
                {
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_off");
                }
                break;
            case (int)LeverState.ResetRetracted:
                if (State == (int)LeverState.Extended)
                {
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_off");
                }
                // The two retracted states clear the Blocking flag; every other handled state sets
                // it. Unhandled values leave the mask unchanged.
                Entity.MaskRef.RemoveFlag(Component.Blocking);
                break;
            case (int)LeverState.Retracted:
                if (State == (int)LeverState.Off)
                {
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_on");
                }
                Entity.MaskRef.RemoveFlag(Component.Blocking);
                break;
            case (int)LeverState.ShowMissing:
            case (int)LeverState.ShowMissingU:
                Entity.MaskRef.SetFlag(Component.Blocking);
                break;
        }
        // Base is called last so the State comparisons above still see the previous value.
        base.OnServerSetState(state);
    }

    public override void Update(GameTime gameTime)
    {
        // The animation is advanced with Entity.Fdt rather than the GameTime argument.
        _animationStateMachine.Update(Entity, Entity.Fdt);
        base.Update(gameTime);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        base.OnInteract(otherEntity);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        var projCast = GameState.ProjectileSystem.Cast[id];
        
        // Owner?.Id is null for a spell with no owner, which never equals the player id, so such
        // hits go to base. Hits that are not player damage, or are cast by someone else, also fall
        // through to base.
        if (projCast.Spell.DamageSourceType == DamageSourceType.Player && Globals.Game.Player.Id == projCast.Spell.Owner?.Id)
            return true;
        
        return base.OnProjectileHit(id, spell);
    }
}
