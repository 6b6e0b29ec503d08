/*
 * Drives one player's body through a state machine of one-shot and looping animation states. The
 * hold methods store a standing and a moving pose. The action methods play a one-shot state and
 * mark that an action is playing, and Update waits for it to finish before returning to whichever
 * pose fits MovementKeysPressed. Each frame, Update also times running, scales the run cycle to
 * the ground actually covered, sets the carrying offset and passes the facing to the state machine
 * before advancing it. BeforeRender then draws it.
 */
using Calratec.Graphics.VFX;
using Calratec.Entities.Animations;
using Calratec.Entities.Controllers.CitizenController;
using Calratec.Entities.PlayerState.PlayerStates;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Shared.ActionInProgress;
using Shared.Entity.Base;
using AnimNames = Calratec.Entities.Controllers.CitizenController.CitizenControllerBase.AnimNames;

namespace Calratec.Entities.PlayerState;

/// <summary>
/// The body animation of a player character, the local one and the others alike. The player states
/// (locally) and the action messages of the server (for other players) tell what the player does
/// through the On methods: an action plays its animation once, then the body goes back to the pose
/// that the player holds, standing or moving. Players use the animation set of the citizens.
/// </summary>
public abstract class PlayerAnimationController : AbstractController
{
    /// <summary>
    /// Running longer than this, in seconds, ends in the stopping animation.
    /// </summary>
    public const float ShouldPlayStopAnimationRunningTimerThreshold = 0.3f;

    public int PlayerId;
    /// <summary>
    /// Created in EntityInitialize; Update, BeforeRender and the On methods all use it, so they
    /// must not run before that.
    /// </summary>
    public EntitySpacAnimationStateMachine AnimationStateMachine;
    public readonly SpacSkins Skins = new();
    public PlacingStateParameters PlacingParameters;

    /// <summary>
    /// Set and cleared by OnMovementKeysPressed and OnMovementKeysReleased, and it picks between
    /// the standing and moving pose.
    /// </summary>
    public bool MovementKeysPressed;
    public bool PullingCart;
    /// <summary>
    /// Marks that the shield raise has played, so HoldShield goes straight to the hold pose. OnIdle
    /// clears it.
    /// </summary>
    public bool PlayedShieldReady;
    /// <summary>
    /// Seconds spent in the Run state. It is reset once any state other than Run or Stopping plays.
    /// </summary>
    public float RunningTimer;
    /// <summary>
    /// Becomes true once RunningTimer passes the threshold. SetPose then plays Stopping before the
    /// body settles to Idle.
    /// </summary>
    public bool ShouldPlayStopAnimation;

    /// <summary>
    /// Seconds left during which a switched weapon may not attack.
    /// </summary>
    public float LastAttack;

    /// <summary>
    /// These are the poses the body returns to after an action: the standing pose while no movement
    /// key is pressed, the moving pose otherwise.
    /// </summary>
    private string _standingPose = AnimNames.Idle;
    private string _movingPose = AnimNames.Run;
    /// <summary>
    /// True while a one-shot action plays. Pose changes wait until Update sees its state done.
    /// </summary>
    private bool _playingAction;
    /// <summary>
    /// The position at the previous Update, used to measure the distance covered in a frame.
    /// </summary>
    private Vector2 _lastPosition;

    public override void EntityInitialize()
    {
        // These states play once before Update returns to a pose. Every name the On methods play
        // must be in this list or the looping one, so a new animation needs adding to the matching
        // list.
        var states = new List<State>();
        foreach (var name in new[]
                 {
                     AnimNames.Stopping, AnimNames.Attack1, AnimNames.Attack2, AnimNames.Attack3, AnimNames.Lifting,
                     AnimNames.BowPull, AnimNames.BowShoot, AnimNames.ShieldReady, AnimNames.Dash, AnimNames.Spear,
                     AnimNames.Unarmed, AnimNames.ConstructionPerforming, AnimNames.ChoppingPerforming,
                     AnimNames.SpearShield, AnimNames.HammerReady, AnimNames.HammerAttack1, AnimNames.HammerAttack2,
                     AnimNames.DaggerAttack, AnimNames.ShieldReadySpear, AnimNames.Crossbow, AnimNames.Dash2,
                     AnimNames.JavelinThrow
                 })
        {
            states.Add(new State(name));
        }

        // Looping states, used as the held standing and moving poses.
        foreach (var name in new[]
                 {
                     AnimNames.Idle, AnimNames.Run, AnimNames.Walking, AnimNames.LiftingRunning, AnimNames.LiftingWalking,
                     AnimNames.LiftingIdle, AnimNames.BowHold, AnimNames.BowWalk, AnimNames.ShieldHold,
                     AnimNames.ShieldWalk, AnimNames.ConstructionReady, AnimNames.ChoppingReady, AnimNames.RunningCart,
                     AnimNames.AttackIdle, AnimNames.HammerHold, AnimNames.HammerWalk, AnimNames.ShieldHoldSpear,
                     AnimNames.ShieldWalkSpear, AnimNames.SpearWalk, AnimNames.Sitting, AnimNames.JavelinHold,
                     AnimNames.JavelinWalk
                 })
        {
            states.Add(new State(name, looping: true));
        }

        AnimationStateMachine = new EntitySpacAnimationStateMachine(CitizenControllerBase.Spac, states, []);
        AnimationStateMachine.Skins = Skins;
        // It starts idle, matching the initial standing pose.
        AnimationStateMachine.SetState(AnimNames.Idle);

        Entity.UsesSpac = true;
        AnimationStateMachine.Args = SpacRenderingArgs.Default;
        AnimationStateMachine.Args.SetDefaultEntityOffset(Entity);
        // Seeding the last position makes the first frame measure no movement.
        _lastPosition = Entity.Position2;
    }

