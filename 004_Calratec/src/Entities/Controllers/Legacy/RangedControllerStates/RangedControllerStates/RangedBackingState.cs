/*
 * The retreat state of the ranged enemy. It faces the target while accelerating along the opposite
 * of the offset to it. It stays in this state while the target is 64 units away or closer. Beyond
 * that it aims if the distance is under 96, and chases otherwise. The backing animation advances
 * by distance walked. On leaving, the acceleration scale returns to the value read when the state
 * was built.
 */
using Calratec.Entities.Controllers.Legacy.ControllerState;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy.RangedControllerStates.RangedControllerStates;

public class RangedBackingState : ControllerState.ControllerState
{
    private static readonly SpriteSheet RunSpriteSheet = Content.SpriteSheet(RangedController.SpriteSheetName + "backing",
        48, 48, RangedController.DefaultSpriteSheetOffset);

    private readonly ControllerStateTransition _transitionAiming;
    private readonly ControllerStateTransition _transitionAggroed;
    private readonly ControllerStateTransition _transitionIdle;
    private FrameAnimation _backingAnimation = new(new[] { 0, 1, 2, 3, 4, 5 }, 8f);

    private float _oldAccelerationScale;
    public RangedBackingState(AbstractController controller, ControllerStateMachine stateMachine) : base(controller)
    {
        _transitionIdle = new ControllerStateTransition(stateMachine, nameof(RangedBackingState),
            nameof(RangedIdleState));
        _transitionAiming = new ControllerStateTransition(stateMachine, nameof(RangedBackingState),
            nameof(RangedAimingState));
        _transitionAggroed = new ControllerStateTransition(stateMachine, nameof(RangedBackingState),
            nameof(RangedAggroedState));
        // Read at construction, when Controller.Entity must already be set; OnLeave restores this
        // value.
        _oldAccelerationScale = Entity.AccelerationScale;
    }

    /// <summary>
    /// Shows the run sheet; the frame is picked by the updates.
    /// </summary>
    public override void OnEnter()
    {
        Entity.SpriteSheet = RunSpriteSheet;
    }

    public override void OnLeave()
    {
        Entity.AccelerationScale = _oldAccelerationScale;
    }

    public override void Update(GameTime gameTime)
    {
        Entity.Frame = _backingAnimation.GetFrame();
        _backingAnimation.Update(Entity.System.General[Entity.Eid].DistanceWalked);

        var target = Entity.TargetOfAggro;
        if (target == null)
        {
            _transitionIdle.Invoke();
            return;
        }

        var targetPosition = target.Position2;

        Entity.Direction = (targetPosition - Entity.Position2).ToFloatDirection();
        // Negating the offset makes the entity accelerate away from the target.
        Entity.System.General[Entity.Eid].Accelerate(-(targetPosition - Entity.Position2));
        // Inclusive 64 keeps retreating; the chasing and aiming states hand over below 64, so
        // exactly 64 stays here.
        if ((targetPosition - Entity.Position2).Length() <= 64) return;
        // Example: at 100 units this goes to chasing, which at under 112 then switches to aiming.
        if ((targetPosition - Entity.Position2).Length() < 96)
        {
            _transitionAiming.Invoke();
        } else {
            _transitionAggroed.Invoke();
        }
    }
}
