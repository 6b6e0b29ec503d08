/*
 * Runs a melee weapon swing for the player state machine and serves as a base class for it. Entry
 * is refused without a valid weapon or enough energy. OnEnter then locks facing to the action
 * direction, casts a cone attack spell once and starts Timer from the weapon's cooldown. Cast
 * builds the spell from the weapon stats and from a row of virtual hooks for range, width, damage,
 * knockback and visuals. While Timer runs down, Update records one buffered follow-up (attack,
 * dash or shield), and DoBufferedTransitions decides which one to act on.
 */
using Calratec.CalratecUI;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Input;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Calratec.Entities;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Data;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Text;
using DorleZa.Shared.Helpers;

namespace Calratec.Entities.PlayerState.PlayerStates;

public abstract class AttackState : PlayerState
{
    protected PlayerTransition TransitionNormal;
    protected PlayerTransition TransitionDash;
    protected PlayerTransition TransitionShield;
    /// <summary>
    /// At most one of the three buffer flags is true at a time. Each place that sets one clears the
    /// other two, and OnEnter and DoBufferedTransitions clear all three.
    /// </summary>
    protected bool DashIsBuffered;
    protected bool ShieldIsBuffered;
    protected bool AttackIsBuffered;

    /// <summary>
    /// Combo stance index; this class only resets it, in OnEnter, once
    /// Controller.AttackNewStateTimer has run out.
    /// </summary>
    protected int AttackStanceState = 0;
    /// <summary>
    /// Unit vector of the locked facing, computed in OnEnter.
    /// </summary>
    protected Vector2 Direction;