    public override void Update(GameTime gameTime)
    {
        // The countdown drops by the frame time and is not clamped, so it can end slightly below
        // zero.
        if (LastAttack > 0) LastAttack -= Entity.Fdt;

        var distance = Vector2.Distance(Entity.Position2, _lastPosition);
        // A jump of 16 units or more in one frame is a teleport, not a step.
        if (distance >= 16) distance = 0;
        _lastPosition = Entity.Position2;

        // When an action has finished, the flag is cleared and the pose shown. When no action
        // plays but the shown state differs from the wanted pose, it is switched, which lets
        // changed poses or PullingCart take effect.
        var current = AnimationStateMachine.CurrentState;
        if (_playingAction && current.IsDone())
        {
            _playingAction = false;
            // Remembering a finished shield raise keeps HoldShield from playing it again.
            if (current.StateName == AnimNames.ShieldReady || current.StateName == AnimNames.ShieldReadySpear)
                PlayedShieldReady = true;
            SetPose();
        }
        else if (!_playingAction && current.StateName != CurrentPose)
        {
            SetPose();
        }

        // The state is read again because SetPose may have just changed it.
        current = AnimationStateMachine.CurrentState;
        if (current.StateName == AnimNames.Run)
        {
            // The scale rises with the distance per frame. At Fdt 1/60 and 1.5 units a frame it is
            // 1.5 / (1/60) / 60 × 1.107 / 0.8625 / 1.7 ≈ 1.13.
            RunningTimer += Entity.Fdt;
            // For example, after 0.31 s of running the flag is set, while a shorter run goes
            // straight to Idle.
            ShouldPlayStopAnimation = RunningTimer > ShouldPlayStopAnimationRunningTimerThreshold;
            // The feet keep pace with the ground covered; standing still freezes the cycle.
            current.TimeScale = distance / Entity.Fdt / 60f * 1.107f / 0.8625f / 1.7f;
        }
        else if (current.StateName != AnimNames.Stopping)
        {
            RunningTimer = 0;
            ShouldPlayStopAnimation = false;
        }

        // A carried entity sits at the citizen carrying offset raised by a fixed amount. With
        // nothing carried, the offset is zero.
        Entity.CarryingOffset = Entity.CarriedEntity == null
            ? Vector3.Zero
            : CitizenControllerBase.DefaultCarryingOffset + new Vector3(0, 3.56f, 2.56f);

        // PullingCart lasts only one frame: whoever sets it must set it again before each Update,
        // or the next pose choice falls back to the moving pose.
        PullingCart = false;
        // The facing is turned into one of eight directions every frame, before the machine
        // advances by the frame time.
        AnimationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        AnimationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        AnimationStateMachine.Draw(Entity);
    }

    /// <summary>
    /// Rounds the direction and wraps it to 0 to 3, the four orthonormal directions.
    /// </summary>
    public int GetIntDirection()
    {
        // A direction of 2.6 gives (int)3.1 = 3, and 3.7 gives 4, which wraps to 0. A direction of
        // -2 gives -1, because % keeps the sign.
        return (int)(Entity.Direction + 0.5f) % 4;
    }

    /// <summary>
    /// The standing pose wins whenever no movement key is pressed, even while pulling a cart. While
    /// moving, the cart pose wins over the stored moving pose.
    /// </summary>
    private string CurrentPose => !MovementKeysPressed ? _standingPose : PullingCart ? AnimNames.RunningCart : _movingPose;

