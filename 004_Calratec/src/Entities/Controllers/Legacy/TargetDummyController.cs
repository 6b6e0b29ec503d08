/*
 * A training dummy built on FurnitureController. It plays hit or critical animations through a
 * SPAC animation state machine and shows a DPS readout while recently damaged. OnDamaged adds into
 * DamageCounter and sets State. Update runs the animation transitions, clears State, and once per
 * second shifts the counter into a ten-slot history. BeforeRender draws the history's average
 * while active.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Entities.Controllers.Other;
using Calratec.Graphics.VFX;
using Calratec.Graphics.VisualDebug;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Legacy;

public class TargetDummyController : FurnitureController
{
    private EntitySpacAnimationStateMachine _animationStateMachine;
    /// <summary>
    /// One bucket per second: index 0 is the oldest and the last index is the newest.
    /// </summary>
    public readonly float[] DamageHistory = new float[10];
    public float DamageCounter;
    public float DamageTimer;
    public float ActiveTimer;
    public bool Active;

    public override void EntityInitialize()
    {
        base.EntityInitialize();
        State = 0;

        // Initialization fails with EntityInitializeException if the "target_dummy" SPAC is not
        // found.
        var spac = SpacDataBase.GetSpacOrNull("target_dummy") ?? throw new EntityInitializeException();

        // Any state moves to hit or critical while State matches; hit and critical go back to idle
        // with no further condition.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
        [
            new State("idle", true),
            new State("hit", false),
            new State("critical", false)
        ],
        [
            new Transition("hit", "idle", () => true),
            new Transition("critical", "idle", () => true),
            new Transition("*", "hit", () => State == States.Hit),
            new Transition("*", "critical", () => State == States.Crit),
        ]);

        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }

    /// <summary>
    /// Left empty so State comes only from local damage.
    /// </summary>
    public override void OnServerSetState(int state)
    {
    }

    public override void WorldLoad()
    {
        // Timers and history are reset, but DamageCounter is left untouched.
        ActiveTimer = 0;
        Active = false;
        DamageTimer = 0;
        for (int i = 0; i < DamageHistory.Length; i++)
        {
            DamageHistory[i] = 0;
        }
    }

    public override void Update(GameTime gameTime)
    {
        // Transitions run before State is cleared, so a hit set by OnDamaged is seen once and then
        // reset.
        _animationStateMachine.Update(Entity, Entity.Fdt);
        State = 0;
        if (!Active)
        {
            return;
        }

        DamageTimer += Entity.Fdt;
        ActiveTimer += Entity.Fdt;
        // After 3 without damage the dummy goes inactive and the history stops shifting.
        if (ActiveTimer > 3.0f)
        {
            Active = false;
        }

        if (DamageTimer > 1.0f)
        {
            // Subtracting keeps the overshoot; 1.02 leaves 0.02.
            DamageTimer -= 1.0f;
            UpdateDamageHistory();
        }
    }

    /// <summary>
    /// Shifts every bucket one slot toward index 0, dropping the oldest, then stores and clears the
    /// current counter in the last slot.
    /// </summary>
    public void UpdateDamageHistory()
    {
        int i = 0;
        for (; i < DamageHistory.Length - 1; i++)
        {
            DamageHistory[i] = DamageHistory[i + 1];
        }

        DamageHistory[i] = DamageCounter;
        DamageCounter = 0;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        var totalDamage = damageResult.TotalDamageTaken;
        DamageCounter += totalDamage;

        var crit = damageResult.DamageInfo.HitInfo.Critical;
        State = crit ? States.Crit : States.Hit;
        Active = true;
        ActiveTimer = 0.0f;

        base.OnDamaged(damageResult);

        // If the base call did not count this as a hit, it is forced to count, and the total
        // captured before the base call is restored.
        if (!damageResult.CountAsHit)
        {
            damageResult.CountAsHit = true;
            damageResult.TotalDamageTaken = totalDamage;
        }
    }

    public override void BeforeRender()
    {
        if (Entity.Visible)
        {
            _animationStateMachine.Draw(Entity);

            if (!Active)
            {
                return;
            }

            var damage = 0f;
            for (int i = 0; i < DamageHistory.Length; i++)
            {
                damage += DamageHistory[i];
            }

            // Always divides by all ten slots, so 50 damage in a single second shows as 5.0.
            var dps = damage / DamageHistory.Length;

            VisualDebug.Custom(new VisualDebugText((Entity.Position + new Vector3(0, 0, 32)).ToScreenSpace(), $"DPS: {dps:0.0}", Color.White));
        }
    }

    public static class States
    {
        public const int Normal = 0;
        public const int Hit = 1;
        public const int Crit = 2;
    }
}
