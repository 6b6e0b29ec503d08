/*
 * Fires one arrow from the local player's bow, then hands control back on the next Update. Entry
 * checks the weapon state and arrow supply, copies the charge values from PlayerController and
 * clears its full-charge flag. It then shoots through TryShootBow, which casts the arrow spell and
 * may spend one arrow. A successful shot stops the player, locks facing, and reports the shot to
 * PlayerActionService and to the controller's callbacks. Update always leaves: to DashState when a
 * dash is buffered and allowed, otherwise to NormalState.
 */
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using Calratec.CalratecUI;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.Input;
using Calratec.Sound;
using Shared.Aura.Args;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Text;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class BowShootingState : PlayerState
{
    /// <summary>
    /// Set in Update from dash input and cleared both on entry and at the end of every Update, so
    /// it never carries from one frame to the next.
    /// </summary>
    protected bool DashIsBuffered;

    private readonly PlayerTransition _transitionDash;
    private readonly PlayerTransition _transitionNormal;

    /// <summary>
    /// Copied in OnEnter; Cast reads this copy because OnEnter clears
    /// Controller.AttackIsFullyCharged before the shot.
    /// </summary>
    private bool _isFullAttack;
    /// <summary>
    /// Cast turns this pair into chargeRatio = 1 - _chargeLeft / _startTimer whenever _chargeLeft
    /// is still positive.
    /// </summary>
    private float _chargeLeft;
    private float _startTimer;

    public BowShootingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new(stateMachine, nameof(BowShootingState), nameof(NormalState));
        _transitionDash = new(stateMachine, nameof(BowShootingState), nameof(DashState));
    }

    /// <summary>
    /// Only reads IsValid without calling Validate; the missing-arrow case also shows the player a
    /// warning.
    /// </summary>
    public override bool CheckCanEnter()
    {
        if (!Controller.WeaponAttackState.IsValid) return false;

        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Arrows))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NoAmmo"));
            return false;
        }

        return true;
    }

    public override void OnEnter()
    {
        // Validate is called here, unlike in CheckCanEnter; on failure the state drops back to
        // NormalState without firing or touching the charge values.
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

        DashIsBuffered = false;
        Entity.Direction = Controller.ActionDirection;

        // The flag is copied before it is cleared below, so Cast still sees a full charge while
        // the controller's next charge starts from false.
        _isFullAttack = Controller.AttackIsFullyCharged;
        _chargeLeft = Controller.BowChargeTimer;
        _startTimer = Controller.BowChargeStartTimer;

        if (Controller.AttackIsFullyCharged)
        {
            Controller.AttackIsFullyCharged = false;
            //charge was successful
            Entity.EmitSoundOneShot("event:/interface/navigate");
        }

        // The shot comes before movement is stopped or anything is sent, so a missing arrow leaves
        // with no network message or callback.
        if (!TryShootBow())
        {
            _transitionNormal.Invoke();
            return;
        }

        Entity.System.General[Entity.Eid].Accelerate(Vector2.Zero);
        Entity.Velocity = Vector3.Zero;
        Controller.LockDirection = true;
        // Non-full shots pass 0 as the BowAttackVariant, the enum's default value.
        PlayerActionService.SendBowShoot(_isFullAttack ? BowAttackVariant.FullCharge : 0, Controller.ActionDirection);
        Controller.OnBowShoot(_isFullAttack ? BowAttackVariant.FullCharge : 0, Controller.ActionDirection);
        Controller.OnAttackCast(new(WeaponTypeEnum.Bow, Controller.WeaponAttackState.Item.BaseDataId, false,
            false));
    }

    public override void OnLeave()
    {
        Controller.SoftLockDir = false;
    }

    public override void Update(GameTime gameTime)
    {
        //Timer is prep time
        Timer -= Entity.Fdt;

        // Dash input counts only once Timer is at or below 0.1; a held dash also needs CheckDash
        // to pass, while a fresh press is buffered regardless.
        if (Timer <= 0.1)
        {
            if (PlayerControllerKeyBinds.BindDash.Pressed() ||
                (PlayerControllerKeyBinds.BindDash.Held() && AttackState.CheckDash(Entity)))
            {
                DashIsBuffered = true;
            }
        }

        // Both branches leave the state, so it lasts a single Update; the dash is taken only if
        // CheckDash still allows it at this moment.
        if (DashIsBuffered && AttackState.CheckDash(Entity))
        {
            _transitionDash.Invoke();
        }
        else
        {
            _transitionNormal.Invoke();
        }

        DashIsBuffered = false;
    }

    private bool TryShootBow()
    {
        ItemInstanceModel? arrowItem = PlayerEquipmentHelper.GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum.Arrows);
        if (arrowItem == null) return false;

        // Cast runs before the ammo roll, so the arrow fires from the same item that may then be
        // spent.
        Cast(arrowItem);

        // The arrow is spent only when the random roll exceeds the sum of the two flag values, so
        // a larger sum makes spending less likely and a sum of zero spends it on any positive
        // roll.
        if (Globals.Random.NextSingle() >
            LocalPlayerFlags.GetFlagValue1("arrow_not_consume", 0) +
            LocalPlayerFlags.GetFlagValue1("arrow_not_consume_2", 0))
            ItemInstanceManager.Expend(arrowItem, 1);

        return true;
    }

    public void Cast(ItemInstanceModel arrowItem)
    {
        var stats = Controller.WeaponAttackState.WeaponStats;

        WeaponSpellsData spellId;

        // A full charge uses a fixed 1.25 multiplier and the true flag, and may first apply the
        // bow damage stack aura when the player holds that flag.
        if (_isFullAttack)
        {
            if (LocalPlayerFlags.HasFlag("bow_damage_stack"))
                AuraManager.TryApplyAuraToEntity("aura:favour:bow_damage_stack",
                    Entity,
                    isSpellCast: true);

            spellId = SharedWeaponSpellHelper.CreateArrowSpell(
                stats,
                arrowItem.Data.Equippable.WeaponStats,
                WeaponScalingHelper.GetAttackBonusScaleForType(stats.Class.Type),
                1.25f,
                stats.Class.SkillId,
                true);
        }
        else
        {
            if (_chargeLeft > 0)
            {
                // Example: _startTimer 1.0 and _chargeLeft 0.25 give ratio 0.75, so the multiplier
                // is Lerp(0.6, 0.9, 0.75) = 0.825 and the two trailing values are 0.75 and 0.3625,
                // each scaled by 1 plus the bow_range_and_speed flag value.
                float chargeRatio = 1 - (_chargeLeft / _startTimer);

                spellId = SharedWeaponSpellHelper.CreateArrowSpell(
                    stats,
                    arrowItem.Data.Equippable.WeaponStats,
                    WeaponScalingHelper.GetAttackBonusScaleForType(stats.Class.Type),
                    MathHelper.Lerp(0.6f, 0.9f, chargeRatio),
                    stats.Class.SkillId,
                    false,
                    MathHelper.Lerp(0.6f, 0.8f, chargeRatio) *
                    (1 + LocalPlayerFlags.GetFlagValue1("bow_range_and_speed")),
                    MathHelper.Lerp(0.25f, 0.4f, chargeRatio) *
                    (1 + LocalPlayerFlags.GetFlagValue1("bow_range_and_speed")));
            }
            else
            {
                // No charge time left without a full charge uses a fixed 1.1 and omits the two
                // trailing values.
                spellId = SharedWeaponSpellHelper.CreateArrowSpell(
                    stats,
                    arrowItem.Data.Equippable.WeaponStats,
                    WeaponScalingHelper.GetAttackBonusScaleForType(stats.Class.Type),
                    1.1f,
                    stats.Class.SkillId,
                    false);
            }
        }

        var spell = spellId.Spell;

        // A full charge doubles the weapon's base knockback on the arrow spell.
        spell.AttackSpellArgs.BaseKnockback = _isFullAttack ? stats.BaseKnockback * 2 : stats.BaseKnockback;

        if (spellId.OnUseSpells != null)
        {
            foreach (var arrowUse in spellId.OnUseSpells)
            {
                // Each on-use spell is cast from the player's position toward ActionDirection;
                // only Target.Self entries are aimed at the player's own id, and others get a null
                // target.
                SpellManager.CastSpell(
                    arrowUse.SpellId,
                    Entity.Position,
                    Controller.ActionDirection,
                    Entity,
                    itemData: null, overrideSpellTypeArgs: null, overrideAttackSpellArgs: null, worldId: GameState.CurrentWorld.Id,
                    target: arrowUse.Target == Target.Self ? Entity.Id : null,
                    canHit: ProjectileHitFlags.AcceptsOwnerOverride);
            }
        }

        var args = SpellManager.CreateSpellArgs(spell, Entity, stats.Class.SkillId);

        // Cast returns nothing, so TryShootBow cannot tell this early return from a finished cast.
        if (args == null)
        {
            WarningHelper.Warning("BowShootingState: Failed creating CastSpellArgs");
            return;
        }

        // The arrow starts 10.1 units above the entity's position on the z axis and flies along
        // ActionDirection.
        SpellCastingContext context = new()
        {
            CastingEntity = Entity,
            Direction = Controller.ActionDirection,
            Spell = spell,
            Position = Entity.Position + new Vector3(0, 0, 10.1f),
            SpellTypeArgs = spell.SpellTypeArgs,
        };

        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem,
            spell,
            context,
            args,
            worldId: GameState.CurrentWorld.Id,
            canHit: ProjectileHitFlags.AcceptsOwnerOverride);
    }
}
