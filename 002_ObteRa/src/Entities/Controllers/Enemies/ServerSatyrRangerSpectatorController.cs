/*
 * Builds a behavior state machine whose only leaf, "idle" under a "base" branch, plays the idle
 * animation through a behavior tree.
 */
using ObteRa;
using ObteRa.Entities;

using Microsoft.Xna.Framework;
using BM = BehaviorMachine;

namespace ObteRa.Entities.Controllers.Enemies;

public class ServerSatyrRangerSpectatorController : ServerBehaviorMachineController
{
   public static class Anim
   {
      public const int Idle = 0;
   }

   public override BM.StateMachine CreateStateMachine()
   {
      var sm = new BM.SMBuilder()
         .Branch("base", out var baseState)
         .Leaf("idle", out var idleState)
         .End()
         .Build();

      // The idle leaf's enter tree is set after Build(), through the reference captured by out
      // while building.
      idleState.EnterBehaviorTree = BM.BTBuilderPool.Get().Leaf(new BM.PlayAnimation(Anim.Idle)).Build();

      return sm;
   }
}
