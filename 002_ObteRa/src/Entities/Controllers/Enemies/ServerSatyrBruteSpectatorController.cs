/*
 * Keeps an entity in one idle state that plays its idle animation on entry.
 */
using BehaviorMachine;
using DorleZa.Shared.Attributes;

namespace ObteRa.Entities.Controllers.Enemies;

public class ServerSatyrBruteSpectatorController : ServerBehaviorMachineController
{
    public override StateMachine CreateStateMachine()
    {
        var stateMachine = new SMBuilder()
            .Branch("base", out _, 0, 0)
            .Leaf("idle", out var idleState, 0, 0)
            .End()
            .Build();

        // Anim.Idle resolves to this class's own nested Anim, not the brute controller's.
        idleState.EnterBehaviorTree = BTBuilderPool.Get().Leaf(new PlayAnimation(Anim.Idle)).Build();

        return stateMachine;
    }
    
    public static class Anim
    {
        public const int Idle = 0;
    }
}
