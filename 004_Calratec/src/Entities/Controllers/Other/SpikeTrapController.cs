/*
 * Runs a spike trap on the client. A four-state animation machine follows the controller State,
 * with 0 meaning closed and 1 meaning active. While State is 1, the local player is damaged
 * whenever they stand in a 32 x 32 square centred on the trap, first after 0.5 seconds and then
 * every 0.25 seconds. OnServerSetState plays the active sound on 1 and stops it on 0, and Update
 * keeps that sound positioned and ticking.
 */
using Calratec.Entities.Animations;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Graphics.VFX;
using Calratec.GameModels;
using DorleZa.Shared.Models;
using DorleZa.Shared.SpacSystem;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using ObteRa.Entities.Controllers;

namespace Calratec.Entities.Controllers.Other;

public class SpikeTrapController : AbstractController
{
    /// <summary>
    /// This is not reset when the trap closes, so reopening continues from whatever time was left.
    /// </summary>
    private float _attackCooldown = 0.5f;
    private EntitySpacAnimationStateMachine _animationStateMachine;

    private AudioEvent _audioEvent;
        
    public override void EntityInitialize()
    {
        State = 0;
        // Without the "spike_trap" animation data, initialization fails by throwing.
        DorleZa.Shared.Models.SpritesAnimationCollections.Spac? spac = SpacDataBase.GetSpacOrNull("spike_trap");
        if (spac == null)
        {
            throw new EntityInitializeException();
        }
            
        // Inactive and active wait for State to change, while opening and closing move on through
        // unconditional transitions.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new []
            {
                new DorleZa.Shared.SpacSystem.State("inactive", true),
                new DorleZa.Shared.SpacSystem.State("opening"),
                new DorleZa.Shared.SpacSystem.State("active", true),
                new DorleZa.Shared.SpacSystem.State("closing"),
            }, new[]
            {
                new Transition("inactive", "opening", () => State == 1),
                new Transition("opening", "active", () => true),
                new Transition("active", "closing", () => State == 0),
                new Transition("closing", "inactive", () => true),
            });
        _animationStateMachine.SetState("inactive", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.Offset = Vector3.Zero;
        _animationStateMachine.Args.Horizontal3DPlane = true;
        _animationStateMachine.Args.DepthOffset = 0;
    }

    public override void Update(GameTime gameTime)
    {
        _animationStateMachine.Update(Entity, Entity.Fdt);

        if (Entity.Controller.State == 1)
        {
            if (_attackCooldown > 0) _attackCooldown -= Entity.Fdt;
            if (_attackCooldown <= 0)
            {
                // A 32 x 32 square centred on the trap.
                RectangleF hitbox = new RectangleF(Entity.Position2.X - 16, Entity.Position2.Y - 16, 32, 32);
                EntityWrapper entity = Globals.Game.Player;
                // Only the local player is tested, and only when present and not removed.
                if (entity != null && !entity.Removed && hitbox.Contains(entity.Position2))
                {
                    // The player is passed as both entity arguments, with damage types from
                    // ServerSpikeTrapController.
                    SharedCombatHandler.DoDamage(SharedCombatHandler.CalculateDamage(
                        entity,
                        entity,
                        ServerSpikeTrapController.SpikeTrapDamageTypes,
                        entity.Position,
                        Vector3.Zero,
                        DamageSourceType.Structure,
                        null,
                        DamageVfxType.SpikeTrap));
                }

                // Reset whether or not anyone was hit, so the square is checked every 0.25 seconds
                // while active.
                _attackCooldown = 0.25f;
            }
        }
            
        // The audio event exists only after the server has first set state 1.
        _audioEvent?.SetPosition(Entity.Position);
        _audioEvent?.Update((float)(gameTime.ElapsedGameTime.TotalSeconds));

        base.Update(gameTime);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
        
    /// <summary>
    /// State 0 stops the sound, and state 1 creates it once and then plays it. Other states only
    /// reach the base call.
    /// </summary>
    public override void OnServerSetState(int state)
    {
        if (state == 0)
        {
            _audioEvent?.Stop(true);
        } else if (state == 1)
        {
            if (_audioEvent == null)
            {
                _audioEvent = AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/buildings/traps/knife_trap_active", false, 0.2f, 1f), false,
                    false, Entity);
            }
                
            _audioEvent?.Play();
        }
        
        base.OnServerSetState(state);
    }
}
