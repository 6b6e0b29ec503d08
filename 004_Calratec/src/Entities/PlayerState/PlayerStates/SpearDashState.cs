/*
 * A player state for a spear dash that thrusts while it moves. Entry requires the "spear_dash"
 * flag, a valid weapon attack state and PlayerDashHandler's own check. OnEnter starts the dash
 * through PlayerDashHandler, applies the effects of whichever flags are set, sends the dash to the
 * network and the local controller, casts a cone attack and raises a "player-dashed" event. Update
 * lets PlayerDashHandler decide when the dash is over, then moves on to SpearHoldingState if
 * attack is still held and to NormalState otherwise. WindDownTime and DashDirection are read from
 * PlayerDashHandler after its OnEnter has run.
 */
using System;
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
    internal class SpearDashState : PlayerState
    { 
        /// <summary>
        /// Both transitions are built once in the constructor and name this state as the source, so
        /// the state machine must register the states under these class names.
        /// </summary>
        private readonly PlayerTransition _transitionNormal;
        private readonly PlayerTransition _transitionSpearHolding;

        public SpearDashState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
        {
            _transitionNormal = new PlayerTransition(stateMachine, nameof(SpearDashState), nameof(NormalState));
            _transitionSpearHolding = new PlayerTransition(stateMachine, nameof(SpearDashState), nameof(SpearHoldingState));
        }

        public override bool CheckCanEnter()
        {
            // All three checks must pass, and the flag is tested first, so the weapon and the dash
            // handler are not queried when the ability is not unlocked.
            if (!LocalPlayerFlags.HasFlag("spear_dash"))
                return false;
            if (!Controller.WeaponAttackState.Validate())
                return false;

            return PlayerDashHandler.CheckCanEnter(Entity);
        }

        public override void OnEnter()
        {
            // This runs before anything below reads PlayerDashHandler.WindDownTime,
            // PlayerDashHandler.DashDirection or this state's Timer.
            PlayerDashHandler.OnEnter(Entity, Controller);

            if(LocalPlayerFlags.HasFlag("tome_dash_energy"))
                AuraManager.TryApplyAuraToEntity("aura:favour:tome_dash_energy", Entity);

            if (LocalPlayerFlags.HasFlag("dash_invincibility"))
            {
                // The invincibility lasts for whatever Timer holds after the dash handler's
                // OnEnter. The two mask flags stop collisions with players and with hostile
                // projectiles.
                Entity.System.HealthComponent[Entity.Eid].InvincibiltyTimer = Timer;
                Entity.System.CollisionComponent[Entity.Eid].NoCollisionGroupMask.SetFlag(CollisionMasks.PLAYER);
                Entity.System.CollisionComponent[Entity.Eid].NoCollisionGroupMask.SetFlag(CollisionMasks.HOSTILE_PROJECTILE);
            }

            PlayerDashHandler.HandleFireDash(Entity, Controller);

            // The facing is reduced to an 8-way integer, and the same value goes to both calls
            // below so the sent dash and the local one match.
            var directVal = Entity.Direction.DirectionTo8IntDirection();

            PlayerActionService.SendSpearDash(directVal, PlayerDashHandler.WindDownTime, PlayerDashHandler.DashDirection);
            Controller.OnSpearDash(directVal, PlayerDashHandler.WindDownTime, PlayerDashHandler.DashDirection);

            // The attack is cast only after the dash has been announced, and the cape spells
            // follow it.
            Cast();

            if (LocalPlayerFlags.HasFlag("pyzifax_cape"))
                CastPyzifaxDash();
            if (LocalPlayerFlags.HasFlag("phoenix_cape"))
                CastPhoenixDash();

            Globals.Game.ClientEventBusManager.SendEvent("player-dashed", string.Empty);
        }

        /// <summary>
        /// Builds a cone attack from the current weapon stats with spear scaling. The "spear_dash"
        /// flag's first value, or 0.5 when it is unset, is passed as the fifth argument, and the
        /// spell lasts for the dash's wind-down time.
        /// </summary>
        public void Cast()
        {
            var spearSpell = SharedWeaponSpellHelper.CreateConeAttackSpell(
                Controller.WeaponAttackState.WeaponStats,
                null,
                WeaponScalingHelper.GetAttackBonusScaleForType(WeaponTypeEnum.SPEAR),
                null,
                LocalPlayerFlags.GetFlagValue1("spear_dash", 0.5f),
                "skill:spears",
                PlayerDashHandler.WindDownTime
            );
            
            var spearSpellData = spearSpell.Spell;
            // The projectile VFX id is cleared, so the cast carries no projectile visual.
            spearSpellData.ProjectileSpacVfxId = null;
        
            // On-use spells from the weapon are cast before the main attack. A Target of 0 passes
            // this entity's Id as the last argument, and any other Target passes null.
            if (spearSpell.OnUseSpells != null)
            {
                foreach (var onUseSpell in spearSpell.OnUseSpells)
                {
                    SpellManager.CastSpell(onUseSpell.SpellId, Entity.Position, Controller.ActionDirection, Entity, null, null, null, GameState.CurrentWorld.Id, onUseSpell.Target != 0 ? null : Entity.Id);
                }
            }

            var args = SpellManager.CreateSpellArgs(spearSpellData, Entity, Controller.WeaponAttackState.WeaponStats.Class.SkillId);
            // If spell args cannot be built, the on-use spells have already fired, but the main
            // cone and OnAttackCast are skipped.
            if (args == null)
            {
                WarningHelper.Warning("SpearDashState: Failed creating CastSpellArgs");
                return;
            }

            // The cone has fixed values that do not depend on weapon range: 30 units of range and
            // an angular width of 1.25663706144 rad, which is 0.4π or 72°, centred on the entity's
            // facing.
            var context = new SpellCastingContext()
            {
                CastingEntity = Entity,
                Direction = Entity.Direction,
                Spell = spearSpellData,
                Position = Entity.Position,
                SpellTypeArgs = new ConeAttackSpellArgs()
                {
                    RelativeCastPosition = new Vector3(0, 0, 1),
                    Range = 30,
                    AngularWidth = 1.25663706144f,
                    DistanceOffset = 0
                }
            };

            SpellManager.CastPlayerWeaponSpell(
                GameState.ProjectileSystem,
                spearSpellData,
                context,
                args,
                GameState.CurrentWorld.Id);

            Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.SPEAR, Controller.WeaponAttackState.Item.BaseDataId, false, true));
        }

        /// <summary>
        /// Casts the bladestorm spell with direction 0. It then plays a whirlwind animation flat on
        /// the horizontal plane, rotated to the entity's facing and scaled to 0.875.
        /// </summary>
        private void CastPyzifaxDash()
        {
            SpellManager.CastSpell("item:pyzifax:bladestorm", Entity.Position, 0, Entity, null, null, null, Entity.WorldId);
            VfxPlayer.PlaySpacAnimation("vfx_swordslash", "whirlwind", Entity, new SpacRenderingArgs()
            {
                Angle = Entity.Direction.DirectionToAngle(),
                Scale = 0.875f,
                Horizontal3DPlane = true,
                DepthOffset = 0f,
                AllowAngleOverride = false,
                Is3D = false,
                TintColor = Vector4.One,
                Offset = Vector3.Zero,
                Flip = false
            });
        }

        /// <summary>
        /// The fireline is aimed along the facing after it has been snapped to one of 8 directions.
        /// </summary>
        private void CastPhoenixDash()
        {
            var dir = Entity.Direction.DirectionTo8Direction();
            SpellManager.CastSpell("spell:phoenix_cape:fireline", Entity.Position, dir, Entity, null, null, null, Entity.WorldId);
        }

        public override void OnLeave()
        {
            PlayerDashHandler.OnLeave(Entity, Controller);
        }

        /// <summary>
        /// Returns 1 - 4(x - 0.5)², a parabola that is 0 at x = 0 and x = 1 and peaks at 1 when x =
        /// 0.5. For example, x = 0.25 gives 1 - 4·0.0625 = 0.75.
        /// </summary>
        public static float GetVal(float x)
        {
            var a = 2.0;
            var b = 4.0;
            var c = 1.0;
  
            return (float)(c * (1.0 - b * Math.Pow(x - 0.5f, a)));
        }

        public override void Update(GameTime gameTime)
        {
            // Holding attack when the dash ends leads straight into a spear charge, and releasing
            // it ends the sequence in NormalState.
            if (PlayerDashHandler.UpdateAndCheckIfShouldTransition(Entity))
            {
                if(PlayerControllerKeyBinds.BindAttack.Held())
                    _transitionSpearHolding.Invoke();
                else
                    _transitionNormal.Invoke();
            }
        }
    }
}
