/*
 * Fires the secondary bow attack, a cone of arrows, in a single step. OnEnter clears any full
 * charge and shoots through TryShootBow, which casts the arrow cone spell and then consumes up to
 * three arrows from the equipment ammo slots. It then stops the player, locks facing, sets a 0.5
 * secondary cooldown and reports the shot to PlayerActionService and the controller. Update always
 * ends with a transition to dash or normal.
 */
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Input;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat.Spells;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;
using DorleZa.Shared.Helpers;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class BowSecondaryState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionDash;

    /// <summary>
    /// Set only in Update, and cleared at the end of each Update and in OnEnter.
    /// </summary>
    protected bool DashIsBuffered;

    public BowSecondaryState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, nameof(BowSecondaryState), nameof(NormalState));
        _transitionDash = new PlayerTransition(stateMachine, nameof(BowSecondaryState), nameof(DashState));
    }

    public override bool CheckCanEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
            return false;

        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Bow, 3))
        {
            CalratecUI.PlayerWarningMessage.Add(Shared.Text.StringDefinitions.GetString("Player_NoAmmo"));
            return false;
        }
        return true;
    }


    public override void OnEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

        DashIsBuffered = false;
        Entity.Direction = Controller.ActionDirection;

        // A full charge carried in is cleared here with an interface sound; the cone cast does not
        // read it.
        if (Controller.AttackIsFullyCharged)
        {
            Controller.AttackIsFullyCharged = false;
            Entity.EmitSoundOneShot("event:/interface/navigate");
        }

        // Both failure paths in TryShootBow come before the cast, so nothing is cast or consumed,
        // and the state returns to normal before any movement lock.
        if (!TryShootBow())
        {
            _transitionNormal.Invoke();
            return;
        }

        // Both the physics acceleration and the entity velocity are zeroed, so the player stops in
        // place for the shot.
        Entity.System.General[Entity.Eid].Accelerate(Vector2.Zero);
        Entity.Velocity = Vector3.Zero;
        Controller.LockDirection = true;
        Controller.SecondaryCooldown = 0.5f;

        PlayerActionService.SendBowShoot(BowAttackVariant.Cone, Controller.ActionDirection);
        Controller.OnBowShoot(BowAttackVariant.Cone, Controller.ActionDirection);
        Controller.OnAttackCast(new(WeaponTypeEnum.BowCone, Controller.WeaponAttackState.Item.BaseDataId));
    }

    public override void OnLeave()
    {
        Controller.SoftLockDir = false;
    }

    public override void Update(GameTime gameTime)
    {
        Timer -= Entity.Fdt;

        // The dash key only counts when Timer is at or below 0.1. A fresh press buffers regardless
        // of CheckDash, and the line below checks CheckDash again before dashing.
        if (Timer <= 0.1)
        {
            if (PlayerControllerKeyBinds.BindDash.Pressed() || PlayerControllerKeyBinds.BindDash.Held() && AttackState.CheckDash(Entity))
            {
                DashIsBuffered = true;
            }
        }

        // Either branch transitions, so this state never stays active past this Update.
        if (DashIsBuffered && AttackState.CheckDash(Entity))
            _transitionDash.Invoke();
        else
            _transitionNormal.Invoke();

        DashIsBuffered = false;
    }

    /// <summary>
    /// Returns false, without casting or consuming, when the equipment inventory or a bow ammo item
    /// is missing. Otherwise it casts with the first ammo item found and consumes arrows
    /// afterwards, returning true even when Cast gave up early.
    /// </summary>
    private bool TryShootBow()
    {
        if (!GameState.TryGetLocalPlayerEquipmentInventory(out SimpleInventory inventory))
            return false;

        ItemInstanceModel? ammoItem = PlayerEquipmentHelper.GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum.Bow);
        if (ammoItem == null)
            return false;

        Cast(ammoItem);

        // Each of the three arrows independently has a chance equal to the sum of the two
        // "arrow_not_consume" flag values of not being consumed. With a sum of 0.25, each arrow is
        // saved one time in four; a sum of 1 or more saves all three.
        var amount = 3;
        for (int i = 0; i < 3; i++)
        {
            if (Globals.Random.NextSingle() < LocalPlayerFlags.GetFlagValue1("arrow_not_consume") +
                LocalPlayerFlags.GetFlagValue1("arrow_not_consume_2"))
                amount--;
        }

        // Ammo is drawn only from equipment slots 11 to 14, passed to ExpendAmmo in that order.
        ItemInstanceManager.ExpendAmmo([
            inventory.Model.InventorySlots[11],
            inventory.Model.InventorySlots[12],
            inventory.Model.InventorySlots[13],
            inventory.Model.InventorySlots[14]
        ], amount, WeaponTypeEnum.Bow);

        return true;
    }

    /// <summary>
    /// Builds an arrow cone spell from the bow stats and the arrow's own weapon stats, with the
    /// last two arguments each 1 plus the first value of "bow_range_and_speed" (0.2 gives 1.2). It
    /// then casts the on-use spells and the cone. The cone starts 10.1 above the caster on the
    /// third axis, hits only enemies, and takes its type args from the spell itself.
    /// </summary>
    public void Cast(ItemInstanceModel arrowItem)
    {
        WeaponStats w = Controller.WeaponAttackState.WeaponStats;
        WeaponSpellsData weaponStatSpell = SharedWeaponSpellHelper.CreateArrowConeSpell(
            w, arrowItem.Data.Equippable.WeaponStats, 
            WeaponScalingHelper.GetAttackBonusScaleForType(w.Class.Type),
            0.6f, 
            w.Class.SkillId,
            1f + LocalPlayerFlags.GetFlagValue1("bow_range_and_speed"),
            1f + LocalPlayerFlags.GetFlagValue1("bow_range_and_speed"));
        
        SpellDataModel spell = weaponStatSpell.Spell;
        // Knockback is set to the bow's base value, replacing whatever the helper computed.
        spell.AttackSpellArgs.BaseKnockback = w.BaseKnockback;

        if (weaponStatSpell.OnUseSpells != null)
        {
            foreach (OnUseSpell onUseSpell in weaponStatSpell.OnUseSpells)
            {
                SpellManager.CastSpell(
                    onUseSpell.SpellId,
                    Entity.Position, 
                    Controller.ActionDirection,
                    Entity,
                    null,
                    null,
                    null,
                    GameState.CurrentWorld.Id,
                    onUseSpell.Target == Target.Self ? Entity.Id : null);
            }
        }

        var arg = SpellManager.CreateSpellArgs(spell, Entity, w.Class.SkillId);
        if (arg == null)
        {
            WarningHelper.Warning("BowShootingState: Failed creating CastSpellArgs");
            return;
        }

        SpellCastingContext spellCastingContext = new SpellCastingContext()
        {
            CastingEntity = Entity,
            Direction = Controller.ActionDirection,
            Spell = spell,
            Position = Entity.Position + new Vector3(0, 0, 10.1f),
            SpellTypeArgs = spell.SpellTypeArgs
        };

        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spell, spellCastingContext, 
            arg, GameState.CurrentWorld.Id, ProjectileHitFlags.Enemies, true);
    }
}
