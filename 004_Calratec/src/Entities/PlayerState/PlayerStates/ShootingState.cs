/*
 * Fires one crossbow bolt on each entry and keeps the player in place until the shot's downtime
 * runs out. Entry needs a valid weapon attack state, crossbow ammo and enough energy. OnEnter
 * shoots through TryShootCrossbow, which casts the arrow spell, usually uses up one ammo item and
 * sets two timers. Update counts both timers down. When Timer expires, the leftover
 * FullCooldownTimer is added to the cooldown of whichever button fired, and the state returns to
 * NormalState.
 */
using System;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Spells.Offensive;
using Calratec.GameModels.Services;
using Calratec.GameModels;
using Calratec.Graphics.VFX;
using Calratec.CalratecUI;
using Shared.Combat;
using Shared.Models.Items;
using Shared.Models.Spells;
using Microsoft.Xna.Framework;
using Calratec.Database;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Text;
using Shared.Aura.Args;

using DorleZa.Shared.Helpers;
using Calratec.Graphics;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class ShootingState(PlayerController playerController, PlayerStateMachine stateMachine)
    : PlayerState(playerController)
{
    protected readonly SingleProjectileAttackSpell Spell = new();
    private readonly PlayerTransition _transitionNormal = new(stateMachine, nameof(ShootingState), nameof(NormalState));

    /// <summary>
    /// The full swing cooldown; Timer can be shortened by a flag, and whatever is left of this
    /// value when Timer ends is added to the button cooldown.
    /// </summary>
    public float FullCooldownTimer;

    public override bool CheckCanEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
        {
            return false;
        }
        
        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Crossbow))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NoAmmo"));
            return false;
        }

        var energyCost = GetEnergyCost();
        if (Entity.Energy < energyCost)
        {
            FloatingTextSystem.AddNewMissingEnergyText(energyCost, Entity);
            return false;
        }

        return true;
    }

    protected float GetEnergyCost()
    {
        // Weapon cost plus the stat, reduced by the flag's fraction; e.g. 10 + 2 with a flag value
        // of 0.25 costs 9.
        return (Controller.WeaponAttackState.WeaponStats.EnergyCost
                + Entity.Stats.Get("WeaponEnergyCost")) * (1 - LocalPlayerFlags.GetFlagValue1("crossbow_energy_cost", 0));
    }

    public override void OnEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }
        
        Entity.Direction = Controller.ActionDirection;

        if (!TryShootCrossbow())
        {
            _transitionNormal.Invoke();
            return;
        }

        // Momentum is stopped and direction locked only after a successful shot.
        Entity.System.General[Entity.Eid].Accelerate(Vector2.Zero);
        Entity.Velocity = Vector3.Zero;
        Controller.LockDirection = true;
        
        PlayerActionService.SendFireHandCrossbow();
        Controller.OnFireHandCrossbow();
        Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.Crossbow, Controller.WeaponAttackState.Item.BaseDataId));
    }

    public override void OnLeave()
    {
        // Only SoftLockDir is cleared here; the LockDirection set on entry is not touched.
        Controller.SoftLockDir = false;
    }

    public override void Update(GameTime gameTime)
    {
        Timer -= Entity.Fdt;
        FullCooldownTimer -= Entity.Fdt;
        
        // Exit the state when animation ends
        if (Timer <= 0)
        {
            // Example: a cooldown of 1.0 with crossbow_downtime 0.3 gives Timer 0.7; when Timer
            // expires, FullCooldownTimer is about 0.3, so the button cooldown becomes 1.0 + 0.3.
            // Any other button throws.
            switch (Controller.WeaponAttackState.Button)
            {
                case AttackButton.MainHandLeftClick:
                    Controller.AttackCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer) + FullCooldownTimer;
                    break;
                case AttackButton.OffHandRightClick:
                    Controller.SecondaryCooldown = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer) + FullCooldownTimer;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            _transitionNormal.Invoke();
        }
    }

    private bool TryShootCrossbow()
    {
        var arrowItem = PlayerEquipmentHelper.GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum.Crossbow);
        if (arrowItem == null)
        {
            return false;
        }

        // The cast happens before the ammo decision, so a shot fires even with the last arrow.
        Cast(arrowItem);

        // Ammo is kept when a random value in [0,1) is at or below the two flags' sum; e.g. 0.1
        // and 0.15 keep it about a quarter of the time.
        if (Globals.Random.NextSingle() > LocalPlayerFlags.GetFlagValue1("arrow_not_consume", 0) + LocalPlayerFlags.GetFlagValue1("arrow_not_consume_2", 0))
        {
            ItemInstanceManager.Expend(arrowItem, 1);
        }

        // Timer is derived from the full cooldown, shortened by the flag's fraction.
        FullCooldownTimer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer);
        Timer = FullCooldownTimer * (1 - LocalPlayerFlags.GetFlagValue1("crossbow_downtime", 0));
        return true;
    }

    public void Cast(ItemInstanceModel arrowItem)
    {
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }
        
        // Energy is charged before the spell args are built, so a failed cast still costs energy.
        Entity.Energy -= GetEnergyCost();

        (SpellEvent, string, Target)[]? modifiers = null;
        
        if (LocalPlayerFlags.HasFlag("crossbow_hit_speed"))
        {
            // With the flag, the arrow spell gets one OnHit chain entry aimed at the shooter.
            modifiers =
            [
                (SpellEvent.OnHit, "favour:crossbow_hit_speed", Target.Self)
            ];
        }
        
        var weaponStats = Controller.WeaponAttackState.WeaponStats;
        // Built from both the crossbow's stats and the ammo's weapon stats, scaled by the attack
        // bonus and skill of the crossbow's class.
        var spell = SharedWeaponSpellHelper.CreateArrowSpell(weaponStats, arrowItem.Data.Equippable.WeaponStats, WeaponScalingHelper.GetAttackBonusScaleForType(weaponStats.Class.Type), 1, weaponStats.Class.SkillId, spellChain: modifiers);
        var spellModel = spell.Spell;
        spellModel.AttackSpellArgs.BaseKnockback = weaponStats.BaseKnockback;
        if (spell.OnUseSpells != null)
        {
            foreach (var s in spell.OnUseSpells)
            {
                SpellManager.CastSpell(s.SpellId, Entity.Position, Controller.ActionDirection, Entity,
                    null, null, null, GameState.CurrentWorld.Id, s.Target == Shared.Aura.Args.Target.Self ? Entity.Id : null);
            }
        }
        
        var castSpellArgs = SpellManager.CreateSpellArgs(spellModel, Entity, weaponStats.Class.SkillId);
        if (castSpellArgs == null)
        {
            DorleZa.Shared.Helpers.WarningHelper.Warning("ShootingState: Failed creating CastSpellArgs");
            return;
        }
        
        // The projectile starts 10.1 units above the entity, aimed along the action direction, and
        // uses the spell's own type args.
        var castingContext = new SpellCastingContext
        {
            CastingEntity = Entity,
            Direction = Controller.ActionDirection,
            Spell = spellModel,
            Position = Entity.Position + new Vector3(0, 0, 10.1f),
            SpellTypeArgs = spellModel.SpellTypeArgs
        };

        // Only physical targets can be hit by the arrow.
        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spellModel, castingContext, castSpellArgs,
            GameState.CurrentWorld.Id, canHit: ProjectileHitFlags.Physical, true);
    }
}
