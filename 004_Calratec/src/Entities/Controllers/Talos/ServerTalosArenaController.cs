using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.ServerManagers;
using Shared.Entity.Base;

namespace ObteRa.Entities.ControllerSets.Talos;

/// <summary>
/// The server side of Talos's arena, as far as the client reads it: where the body stands in a
/// fight state (the client's body, shoulders, weak spots and chain follow it) and the debug cheats
/// that move the fight on. States: 0 inactive, 1 transition 1, 2 and 11 phase 1, 3 and 7 to 9
/// transition 2, 10 before phase 2, 4 phase 2, 5 transition 3, 6 dead.
/// </summary>
public class ServerTalosArenaController : AbstractController
{
    public const int ChainNotches = 6;
    public const float ChainNotchTime = 1.2f;
    public const float ChainNotchDepth = 4f;

    public override void EntityInitialize()
    {
    }

    /// <summary>
    /// Before phase 2 the chains pull the body down one notch every 1.2 s from 1.2 s on, each with
    /// a bounce (the notches the client's sounds and shakes follow); from phase 2 on it stays down.
    /// </summary>
    public static Vector3 GetBaseOffset(int state, float timeInState)
    {
        float notches = state switch
        {
            10 => MathHelper.Clamp(timeInState / ChainNotchTime - 1f, 0f, ChainNotches),
            4 or 5 or 6 => ChainNotches,
            _ => 0f,
        };
        float whole = MathF.Floor(notches);
        float pulled = whole >= ChainNotches ? ChainNotches : whole + (notches - whole).BounceOut();
        return new Vector3(0, 0, -ChainNotchDepth * pulled);
    }

    /// <summary>
    /// The debug buttons' cheats: 0 beats and 5 ends phase 1 (on to transition 2), 4 starts phase
    /// 2, 1 beats phase 2 (on to transition 3). The laser wall and lever phases (2 and 3) have no
    /// state of their own here, so those cheats change nothing.
    /// </summary>
    public void Cheat(int cheat)
    {
        int state = cheat switch
        {
            0 or 5 => 3,
            4 => 4,
            1 => 5,
            _ => State,
        };
        if (state != State)
        {
            EntityServerManager.UpdateEntityState(Entity.Id, state);
        }
    }
}