    private void SetPose()
    {
        var pose = CurrentPose;
        // A long run ends in the stopping animation before the standing pose.
        if (!MovementKeysPressed && pose == AnimNames.Idle && ShouldPlayStopAnimation)
        {
            PlayAction(AnimNames.Stopping);
            return;
        }

        // SetPose runs often, from Update and the On methods, and only a real change of state
        // reaches SetState.
        if (AnimationStateMachine.CurrentState.StateName != pose)
            AnimationStateMachine.SetState(pose);
    }

    /// <summary>
    /// Only the stored poses change here; the shown state follows when SetPose next runs.
    /// </summary>
    private void SetPoses(string standing, string moving)
    {
        _standingPose = standing;
        _movingPose = moving;
    }

    /// <summary>
    /// The action state shows at once, while the stored poses wait until Update sees it done. When
    /// a direction is given, the entity turns to it first.
    /// </summary>
    private void PlayAction(string animation, float? direction = null)
    {
        if (direction.HasValue) Entity.Direction = direction.Value;
        _playingAction = true;
        AnimationStateMachine.SetState(animation);
    }

    /// <summary>
    /// Cancels any action that is playing and shows the new pose at once.
    /// </summary>
    private void HoldPose(string standing, string moving)
    {
        SetPoses(standing, moving);
        _playingAction = false;
        SetPose();
    }

    /// <summary>
    /// Returns to the plain poses. Clearing PlayedShieldReady makes the next shield hold play the
    /// raise again.
    /// </summary>
    public void OnIdle()
    {
        PlayedShieldReady = false;
        HoldPose(AnimNames.Idle, AnimNames.Run);
    }

    /// <summary>
    /// During an action only the flag changes, and Update picks the pose when the action ends.
    /// </summary>
    public void OnMovementKeysPressed(MovementKeysStatus status)
    {
        MovementKeysPressed = true;
        if (!_playingAction) SetPose();
    }

    public void OnMovementKeysReleased()
    {
        MovementKeysPressed = false;
        if (!_playingAction) SetPose();
    }

    public void OnSwordAttack(SwordAttackVariant variant, float direction)
    {
        // First and Second map to their own animations, and any other variant plays the third.
        PlayAction(variant switch
        {
            SwordAttackVariant.First => AnimNames.Attack1,
            SwordAttackVariant.Second => AnimNames.Attack2,
            _ => AnimNames.Attack3
        }, direction);
    }

    public void OnUnarmedAttack(UnarmedAttackVariant variant, float direction) => PlayAction(AnimNames.Unarmed, direction);

    public void OnDaggerAttack(float direction, float range, float attackTime) => PlayAction(AnimNames.DaggerAttack, direction);

    public void OnSpearSlashAttack(TwoHandedSlashAttackVariant variant, float direction, float range) => PlayAction(AnimNames.Spear, direction);

    /// <summary>
    /// The thrust keeps the current facing, unlike the other spear attacks, which turn first.
    /// </summary>
    public void OnSpearThrustAttack(TwoHandedPierceAttackVariant variant) => PlayAction(AnimNames.Spear);

    public void OnSpearShieldAttack(TwoHandedPierceAttackVariant variant, float direction, float range) => PlayAction(AnimNames.SpearShield, direction);

    public void OnSpearSpecialAttack(float duration, float direction, float range) => PlayAction(AnimNames.Spear, direction);

    public void OnSpearHolding() => HoldPose(AnimNames.AttackIdle, AnimNames.SpearWalk);

    /// <summary>
    /// Ending a spear hold, a lift, a carry or an action in progress all return through OnIdle.
    /// </summary>
    public void OnSpearHoldingStop() => OnIdle();

    public void OnThrowJavelin() => PlayAction(AnimNames.JavelinThrow);

    public void OnHoldingShield() => HoldShield(AnimNames.ShieldReady, AnimNames.ShieldHold, AnimNames.ShieldWalk);

    public void OnHoldingShieldSpear() => HoldShield(AnimNames.ShieldReadySpear, AnimNames.ShieldHoldSpear, AnimNames.ShieldWalkSpear);

    private void HoldShield(string ready, string hold, string walk)
    {
        SetPoses(hold, walk);
        // The raise plays only when the shield was not already up.
        if (PlayedShieldReady) SetPose();
        else PlayAction(ready);
    }

    /// <summary>
    /// The bow pull plays once, then the hold and walk poses apply while charging. Shooting
    /// restores the plain poses.
    /// </summary>
    public void OnBowChargeUp(int direction)
    {
        SetPoses(AnimNames.BowHold, AnimNames.BowWalk);
        PlayAction(AnimNames.BowPull, direction);
    }

