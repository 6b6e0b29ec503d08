using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using ObteRa.ServerManagers;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;

namespace ObteRa.Entities.ControllerSets.Talos;

/// <summary>
/// Server side of Talos's arena: the fight's states and how long its transitions last, and where
/// the chained body hangs in each, which the clients draw from GetBaseOffset. A player in the arena
/// starts the fight; the phases end through Cheat.
/// </summary>
public class ServerTalosArenaController : AbstractController
{
    public static class States
    {
        public const int Inactive = 0;
        public const int Transition1 = 1;
        public const int Phase1 = 2;
        public const int Transition2A = 3;
        public const int Phase2 = 4;
        public const int Transition3 = 5;
        public const int Dead = 6;
        public const int Transition2B = 7;
        public const int Transition2C = 8;
        public const int Transition2D = 9;
        public const int PrePhase2 = 10;
        /// <summary>
        /// Phase 1 with the entrance closed behind the players.
        /// </summary>
        public const int Phase1Closed = 11;
    }

    /// <summary>
    /// The arena, in the arena world, as its clients stabilise it.
    /// </summary>
    public static readonly RectangleF ArenaArea = RectangleF.CreateFrom(new Vector2(704, 720 - 160), new Vector2(1072, 720 + 35));

    /// <summary>
    /// Each chain pull lowers the body this far, bouncing into place within NotchTime seconds.
    /// </summary>
    public const float NotchDepth = 8f;
    public const float NotchTime = 1.2f;
    /// <summary>
    /// When the chains pull in transition 2A (seconds into it); pre-phase 2 pulls six times, one
    /// every NotchTime from NotchTime on.
    /// </summary>
    public static readonly float[] Transition2ANotches = [1.25f, 1.25f + 5.95f];
    public const int PrePhase2Notches = 6;
    /// <summary>
    /// In transition 3 the dead body falls CrashDepth further, landing at CrashTime.
    /// </summary>
    public const float CrashDepth = 48f;
    public const float CrashTime = 0.6f + 1.2f + 1.5f + 1.5f + 0.7f;
    public const float CrashFallTime = 0.7f;
    /// <summary>
    /// The transitions that the clients give no timing of last this long.
    /// </summary>
    public const float TransitionTime = 2f;

    private static readonly List<EntityWrapper> EntityReuseList = [];

    public float TimeInState;

    public override void EntityInitialize()
    {
        State = Math.Max(State, States.Inactive);
    }

    public override void Update(GameTime gameTime)
    {
        TimeInState += Entity.Fdt;
        switch (State)
        {
            case States.Inactive when IsPlayerInArena():
                SetState(States.Transition1);
                break;
            case States.Transition1 when TimeInState >= TransitionTime:
                SetState(States.Phase1Closed);
                break;
            case States.Transition2A when TimeInState >= Transition2ANotches[^1] + NotchTime:
                SetState(States.Transition2B);
                break;
            case States.Transition2D when TimeInState >= TransitionTime:
                SetState(States.PrePhase2);
                break;
            case States.PrePhase2 when TimeInState >= NotchTime * (PrePhase2Notches + 1):
                SetState(States.Phase2);
                break;
            case States.Transition3 when TimeInState >= CrashTime + 1f:
                SetState(States.Dead);
                break;
        }
    }

    /// <summary>
    /// Ends a part of the fight at once: 0 phase 1, 1 phase 2, 2 the laser wall (transition 2B),
    /// 3 the levers (transition 2C). Phase 1 ends from any state before it too.
    /// </summary>
    public void Cheat(int cheat)
    {
        switch (cheat)
        {
            case 0 when State is States.Inactive or States.Transition1 or States.Phase1 or States.Phase1Closed:
                SetState(States.Transition2A);
                break;
            case 1 when State == States.Phase2:
                SetState(States.Transition3);
                break;
            case 2 when State == States.Transition2B:
                SetState(States.Transition2C);
                break;
            case 3 when State == States.Transition2C:
                SetState(States.Transition2D);
                break;
        }
    }

    /// <summary>
    /// How far the chains have lowered the body in the state after timeInState seconds in it: two
    /// pulls in transition 2A, six more in pre-phase 2, and the fall when it dies.
    /// </summary>
    public static Vector3 GetBaseOffset(int state, float timeInState)
    {
        float Notch(float start) => timeInState < start ? 0f : Math.Min(1f, (timeInState - start) / NotchTime).BounceOut();

        float notches = state switch
        {
            States.Transition2A => Transition2ANotches.Sum(Notch),
            States.Transition2B or States.Transition2C or States.Transition2D => Transition2ANotches.Length,
            States.PrePhase2 => Transition2ANotches.Length + Enumerable.Range(1, PrePhase2Notches).Sum(i => Notch(i * NotchTime)),
            States.Phase2 or States.Transition3 or States.Dead => Transition2ANotches.Length + PrePhase2Notches,
            _ => 0f,
        };
        float fall = state switch
        {
            States.Transition3 => CrashDepth * Math.Clamp((timeInState - (CrashTime - CrashFallTime)) / CrashFallTime, 0f, 1f).QuadIn(),
            States.Dead => CrashDepth,
            _ => 0f,
        };
        return new Vector3(0, 0, -(notches * NotchDepth + fall));
    }

    private void SetState(int state)
    {
        TimeInState = 0;
        EntityServerManager.UpdateEntityState(Entity.Id, state);
    }

    private bool IsPlayerInArena()
    {
        EntityReuseList.Clear();
        Entity.System.GetEntitiesInRectangleArea(ArenaArea, EntityReuseList);
        return EntityReuseList.Exists(entity => entity.BaseGuid == EntityIds.PlayerBaseEntityGuid);
    }
}
