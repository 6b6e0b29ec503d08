/*
 * Gives a server entity a base branch with one idle leaf, whose enter tree plays the idle
 * animation; no transitions are added, so it stays there.
 */
using BehaviorMachine;

namespace ObteRa.Entities.Controllers.Enemies;

public class ServerSatyrBarbarianSpectatorController : ServerBehaviorMachineController
{
    public static class Anim
    {
        public const int Idle = 0;
    }

    public override StateMachine CreateStateMachine()
    {
        var machine = new SMBuilder()
            .Branch("base", out var baseState)
                .Leaf("idle", out var idleState)
            .End()
            .Build();
        idleState.EnterBehaviorTree = new BTBuilder()
            .Leaf(new PlayAnimation(Anim.Idle))
            .Build();
        return machine;
    }
}
