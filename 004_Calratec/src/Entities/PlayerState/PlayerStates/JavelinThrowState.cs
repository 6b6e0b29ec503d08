/*
 * Performs one javelin throw on entry, then waits out a cooldown before returning to NormalState.
 * CheckCanEnter requires a valid weapon attack state, at least one javelin in ammo and enough
 * energy. OnEnter checks the weapon again and faces the action direction. TryThrowJavelin then
 * calls Cast, which spends energy and launches the projectile, possibly uses up the ammo, and sets
 * Timer. OnEnter then stops the player, locks direction and broadcasts the throw. Update counts
 * Timer down and hands control back to NormalState.
 */
using System;
using Calratec.CandideUI;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Spells.Offensive;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat.Spells.Parameters;
using Shared.Entity;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Text;
using Calratec.CalratecUI;
using Shared.Helpers;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class JavelinThrowState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    protected SingleProjectileAttackSpell Spell;

    public JavelinThrowState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        Spell = new SingleProjectileAttackSpell();
        // Every failure path and the end of the cooldown in Update go through this single
        // transition back to NormalState.
        _transitionNormal = new PlayerTransition(stateMachine, "JavelinThrowState", "NormalState");
    }

    public override bool CheckCanEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
            return false;
        //Has no javelins left
        if (!PlayerEquipmentHelper.LocalPlayerHasAmmoOfType(WeaponTypeEnum.Javelin, 1))
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NoJavelins"));
            return false;
        }
        //Not enough energy
        var energyCost = GetEnergyCost();
        // If energy is short, entry is refused and only floating text is shown; no energy is spent
        // here.
        if (Entity.Energy < energyCost)
        {
            FloatingTextSystem.AddNewMissingEnergyText(energyCost, Entity);
            return false;
        }

        return true;
    }

    protected float GetEnergyCost()
    {
        // Base weapon cost plus the WeaponEnergyCost stat, reduced by the javelin_energy_cost flag
        // fraction. For example, (10 + 2) * (1 - 0.25) = 9. Cast deducts this same value.
        return (Controller.WeaponAttackState.WeaponStats.EnergyCost + Entity.Stats.Get("WeaponEnergyCost"))
               * (1 - LocalPlayerFlags.GetFlagValue1("javelin_energy_cost"));
    }

    public override void OnEnter()
    {
        //Validate that current weapon hasn't changed
        if (!Controller.WeaponAttackState.Validate())
        {
            // If validation fails, the state returns to NormalState before anything is thrown or
            // spent.
            _transitionNormal.Invoke();
            return;
        }

        // Sets the entity's facing; the cast itself reads Controller.ActionDirection separately.
        Entity.Direction = Controller.ActionDirection;

        // TryThrowJavelin returns false only when no javelin item is found.
        if (!TryThrowJavelin())
        {
            _transitionNormal.Invoke();
            return;
        }

        // Movement is zeroed in both the general system and the entity velocity, so the player
        // stands still while throwing. The direction lock set here is cleared by
        // NormalState.OnEnter, not by OnLeave.
        Entity.System.General[Entity.Eid].Accelerate(Vector2.Zero);
        Entity.Velocity = Vector3.Zero;
        Controller.LockDirection = true;
        PlayerActionService.SendThrowJavelin();
        Controller.OnThrowJavelin();
    }

    public override void OnLeave()
    {
        // Only the soft lock is cleared here; LockDirection stays set until NormalState.OnEnter
        // resets it.
        Controller.SoftLockDir = false;
    }

    public override void Update(GameTime gameTime)
    {
        // Timer was set by TryThrowJavelin and decreases by Entity.Fdt on each update.
        Timer -= Entity.Fdt;
        if (Timer <= 0f)
        {
            // On expiry Timer is reset to the full weapon cooldown, without the javelin_downtime
            // reduction used at throw time, and then the state leaves.
            Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer);
            _transitionNormal.Invoke();
        }
    }

    private bool TryThrowJavelin()
    {
        //Validated in CheckCanEnter
        var javelinItem = PlayerEquipmentHelper.GetFirstLocalPlayerAmmoOfType(WeaponTypeEnum.Javelin);
        // With no javelin found, OnEnter falls back to NormalState.
        if (javelinItem == null)
            return false;

        // The cast happens before any ammo is consumed.
        Cast(javelinItem);
        // An item with this data id is never expended.
        if (javelinItem.Data.Id != "ammo:unique:holy_trinity")
        {
            // The roll is compared with the sum of two flag values, and the javelin is kept when
            // the roll is at or below that sum. For example, flags of 0.2 and 0.1 keep it on rolls
            // up to 0.3. A sum of 1 or more never consumes it.
            if(Globals.Random.NextSingle() > LocalPlayerFlags.GetFlagValue1("arrow_not_consume") + LocalPlayerFlags.GetFlagValue1("arrow_not_consume_2"))
                ItemInstanceManager.Expend(javelinItem, 1);
        }

        // The cooldown is shortened by the javelin_downtime fraction. For example, a calculated
        // cooldown of 1.0 with a flag of 0.4 gives 0.6.
        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.WeaponStats.SwingTimer) *
                (1 - LocalPlayerFlags.GetFlagValue1("javelin_downtime"));
        Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.Javelin, Controller.WeaponAttackState.Item.BaseDataId,
            false, false));
        return true;
    }

    /// <summary>
    /// Validates the weapon state again; on failure it transitions to NormalState and returns
    /// before spending energy.
    /// </summary>
    public void Cast(ItemInstanceModel javelinItem)
    {
        //Validate that current weapon hasn't changed
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

        // Energy is taken before the spell is built, so the early return at CreateSpellArgs still
        // leaves it spent.
        Entity.Energy -= GetEnergyCost();

        var weaponStats = Controller.WeaponAttackState.WeaponStats;
        // Combines the thrower's weapon stats with the javelin item's own weapon stats, using the
        // attack bonus scale for the thrower's class type.
        var spellData = SharedWeaponSpellHelper.CreateJavelinSpell(weaponStats, javelinItem.Data.Equippable.WeaponStats,
            WeaponScalingHelper.GetAttackBonusScaleForType(weaponStats.Class.Type),
            1, weaponStats.Class.SkillId);
        var spell = spellData.Spell;
        // Knockback comes from the thrower, and the projectile args are then replaced with fixed
        // values: speed 448, collision length 16, radius 96/16 = 6, and cast offset 1 in z.
        spell.AttackSpellArgs.BaseKnockback = weaponStats.BaseKnockback;

        // Copy the attributes from the projectile's spell and override
        spell.SpellTypeArgs = new SingleProjectileSpellArgs
        {
            RelativeCastPosition = new Vector3(0f, 0f, 1f),
            ProjectileVelocity = 448f,
            ProjectileCollisionLength = 16,
            ProjectileCollisionCircleRadius = 96f / 16f
        };

        // Each on-use spell targets the caster's id when its Target is 0 and has no target
        // otherwise; all are cast with NotHostile hit flags.
        if (spellData.OnUseSpells != null)
        {
            foreach (var spellAndTarget in spellData.OnUseSpells)
            {
                GameModels.Managers.SpellManager.CastSpell(spellAndTarget.SpellId, Entity.Position,
                    Controller.ActionDirection, Entity,
                    itemData: null, overrideSpellTypeArgs: null, overrideAttackSpellArgs: null, worldId: GameState.CurrentWorld.Id,
                    target: spellAndTarget.Target != 0 ? null : Entity.Id,
                    canHit: ProjectileHitFlags.NotHostile);
            }
        }
        // If args cannot be created, a warning is logged and no projectile is launched.
        var spellArgs = SpellManager.CreateSpellArgs(spell, Entity, weaponStats.Class.SkillId);
        if (spellArgs == null)
        {
            WarningHelper.Warning("ShootingState: Failed creating CastSpellArgs");
            return;
        }

        // The projectile starts 10.1 above the entity position in z.
        var spellContext = new Shared.Combat.Spells.Casting.SpellCastingContext
        {
            CastingEntity = Entity,
            Direction = Controller.ActionDirection,
            Spell = spell,
            Position = Entity.Position + new Vector3(0f, 0f, 10.1f),
            SpellTypeArgs = spell.SpellTypeArgs
        };
        // Launches the javelin into the shared projectile system for the current world.
        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem,
            spell,
            spellContext,
            spellArgs, GameState.CurrentWorld.Id, canHit: ProjectileHitFlags.NotHostile);
    }
}
