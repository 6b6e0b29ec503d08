/*
 * Mirrors a world flag into a two-valued state each frame. State is 1 when the flag equals the
 * target (1 if switch_on is true, 0 if it is false) and 0 otherwise, with missing flags reading as
 * 0. Reaching 1 clears SendSyncStateToClient and dropping to 0 sets it again, each only on a
 * transition.
 */
using ObteRa.Helpers;
using ObteRa.ServerServices;
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;

// ReSharper disable once CheckNamespace
namespace ObteRa.Entities.ControllerSets.PuzzleMechanics;

[ControllerParameter("world_flag", "123")]
[ControllerParameter(typeof(bool), "switch_on", true)]
[ControllerParameter(typeof(bool), "has_rod", true)]
public class ServerGateWorldFlagSwitchController : AbstractController
{
    public bool HasRod = false;
    
	public const string HasRodParameterName = "has_rod";
    string _worldFlag;
    bool _switchCheckOn;
    public override void EntityInitialize()
    {
        _worldFlag = Parameters.GetString("world_flag", "123");
        _switchCheckOn = Parameters.GetBool("switch_on", true);
        
        HasRod = Parameters.GetBool(HasRodParameterName, true);  
        if (State == -1)
        {
            // An unset -1 becomes 0, so the first Update that finds the flag at its target
            // registers a transition to 1.
            State = 0;

        }
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        
        // With switch_on true only a value of exactly 1 counts, so 2 leaves State at 0. With
        // switch_on false the test inverts: 0 counts as reached and any nonzero value leaves State
        // at 0.
        if (_switchCheckOn)
        {
            if (WorldFlagsHelper.GetIntValue(ServerGameState.WorldFlags,_worldFlag,0) == 1)
            {
                if (State != 1)
                {
                    State = 1;
                    Entity.MaskRef.RemoveFlag(Component.SendSyncStateToClient);
                }
            }
            else
            {
                if (State != 0)
                {
                    State = 0;
                    Entity.MaskRef.SetFlag(Component.SendSyncStateToClient);
                }
            }
            
        }
        else
        {
            if (WorldFlagsHelper.GetIntValue(ServerGameState.WorldFlags,_worldFlag,0) == 0)
            {
                if (State != 1)
                {
                    State = 1;
                    Entity.MaskRef.RemoveFlag(Component.SendSyncStateToClient);
                }
            }
            else
            {
                if (State != 0)
                {
                    State = 0;
                    Entity.MaskRef.SetFlag(Component.SendSyncStateToClient);
                }
            }
        }
    }
}
