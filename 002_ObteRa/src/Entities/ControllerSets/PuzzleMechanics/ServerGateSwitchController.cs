/*
 * Drives a gate entity from a named lever value stored in the world model. Parameters are read
 * once at initialisation, WorldLoad fetches the model for the entity's world, and Update must run
 * after both. Each frame the lever value sets State to 1 (open, static collision removed) or 0
 * (closed, collision restored).
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

[ControllerParameter("lever_name", "123")]
[ControllerParameter(typeof(bool), "switch_on", true)]
[ControllerParameter(typeof(bool), "has_rod", true)]
public class ServerGateSwitchController : AbstractController
{
    public const string HasRodParameterName = "has_rod";
    
    public bool HasRod;
    
    [Unmanaged]
    private WorldModel _worldModel;
    
    private string _leverName;
    private bool _switchCheckOn;
    public override void EntityInitialize()
    {
        _leverName = Parameters.GetString("lever_name", "123");
        // switch_on sets the polarity: when true, a lever value of 1 opens the gate; when false, a
        // value of 0 opens it.
        _switchCheckOn = Parameters.GetBool("switch_on", true);
        HasRod = Parameters.GetBool(HasRodParameterName, true);
        
        // A State of -1 is replaced with 0, so the gate starts closed.
        if (State == -1)
        {
            State = 0;
        }
    }

    public override void WorldLoad()
    {
        ServerGameState.Worlds.TryGetValue(Entity.System.WorldId, out _worldModel);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        
        if (_switchCheckOn)
        {
            // The State check changes the collision flag only on a transition: a lever held at 1
            // for many frames removes the flag once.
            if (_worldModel.Get(_leverName) == 1)
            {
                if (State != 1)
                {
                    State = 1;
                    
                    Entity.MaskRef.RemoveFlag(StaticEntityComponents.StaticCollision);
                }
            }
            else
            {
                if (State != 0)
                {
                    State = 0;
                    
                    Entity.MaskRef.SetFlag(StaticEntityComponents.StaticCollision);
                }
            }
        }
        else
        {
            if (_worldModel.Get(_leverName) == 0)
            {
                if (State != 1)
                {
                    State = 1;
                    
                    Entity.MaskRef.RemoveFlag(StaticEntityComponents.StaticCollision);
                }
            }
            else
            {
                if (State != 0)
                {
                    State = 0;
                    
                    Entity.MaskRef.SetFlag(StaticEntityComponents.StaticCollision);
                }
            }
        }
    }
}