    public void OnBowShoot(BowAttackVariant variant, float direction)
    {
        SetPoses(AnimNames.Idle, AnimNames.Run);
        PlayAction(AnimNames.BowShoot, direction);
    }

    /// <summary>
    /// The secondary attack is played as the cone variant of the shot.
    /// </summary>
    public void OnBowSecondaryAttack(float direction) => OnBowShoot(BowAttackVariant.Cone, direction);

    /// <summary>
    /// The hammer raise plays once, then the hold and walk poses apply until the swing restores the
    /// plain poses.
    /// </summary>
    public void OnSledgehammerChargeUp(int direction)
    {
        SetPoses(AnimNames.HammerHold, AnimNames.HammerWalk);
        PlayAction(AnimNames.HammerReady, direction);
    }

    public void OnSledgehammerAttack(SledgehammerAttackVariant variant, float direction, float range)
    {
        SetPoses(AnimNames.Idle, AnimNames.Run);
        // Only a fully charged swing uses the second hammer attack.
        PlayAction(variant == SledgehammerAttackVariant.FullyCharged ? AnimNames.HammerAttack2 : AnimNames.HammerAttack1, direction);
    }

    public void OnSledgehammerSecondary(float direction)
    {
        SetPoses(AnimNames.Idle, AnimNames.Run);
        PlayAction(AnimNames.HammerAttack2, direction);
    }

    /// <summary>
    /// Turns to the aim direction and holds the attack idle pose, with no one-shot action.
    /// </summary>
    public void OnChargeSpellTome(int button, float direction)
    {
        Entity.Direction = direction;
        HoldPose(AnimNames.AttackIdle, AnimNames.Run);
    }

    public void OnUseSpellTome(int button)
    {
        SetPoses(AnimNames.Idle, AnimNames.Run);
        PlayAction(AnimNames.Unarmed);
    }

    public void OnFireHandCrossbow() => PlayAction(AnimNames.Crossbow);

    /// <summary>
    /// The lift plays once, then the carrying poses hold until OnStopLifting or OnStopCarrying.
    /// </summary>
    public void OnLifting(Guid? entityId)
    {
        SetPoses(AnimNames.LiftingIdle, AnimNames.LiftingRunning);
        PlayAction(AnimNames.Lifting);
    }

    public void OnCarrying(Guid? entityId) => HoldPose(AnimNames.LiftingIdle, AnimNames.LiftingRunning);

    public void OnStopLifting() => OnIdle();

    public void OnStopCarrying() => OnIdle();

    /// <summary>
    /// A throw reuses the unarmed swing and then drops back to the plain poses.
    /// </summary>
    public void OnThrowing()
    {
        SetPoses(AnimNames.Idle, AnimNames.Run);
        PlayAction(AnimNames.Unarmed);
    }

    /// <summary>
    /// Sitting uses the same pose for standing and moving, so the movement keys do not change it.
    /// </summary>
    public void OnSitting(Guid? chairId) => HoldPose(AnimNames.Sitting, AnimNames.Sitting);

    public void OnPlacing(PlacingStateParameters parameters)
    {
        PlacingParameters = parameters;
        HoldPose(AnimNames.Idle, AnimNames.Run);
    }

    /// <summary>
    /// Dodges and dashes play once and keep the stored poses, so the body returns to what it held
    /// before.
    /// </summary>
    public void OnDodge(int direction, float windDownTime, Vector3 dashDirection) => PlayAction(AnimNames.Dash, direction);

    public void OnSpearDash(int direction, float windDownTime, Vector3 dashDirection) => PlayAction(AnimNames.Dash2, direction);

    public void OnShieldDash(int direction, float windDownTime, Vector3 dashDirection, bool spearOut)
    {
        // With the spear out, the shield dash plays the spear dash animation.
        PlayAction(spearOut ? AnimNames.Dash2 : AnimNames.Dash, direction);
    }

    public void OnActionInProgressStart(ActionInProgressAnimation animation)
    {
        // Wood chopping gets its own ready pose, and every other action kind uses the construction
        // pose, for standing and moving alike.
        var ready = animation == ActionInProgressAnimation.WoodChopping ? AnimNames.ChoppingReady : AnimNames.ConstructionReady;
        HoldPose(ready, ready);
    }

    public void OnActionInProgressPerform(ActionInProgressAnimation animation)
    {
        // Each swing of an action in progress plays once and then returns to the ready pose that
        // OnActionInProgressStart stored.
        PlayAction(animation == ActionInProgressAnimation.WoodChopping ? AnimNames.ChoppingPerforming : AnimNames.ConstructionPerforming);
    }

    public void OnActionInProgressStop(ActionInProgressStopStatus status) => OnIdle();
}