    /// <summary>
    /// The state machine argument is not used by this constructor.
    /// </summary>
    public AttackState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController) {}

    /// <summary>
    /// Uses the same energy cost as CanCast and Cast. A shortfall shows floating missing-energy
    /// text and blocks entry.
    /// </summary>
    public override bool CheckCanEnter()
    {
        if (!Controller.WeaponAttackState.Validate())
            return false;

        var energyCost = GetEnergyCost();
        if (Entity.Energy < energyCost)
        {
            FloatingTextSystem.AddNewMissingEnergyText(energyCost, Entity);
            return false;
        }

        return true;
    }

    public override void OnEnter()
    {
        ShieldIsBuffered = false;
        DashIsBuffered = false;
        AttackIsBuffered = false;

        // Its return value is discarded; the call is made before ActionDirection is copied into
        // Entity.Direction.
        Controller.GetInputMovementDelta();

        Entity.Direction = Controller.ActionDirection;
        Controller.LockDirection = true;
        Controller.SoftLockDir = true;
        // Normalized in place so Direction has length 1.
        Direction = Entity.Direction.DirectionToVector2();
        Direction.Normalize();

        // When the combo timer is at or below 0, the next swing starts the stance sequence again
        // from 0.
        if (Controller.AttackNewStateTimer <= 0f)
            AttackStanceState = 0;

        // Checked again because DoBufferedTransitions re-runs OnEnter directly for chained
        // attacks, without CheckCanEnter. A failure falls back to the normal state without casting
        // or setting Timer.
        if (!CanCast())
        {
            TransitionNormal.Invoke();
            return;
        }

        Cast();

        // Swing length is the weapon's SwingTimer scaled by the entity's stats, with 0.5 used when
        // the equippable has no weapon stats. Update counts Timer down and opens buffer windows
        // near its end.
        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(Controller.WeaponAttackState.Equippable.WeaponStats?.SwingTimer ?? 0.5f);
    }


    /// <summary>
    /// Resets the animation frame and releases both direction locks taken in OnEnter.
    /// </summary>
    public override void OnLeave()
    {
        Entity.Frame = 0;
        Controller.LockDirection = false;
        Controller.SoftLockDir = false;
    }

    /// <summary>
    /// Same two conditions as CheckCanEnter, but it shows no missing-energy text.
    /// </summary>
    public virtual bool CanCast()
    {
        return Controller.WeaponAttackState.Validate() && Entity.Energy >= GetEnergyCost();
    }

    /// <summary>
    /// Adds tome damage to a plain main-hand weapon when the "tome_spell_blade" flag is set and the
    /// off-hand is a tome with a spell. The spell's base min and max damage are each scaled by the
    /// flag's first value, so base 10 and 20 with a value of 0.5 give (5, 10). Any failed condition
    /// returns null, which means no extra damage.
    /// </summary>
    public static (DamageTypesArray, DamageTypesArray)? GetExtraDamage(EquippableItem weaponEquippable)
    {
        // ADD EXTRA DAMAGE FOR SPELLBLADE TOME
        if (weaponEquippable.ExtraEquipmentType == null && weaponEquippable.EquipmentType == EquipmentType.Weapon &&
            LocalPlayerFlags.HasFlag("tome_spell_blade"))
        {
            var offHand = PlayerEquipmentHelper.GetOffHandWeapon();
            var tome = offHand?.Data.Equippable?.WeaponStats;
            if (tome?.Class.Type == WeaponTypeEnum.Tome && tome.SpellTomeArgs != null)
            {
                var spell = SpellDataBase.GetSpellOrNull(tome.SpellTomeArgs.SpellId);
                if (spell?.AttackSpellArgs != null)
                    return (
                        spell.AttackSpellArgs.BaseMinDamage * LocalPlayerFlags.GetFlagValue1("tome_spell_blade"),
                        spell.AttackSpellArgs.BaseMaxDamage * LocalPlayerFlags.GetFlagValue1("tome_spell_blade")
                    );
            }
        }

        return null;
    }

    /// <summary>
    /// Pays energy, builds the cone spell, fires any on-use spells at the caster position, then
    /// casts the cone through SpellManager. If creating the cast args fails, it logs a warning and
    /// returns after the energy is already spent and the on-use spells already cast.
    /// </summary>
    public virtual void Cast()
    {
        Entity.Energy -= GetEnergyCost();

        WeaponSpellsData weaponStatSpell = SharedWeaponSpellHelper.CreateConeAttackSpell(
            Controller.WeaponAttackState.WeaponStats,
            null, WeaponScalingHelper.GetAttackBonusScaleForType(Controller.WeaponAttackState.WeaponStats.Class.Type),
            GetExtraDamage(Controller.WeaponAttackState.Equippable),
            GetDamageMultiplier(),
            Controller.WeaponAttackState.WeaponStats.Class.SkillId,
            GetSpellDuration(),
            GetSpellChain());

        SpellDataModel spell = weaponStatSpell.Spell;
        // Hook values are written onto the spell model after the helper has built it. Knockback is
        // added to the built value rather than replacing it.
        spell.AttackSpellArgs.DamageVfx = GetDamageVfx();
        spell.AttackSpellArgs.DamageVfxModifier = GetDamageVfxModifier();
        spell.AttackSpellArgs.BaseKnockback += GetExtraKnockback();
        spell.AttackSpellArgs.ArmorPiercing = GetArmorPiercing();
        spell.ProjectileSpacVfxId = GetProjectileSpacVfxId();

        if (weaponStatSpell.OnUseSpells != null)
        {
            // On-use spells with Target.Self pass the caster's id as target; the others pass null.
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

        CastSpellArgs? arg = SpellManager.CreateSpellArgs(
            spell,
            Entity,
            Controller.WeaponAttackState.WeaponStats.Class.SkillId);
        if (arg == null)
        {
            WarningHelper.Warning("AttackState: Failed creating CastSpellArgs");
            return;
        }

        // Backstab scaling only applies to daggers. The multiplier is 1 plus the flag's first
        // value, so 0.5 gives 1.5.
        if (LocalPlayerFlags.HasFlag("dagger_backstab") && Controller.WeaponAttackState.WeaponStats.Class.Type == WeaponTypeEnum.Dagger)
        {
            arg.SnapShotData.BackstabMultiplier = 1f + LocalPlayerFlags.GetFlagValue1("dagger_backstab");
        }

        // The cone is cast from an offset of one unit up on the third axis. Range is the base
        // attack range plus GetExtraRange, and width is 2.5132742 plus GetExtraAngularWidth, so
        // overrides add to the default cone.
        SpellCastingContext spellCastingContext = new SpellCastingContext()
        {
            CastingEntity = Entity,
            Direction = GetDirection(),
            Spell = spell,
            
            Position = Entity.Position,
            SpellTypeArgs = new ConeAttackSpellArgs()
            {
                RelativeCastPosition = new Vector3(0, 0, 1f),
                Range = Controller.WeaponAttackState.WeaponStats.BaseAttackRange + GetExtraRange(),
                AngularWidth = 2.5132742f + GetExtraAngularWidth(),
                DistanceOffset = GetAttackDistanceOffset()
            }
        };

        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spell, spellCastingContext, arg,
            GameState.CurrentWorld.Id);
    }

    protected virtual float GetArmorPiercing()
    {
        return 0f;
    }

    protected virtual (SpellEvent, string, Target)[]? GetSpellChain()
    {
        return null;
    }

    protected virtual DamageVfxType? GetDamageVfx()
    {
        return null;
    }

    protected virtual DamageVfxModifier GetDamageVfxModifier()
    {
        return Controller.WeaponAttackState.WeaponStats.DamageVfxModifier;
    }

    protected virtual float? GetDirection()
    {
        return Controller.ActionDirection;
    }

    protected virtual float GetSpellDuration() => 0.15f;

    protected virtual float GetExtraAngularWidth()
    {
        return 0f;
    }

    protected virtual float GetAttackDistanceOffset()
    {
        return 0f;
    }

    protected virtual float GetDamageMultiplier()
    {
        return 1f;
    }

    /// <summary>
    /// The weapon's base energy cost plus the entity's "WeaponEnergyCost" stat.
    /// </summary>
    protected virtual float GetEnergyCost()
    {
        return Controller.WeaponAttackState.BaseEnergyCost + Entity.Stats.Get("WeaponEnergyCost");
    }

    protected virtual float GetExtraKnockback()
    {
        return 0f;
    }

    protected virtual float GetExtraRange()
    {
        return 0f;
    }

    protected virtual string GetProjectileSpacVfxId()
    {
        return "player_attack1";
    }

    /// <summary>
    /// Also used by BowSecondaryState. It returns false when dash is disabled in config, when the
    /// entity is 8 or more above the floor, or when energy is below 40; 40 energy at height 7
    /// passes, while 39.9 fails. It only checks and spends nothing.
    /// </summary>
    public static bool CheckDash(EntityWrapper entity)
    {
        if (GameState.Config.DisableDash)
            return false;

        if (entity.HeightFromFloor >= 8f)
            return false;

        if (entity.Energy < 40f)
            return false;

        return true;
    }

    /// <summary>
    /// Priority is attack, then dash, then shield, then normal. A buffered attack re-runs OnEnter
    /// in place, without leaving the state, once Controller.AttackCooldown is at or below 0 and the
    /// weapon is valid. Dash and shield recheck their conditions here, since these may have changed
    /// since buffering.
    /// </summary>
    protected void DoBufferedTransitions()
    {
        if (Controller.AttackCooldown <= 0f && AttackIsBuffered && Controller.WeaponAttackState.Validate())
            OnEnter();
        else if (DashIsBuffered && CheckDash(Entity))
            TransitionDash.Invoke();
        else if (ShieldIsBuffered && CheckShield())
            TransitionShield.Invoke();
        else
            TransitionNormal.Invoke();

        // Cleared after the transition is invoked, so buffers cannot carry into the next use of
        // this state.
        DashIsBuffered = false;
        ShieldIsBuffered = false;
        AttackIsBuffered = false;
    }

    /// <summary>
    /// True only when the off-hand item exists, has weapon stats and its weapon class is Shield.
    /// </summary>
    public static bool CheckShield()
    {
        var offHand = PlayerEquipmentHelper.GetOffHandWeapon();
        if (offHand == null)
            return false;

        var weaponStats = offHand.Data.Equippable?.WeaponStats;
        if (weaponStats == null)
            return false;

        if (weaponStats.Class.Type == WeaponTypeEnum.Shield)
            return true;

        return false;
    }

    /// <summary>
    /// Decrements Timer by the frame delta and only records inputs; it never transitions itself.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        Timer -= Entity.Fdt;

        // Attack input buffers once Timer is 0.2 or less. A later dash or shield buffer in the 0.1
        // window replaces it, since each one clears the others.
        if (Timer <= 0.2)
            if (PlayerControllerKeyBinds.BindAttack.Pressed() || PlayerControllerKeyBinds.BindAttack.Held())
                if (Controller.WeaponAttackState.Validate())
                {
                    ShieldIsBuffered = false;
                    DashIsBuffered = false;
                    AttackIsBuffered = true;
                }

        if (Timer <= 0.1)
        {
            // Shield is checked before dash, so holding alt attack with a shield wins over a dash
            // press in the same frame. Since && binds tighter than ||, a fresh dash press buffers
            // without CheckDash and only a held key is checked here; DoBufferedTransitions checks
            // again before dashing.
            if (PlayerControllerKeyBinds.BindAltAttack.Held() && CheckShield())
            {
                ShieldIsBuffered = true;
                DashIsBuffered = false;
                AttackIsBuffered = false;
            }
            else if (PlayerControllerKeyBinds.BindDash.Pressed() || PlayerControllerKeyBinds.BindDash.Held() &&
                CheckDash(Entity))
            {
                DashIsBuffered = true;
                ShieldIsBuffered = false;
                AttackIsBuffered = false;
            }
        }
    }
}
