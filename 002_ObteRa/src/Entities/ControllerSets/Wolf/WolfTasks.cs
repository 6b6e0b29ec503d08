using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa.Entities.ControllerSets.AlphaWolf;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using States = ObteRa.Entities.ControllerSets.Wolf.ServerOldWolfController.States;
using TaskStatus = Shared.Entity.Base.TaskStatus;

namespace ObteRa.Entities.ControllerSets.Wolf;

/// <summary>
/// The wolf stands and howls for HowlDuration seconds (its idle task too).
/// </summary>
public class Wolf_HowlTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : AbstractControllerTask(controller, args, onTaskDoneSendStatus)
{
    public const float HowlDuration = 2f;

    public override bool CanStart() => true;

    public override void Start()
    {
        base.Start();
        Entity.Acceleration = Vector3.Zero;
        Controller.State = States.Howling;
    }

    public override void Update(GameTime gameTime)
    {
        Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
    }

    public override bool IsDone()
    {
        if (Timer < HowlDuration)
        {
            return false;
        }

        Controller.State = States.Normal;
        Status = TaskStatus.Finished;
        return true;
    }
}

/// <summary>
/// The wolf runs at its target, flanking it as the pack leader does.
/// </summary>
public class Wolf_ApproachTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : AlphaWolf_ApproachTask(controller, args, onTaskDoneSendStatus);

/// <summary>
/// The wolf's bite: facing its target it charges, holds the charge, starts the attack and lunges
/// at LungeSpeed; the first touch of the target in the lunge bites it for BiteDamage. Then it is
/// back to normal.
/// </summary>
public class Wolf_AttackTask(EntityControllerBase controller, ControllerActionArgs args, Action<TaskStatus> onTaskDoneSendStatus)
    : AbstractControllerTask(controller, args, onTaskDoneSendStatus)
{
    public const float LungeSpeed = 200f;
    public static readonly DamageTypesArray BiteDamage = new(0, 0, 0, 5, 0, 0, 0, 0, 0);

    /// <summary>
    /// Each state of the attack and until when (seconds from its start) it lasts.
    /// </summary>
    private static readonly (int State, float Until)[] Steps =
    [
        (States.ChargingAttack, 0.4f),
        (States.HoldingCharge, 0.6f),
        (States.StartAttacking, 0.7f),
        (States.StartAttackAnimation, 0.8f),
        (States.Attack, 1.1f),
    ];

    private bool _bitten;

    public override bool CanStart() => Args.Target != null;

    public override void Start()
    {
        base.Start();
        Entity.Acceleration = Vector3.Zero;
        Controller.State = Steps[0].State;
    }

    public override void Update(GameTime gameTime)
    {
        Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
        EntityWrapper target = Args.Target;
        if (target.Removed)
        {
            Fail();
            return;
        }

        int state = Array.Find(Steps, step => Timer < step.Until).State;
        if (state == 0)
        {
            return;
        }

        if (state != States.Attack)
        {
            Entity.Direction = (target.Position2 - Entity.Position2).ToFloatDirection();
        }
        else if (Controller.State != States.Attack)
        {
            Entity.Velocity = new Vector3(Entity.Direction.DirectionToVector2() * LungeSpeed, Entity.Velocity.Z);
        }

        Controller.State = state;
    }

    public override bool OnEntityCollision(EntityWrapper otherEntity, Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity, out Vector3 overrideVelocity)
    {
        overrideVelocity = default;
        if (!_bitten && Controller.State == States.Attack && otherEntity.Id == Args.Target.Id)
        {
            _bitten = true;
            SharedCombatHandler.CalculateAndApplyDamage(Entity, otherEntity, BiteDamage, Entity.Position, thisOldVelocity, DamageSourceType.EntityMeleeHit);
        }

        return false;
    }

    public override bool IsDone()
    {
        if (Timer < Steps[^1].Until)
        {
            return false;
        }

        Controller.State = States.Normal;
        Status = TaskStatus.Finished;
        return true;
    }

    public override void OnTaskDone()
    {
        if (Status != TaskStatus.Finished)
        {
            Controller.State = States.Normal;
        }

        base.OnTaskDone();
    }
}
