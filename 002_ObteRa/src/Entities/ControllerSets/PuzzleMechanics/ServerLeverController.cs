/*
 * A reversible lever that writes 1 or 0 under its lever name in the world model and defines the
 * state codes the gate-switch controllers also use. Interaction, thrown-entity hits and projectile
 * hits call TryToggle, which alternates between TurnOn and TurnOff as can_flip_on and can_flip_off
 * allow. A lever that cannot flip back becomes non-interactable and retracted. Writes go through
 * the world model looked up in WorldLoad.
 */
using ObteRa.SyncStrategies;
using Microsoft.Xna.Framework;
using ObteRa.Helpers;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using Shared.Combat.Spells.Casting;
using Shared.Entity.Components;
using DorleZa.Shared.Attributes;
using Shared.Entity;
using Shared.Entity.Base;
using DorleZa.Shared.Serialization.Attributes;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics
{
    [ControllerParameter("lever_name", "123")]
    [ControllerParameter(typeof(bool), "can_flip_off", true)]
    [ControllerParameter(typeof(bool), "can_flip_on", true)]
    [ControllerParameter("interact_only", false)]
    public class ServerLeverController : AbstractController
    {
        /// <summary>
        /// These codes are stored in the entity State. The gate switches use RetractedOn and
        /// RetractedOff as a pending-toggle marker, while this lever uses them for one-way levers
        /// that have finished.
        /// </summary>
        public class States
        {
            public const int Off = 0;
            public const int On = 1;
            public const int RetractedOn = 2;
            public const int RetractedOff = 3;
            public const int WaitingForUpdate = 4;
            public const int MissingRodOn = 5;
            public const int MissingRodOff = 6;
        }
        
        string _leverName = string.Empty;
        /// <summary>
        /// _leverOn is the lever's own record of its side. It starts false and changes only in
        /// TurnOn and TurnOff; it is never read back from the world value.
        /// </summary>
        bool _leverOn = false; 
        
        
        bool _canTurnOff;
        bool _canTurnOn;

        bool _interactOnly;
        
        [Unmanaged] WorldModel _worldModel;
        

        public override void EntityInitialize()
        {
            _leverName = Parameters.GetString("lever_name", "123");
            _canTurnOff = Parameters.GetBool("can_flip_off", true);
            _canTurnOn = Parameters.GetBool("can_flip_on", true);
            _interactOnly = Parameters.GetBool("interact_only", true);

            // Any existing State other than -1 is kept.
            if (State == -1)
            {
                State = 0;        
            }
        }

        /// <inheritdoc />
        public override void OnInteract(EntityWrapper otherEntity)
        {
            base.OnInteract(otherEntity);
            TryToggle();
        }

        /// <inheritdoc />
        public override void WorldLoad()
        {
            ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out _worldModel);
        }

        public override bool OnThrownEntityCollision(EntityWrapper thrownEntity)
        {
            // interact_only levers return false from thrown-entity hits without toggling and
            // without calling the base handler; projectile hits below do the same.
            if (_interactOnly)
            {
                return false;
            }
            TryToggle();
            return base.OnThrownEntityCollision(thrownEntity);
        }

        /// <inheritdoc />
        public override bool OnProjectileHit(int id, CastSpell spell)
        {
            if (_interactOnly)
            {
                return false;
            }
            TryToggle();
            return base.OnProjectileHit(id, spell);
        }

        public void TryToggle()
        {
            // Example with can_flip_off false: the first toggle turns the lever on and retracts
            // it, and every later toggle finds _leverOn true and does nothing.
            if (!_leverOn) // if we are currently off
            {
                if (_canTurnOn)
                {
                    TurnOn();
                }
            }
            else
            {
                if (_canTurnOff)
                {
                    TurnOff();
                }
            }
        }

        public void TurnOn()
        {
            _worldModel.Set(_leverName, 1); // turns on
            _leverOn = true;
            State = States.On;
            
            // Resets the entity if it can only be thrown once.
            if (!_canTurnOff)
            {
                Entity.MaskRef.RemoveFlag(Component.Interactable);
                // State is set to On first and then overwritten to RetractedOn within the same
                // call.
                State = States.RetractedOn;
            }
        }

        public void TurnOff()
        {
            _worldModel.Set(_leverName, 0); // turns off
            _leverOn = false;
            State = States.Off;
                
            // Resets the entity if it can only be thrown once.
            if (!_canTurnOn)
            {
                Entity.MaskRef.RemoveFlag(Component.Interactable);
                // State passes through Off and ends as RetractedOff for a lever that cannot be
                // turned back on.
                State = States.RetractedOff;
            }
        }

        public override void ReceiveEntityControllerMessage(object message)
        {
            if (message is bool o)
            {
                // Stop if the target value is already reachewd.
                if (State is States.RetractedOff or States.RetractedOn or States.WaitingForUpdate)
                {
                    return;
                }
                
                if (o && State == States.On)
                {
                    return;
                }
            
                if (!o && State == States.Off)
                {
                    return;
                }
            
                TryToggle();
            }
            
        }
    }
}
