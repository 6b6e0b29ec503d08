using Calratec.Combat;
using Calratec.Entities.Controllers.Legacy.ControllerState;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace Calratec.Entities.Controllers.Legacy.RangedControllerStates.RangedControllerStates;

/// <summary>
/// Aiming state of the ranged enemy; leaves for idle, chasing or backing through the transitions
/// built here.
/// </summary>
public class RangedAimingState : ControllerState.ControllerState
{
    private static readonly SpriteSheet AttackSpriteSheet = Content.SpriteSheet(RangedController.SpriteSheetName + "attack_crossbow",
        48, 48, RangedController.DefaultSpriteSheetOffset);
    /// <summary>
    /// Aim time and attack cooldown are in seconds if they are measured against frame delta time.
    /// </summary>
    private static readonly float AimTime = 1f;

    private readonly static float AttackCooldown = 0.2f;

    private readonly ControllerStateTransition _transitionAggroed;
    private readonly ControllerStateTransition _transitionBacking;
    private readonly ControllerStateTransition _transitionIdle;
    private bool _justAttacked;

    /// <summary>
    /// Each transition throws if invoked while another state is current, so they must only be fired
    /// from this state's own update.
    /// </summary>
    public RangedAimingState(AbstractController controller, ControllerStateMachine stateMachine) : base(controller)
    {
        _transitionIdle = new ControllerStateTransition(stateMachine, nameof(RangedAimingState),
            nameof(RangedIdleState));
        _transitionAggroed = new ControllerStateTransition(stateMachine, nameof(RangedAimingState),
            nameof(RangedAggroedState));
        _transitionBacking = new ControllerStateTransition(stateMachine, nameof(RangedAimingState),
            nameof(RangedBackingState));
    }

    public override void OnLeave()
    {
    }
}
