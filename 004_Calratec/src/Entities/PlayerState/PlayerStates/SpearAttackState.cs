/*
 * Performs one spear thrust, a line attack cast partway into the animation. OnEnter resets the
 * buffers and the cast flag, then locks facing to the action direction. It resets the combo stance
 * if its timer has lapsed, aborts to NormalState when the player cannot cast, and otherwise stops
 * movement and reports the slash. Update casts once the animation reaches frame 2 and starts the
 * cooldown timer at that point. When that timer ends it updates the stance and attack cooldown. It
 * goes to SpearHoldingState if the attack key never reported Up, or otherwise to the buffered
 * transitions.
 */
using System;
using DorleZa.Shared.Helpers;
using Calratec.CandideUI;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Text;
using Calratec.CalratecUI;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SpearAttackState : AttackState
{

    /// <summary>
    /// Ensures Cast runs once per entry.
    /// </summary>
    protected bool HasDoneAttack;
    private readonly PlayerTransition _transitionSpearHolding;
    /// <summary>
    /// Starts true on entry and turns false the first frame the attack key reports Up; it never
    /// turns back within the same entry.
    /// </summary>
    private bool _transitionIntoHolding;

    public SpearAttackState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController, stateMachine)
    {
        TransitionNormal = new PlayerTransition(stateMachine, "SpearAttackState", "NormalState");
        TransitionDash = new PlayerTransition(stateMachine, "SpearAttackState", "DashState");
        TransitionShield = new PlayerTransition(stateMachine, "SpearAttackState", "SpearShieldState");
        _transitionSpearHolding = new PlayerTransition(stateMachine, "SpearAttackState", "SpearHoldingState");
    }

    public override void OnEnter()
    {
        HasDoneAttack = false;
        ShieldIsBuffered = false;
        DashIsBuffered = false;
        AttackIsBuffered = false;

        Entity.Direction = Controller.ActionDirection;
        Controller.LockDirection = true;
        Controller.SoftLockDir = true;
        // A normalized 2D facing vector, used as the attack direction.
        Direction = Entity.Direction.DirectionToVector2();
        Direction.Normalize();

        _transitionIntoHolding = true;

        // Once AttackNewStateTimer has run out, the combo stance restarts at 0.
        if (Controller.AttackNewStateTimer <= 0)
        {
            AttackStanceState = 0;
        }

        // Checked before movement stops or the slash is sent, so a failed check leaves velocity
        // untouched.
        if (!CanCast())
        {
            TransitionNormal.Invoke();
            return;
        }

        Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
        Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;

        PlayerActionService.SendSpearSlashAttack(TwoHandedSlashAttackVariant.First, Controller.ActionDirection, Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange()));

        Controller.OnSpearSlashAttack(TwoHandedSlashAttackVariant.First, Controller.ActionDirection, Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange()));
    }

    protected override DamageVfxType? GetDamageVfx()
    {
        return DamageVfxType.SpearThrust;
    }

    protected override string GetProjectileSpacVfxId() => "";

    /// <summary>
    /// A negative extra width of 0.45π radians, about 81 degrees.
    /// </summary>
    protected override float GetExtraAngularWidth() => -0.45f * (float)Math.PI;

    /// <summary>
    /// Passed into CreateLineAttackSpell as the spell's duration.
    /// </summary>
    protected override float GetSpellDuration() => 0.07f;

    public override void Cast()
    {
        // Energy is spent before the args check, so an early return still costs it.
        Entity.Energy -= GetEnergyCost();

        var spell =
            SharedWeaponSpellHelper.CreateLineAttackSpell(Controller.WeaponAttackState.WeaponStats, null, WeaponScalingHelper.GetAttackBonusScaleForType(Controller.WeaponAttackState.WeaponStats.Class.Type), GetExtraDamage(Controller.WeaponAttackState.Equippable),
                GetDamageMultiplier(),
                Controller.WeaponAttackState.WeaponStats.Class.SkillId, GetSpellDuration(), GetSpellChain());

        var spellData = spell.Spell;

        // The state's hooks override the built spell's visual effects, and extra knockback is
        // added to the base rather than replacing it.
        spellData.AttackSpellArgs.DamageVfx = GetDamageVfx();
        spellData.AttackSpellArgs.DamageVfxModifier = GetDamageVfxModifier();
        spellData.AttackSpellArgs.BaseKnockback += GetExtraKnockback();
        spellData.ProjectileSpacVfxId = GetProjectileSpacVfxId();

        if (spell.OnUseSpells != null)
        {
            foreach (var s in spell.OnUseSpells)
                SpellManager.CastSpell(s.SpellId, Entity.Position, Controller.ActionDirection, Entity, null, null, null,
                    GameState.CurrentWorld.Id, s.Target == Shared.Aura.Args.Target.Caster ? Entity.Id : null, ProjectileHitFlags.NoPlayerHit);
        }

        var castSpellArgs = SpellManager.CreateSpellArgs(spellData, Entity, Controller.WeaponAttackState.WeaponStats.Class.SkillId);
        if (castSpellArgs == null)
        {
            WarningHelper.Warning("SpearAttackState: Failed creating CastSpellArgs");
            return;
        }

        // The line starts one unit up on z, is 13 wide and offset 6 on x. With base 20 and a flag
        // value of 0.25, its range is 25.
        var context = new SpellCastingContext
        {
            CastingEntity = Entity,
            Direction = GetDirection(),
            Spell = spellData,
            Position = Entity.Position,
            SpellTypeArgs = new LineAttackSpellArgs
            {
                RelativeCastPosition = new Vector3(0, 0, 1),
                Range = Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange(),
                Width = 13,
                Offset = new Vector2(6, 0),
                DamageSourceType = DamageSourceType.Weapons
            }
        };

        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spellData, context, castSpellArgs, GameState.CurrentWorld.Id, ProjectileHitFlags.NoPlayerHit);

        // Raised only when the cast got this far, so a failed args check skips the event.
        Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.Spear, Controller.WeaponAttackState.Item.BaseDataId, false));
    }

    protected override float GetExtraRange() =>
        Controller.WeaponAttackState.WeaponStats.BaseAttackRange * LocalPlayerFlags.GetFlagValue1("spear_range_speed");

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        // Records the first release seen; the holding decision later depends on it.
        if (PlayerControllerKeyBinds.BindAttack.Up() && _transitionIntoHolding)
        {
            _transitionIntoHolding = false;
        }

        if (!HasDoneAttack)
        {
            // Energy is rechecked every frame until the cast; running short shows a warning and
            // ends the attack.
            if (!CanCast())
            {
                PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NotEnoughEnergy"));
                TransitionNormal.Invoke();
                return;
            }

            // The hit waits for animation frame 2, and the cooldown timer starts at the cast, not
            // at entry.
            if (Controller.AnimationStateMachine.CurrentState.GetCurrentFrameIndex() >= 2)
            {
                Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer);
                Cast();
                HasDoneAttack = true;
            }
        }
        else
        {
            if (Timer <= 0)
            {
                // From stance 0 it goes to 1, which is above 0 and resets to 0; only a negative
                // stance keeps its value and sets the 0.25 new-state window.
                AttackStanceState += 1;
                if (AttackStanceState > 0)
                {
                    AttackStanceState = 0;
                }
                else
                {
                    Controller.AttackNewStateTimer = 0.25f;
                }

                Controller.AttackCooldown = 0.05f;

                // Still holding since entry chains into SpearHoldingState; otherwise the buffered
                // dash, shield or attack decides.
                if (_transitionIntoHolding)
                {
                    _transitionSpearHolding.Invoke();
                }
                else
                {
                    DoBufferedTransitions();
                }
            }
        }
    }
}
