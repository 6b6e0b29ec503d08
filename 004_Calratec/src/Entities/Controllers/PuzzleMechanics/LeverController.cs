/*
 * Client controller for a lever that can be flipped by interaction or by the local player's own
 * spells. As in GateSwitchLeverController, a State-guarded animation state machine chooses poses,
 * and OnServerSetState toggles the Blocking flag and plays sounds when the value changes. A
 * half-second cooldown is restarted on spawn and on each on/off flip. While it runs,
 * GetInteraction returns nothing and projectile toggles are refused. A separate 0.25 s hit timer
 * stops one burst of hits from sending repeated toggles. An accepted hit does not change State
 * locally; it sends an entity controller message to the server.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.SpacSystem;
using ObteRa.MessageModels.Entities;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Projectiles;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Interaction;
using Calratec.GameModels;

namespace Calratec.Entities.Controllers.PuzzleMechanics;

public class LeverController : AbstractController
{
    // Core variables
    private EntitySpacAnimationStateMachine _animationStateMachine;
    /// <summary>
    /// Counts down by Entity.Fdt every Update; any positive value blocks both interaction and
    /// projectile toggles. It starts at 0, but EntityInitialize immediately sets it to
    /// CooldownTime.
    /// </summary>
    private float _cooldownTimer = 0;
    /// <summary>
    /// Set to 0.25 after each accepted hit and counted down alongside the cooldown.
    /// </summary>
    private float _hitDetectionTimer = 0;
    private const float CooldownTime = 0.5f;
    /// <summary>
    /// Read from the "interact_only" parameter, which defaults to true. When true, OnProjectileHit
    /// rejects every attack type except SingleTarget and AreaOfEffect.
    /// </summary>
    private bool _interactOnly;

    public override void EntityInitialize()
    {
        _interactOnly = Parameters.GetBool("interact_only", true);
        
        var lever = SpacDataBase.GetSpacOrCrash("lever_animations");

        // Unlike the gate lever, leaving Retracted for Off goes through
        // "on_retracted_extend_flip_off" before settling on "off".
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
                new State("on_retracted_extend_flip_off", hold: false),
            ],
            [
                // Transitions
                new Transition("on", "on_retracted", () => State == (int)LeverState.Retracted),
                new Transition("on", "flip_off", () => State == (int)LeverState.Off),
                new Transition("on", "flip_off_retract", () => State == (int)LeverState.ResetRetracted),
                new Transition("off", "off_retracted", () => State == (int)LeverState.ResetRetracted),
                new Transition("off", "flip_on", () => State == (int)LeverState.Extended),
                new Transition("off", "flip_on_retract", () => State == (int)LeverState.Retracted),
                
                new Transition("flip_off", "off", () => State == (int)LeverState.Off),
                new Transition("flip_on", "on", () => State == (int)LeverState.Extended),
                new Transition("flip_off_retract", "off_retracted", () => State == (int)LeverState.ResetRetracted),
                new Transition("flip_on_retract", "on_retracted", () => State == (int)LeverState.Retracted),
                new Transition("on_retracted", "on_retracted_extend_flip_off", () => State == (int)LeverState.Off),
                new Transition("on_retracted_extend_flip_off", "off", () => State == (int)LeverState.Off)
            ]);

        // Retracted states start on the end poses "on_retracted" and "off_retracted", not on the
        // animations that lead into them.
        switch (State)
        {
            case (int)LeverState.Off:
                _animationStateMachine.SetState("off");
                break;
            case (int)LeverState.Extended:
                _animationStateMachine.SetState("on");
                break;
            case (int)LeverState.Retracted:
                _animationStateMachine.SetState("on_retracted");
                break;
            case (int)LeverState.ResetRetracted:
                _animationStateMachine.SetState("off_retracted");
                break;
            default:
                _animationStateMachine.SetState("off");
                break;
        }
        
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // A freshly spawned lever cannot be used for CooldownTime seconds.
        ResetCooldown();
    }

    private void ResetCooldown() => _cooldownTimer = CooldownTime;

    public override void OnServerSetState(int newState)
    {
        switch (newState)
        {
            case (int)LeverState.Extended:
                // The cooldown restarts only on a real crossing between the on and off sides: Off
                // or ResetRetracted to Extended, and Extended or Retracted to Off. Repeating the
                // same state leaves the timer alone.
                if (State is (int)LeverState.Off or (int)LeverState.ResetRetracted)
                    ResetCooldown();
                Entity.MaskRef.SetFlag(Component.Blocking);
                if (State != newState)
                {
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_on");
                }
                break;
            
            case (int)LeverState.Off:
                if (State is (int)LeverState.Extended or (int)LeverState.Retracted)
                    ResetCooldown();
                Entity.MaskRef.SetFlag(Component.Blocking);
                if (State != newState)
                {
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_off");
                }
                break;
            
            case (int)LeverState.ResetRetracted:
                // Both retracted states clear Blocking and play a sound on any change of value,
                // including a change from the other retracted state.
                Entity.MaskRef.RemoveFlag(Component.Blocking);
                if (State != newState)
                {
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_off");
                }
                break;
            
            case (int)LeverState.Retracted:
                Entity.MaskRef.RemoveFlag(Component.Blocking);
                if (State != newState)
                {
                    Entity.EmitSoundOneShot("event:/environment/objects/lever1_on");
                }
                break;
        }
        base.OnServerSetState(newState);
    }

    public override void Update(GameTime gameTime)
    {
        // The timers are never clamped and keep falling below zero; every check treats any value
        // of 0 or less as expired.
        _cooldownTimer -= Entity.Fdt;
        _hitDetectionTimer -= Entity.Fdt;
        _animationStateMachine.Update(Entity, Entity.Fdt);
        base.Update(gameTime);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        base.OnInteract(otherEntity);
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        // Returning null offers no interaction while the cooldown is running.
        if (_cooldownTimer > 0)
            return null;
        return base.GetInteraction(otherEntity);
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        var projCast = GameState.ProjectileSystem.Cast[id];
        // When _interactOnly is set, other attack types return false directly, without calling
        // base.OnProjectileHit.
        if (_interactOnly)
        {
            switch (projCast.Spell.CastSpellArgs.SnapShotData.AttackType)
            {
                case AttackType.SingleTarget:
                case AttackType.AreaOfEffect:
                    break;
                default:
                    return false;
            }
        }
        

        // The range test depends on the numeric order of LeverState: any State from Retracted up
        // to, but not including, ShowMissing passes the hit to base without toggling.
        if (_cooldownTimer > 0 || _hitDetectionTimer > 0 || State is >= (int)LeverState.Retracted and < (int)LeverState.ShowMissing)
            return base.OnProjectileHit(id, spell);
        
        // Only player-sourced spells owned by the local player send a toggle, so each client sends
        // messages only for its own hits.
        if (projCast.Spell.DamageSourceType != DamageSourceType.Player || Globals.Game.Player.Id != projCast.Spell.Owner?.Id)
            return base.OnProjectileHit(id, spell);

        // The hit timer is armed before the message is sent, so further hits within 0.25 s go to
        // base.
        _hitDetectionTimer = 0.25f;

        // Message is true whenever the lever is not Extended. For example, from Off it sends true,
        // and from Extended it sends false. The method then returns true without calling base.
        EntityService.SendEntityControllerMessage(new EntitiesControllerMessage
        {
            EntityId = Entity.Id,
            Message = State != (int)LeverState.Extended
        });

        return true;
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
