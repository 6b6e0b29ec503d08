/*
 * Controls a lava spitter that starts hidden with a zero-height collider and grows the collider
 * when it becomes aggressive. EntityInitialize stores the full collision height, zeroes it, and
 * builds two machines. The animation machine maps State 0–4 to hidden, idle, emerge, submerge and
 * attack. The behavior machine has a passive state and an aggro branch holding idleEmerged and
 * attack. Its transitions fire when the server has a pending transition to their target. The
 * passive/aggro transitions run behavior trees that lerp CollisionHeight up or down over time
 * through the shared ColliderChangeTimer.
 */
using BM;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using AnimationState = DorleZa.Shared.SpacSystem.State;
using AnimationTransition = DorleZa.Shared.SpacSystem.Transition;
using ObteRa.Entities.Controllers;
using BehaviorMachine;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

public class LavaSpitterController : ServerBehaviorMachineController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    /// <summary>
    /// Full collider height, read from the entity before it is zeroed. The grow and shrink lerps
    /// run between 0 and this value.
    /// </summary>
    private float TargetColliderHeight;
    /// <summary>
    /// Length of the Wait that runs in parallel with the shrink sequence when going from aggro to
    /// passive.
    /// </summary>
    private float ColliderShrinkDuration;
    /// <summary>
    /// Length of the Wait that runs in parallel with the grow sequence when going from passive to
    /// aggro.
    /// </summary>
    private float ColliderGrowDuration;
    /// <summary>
    /// Seconds elapsed in the current grow or shrink. Both trees share it, and each resets it to 0
    /// before lerping.
    /// </summary>
    private float ColliderChangeTimer;

    public override void EntityInitialize()
    {
        State = 0;
        Entity.NoTerrainCollision = true;
        Entity.Shape.Offset.Y = 32f;
        // Must be read before the next line zeroes CollisionHeight, otherwise the target would be
        // 0 and the collider could never grow.
        TargetColliderHeight = Entity.CollisionHeight;
        Entity.CollisionHeight = 0f;

        ColliderChangeTimer = 0f;

        // The grow wait (1.168 s) is longer than the 0.88 s grow lerp. The shrink wait (1.153 s)
        // equals the 0.432 s delay plus the 0.721 s shrink lerp.
        ColliderGrowDuration = 1.168f;
        ColliderShrinkDuration = 1.153f;

        var spac = SpacDataBase.GetSpacOrNull("lava_spitter_animations");

        if (spac == null) throw new EntityInitializeException();

        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
        [
            new AnimationState("hidden"),
            new AnimationState("idle"),
            new AnimationState("emerge"),
            new AnimationState("submerge"),
            new AnimationState("attack"),
        ], [
            new AnimationTransition("*", "hidden", () => State == 0),
            new AnimationTransition("*", "idle", () => State == 1),
            new AnimationTransition("*", "emerge", () => State == 2),
            new AnimationTransition("*", "submerge", () => State == 3),
            new AnimationTransition("*", "attack", () => State == 4),
        ]);

        // Starts hidden, matching the zero collider height set above.
        _animationStateMachine.SetState("hidden");

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

        BehaviorMachine = new();

        // The temporary_spawn parameter defaults to false.
        IsTemporary = Parameters.GetBool("temporary_spawn", false);

        // CreateStateMachine reads ColliderGrowDuration, ColliderShrinkDuration and
        // TargetColliderHeight, so it runs only after they are set above.
        BehaviorMachine.StateMachine = CreateStateMachine();
    }

    public override void Update(GameTime gameTime)
    {
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        base.Update(gameTime);
    }

    public override StateMachine CreateStateMachine()
    {
        // Builds a base branch holding the passive leaf and an aggro branch that contains the
        // idleEmerged and attack leaves.
        StateMachine blinkEnemySM = new SMBuilder()
            .Branch("base", out State _base, 0, 0)
                .Leaf("passive", out State passive)
                .Branch("aggro", out State aggro, 1, 0)
                    .Leaf("idleEmerged", out State idleEmerged)
                    .Leaf("attack", out State attack)
                .End()
            .End()
        .Build();

        // Ref locals, so the Condition and OnTransitionBT assignments below change the transitions
        // stored in the states themselves.
        ref Transition passiveAggroTransition = ref passive.AddTransition(aggro);
        ref Transition aggroPassiveTransition = ref aggro.AddTransition(passive);
        ref Transition attackIdleemergedTransition = ref attack.AddTransition(idleEmerged);
        ref Transition idleemergedAttackTransition = ref idleEmerged.AddTransition(attack);

        // Passive goes to aggro only when the server has a transition to aggro pending.
        passiveAggroTransition.Condition = new IsServerStateTransitionPending(aggro).Leaf();

        // The grow tree runs a Wait of ColliderGrowDuration in parallel with a sequence that
        // resets the timer and then lerps the collider upward.
        passiveAggroTransition.OnTransitionBT = BTBuilderPool.Get()
            .Composite(new ParallelSequence(true))
                .Leaf(new Wait(ColliderGrowDuration))
                .Composite(new Sequence())
                    .Leaf(new Custom((context, blackboard, args) =>
                    {
                        // Reset so time left over from an earlier shrink does not shorten this
                        // grow.
                        ColliderChangeTimer = 0f;
                        return Node.Status.Success;
                    }))
                    .Leaf(new Custom((context, blackboard, args) =>
                    {
                        // t is the elapsed time over 0.88 s. After 0.44 s, t is 0.5 and the height
                        // is half the target. From 0.88 s on, t clamps to 1 and the node succeeds.
                        ColliderChangeTimer += context.deltaTime;
                        float curTime = 0.88f;
                        var t = MathHelper.Clamp(ColliderChangeTimer / curTime, 0, 1);

                        Entity.CollisionHeight = MathHelper.Lerp(0f, TargetColliderHeight, t);

                        return t >= 1 ? Node.Status.Success : Node.Status.InProgress;
                    }))
                .End()
            .End()
            .Build();

        // Aggro returns to passive only when the server has a transition to passive pending.
        aggroPassiveTransition.Condition = new IsServerStateTransitionPending(passive).Leaf();

        aggroPassiveTransition.OnTransitionBT = BTBuilderPool.Get()
            .Composite(new ParallelSequence(true))
                .Leaf(new Wait(ColliderShrinkDuration))
                .Composite(new Sequence())
                    .Leaf(new Wait(0.432f))
                    .Leaf(new Custom((context, blackboard, args) =>
                    {
                        // Runs only after the 0.432 s delay, so the shrink starts late within the
                        // ColliderShrinkDuration window.
                        ColliderChangeTimer = 0f;
                        return Node.Status.Success;
                    }))
                    .Leaf(new Custom((context, blackboard, args) =>
                    {
                        // Lerps from the full height down to 0 over 0.721 s. After about 0.36 s
                        // the collider is half height.
                        ColliderChangeTimer += context.deltaTime;
                        float curTime = 0.721f;
                        var t = MathHelper.Clamp(ColliderChangeTimer / curTime, 0, 1);

                        Entity.CollisionHeight = MathHelper.Lerp(TargetColliderHeight, 0f, t);

                        return t >= 1 ? Node.Status.Success : Node.Status.InProgress;
                    }))
                .End()
            .End()
            .Build();

        // The transitions below should be immediate
        idleemergedAttackTransition.Condition = new IsServerStateTransitionPending(attack).Leaf();
        // Neither attack/idleEmerged transition is given an OnTransitionBT, unlike the
        // passive/aggro pair.
        attackIdleemergedTransition.Condition = new IsServerStateTransitionPending(idleEmerged).Leaf();

        return blinkEnemySM;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0) return;

        base.OnDamaged(damageResult);

        // Plays the hurt sound only for hits above 1 that leave health positive, so a killing blow
        // relies on OnKilled's sounds.
        if (damageResult.TotalDamageTaken > 1f && (Entity.Health - damageResult.TotalDamageTaken) > 0f)
        {
            Entity.EmitSoundOneShot("event:/creature/lava spitter/lava_spitter_hurt");
        }
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/hits/destruction/gore_small", 1.5f);
        Entity.EmitSoundOneShot("event:/creature/lava spitter/lava_spitter_die");

        // The animation machine is passed to the death effect along with the damage result.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine);

        return OnKilledBehaviour.PlayedCustomSound;
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
