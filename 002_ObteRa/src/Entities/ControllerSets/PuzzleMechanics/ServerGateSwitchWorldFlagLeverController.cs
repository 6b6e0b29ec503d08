/*
 * Drives a gate-switch lever from a global world flag rather than a world-model value.
 * CheckWorldState reads the flag through WorldFlagsHelper from ServerGameState.WorldFlags, with
 * missing flags reading as 0, and TryToggle writes through WorldFlagsServerManager.SetFlagValue.
 * Update polls every frame and maps flag-versus-target and rod presence to the shared lever state
 * codes and the Interactable flag. Interaction, thrown hits, qualifying projectiles and bool
 * messages all call TryToggle, which parks the lever in a retracted state until the next poll sees
 * the flag at its target.
 */
using ObteRa.SyncStrategies;
using Microsoft.Xna.Framework;
using ObteRa.Helpers;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Combat.Spells.Casting;
using DorleZa.Shared.Attributes;
using Shared.Helpers;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

[ControllerParameter("world_flag", "123")]
[ControllerParameter(typeof(bool), "switch_on", true)]
[ControllerParameter("has_rod", true)]
public class ServerGateSwitchWorldFlagLeverController : AbstractController
{
    public const string HasRodParameterName = "has_rod";
    
    protected string WorldFlag;
    protected bool SwitchCheckOn;
    protected bool HasRod;

    public override void EntityInitialize()
    {
        WorldFlag = Parameters.GetString("world_flag", "123");
        SwitchCheckOn = Parameters.GetBool("switch_on", true);
        HasRod = Parameters.GetBool(HasRodParameterName, true);
        // Only an unset state of -1 becomes WaitingForUpdate; any other state is kept and is
        // settled by the CheckWorldState call that follows.
        if (State == -1)
        {
            State = ServerLeverController.States.WaitingForUpdate;
        }

        CheckWorldState();
    }

    public virtual void CheckWorldState()
    {
        // The target is 1 when switch_on is true and 0 otherwise. A flag holding any other number,
        // such as 2, never matches, so the lever reads as Off or MissingRodOff.
        var value = WorldFlagsHelper.GetIntValue(ServerGameState.WorldFlags, WorldFlag, 0);
        UpdateOnOffState(value, SwitchCheckOn ? 1 : 0);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        base.OnInteract(otherEntity);
        TryToggle();
    }

    public override void OnServerSetState(int state)
    {
        // A rod-less lever re-reads has_rod, defaulting to false, whenever the server sets its
        // state, so it can gain a rod here but never loses one on this path.
        if (!HasRod)
        {
            HasRod = Parameters.GetBool(HasRodParameterName, false);
        }
        
        base.OnServerSetState(state);
    }

    protected void UpdateOnOffState(int value, int targetValue)
    {
        // State and the Interactable flag change only on a transition. Both rod-less states stay
        // interactable, while On is the only state that removes the flag.
        if (value == targetValue)
        {
            // on
            if (HasRod)
            {
                if (State != ServerLeverController.States.On)
                {
                    State = ServerLeverController.States.On;
                    Entity.MaskRef.RemoveFlag(Component.Interactable);
                }
            } else {
                if (State != ServerLeverController.States.MissingRodOn)
                {
                    State = ServerLeverController.States.MissingRodOn;
                    Entity.MaskRef.SetFlag(Component.Interactable);
                }
            }
        }
        else
        {
            // off
            
            if (HasRod)
            {
                if (State != ServerLeverController.States.Off)
                {
                    State = ServerLeverController.States.Off;
                    Entity.MaskRef.SetFlag(Component.Interactable);
                }
            } else {
                if (State != ServerLeverController.States.MissingRodOff)
                {
                    State = ServerLeverController.States.MissingRodOff;
                    Entity.MaskRef.SetFlag(Component.Interactable);
                }
            }
        }
    }

    public override void Update(GameTime gameTime)
    {
        CheckWorldState();
    }

    public override bool OnThrownEntityCollision(EntityWrapper thrownEntity)
    {
        TryToggle();
        return base.OnThrownEntityCollision(thrownEntity);
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        // Only mob projectiles owned by another peer toggle; the base result is returned in both
        // branches.
        if (spell.DamageSourceType != DamageSourceType.MobProjectile || !spell.OwnedByOtherPeer)
        {
            return base.OnProjectileHit(id, spell);
        }

        TryToggle();
        
        return base.OnProjectileHit(id, spell);
    }
    
    public virtual void TryToggle()
    {
        // Gate Switches with rod
        if (!HasRod)
        {
            return;
        }


        // Even though the flag is global, a toggle still requires the entity's world to be
        // registered.
        if (!ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out var world))
        {
            return;
        }

        // Retracted states mark a toggle already written and waiting for the next poll to turn it
        // into On, so repeated hits in that window are ignored.
        if (State is ServerLeverController.States.RetractedOn or ServerLeverController.States.RetractedOff)
        {
            return;
        }
        
        
        // Example with switch_on false: a flag reading 1 is set to 0 and the lever retracts, and
        // the next poll reads 0, which equals the target, giving On. A flag already at the target
        // is left alone.
        if (WorldFlagsHelper.GetIntValue(ServerGameState.WorldFlags, WorldFlag, 0) == 0 && SwitchCheckOn)
        {
            WorldFlagsServerManager.SetFlagValue(WorldFlag, 1);
            Entity.MaskRef.RemoveFlag(Component.Interactable);
            State = ServerLeverController.States.RetractedOn;
        }
        else if (WorldFlagsHelper.GetIntValue(ServerGameState.WorldFlags, WorldFlag, 0) == 1 && !SwitchCheckOn)
        {
            WorldFlagsServerManager.SetFlagValue(WorldFlag, 0);
            Entity.MaskRef.RemoveFlag(Component.Interactable);
            State = ServerLeverController.States.RetractedOn;
        }
    }
    
    public override void ReceiveEntityControllerMessage(object message)
    {
        // true while On or false while Off returns early; any other bool message tries one toggle
        // toward the target.
        if (message is bool o)
        {
            // Stop if the target value is already reachewd.
            if (o && State == ServerLeverController.States.On)
            {
                return;
            }

            if (!o && State == ServerLeverController.States.Off)
            {
                return;
            }

            TryToggle();
        }
        
    }
}
