/*
 * Keeps a gate-switch lever in step with a named integer in its world model. Each Update polls
 * that value and compares it with the target, which is 1 when switch_on is true and 0 otherwise.
 * The result, together with whether the lever has its rod, is mapped onto the shared lever state
 * codes and the Interactable flag. Interaction, thrown-entity hits, qualifying projectiles and
 * bool controller messages all go through TryToggle. TryToggle writes the target value once and
 * parks the lever in a retracted state until the next poll settles it as On.
 */
using ObteRa.SyncStrategies;
using Microsoft.Xna.Framework;
using ObteRa.Helpers;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using DorleZa.Shared.Attributes;
using Shared.Combat;
using Shared.Entity.Components;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Helpers;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

[ControllerParameter("lever_name", "123")]
[ControllerParameter(typeof(bool), "switch_on", true)]
[ControllerParameter("has_rod", true)]
public class ServerGateSwitchLeverController : AbstractController
{
    public const string HasRodParameterName = "has_rod";
    
    protected string LeverName;
    protected bool SwitchCheckOn;
    protected bool HasRod;

    public override void EntityInitialize()
    {
        LeverName = Parameters.GetString("lever_name", "123");
        SwitchCheckOn = Parameters.GetBool("switch_on", true);
        HasRod = Parameters.GetBool(HasRodParameterName, true);
        // Only an unset state of -1 is replaced; any other state the entity already holds is kept,
        // and the CheckWorldState call just below then settles it from the world value.
        if (State == -1)
        {
            State = ServerLeverController.States.WaitingForUpdate;
        }

        CheckWorldState();
    }

    public virtual void CheckWorldState()
    {
        // When the entity's world is not registered the method returns without touching State, so
        // the lever keeps its last state until the world can be found.
        if (!ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out var world))
        {
            return;
        }

        var value = world.Get(LeverName);
        UpdateOnOffState(value, SwitchCheckOn ? 1 : 0);
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        base.OnInteract(otherEntity);
        TryToggle();
    }

    public override void OnServerSetState(int state)
    {
        // A rod-less lever re-reads has_rod, defaulting to false, each time the server sets its
        // state, so it can gain a rod here but this path never takes one away.
        if (!HasRod)
        {
            HasRod = Parameters.GetBool(HasRodParameterName, false);
        }
        
        base.OnServerSetState(state);
    }

    protected void UpdateOnOffState(int value, int targetValue)
    {
        // Each of the four branches writes State and the Interactable flag only on a transition,
        // so polling every frame does not keep rewriting the mask. Worked case: switch_on true,
        // rod present, value 1 gives On and removes Interactable; value 0 gives Off and makes the
        // lever interactable again.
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
        // Only mob projectiles owned by another peer toggle the lever; every hit, toggling or not,
        // still returns the base result.
        if (spell.DamageSourceType != DamageSourceType.MobProjectile || !spell.OwnedByOtherPeer)
        {
            return base.OnProjectileHit(id, spell);
        }

        TryToggle();
        
        return base.OnProjectileHit(id, spell);
    }
    
    public virtual void TryToggle()
    {
        if (!HasRod)
        {
            return;
        }

        if (!ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out var world))
        {
            return;
        }

        // A retracted state means a toggle has already been written and is waiting for the next
        // poll, so further hits in the meantime do nothing.
        if (State is ServerLeverController.States.RetractedOn or ServerLeverController.States.RetractedOff)
        {
            return;
        }

        // Toggling only moves the value toward the target. Trace with switch_on true: value 0
        // becomes 1 and State becomes RetractedOn, then the next Update reads 1 and sets On. When
        // the value already matches, nothing changes.
        if (world.Get(LeverName) == 0 && SwitchCheckOn)
        {
            world.Set(LeverName, 1);
            Entity.MaskRef.RemoveFlag(Component.Interactable);
            State = ServerLeverController.States.RetractedOn;
            
        }
        else if (world.Get(LeverName) == 1 && !SwitchCheckOn)
        {
            world.Set(LeverName, 0);
            Entity.MaskRef.RemoveFlag(Component.Interactable);
            State = ServerLeverController.States.RetractedOn;
        }
    }

    public override void ReceiveEntityControllerMessage(object message)
    {
        // The bool names the desired side: true while On or false while Off is ignored, and
        // anything else calls TryToggle, which can still only move the value toward the target.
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
