using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.Controllers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

/// <summary>
/// Controller for activated spike traps that open and close based on controller state.
/// Plays opening animation, stays in active state while controller is on,
/// then plays closing animation and returns to inactive state.
/// </summary>
public class ActivatedSpikeTrapController : AbstractController
{
    /// <summary>
    /// States flagged true loop; opening and closing play once and are then swapped for the resting
    /// state.
    /// </summary>
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    
    // Local state isn't directly visible from controller, so we keep track of it here. Would be nice to have this exposed in the server controller
    private int _localState;
    /// <summary>
    /// Starts above the 0.15 threshold so the first contact hits at once.
    /// </summary>
    private float _attackCooldown = 0.5f;

    public override void EntityInitialize()
    {
        _localState = 0;

        // Create animation state machine with inactive, opening, active, and closing states

        var spac = SpacDataBase.GetSpacOrNull("spike_trap");
        if (spac == null)
        {
            throw new Shared.Entity.EntityInitializeException();
        }

        _animationStateMachine = new EntitySpacAnimationStateMachine(
            spac,
            new[]
            {
                new DorleZa.Shared.SpacSystem.State("inactive", true),
                new DorleZa.Shared.SpacSystem.State("opening", false),
                new DorleZa.Shared.SpacSystem.State("active", true),
                new DorleZa.Shared.SpacSystem.State("closing", false),
            },
            System.Array.Empty<DorleZa.Shared.SpacSystem.Transition>());
        _animationStateMachine.SetState("inactive", false);

        // Setup rendering args
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.Offset = Vector3.Zero;
        _animationStateMachine.Args.Horizontal3DPlane = true;
        _animationStateMachine.Args.DepthOffset = 0;

        // set this here, doesnt need to be set everytime in update
        Entity.UsesSpac = true;
    }

    public override void Update(GameTime gameTime)
    {
        // Update animation state machine
        _animationStateMachine.Update(Entity, Entity.Fdt);

        // do damage to player if player is in the spike area and the state is open
        _attackCooldown += Entity.Fdt;
        // Server state only triggers the open or close animation on a change; _localState records
        // which one was started.
        if (Entity.Controller.State == (int)ActivatedSpikeTrapState.Inactive)
        {
            if (_localState == (int)ActivatedSpikeTrapState.Active)
            {
                _animationStateMachine.SetState("closing", false);
                _localState = (int)ActivatedSpikeTrapState.Inactive;
            } 
            else if (_localState == (int)ActivatedSpikeTrapState.Inactive)
            {
                // After closing finishes, it settles into the looping inactive animation; the name
                // check avoids restarting it every frame.
                if (_animationStateMachine.CurrentState.IsDone() &&
                    _animationStateMachine.CurrentState.StateName != "inactive")
                {
                    _animationStateMachine.SetState("inactive", false);
                }
            }
        }
        else if (Entity.Controller.State == (int)ActivatedSpikeTrapState.Active)
        {
            if (_localState == (int)ActivatedSpikeTrapState.Inactive)
            {
                _animationStateMachine.SetState("opening", false);
                _localState = (int)ActivatedSpikeTrapState.Active;
            } 
            else if (_localState == (int)ActivatedSpikeTrapState.Active)
            {
                // Same settling step for opening into the looping active state.
                if (_animationStateMachine.CurrentState.IsDone() &&
                    _animationStateMachine.CurrentState.StateName != "active")
                {
                    _animationStateMachine.SetState("active", false);
                }
            }

            // Zero-size rectangle at the trap centre, inflated by 16 to a 32 by 32 area around it.
            var rect = new DorleZa.Shared.Models.RectangleF(Entity.Position2.X, Entity.Position2.Y, 0, 0);

            rect.Inflate(16, 16);

            var player = Globals.Game.Player;
            if (player != null && !player.Removed)
            {
                if (rect.Contains(player.Position2))
                {
                    // Only a grounded local player is hurt, at most once every 0.15 seconds while
                    // open.
                    if (player.HeightFromFloor < 1 && _attackCooldown >= 0.15f)
                    {
                        // Damage is computed with the player as both attacker and target, as an
                        // environment stab.
                        SharedCombatHandler.DoDamage(SharedCombatHandler.CalculateDamage(player, player, ServerSpikeTrapController.SpikeTrapDamageTypes, player.Position, Vector3.Zero, DamageSourceType.Environment, null, DamageVfxType.Stab));
                        _attackCooldown = 0f;
                    }
                }
            }
        }
        
        base.Update(gameTime);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
