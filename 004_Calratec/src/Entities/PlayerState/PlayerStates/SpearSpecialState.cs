/*
 * A spear special attack that fires a burst of line attacks, the follow-up to a fully charged
 * spear. OnEnter clears input buffers, locks direction, checks energy, stops motion, and announces
 * a total duration of MaxAttackCounter × TimeForEachTick (6 × 0.1 = 0.6 s). Update casts a hit
 * whenever Timer runs out, until six hits have landed. Each hit costs energy and is preceded by a
 * CanCast check, and running out mid-burst warns and ends the state. The sixth hit is the strong
 * one. A 0.25 s wind-down follows, and then buffered inputs decide the next state.
 */
using System;
using System.Text;
using Calratec.CalratecUI;
using Calratec.UI;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using StbImageSharp;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Collision;
using LiteNetLib;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity.Components;
using Shared.Helpers;
using Calratec.GameModels.Helpers;
using Shared.Entity.Components;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Text;

namespace Calratec.Entities.PlayerState.PlayerStates
{
    public class SpearSpecialState : AttackState
    {
        public const int MaxAttackCounter = 6;

        /// <summary>
        /// _hasDoneAttack is set before the sixth Cast. That switches Cast to the final-hit values
        /// and switches Update to the wind-down branch.
        /// </summary>
        private bool _hasDoneAttack = false;
        public const float TimeForEachTick = 0.1f;
        private int _attackCounter = 0;

        private float _timeForEachAttack = 0;

        public SpearSpecialState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController, stateMachine)
        {
            TransitionNormal = new PlayerTransition(stateMachine, nameof(SpearSpecialState), nameof(NormalState));
            TransitionDash = new PlayerTransition(stateMachine, nameof(SpearSpecialState), nameof(DashState));
            TransitionShield = new PlayerTransition(stateMachine, nameof(SpearSpecialState), nameof(SpearShieldState));
        }

