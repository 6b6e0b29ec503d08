/*
 * Runs a dash made while a shield is in the off hand. Entry checks both the dash rules and the
 * shield's energy cost. Entering turns the shield on, announces the dash and casts a cone attack.
 * Each frame then drains energy until the dash handler reports the dash is over. The state owns
 * its own ShieldHandler, which gets every hit taken while dashing and, if a block leaves energy
 * too low, sends the player to NormalState. When the dash ends, control goes back to
 * SpearShieldState if that was the previous state, and to ShieldState otherwise.
 */
using Shared.Models.Items;
using Shared.Helpers;
using System;
using System.Linq;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Spells.Offensive;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Helpers;
using Shared.Combat;
using Shared.Entity.Components;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class ShieldDashState : PlayerState
{
    private readonly ShieldHandler _shieldHandler;
    private readonly PlayerTransition _transitionShield;
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionShieldSpearState;
    /// <summary>
    /// Set in CheckCanEnter and read by Cast with a null-forgiving operator, so Cast relies on
    /// entry having been checked first; OnEnter reads the shield stats again on its own instead of
    /// using this field.
    /// </summary>
    private Shared.Models.Items.ShieldStats? _shieldStats;
    /// <summary>
    /// Captured on entry from the previous state name, so a dash started from SpearShieldState
    /// returns there when it ends.
    /// </summary>
    private bool _shouldGoToSpearShieldState;

    public ShieldDashState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionShield = new PlayerTransition(stateMachine, nameof(ShieldDashState), nameof(ShieldState));
        _transitionShieldSpearState = new PlayerTransition(stateMachine, nameof(ShieldDashState), nameof(SpearShieldState));
        _transitionNormal = new PlayerTransition(stateMachine, nameof(ShieldDashState), nameof(NormalState));
        // The handler's stance-break callback goes to NormalState, so a block that drains energy
        // below the threshold ends the dash early.
        _shieldHandler = new ShieldHandler(playerController, _transitionNormal.Invoke);
    }

    public override bool CheckCanEnter()
    {
        if (!PlayerDashHandler.CheckCanEnter(Entity))
        {
            return false;
        }

        // A missing off-hand item, missing equippable data or missing shield stats all give null
        // here and block entry.
        var shieldStats = PlayerEquipmentHelper.GetOffHandWeapon()?.Data.Equippable?.ShieldStats;
        if (shieldStats == null)
        {
            return false;
        }

        _shieldStats = shieldStats;
        // CanTurnOn waives the energy check when chaining from another shield state; otherwise it
        // shows missing-energy text and refuses when energy is below EnterCost.
        return _shieldHandler.CanTurnOn(shieldStats);
    }

    public override void OnEnter()
    {
        PlayerDashHandler.OnEnter(Entity, Controller);
        // Read here because, once the machine has switched into this state, PreviousStateName
        // names the state being left.
        _shouldGoToSpearShieldState = Controller.StateMachine.PreviousStateName == nameof(SpearShieldState);

        if (LocalPlayerFlags.HasFlag("tome_dash_energy"))
        {
            AuraManager.TryApplyAuraToEntity("aura:favour:tome_dash_energy", Entity);
        }
        if (LocalPlayerFlags.HasFlag("dash_invincibility"))
        {
            // With this flag, the invincibility timer takes the current value of this state's
            // Timer, and projectile and offensive collisions are masked off.
            Entity.System.HealthComponent[Entity.Eid].InvincibiltyTimer = Timer;
            Entity.System.CollisionComponent[Entity.Eid].NoCollisionGroupMask
                .SetFlag(CollisionMasks.Projectile | CollisionMasks.Offensive);
        }

        PlayerDashHandler.HandleFireDash(Entity, Controller);


        // If the shield is gone by this point, the state leaves for NormalState before any shield
        // message is sent or attack cast; the fire-dash handling above has already run.
        var shieldStats = PlayerEquipmentHelper.GetOffHandWeapon()?.Data.Equippable?.ShieldStats;
        if (shieldStats == null)
        {
            _transitionNormal.Invoke();
            return;
        }

        // TurnOn charges EnterCost only when not chaining from a shield state, and it resets the
        // time counter so that an early block in the dash can count as perfect.
        _shieldHandler.TurnOn(shieldStats);
        // The facing is reduced to one of eight integer directions for the network message and the
        // controller callback.
        var direction = Entity.Direction.DirectionTo8IntDirection();
        // Both branches pass the same data; only the message type and the final flag differ, and
        // the flag marks a spear-shield dash.
        if (_shouldGoToSpearShieldState)
        {
            PlayerActionService.SendShieldDashSpear(direction, PlayerDashHandler.WindDownTime, PlayerDashHandler.DashDirection);
            Controller.OnShieldDash(direction, PlayerDashHandler.WindDownTime, PlayerDashHandler.DashDirection, true);
        }
        else
        {
            PlayerActionService.SendShieldDash(direction, PlayerDashHandler.WindDownTime,
                PlayerDashHandler.DashDirection);
            Controller.OnShieldDash(direction, PlayerDashHandler.WindDownTime, PlayerDashHandler.DashDirection, false);
        }
        // Cast fires the shield cone attack and depends on the _shieldStats stored by
        // CheckCanEnter.
        Cast();

        if (LocalPlayerFlags.HasFlag("pyzifax_cape"))
        {
            CastPyzifaxDash();
        }

        if (LocalPlayerFlags.HasFlag("phoenix_cape"))
        {
            CastPhoenixDash();
        }

        // Raises a client event that a dash happened, with an empty payload.
        Globals.Game.ClientEventBusManager.SendEvent("player-dashed", string.Empty);
    }

    private void CastPyzifaxDash()
    {
        // Cast at the entity's position with direction 0 and no extra targets, in the entity's
        // world.
        SpellManager.CastSpell("item:pyzifax:bladestorm", Entity.Position, 0, Entity, null, null, null, Entity.WorldId);

        // The whirlwind animation is drawn flat on the horizontal plane, rotated to the entity's
        // facing, at 0.875 scale and untinted.
        VfxPlayer.PlaySpacAnimation("vfx_swordslash", "whirlwind", Entity, new SpacRenderingArgs
        {
            Angle = Entity.Direction.DirectionToAngle(),
            Scale = .875f,
            Horizontal3DPlane = true,
            DepthOffset = 0,
            AllowAngleOverride = false,
            Is3D = false,
            TintColor = Vector4.One,
            Offset = Vector3.Zero,
            Flip = false
        }, 1);
    }

    private void CastPhoenixDash()
    {
        // Unlike the bladestorm cast, this one is aimed along the entity's eight-way facing.
        SpellManager.CastSpell("spell:phoenix_cape:fireline", Entity.Position, Entity.Direction.DirectionTo8Direction(), Entity,
            null, null, null, Entity.WorldId);
    }

    public override void OnLeave()
    {
        PlayerDashHandler.OnLeave(Entity, Controller);
    }

    public override void Update(GameTime gameTime)
    {
        // Advances the shield-up time, which decides whether the first block counts as perfect.
        _shieldHandler.Update(Entity.Fdt);

        if (Entity.Mask.HasFlags(Shared.Entity.Components.Component.Player))
        {
            // Only entities with the Player component drain, at 0.8 times their EnergyRegeneration
            // stat per unit of Fdt; e.g. a regeneration of 10 drains 8 per unit. The result is
            // clamped at zero.
            Entity.Energy -= Entity.Stats.Get("EnergyRegeneration") * Entity.Fdt * .8f;
            Entity.Energy = Math.Max(Entity.Energy, 0);
        }

        // On the frame the dash handler reports the end, the next state is entered and updated
        // within the same frame.
        if (PlayerDashHandler.UpdateAndCheckIfShouldTransition(Entity))
        {
            if (_shouldGoToSpearShieldState)
            {
                _transitionShieldSpearState.InvokeAndUpdate(gameTime);
                return;
            }

            _transitionShield.InvokeAndUpdate(gameTime);
        }
    }

    /// <summary>
    /// Hits taken mid-dash go to the shield handler, which may block them.
    /// </summary>
    public override void OnDamaged(Shared.Combat.DamageResult damageResult)
    {
        _shieldHandler.OnDamaged(damageResult);
    }

    public void Cast()
    {
        // The attack spell is built from the shield stats, the shield attack-bonus scaling, the
        // Shields skill and the dash wind-down time.
        var weaponSpell = Shared.Helpers.SharedWeaponSpellHelper.CreateShieldDashAttackSpell(
            _shieldStats!,
            WeaponScalingHelper.GetAttackBonusScaleForType(WeaponTypeEnum.Shield), 1, CharacterSkillsHelper.Shields,
            PlayerDashHandler.WindDownTime);
        var spell = weaponSpell.Spell;
        spell.AttackSpellArgs.DamageVfx = DamageVfxType.Swords;
        
        if (weaponSpell.OnUseSpells != null)
        {
            foreach (var s in weaponSpell.OnUseSpells)
            {
                // On-use spells aimed at Self get the entity's own id as their target; the others
                // get none.
                SpellManager.CastSpell(s.SpellId, Entity.Position, Controller.ActionDirection, Entity,
                    null, null, null, GameState.CurrentWorld.Id, s.Target == Shared.Aura.Args.Target.Self ? Entity.Id : null);
            }
        }
        
        
        var castSpellArgs = SpellManager.CreateSpellArgs(spell, Entity, CharacterSkillsHelper.Shields);
        // Without spell args, only a warning is logged: the cone attack and the attack-cast
        // callback are skipped, though the on-use spells have already been cast.
        if (castSpellArgs == null)
        {
            DorleZa.Shared.Helpers.WarningHelper.Warning("ShieldDashState: Failed creating CastSpellArgs");
            return;
        }
        
        // The cone starts one unit up on the z axis, reaches 26 units and gets half the
        // strong-block arc size as its width; e.g. a StrongBlockArcSize of 1.2 gives 0.6.
        var castingContext = new Shared.Combat.Spells.Casting.SpellCastingContext
        {
            CastingEntity = Entity,
            Direction = Entity.Direction,
            Spell = spell,
            Position = Entity.Position,
            SpellTypeArgs = new Shared.Combat.Spells.Parameters.ConeAttackSpellArgs
            {
                RelativeCastPosition = new Vector3(0, 0, 1),
                Range = 26,
                AngularWidth = _shieldStats!.StrongBlockArcSize/2,
                DistanceOffset = 0,
            }
        };
        
        // Only physical targets can be hit by the cone.
        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spell, castingContext, castSpellArgs,
            GameState.CurrentWorld.Id, canHit: Shared.Models.Spells.ProjectileHitFlags.Physical, false);
        
        // Reports a shield attack to the controller, using the item id held by WeaponAttackState.
        Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.Shield,
            Controller.WeaponAttackState.Item.BaseDataId, false, true));
    }
}
