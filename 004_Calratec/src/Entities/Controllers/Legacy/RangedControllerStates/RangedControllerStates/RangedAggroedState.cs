/*
 * The chasing state of the ranged enemy. Each update picks a distance band to the aggro target.
 * With no target the entity goes idle. Under 64 units it backs away, and under 112 it aims.
 * Farther than that, it faces the target and accelerates toward it. The run animation advances by
 * distance walked, not by time, so its legs stop when the entity stops.
 */
using Calratec.Entities.Controllers.Legacy.ControllerState;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy.RangedControllerStates.RangedControllerStates;

public class RangedAggroedState : ControllerState.ControllerState
{
    /// <summary>
    /// Static, so every instance shares one loaded sheet.
    /// </summary>
    private static readonly SpriteSheet RunSpriteSheet = Content.SpriteSheet(RangedController.SpriteSheetName + "run",
        48, 48, RangedController.DefaultSpriteSheetOffset);

    private readonly ControllerStateTransition _transitionAiming;

    private readonly ControllerStateTransition _transitionBacking;
    private readonly ControllerStateTransition _transitionIdle;

    private FrameAnimation _runningAnimation = new(new[] { 0, 1, 2, 3, 4, 5 }, 8f);

    public RangedAggroedState(AbstractController controller, ControllerStateMachine stateMachine) : base(controller)
    {
        _transitionIdle = new ControllerStateTransition(stateMachine, nameof(RangedAggroedState),
            nameof(RangedIdleState));
        _transitionAiming = new ControllerStateTransition(stateMachine, nameof(RangedAggroedState),
            nameof(RangedAimingState));
        _transitionBacking = new ControllerStateTransition(stateMachine, nameof(RangedAggroedState),
            nameof(RangedBackingState));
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
    }

    public override void Update(GameTime gameTime)
    {
        Entity.Frame = _runningAnimation.GetFrame();
        // Advances by distance walked, so animation speed follows movement speed.
        _runningAnimation.Update(Entity.System.General[Entity.Eid].DistanceWalked);

        var target = Entity.TargetOfAggro;
        if (target == null)
        {
            _transitionIdle.Invoke();
            return;
        }

        var targetPosition = target.Position2;
        // Example: a target 80 units away passes this check and then falls under 112, so the next
        // state is aiming.
        if ((targetPosition - Entity.Position2).Length() < 64)
        {
            _transitionBacking.Invoke();
            return;
        }

        if ((targetPosition - Entity.Position2).Length() < 112)
        {
            _transitionAiming.Invoke();
            return;
        }

        // Faces and accelerates along the raw offset to the target; the acceleration is given the
        // full vector.
        Entity.Direction = (targetPosition - Entity.Position2).ToFloatDirection();
        Entity.System.General[Entity.Eid].Accelerate(targetPosition - Entity.Position2);
    }
}
