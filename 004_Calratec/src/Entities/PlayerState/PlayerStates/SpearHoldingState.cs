/*
 * A spear charge state: while attack is held, the player moves slowly toward the aim and a
 * countdown runs until the attack is fully charged. Full charge is marked by the
 * "aura:special:player_sledgehammer_buff" aura, and Controller.AttackIsFullyCharged mirrors it.
 * Releasing attack goes to SpearSpecialState when fully charged and to NormalState otherwise.
 * Pressing dash with the "spear_dash" flag goes to SpearDashState. Every path out of the state
 * removes the aura, and OnLeave removes it again.
 */
using Calratec.UI;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using StbImageSharp;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Collision;
using LiteNetLib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Calratec.Input;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Entity.Components;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Text;

namespace Calratec.Entities.PlayerState.PlayerStates
{
    public class SpearHoldingState : PlayerState
    {
        private readonly PlayerTransition _transitionNormal;
        private readonly PlayerTransition _transitionSpearSpecial;
        private readonly PlayerTransition _transitionSpearDash;

        /// <summary>
        /// _isFullAttack is true once the charge has completed, or from entry if the aura was
        /// already on the entity.
        /// </summary>
        private bool _checkDashHeld = false;

        private bool _isFullAttack = false;

        public SpearHoldingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
        {
            _transitionNormal = new PlayerTransition(stateMachine, nameof(SpearHoldingState), nameof(NormalState));
            _transitionSpearSpecial = new PlayerTransition(stateMachine, nameof(SpearHoldingState), nameof(SpearSpecialState));
            _transitionSpearDash = new PlayerTransition(stateMachine, nameof(SpearHoldingState), nameof(SpearDashState));
        }

        public override bool CheckCanEnter()
        {
            // Entry is always allowed, and OnEnter does the weapon check, sending the player back
            // to NormalState if it fails.
            return true;
        }

        public override void OnEnter()
        {
            if (!Controller.WeaponAttackState.Validate())
            {
                AuraManager.TryRemoveAuraFromEntity("aura:special:player_sledgehammer_buff", null, Entity);
                _transitionNormal.Invoke();
                return;
            }

            // An entity that already carries the aura starts fully charged and skips the
            // countdown.
            _isFullAttack = AuraManager.EntityHasAura("aura:special:player_sledgehammer_buff", Entity);

            Controller.AttackIsFullyCharged = _isFullAttack;
            PlayerActionService.SendSpearHolding();
            Controller.OnSpearHolding();

            // The charge time is the calculated cooldown for twice the swing timer, scaled by (1 -
            // "spear_charge_speed" value 1). For example, a calculated 1.2 s with a flag value of
            // 0.25 gives 0.9 s. A flag value of 1 or more makes charging complete on the first
            // countdown frame.
            Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer * 2) * (1 - LocalPlayerFlags.GetFlagValue1("spear_charge_speed", 0));
        }

        public override void OnLeave()
        {
            AuraManager.TryRemoveAuraFromEntity("aura:special:player_sledgehammer_buff", null, Entity);
        }

        public override void OnDamaged(DamageResult damageResult)
        {
            base.OnDamaged(damageResult);
        }

        public override void Update(GameTime gameTime)
        {
            // Movement runs at half speed plus the "spear_range_speed" flag's second value, and
            // facing then follows the aim each frame.
            PlayerStateHelper.UpdateMovement(Entity, Controller, 0.5f + LocalPlayerFlags.GetFlagValue2("spear_range_speed", 0));

            Entity.Direction = Controller.ActionDirection;

            // The weapon is checked again every frame, so unequipping mid-charge drops the charge.
            if (!Controller.WeaponAttackState.Validate())
            {
                AuraManager.TryRemoveAuraFromEntity("aura:special:player_sledgehammer_buff", null, Entity);
                _transitionNormal.Invoke();
                return;
            }

            // A dash is checked before release, so pressing dash in the same frame as releasing
            // attack dashes instead of attacking.
            if (LocalPlayerFlags.HasFlag("spear_dash") && PlayerControllerKeyBinds.BindDash.Pressed())
            {
                _transitionSpearDash.Invoke();
                return;
            }

            if (PlayerControllerKeyBinds.BindAttack.Up())
            {
                // The aura is removed before the transition, so SpearSpecialState never sees it.
                if (_isFullAttack)
                {
                    AuraManager.TryRemoveAuraFromEntity("aura:special:player_sledgehammer_buff", null, Entity);
                    _transitionSpearSpecial.Invoke();
                }
                else
                {
                    AuraManager.TryRemoveAuraFromEntity("aura:special:player_sledgehammer_buff", null, Entity);
                    _transitionNormal.Invoke();
                }
            }
            else if (!_isFullAttack)
            {
                Timer -= Entity.Fdt;
                if (Timer < 0)
                {
                    _isFullAttack = true;
                    Controller.AttackIsFullyCharged = true;
                    AuraManager.TryApplyAuraToEntity("aura:special:player_sledgehammer_buff", Entity);
                }
            }
        }
    }
}
