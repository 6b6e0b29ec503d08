/*
 * The aiming state of the ranged enemy. On entry it stops moving and shows the first crossbow
 * frame, then faces the target and counts time in the shared Timer. After the aim time it casts
 * one straight ballista bolt and shows frame 1 for the attack cooldown. It then returns to frame 0
 * and aims again. A missing target goes idle; under 64 units it backs away, and at 112 or more it
 * chases.
 */
using Calratec.Combat;
using Calratec.GameModels.Managers;
using Calratec.Entities.Controllers.Legacy.ControllerState;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Spells;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace Calratec.Entities.Controllers.Legacy.RangedControllerStates.RangedControllerStates;

public class RangedAimingState : ControllerState.ControllerState
{
    private static readonly SpriteSheet AttackSpriteSheet = Content.SpriteSheet(RangedController.SpriteSheetName + "attack_crossbow",
        48, 48, RangedController.DefaultSpriteSheetOffset);
    /// <summary>
    /// One second of aiming before each shot, measured in Fdt units.
    /// </summary>
    private static readonly float AimTime = 1f;

    private readonly static float AttackCooldown = 0.2f;

    private readonly ControllerStateTransition _transitionAggroed;
    private readonly ControllerStateTransition _transitionBacking;
    private readonly ControllerStateTransition _transitionIdle;
    private bool _justAttacked;

    public RangedAimingState(AbstractController controller, ControllerStateMachine stateMachine) : base(controller)
    {
        _transitionIdle = new ControllerStateTransition(stateMachine, nameof(RangedAimingState),
            nameof(RangedIdleState));
        _transitionAggroed = new ControllerStateTransition(stateMachine, nameof(RangedAimingState),
            nameof(RangedAggroedState));
        _transitionBacking = new ControllerStateTransition(stateMachine, nameof(RangedAimingState),
            nameof(RangedBackingState));
    }

    /// <summary>
    /// Stands still on the first attack frame while aiming.
    /// </summary>
    public override void OnEnter()
    {
        Entity.SpriteSheet = AttackSpriteSheet;
        Entity.Frame = 0;
        Entity.Acceleration = Vector3.Zero;
        // Resets the Timer shared with the other states, so time counted elsewhere does not
        // shorten the first aim.
        Timer = 0f;
        _justAttacked = false;
    }

    public override void OnLeave()
    {
    }

    /// <summary>
    /// Faces the target for the aim time, shoots one bolt, shows the shot frame for the attack
    /// cooldown and aims again; leaves by distance with the same bands as the other states.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        var target = Entity.TargetOfAggro;
        if (target == null)
        {
            _transitionIdle.Invoke();
            return;
        }

        var offset = target.Position2 - Entity.Position2;
        if (offset.Length() < 64)
        {
            _transitionBacking.Invoke();
            return;
        }

        // Uses 112 or more, the complement of the chasing state's under-112 check, so the two
        // states do not hand off at the same distance.
        if (offset.Length() >= 112)
        {
            _transitionAggroed.Invoke();
            return;
        }

        Entity.Direction = offset.ToFloatDirection();
        // Example: with Fdt 1/60, aiming takes 60 updates and the shot frame stays for 12.
        Timer += Entity.Fdt;
        if (_justAttacked)
        {
            if (Timer < AttackCooldown) return;
            _justAttacked = false;
            Entity.Frame = 0;
            Timer = 0f;
            return;
        }

        if (Timer < AimTime) return;
        // NoSharedFaction keeps the bolt from hitting entities that share a faction with the
        // caster.
        SpellManager.CastSpell("ballista:straight", Entity.Position, Entity.Direction, Entity, null, null, null,
            Entity.WorldId, canHit: ProjectileHitFlags.NoSharedFaction);
        _justAttacked = true;
        Entity.Frame = 1;
        Timer = 0f;
    }
}
