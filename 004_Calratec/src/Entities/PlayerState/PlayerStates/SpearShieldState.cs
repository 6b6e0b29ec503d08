/*
 * A spear-and-shield guard state built on SpearAttackState. ShieldHandler keeps the shield raised
 * while the alt-attack button is held. Update has two modes chosen by _isAttacking. In guard mode,
 * movement is slowed after a 0.1 s pause, and attack input starts a thrust; releasing alt-attack
 * or shield-dashing leaves the state. In attack mode, the cast waits for animation frame 2, then
 * the swing cooldown runs out before the state returns to guard, dashes or goes to NormalState.
 * Energy drains while the entity is being hit by projectiles, and damage is handed to
 * ShieldHandler.
 */
using System;
using System.Linq;
using System.Text;
using Calratec.CalratecUI;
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
using Microsoft.Xna.Framework.Input;
using Calratec.Input;
using Microsoft.Xna.Framework.Audio;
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
    public class SpearShieldState : SpearAttackState
    {
        /// <summary>
        /// The callback given to ShieldHandler ends any attack in progress, marks it as done and
        /// returns to NormalState.
        /// </summary>
        private readonly ShieldHandler _shieldHandler;

        private readonly PlayerTransition _transitionNormal;
        private readonly PlayerTransition _transitionDash;
        private readonly PlayerTransition _transitionShieldDash;

        private bool _isAttacking;

        /// <summary>
        /// _stopTimer holds the time spent guarding, and movement stays stopped until it reaches
        /// 0.1 s. It is reset only when Controller.PlayedShieldReady is false, so otherwise an
        /// earlier value carries over.
        /// </summary>
        private float _stopTimer = 0;

        public SpearShieldState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController, stateMachine)
        {
            _transitionNormal = new PlayerTransition(stateMachine, nameof(SpearShieldState), nameof(NormalState));
            _transitionShieldDash = new PlayerTransition(stateMachine, nameof(SpearShieldState), nameof(ShieldDashState));
            _transitionDash = new PlayerTransition(stateMachine, nameof(SpearShieldState), nameof(DashState));
            _shieldHandler = new ShieldHandler(playerController, () =>
            {
                _isAttacking = false;
                HasDoneAttack = true;
                _transitionNormal.Invoke();
            });
        }

        /// <summary>
        /// Entry needs a valid weapon attack state, an off-hand item with ShieldStats, and
        /// ShieldHandler's approval for those stats.
        /// </summary>
        public override bool CheckCanEnter()
        {
            if (!Controller.WeaponAttackState.Validate())
                return false;

            var shieldStats = PlayerEquipmentHelper.GetOffHandWeapon()?.Data.Equippable?.ShieldStats;
            if (shieldStats == null)
                return false;

            if (!_shieldHandler.CanTurnOn(shieldStats))
                return false;

            return true;
        }

        public override void OnEnter()
        {
            // The off-hand shield is looked up again, and if it is missing the state falls back to
            // NormalState.
            var shieldStats = PlayerEquipmentHelper.GetOffHandWeapon()?.Data.Equippable?.ShieldStats;
            if (shieldStats == null)
            {
                _transitionNormal.Invoke();
                return;
            }

            _isAttacking = false;
            HasDoneAttack = false;

            Entity.Direction = Controller.ActionDirection;
            // Direction is the facing as a unit vector, and SpearAttackState's casting uses it.
            Direction = Entity.Direction.DirectionToVector2();
            Direction.Normalize();

            _shieldHandler.TurnOn(shieldStats);

            // Acceleration and velocity are zeroed so the guard starts from a standstill.
            Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
            Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;

            EnterOnlyShield();

            if (!Controller.PlayedShieldReady)
                _stopTimer = 0;
        }

        /// <summary>
        /// Sends the guard pose to the network and the local controller. Update also calls it to
        /// return to guard after a thrust without leaving the state.
        /// </summary>
        private void EnterOnlyShield()
        {
            PlayerActionService.SendHoldingShieldSpear();
            Controller.OnHoldingShieldSpear();
        }

        public override void Update(GameTime gameTime)
        {
            _shieldHandler.Update(Entity.Fdt);

            if(Entity.Mask.HasFlags(Component.RecentlyHitByProjectile))
            {
                // The drain per frame is EnergyRegeneration × Fdt × factor. For example, with a
                // regeneration of 10 and an Fdt of 0.016, it is 0.08 at factor 0.5, or 0.04 with
                // "shield_energy_reg". The result is then clamped at 0.
                Entity.Energy -= Entity.Stats.Get("EnergyRegeneration") * Entity.Fdt * (LocalPlayerFlags.HasFlag("shield_energy_reg") ? 0.25f : 0.5f);
                Entity.Energy = Math.Max(Entity.Energy, 0);
            }

            if (_isAttacking)
            {
                Timer -= Entity.Fdt;

                if (!HasDoneAttack)
                {
                    // Energy is checked every frame until the cast happens, not only when the
                    // attack starts.
                    if (!CanCast())
                    {
                        PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NotEnoughEnergy"));
                        TransitionNormal.Invoke();
                        return;
                    }

                    // The hit is delayed to animation frame index 2 or later, and Timer is then
                    // restarted as the swing cooldown that ends the attack phase.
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
                        // This steps the stance forward and wraps it: a stance of 0 becomes 1 and
                        // is reset to 0. A stance of -1 becomes 0 and starts the 0.25 s window for
                        // the next stance.
                        AttackStanceState++;
                        if (AttackStanceState > 0)
                            AttackStanceState = 0;
                        else
                            Controller.AttackNewStateTimer = 0.25f;
                        // Standing still allows the next attack after 0.05 s, while moving imposes
                        // the full calculated swing cooldown.
                        Controller.AttackCooldown = Controller.GetInputMovementDelta() == Vector2.Zero ? 0.05f : Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer);
                        _isAttacking = false;

                        // With alt-attack still down, the state drops back to guard in place.
                        // _isAttacking is already false, so the next Update runs guard mode.
                        if (PlayerControllerKeyBinds.BindAltAttack.Down())
                        {
                            EnterOnlyShield();
                            Entity.Direction = Controller.ActionDirection;
                            return;
                        }

                        if (PlayerControllerKeyBinds.BindDash.Held() && CheckDash(Entity))
                        {
                            _transitionDash.Invoke();
                            return;
                        }
                        _transitionNormal.Invoke();
                    }
                }
            }
            else
            {
                // A thrust needs attack to be down and Controller.AttackCooldown to have run out.
                if (PlayerControllerKeyBinds.BindAttack.Down() && Controller.AttackCooldown <= 0)
                {
                    // Anything other than a spear in the main hand leaves the guard.
                    if (PlayerEquipmentHelper.GetMainHandWeapon()?.Data.Equippable?.WeaponStats?.Class.Type != WeaponTypeEnum.SPEAR)
                    {
                        _transitionNormal.Invoke();
                        return;
                    }

                    // The attack state is pointed at the main-hand left click before CanCast, so
                    // the energy check uses the spear. If CanCast fails, the frame carries on as
                    // guard movement.
                    Controller.WeaponAttackState.Set(
                        PlayerEquipmentHelper.GetMainHandWeapon(),
                        AttackButton.MainHandLeftClick
                    );
                    
                    if (CanCast())
                    {
                        Attack();
                        return;
                    }
                }

                _stopTimer += Entity.Fdt;
                // After 0.1 s of guarding, the player can move at 0.45 speed, and before that
                // movement is forced to stop.
                if (_stopTimer >= 0.1f)
                    PlayerStateHelper.UpdateMovement(Entity, Controller, 0.45f);
                else
                    PlayerStateHelper.StopMovement(Entity, Controller);

                Entity.Direction = Controller.ActionDirection;

                if (PlayerControllerKeyBinds.BindAltAttack.Up())
                {
                    _transitionNormal.Invoke();
                    return;
                }

                if (LocalPlayerFlags.HasFlag("shield_double_tap"))
                { 
                    // With "shield_double_tap" set, a dash press goes to ShieldDashState, unless
                    // the left Windows key is down.
                    if (PlayerControllerKeyBinds.BindDash.Pressed() && !InputManager.Down(Keys.LeftWindows))
                    {
                        _transitionShieldDash.Invoke();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a thrust: motion is stopped, and variant First is sent to the network and the
        /// local controller. The range sent is the calculated attack range for base range plus
        /// extra range. The cast itself happens later in Update.
        /// </summary>
        private void Attack()
        {
            _isAttacking = true;
            HasDoneAttack = false;

            Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
            Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;

            PlayerActionService.SendSpearShieldAttack(TwoHandedPierceAttackVariant.First, Controller.ActionDirection, Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange()));
            Controller.OnSpearShieldAttack(TwoHandedPierceAttackVariant.First, Controller.ActionDirection, Entity.Stats.GetCalculatedWeaponAttackRange(Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange()));
        }

        /// <summary>
        /// Damage goes only to ShieldHandler, and base.OnDamaged is not called.
        /// </summary>
        public override void OnDamaged(DamageResult damageResult)
        {
            _shieldHandler.OnDamaged(damageResult);
        }
    }
}
