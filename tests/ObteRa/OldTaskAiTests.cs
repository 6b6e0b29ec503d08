/*
 * Steps the old task-based AI of the wolf and the owl boss by hand, each on a bare entity system
 * with default parameters. A task is started by looking up its generator by name. The generator is
 * called with the task's arguments and a callback that receives the final status. The tests then
 * advance time in fixed steps and read the controller's state after each one, which shows how long
 * each phase lasts.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Entities.ControllerSets.MinervasOwl;
using ObteRa.Entities.ControllerSets.Wolf;
using Shared.Entity;
using Shared.Entity.Base;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace Tests.ObteRa;

public class OldTaskAiTests
{
    private static GameTime Step(double seconds) => new(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));

    private static ServerOldWolfController NewWolf(EntitySystem system)
    {
        var wolf = new ServerOldWolfController();
        wolf.AttachEntity(system.NewEntityWrapper()!, new Parameters());
        wolf.EntityInitialize();
        return wolf;
    }

    [Fact]
    public void AnIdleWolfHowlsForItsHowlTimeAndIsThenBackToNormal()
    {
        ServerOldWolfController wolf = NewWolf(new EntitySystem(2));
        TaskStatus? done = null;
        // The callback only stores the status, so null means the task has not reported yet.
        wolf.TaskGenerators["IdleTask"](ControllerActionArgs.EmptyArgs, status => done = status);

        // After 1 s the wolf is still howling and the task is open. After 2.5 s in all, it is back
        // to normal and finished, so the howl time lies between the two.
        wolf.Update(Step(1));
        Assert.Equal(ServerOldWolfController.States.Howling, wolf.State);
        Assert.Null(done);

        wolf.Update(Step(1.5));
        Assert.Equal(ServerOldWolfController.States.Normal, wolf.State);
        Assert.Equal(TaskStatus.Finished, done);
    }

    [Fact]
    public void AWolfChargesFacingItsTargetThenLungesAtIt()
    {
        var system = new EntitySystem(2);
        ServerOldWolfController wolf = NewWolf(system);
        EntityWrapper target = system.NewEntityWrapper()!;
        // The target is at (0, 50), and the wolf's facing towards it reads as 1.
        target.Position2 = new Vector2(0, 50);
        wolf.TaskGenerators["AttackSingleTarget1Task"](new ControllerActionArgs { Target = target }, _ => { });

        wolf.Update(Step(0.1));
        Assert.Equal(ServerOldWolfController.States.ChargingAttack, wolf.State);
        Assert.Equal(1f, wolf.Entity.Direction, 3);

        // At 0.9 s in all the charge is over, and the wolf lunges at its lunge speed along Y.
        wolf.Update(Step(0.8));
        Assert.Equal(ServerOldWolfController.States.Attack, wolf.State);
        Assert.Equal(Wolf_AttackTask.LungeSpeed, wolf.Entity.Velocity.Y, 1);
    }

    [Fact]
    public void TheOwlPecksThroughItsPeckStatesInTurnAndIsThenBackToNormal()
    {
        var system = new EntitySystem(2);
        var owl = new ServerMinervasOwlBossController();
        owl.AttachEntity(system.NewEntityWrapper()!, new Parameters());
        owl.EntityInitialize();
        EntityWrapper target = system.NewEntityWrapper()!;
        system.Initialize();
        TaskStatus? done = null;
        owl.TaskGenerators["BossAttack2"](new ControllerActionArgs { Target = target }, status => done = status);
        var states = new List<int>();
        // Six 0.25 s steps cover 1.5 s. The owl charges through 0.5 s, pecks at 0.75 s, cools down
        // through 1.25 s and is back to normal at 1.5 s, when the task reports finished.
        for (int i = 0; i < 6; i++)
        {
            owl.Update(Step(0.25));
            states.Add(owl.State);
        }

        Assert.Equal(
            [ServerMinervasOwlBossController.States.PeckCharge, ServerMinervasOwlBossController.States.PeckCharge, ServerMinervasOwlBossController.States.Peck,
                ServerMinervasOwlBossController.States.PeckCooldown, ServerMinervasOwlBossController.States.PeckCooldown, ServerMinervasOwlBossController.States.Normal],
            states);
        Assert.Equal(TaskStatus.Finished, done);
    }
}
