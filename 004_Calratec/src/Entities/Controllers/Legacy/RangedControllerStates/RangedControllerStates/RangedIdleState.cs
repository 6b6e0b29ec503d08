/*
 * The resting state of the ranged enemy. It stops acceleration, plays a slow two-frame idle cycle
 * and switches to chasing as soon as an aggro target appears.
 */
using Calratec.Entities.Controllers.Legacy.ControllerState;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Legacy.RangedControllerStates.RangedControllerStates;

public class RangedIdleState : ControllerState.ControllerState
{
    private static readonly SpriteSheet IdleSpriteSheet =
        Content.SpriteSheet(RangedController.SpriteSheetName + "idle", 48, 48, RangedController.DefaultSpriteSheetOffset);
    private readonly ControllerStateTransition _transitionAggroed;
    /// <summary>
    /// Seven steps over two frames, holding each frame for several steps at 0.75 units per step.
    /// </summary>
    private FrameAnimation _idleAnimation = new(new[] { 0, 0, 1, 1, 1, 0, 0 }, 0.75f);

    public RangedIdleState(AbstractController controller, ControllerStateMachine stateMachine) : base(controller)
    {
        _transitionAggroed = new ControllerStateTransition(stateMachine, nameof(RangedIdleState),
            nameof(RangedAggroedState));
    }

    public override void OnEnter()
    {
        Entity.SpriteSheet = IdleSpriteSheet;
        Entity.Frame = 0;
        Entity.Acceleration = Vector3.Zero;
    }

    public override void OnLeave()
    {
    }

    public override void Update(GameTime gameTime)
    {
        // Advances before reading the frame, unlike the distance-driven states.
        _idleAnimation.Update(Entity.Dt);
        Entity.Frame = _idleAnimation.GetFrame();
        if (Entity.TargetOfAggro != null) _transitionAggroed.Invoke();
    }
}