        public override void OnEnter()
        {
            _hasDoneAttack = false;

            ShieldIsBuffered = false;
            DashIsBuffered = false;
            AttackIsBuffered = false;

            Entity.Direction = Controller.ActionDirection;

            Controller.LockDirection = true;
            Controller.SoftLockDir = true;

            Direction = Entity.Direction.DirectionToVector2();
            Direction.Normalize();

            // The stance resets to 0 if the window from the previous attack has run out.
            if (Controller.AttackNewStateTimer <= 0)
                AttackStanceState = 0;

            // Without enough energy, the state leaves before motion is stopped or anything is
            // sent.
            if (!CanCast())
            {
                TransitionNormal.Invoke();
                return;
            }

            Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
            Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;

            // The first hit comes after one tick, not at once.
            _timeForEachAttack = TimeForEachTick;

            _attackCounter = 0;
            Timer = _timeForEachAttack;

            PlayerActionService.SendSpearSpecialAttack(_timeForEachAttack * MaxAttackCounter, Controller.ActionDirection, Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange()));
            Controller.OnSpearSpecialAttack(_timeForEachAttack * MaxAttackCounter, Controller.ActionDirection, Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange()));
        }

        protected override DamageVfxType? GetDamageVfx()
        {
            return DamageVfxType.SpearSpecial;
        }

        protected override string GetProjectileSpacVfxId()
        {
            return "";
        }

        /// <summary>
        /// The extra angular width is -0.45π, about -1.414 rad.
        /// </summary>
        protected override float GetExtraAngularWidth()
        {
            return -MathF.PI * 0.45f;
        }

        protected override float GetSpellDuration()
        {
            return 0.07f;
        }

        protected override float? GetDirection()
        {
            return Controller.ActionDirection;
        }

        public override void Cast()
        {
            // Energy is spent at the start of Cast, so it is consumed even if spell args fail to
            // build later.
            Entity.Energy -= GetEnergyCost();

            var spearSpell = SharedWeaponSpellHelper.CreateLineAttackSpell(
                Controller.WeaponAttackState.WeaponStats,
                null,
                WeaponScalingHelper.GetAttackBonusScaleForType(Controller.WeaponAttackState.WeaponStats.Class.Type),
                GetExtraDamage(Controller.WeaponAttackState.Equippable),
                GetDamageMultiplier(),
                Controller.WeaponAttackState.WeaponStats.Class.SkillId,
                GetSpellDuration(),
                GetSpellChain()
            );

            var spearSpellData = spearSpell.Spell;

            // Ticks 1 to 5 halve the damage and ignore 0.5 of armour, while the final hit keeps
            // full damage with no piercing. For example, a BaseMinDamage of 20 becomes 10 on each
            // early tick.
            spearSpellData.AttackSpellArgs.BaseMinDamage /= _hasDoneAttack ? 1 : 2;
            spearSpellData.AttackSpellArgs.BaseMaxDamage /= _hasDoneAttack ? 1 : 2;

            spearSpellData.AttackSpellArgs.ArmorPiercing = _hasDoneAttack ? 0 : 0.5f;
            
            spearSpellData.AttackSpellArgs.DamageVfx = GetDamageVfx();
            spearSpellData.AttackSpellArgs.DamageVfxModifier = GetDamageVfxModifier();

            // Early ticks carry a tenth of the weapon's knockback, and the final hit carries
            // double. With base knockback 5, that is 0.5 per tick, then 10.
            spearSpellData.AttackSpellArgs.BaseKnockback = _hasDoneAttack ? Controller.WeaponAttackState.WeaponStats.BaseKnockback * 2 : Controller.WeaponAttackState.WeaponStats.BaseKnockback * TimeForEachTick;

            spearSpellData.ProjectileSpacVfxId = GetProjectileSpacVfxId();

            // On-use spells fire on every tick. A Target of 0 passes this entity's Id, and any
            // other Target passes null.
            if (spearSpell.OnUseSpells != null)
            {
                foreach (var onUseSpell in spearSpell.OnUseSpells)
                {
                    SpellManager.CastSpell(onUseSpell.SpellId, Entity.Position, Controller.ActionDirection, Entity, null, null, null, GameState.CurrentWorld.Id, onUseSpell.Target != 0 ? null : Entity.Id);
                }
            }

            var args = SpellManager.CreateSpellArgs(spearSpellData, Entity, Controller.WeaponAttackState.WeaponStats.Class.SkillId);
            if (args == null)
            {
                WarningHelper.Warning("SpearSpecialState: Failed creating CastSpellArgs");
                return;
            }

            // The line uses the weapon's base range plus the extra range, 20 units of width and an
            // offset of (6, 0), and it is aimed along the action direction.
            var context = new SpellCastingContext()
            {
                CastingEntity = Entity,
                Direction = GetDirection(),
                Spell = spearSpellData,
                Position = Entity.Position,
                SpellTypeArgs = new LineAttackSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    Range = Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange(),
                    Width = 20,
                    Offset = new Vector2(6f, 0f),
                    DamageSourceType = DamageSourceType.SWING
                }
            };

            SpellManager.CastPlayerWeaponSpell(
                GameState.ProjectileSystem,
                spearSpellData,
                context,
                args,
                GameState.CurrentWorld.Id);

            Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.SPEAR, Controller.WeaponAttackState.Item.BaseDataId, true, false));
        }

        /// <summary>
        /// Extra range is a fraction of base range. For example, a base of 40 and a
        /// "spear_range_speed" value of 0.25 give 10, for a total of 50.
        /// </summary>
        protected override float GetExtraRange()
        {
            return Controller.WeaponAttackState.WeaponStats.BaseAttackRange * LocalPlayerFlags.GetFlagValue1("spear_range_speed", 0);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (!Controller.WeaponAttackState.Validate())
            {
                TransitionNormal.Invoke();
                return;
            }

            if (!_hasDoneAttack && Timer <= 0)
            {
                if (!CanCast())
                {
                    PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NotEnoughEnergy"));
                    TransitionNormal.Invoke();
                    return;
                }

                Timer = _timeForEachAttack;
                _attackCounter++;
                // Every tick resets Timer, and the hit that reaches MaxAttackCounter is marked
                // final before it is cast.
                _hasDoneAttack = _attackCounter >= MaxAttackCounter;
                Cast();

                if (_hasDoneAttack)
                {
                    // After the final hit, the wind-down is one tick plus 0.15 s, which is 0.25 s.
                    // The buffers are cleared so that only inputs made during the wind-down count.
                    Timer = _timeForEachAttack + 0.15f;

                    ShieldIsBuffered = false;
                    DashIsBuffered = false;
                    AttackIsBuffered = false;
                }
            }
            else if (Timer <= 0)
            {
                // The stance wraps as in the shield state: any value above 0 resets to 0,
                // otherwise a 0.25 s window opens for the next stance.
                AttackStanceState++;
                if (AttackStanceState > 0)
                    AttackStanceState = 0;
                else
                    Controller.AttackNewStateTimer = 0.25f;
                // Standing still allows a follow-up after 0.05 s, while moving imposes the full
                // calculated swing cooldown.
                Controller.AttackCooldown = Controller.GetInputMovementDelta() == Vector2.Zero ? 0.05f : Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer);

                DoBufferedTransitions();
            }
        }
    }
}
