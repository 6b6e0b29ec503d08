/*
 * Tests the behaviour state machine built with SMBuilder. Transitions are driven by blackboard
 * values, and a state marked not interruptible lets only its whitelisted transitions through.
 * Reset runs the exit tree of the current state and empties the blackboard. A state's update tree
 * runs before its transitions are checked. Leaving a state stops the movement its tree started.
 * Each test calls Update step by step and asserts the current state after each call.
 */
using BehaviorMachine;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Tests.ObteRa;

public class BehaviorMachineTests
{
    [Fact]
    public void TransitionsFollowTheBlackboardAndALockedStateLetsOnlyItsWhitelistThrough()
    {
        var machine = new Machine();
        machine.StateMachine = new SMBuilder()
            .Branch("Root", out State root)
            .Leaf("Idle", out State idle, 2)
            .Leaf("Attack", out State attack)
            .Leaf("Flee", out State flee)
            .End()
            .Build();
        // AddTransition returns a reference to the transition the state stores, so setting
        // Condition here changes that stored transition.
        idle.AddTransition(attack).Condition = ConditionHelper.Leaf(new BoolCondition("enemy"));
        ref Transition toFlee = ref attack.AddTransition(flee);
        toFlee.Condition = ConditionHelper.Leaf(new BoolCondition("hurt"));
        // Attack is not interruptible, so its transition to flee is held back even once "hurt" is
        // set.
        attack.IsInterruptible = false;
        var context = new BTUpdateContext { Machine = machine };

        machine.Update(context);
        Assert.Same(idle, machine.StateMachine.CurrentState);
        machine.Update(context);
        Assert.Same(idle, machine.StateMachine.CurrentState);

        machine.Blackboard.SetValue("enemy", true);
        machine.Update(context);
        Assert.Same(attack, machine.StateMachine.CurrentState);
        // Attack is a leaf under the Root branch, so the machine counts as being in root as well.
        Assert.True(machine.IsCurrentState(root));

        machine.Blackboard.SetValue("hurt", true);
        machine.Update(context);
        Assert.Same(attack, machine.StateMachine.CurrentState);

        // The whitelist gets the same transition by reference, and now the next update lets it
        // fire.
        attack.WhiteListedTransitions.Add(ref toFlee);
        machine.Update(context);
        Assert.Same(flee, machine.StateMachine.CurrentState);
    }

    [Fact]
    public void AResetMachineLeavesItsStatesThroughTheirExitTreesAndStartsOverWithAnEmptyBlackboard()
    {
        var machine = new Machine();
        machine.StateMachine = new SMBuilder()
            .Branch("Root", out State root)
            .Leaf("Idle", out State idle)
            .Leaf("Attack", out State attack)
            .End()
            .Build();
        idle.AddTransition(attack).Condition = ConditionHelper.Leaf(new BoolCondition("enemy"));
        bool left = false;
        attack.ExitBehaviorTree = BTBuilderPool.Get().Leaf(new CustomVoid(() => left = true)).Build();
        var context = new BTUpdateContext { Machine = machine };
        machine.Update(context);
        machine.Blackboard.SetValue("enemy", true);
        machine.Update(context);

        // Reset leaves the current state, running its exit tree, which sets left to true.
        machine.Reset();

        Assert.True(left);
        Assert.Null(machine.StateMachine.CurrentState);
        machine.Update(context);
        machine.Update(context);
        // After Reset the blackboard no longer holds "enemy", so the machine settles in idle
        // rather than moving on to attack.
        Assert.Same(idle, machine.StateMachine.CurrentState);
    }

    [Fact]
    public void AStatesTreeRunsBeforeItsWayOutIsCheckedSoItLeavesOnlyOnceItsTreeFindsNoTarget()
    {
        var machine = new Machine();
        machine.StateMachine = new SMBuilder()
            .Branch("Root", out State _)
            .Leaf("Wander", out State wander)
            .Leaf("Aggro", out State aggro)
            .End()
            .Build();
        wander.AddTransition(aggro).Condition = ConditionHelper.Leaf(new BoolCondition("enemy"));
        // The aggro looks its target up each tick, and leaves once it finds none.
        aggro.UpdateBehaviorTree = BTBuilderPool.Get().Leaf(new Custom((_, blackboard, _) =>
        {
            blackboard.SetValue("target", blackboard.GetValue<bool>("enemy"));
            return Node.Status.Success;
        })).Build();
        // This transition fires when "target" is false, and "target" is rewritten by the update
        // tree on each tick.
        aggro.AddTransition(wander).Condition = ConditionHelper.Leaf(new BoolCondition("target", false));
        var context = new BTUpdateContext { Machine = machine, Entity = new EntitySystem(1).NewEntityWrapper()! };
        machine.Update(context);
        machine.Blackboard.SetValue("enemy", true);
        machine.Update(context);

        machine.Update(context);
        Assert.Same(aggro, machine.StateMachine.CurrentState);

        machine.Blackboard.SetValue("enemy", false);
        // The tree runs first and copies the new false "enemy" into "target", and only then is the
        // way out checked. Had the check come first, the stale true from the last tick would have
        // kept the machine in aggro.
        machine.Update(context);
        Assert.Same(wander, machine.StateMachine.CurrentState);
    }

    [Fact]
    public void WhatAStatesTreeSetMovingStopsWhenTheStateIsLeft()
    {
        var machine = new Machine();
        machine.StateMachine = new SMBuilder()
            .Branch("Root", out State _)
            .Leaf("Chase", out State chase)
            .Leaf("Bite", out State bite)
            .End()
            .Build();
        chase.UpdateBehaviorTree = BTBuilderPool.Get().Leaf(new Custom((context, _, _) =>
        {
            EnemyUtil.Move(context.Entity, Vector2.UnitX, 1f);
            return Node.Status.InProgress;
        })).Build();
        chase.AddTransition(bite).Condition = ConditionHelper.Leaf(new BoolCondition("close"));
        var context = new BTUpdateContext { Machine = machine, Entity = new EntitySystem(1).NewEntityWrapper()! };
        machine.Update(context);
        // By the second update the machine is in chase and its tree has called Move, so the entity
        // now has nonzero acceleration.
        machine.Update(context);
        Assert.NotEqual(Vector3.Zero, context.Entity.Acceleration);

        machine.Blackboard.SetValue("close", true);
        machine.Update(context);
        Assert.Same(bite, machine.StateMachine.CurrentState);
        // Bite has no tree, and leaving chase has cleared the acceleration that chase's tree set.
        Assert.Equal(Vector3.Zero, context.Entity.Acceleration);
    }
}
