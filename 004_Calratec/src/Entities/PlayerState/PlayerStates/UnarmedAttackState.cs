/*
 * Player state for an unarmed strike. Entering it spends energy, casts a cone attack spell,
 * alternates between right and left swings, and starts a swing timer. Update counts the timer down
 * and buffers attack, dash or shield input during its last moments. When the timer reaches zero,
 * Update sets the attack cooldown and picks the next state. A buffered attack re-runs OnEnter
 * directly. Protected fields and the virtual CanCast and Cast allow subclasses to change the cost
 * check and the spell.
 */
using Calratec.CandideUI;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Input;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Spells;
using Shared.Text;
using Calratec.CalratecUI;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class UnarmedAttackState : PlayerState
{
    /// <summary>
    /// Base swing length in seconds, scaled by the weapon cooldown stat for both the swing timer
    /// and the post-swing cooldown.
    /// </summary>
    public const float SwingTimer = 0.6f;
    public const float Range = 22;

    protected PlayerTransition TransitionNormal;
    protected PlayerTransition TransitionDash;
    protected PlayerTransition TransitionShield;

    /// <summary>
    /// At most one buffered flag is set at a time. All three are cleared on entry and after each
    /// buffered transition.
    /// </summary>
    protected bool DashIsBuffered;
    protected bool ShieldIsBuffered;
    protected bool AttackIsBuffered;

    /// <summary>
    /// Holds 0 or 1. Entry with 0 swings right and sets 1, and entry with 1 swings left and sets 0.
    /// </summary>
    protected int AttackStanceState;

    protected Vector2 Direction;

    /// <summary>
    /// With a cost of zero, CheckCanEnter and CanCast fail only if Energy is negative.
    /// </summary>
    public float EnergyCost => 0;

    public UnarmedAttackState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        TransitionNormal = new PlayerTransition(stateMachine, nameof(UnarmedAttackState), nameof(NormalState));
        TransitionDash = new PlayerTransition(stateMachine, nameof(UnarmedAttackState), nameof(DashState));
        TransitionShield = new PlayerTransition(stateMachine, nameof(UnarmedAttackState), nameof(ShieldState));
    }

    public override bool CheckCanEnter() => Entity.Energy >= EnergyCost;

    public override void OnEnter()
    {
        ShieldIsBuffered = false;
        DashIsBuffered = false;
        AttackIsBuffered = false;

        Entity.Direction = Controller.ActionDirection;
        Controller.LockDirection = true;
        Controller.SoftLockDir = true;
        Direction = VectorExtension.DirectionToVector2(Entity.Direction);
        Direction.Normalize();

        // The right/left alternation restarts with a right swing once the controller's
        // AttackNewStateTimer has run out.
        if (Controller.AttackNewStateTimer <= 0)
        {
            AttackStanceState = 0;
        }

        if (!CanCast())
        {
            PlayerWarningMessage.Add(StringDefinitions.GetString("Player_NotEnoughEnergy"));
            TransitionNormal.Invoke();
            return;
        }

        Cast();

        Timer = Entity.Stats.GetCalculatedWeaponCooldownTimer(SwingTimer);

        // Zeroing velocity and acceleration stops the player in place for the swing.
        Entity.System.General[Entity.Eid].Acceleration = Vector3.Zero;
        Entity.System.General[Entity.Eid].Velocity = Vector3.Zero;

        if (AttackStanceState != 1)
        {
            PlayerActionService.SendUnarmedAttack(UnarmedAttackVariant.Right, Controller.ActionDirection);
            Controller.OnUnarmedAttack(UnarmedAttackVariant.Right, Controller.ActionDirection);
            AttackStanceState = 1;
        }
        else
        {
            PlayerActionService.SendUnarmedAttack(UnarmedAttackVariant.Left, Controller.ActionDirection);
            Controller.OnUnarmedAttack(UnarmedAttackVariant.Left, Controller.ActionDirection);
            AttackStanceState = 0;
        }

        Controller.OnAttackCast(new OnAttackCastArgs(WeaponTypeEnum.Unarmed, null, false, false));
    }

    public override void OnLeave()
    {
        Entity.Frame = 0;
        Controller.LockDirection = false;
        Controller.SoftLockDir = false;
    }

    public virtual bool CanCast() => Entity.Energy >= EnergyCost;

    public virtual void Cast()
    {
        Entity.Energy -= EnergyCost;

        // The strike is powerful only when the flag is set and the countdown aura is absent. The
        // powerful branch applies that aura, so following strikes are normal while it lasts.
        var powerfulStrike = LocalPlayerFlags.HasFlag("unarmed_powerful_strike") && !AuraManager.EntityHasAura("aura:favour:knockout_countdown", Entity);

        // Default damage is 1 to 2 in the fourth slot of the nine damage types.
        var minDamage = new DamageTypesArray(new float[] { 0, 0, 0, 1, 0, 0, 0, 0, 0 });
        var maxDamage = new DamageTypesArray(new float[] { 0, 0, 0, 2, 0, 0, 0, 0, 0 });

        // An equipped unarmed weapon replaces the default range. If its weapon stats are missing,
        // Cast returns without casting, but OnEnter still starts the timer and swing.
        if (PlayerEquipmentHelper.LocalPlayerHasWeaponOfType(WeaponTypeEnum.Unarmed))
        {
            var item = PlayerEquipmentHelper.GetEquippedItemForWeaponType(GameState.LocalPlayer.Inventory.EquipmentInventoryId, WeaponTypeEnum.Unarmed);
            if (item.Data.Equippable?.WeaponStats is null) return;
            var range = item.Data.Equippable.WeaponStats.DamageRanges;
            minDamage = new DamageTypesArray(range.MinDamage);
            maxDamage = new DamageTypesArray(range.MaxDamage);
        }

        if (LocalPlayerFlags.HasFlag("unarmed_armor_damage"))
        {
            // For example, 20 Armor with the default factor of 0.25 adds 5 Bash damage to both the
            // minimum and the maximum.
            var addedDamage = Entity.Stats.Get("Armor") * LocalPlayerFlags.GetFlagValue1("unarmed_armor_damage", 0.25f);
            minDamage.Types[DamageType.Bash] += addedDamage;
            maxDamage.Types[DamageType.Bash] += addedDamage;
        }

        var castData = SharedWeaponSpellHelper.CreateConeAttackSpell(null, null, WeaponScalingHelper.GetAttackBonusScaleForType(WeaponTypeEnum.Unarmed),
                                                                     (minDamage: minDamage, maxDamage: maxDamage),
                                                                     powerfulStrike ? 1 + LocalPlayerFlags.GetFlagValue1("unarmed_powerful_strike") : 1,
                                                                     "skill:unarmed",
                                                                     0.15f);

        var spell = castData.Spell;
        // Clearing these ids gives the cone attack no projectile visuals.
        spell.ProjectileDisplayId = null;
        spell.ProjectileSpacVfxId = null;

        if (powerfulStrike)
        {
            spell.AttackSpellArgs.StunPower = 0.25f;
            spell.AttackSpellArgs.CanKnockback = true;
            spell.AttackSpellArgs.BaseKnockback = 160;
            AuraManager.TryApplyAuraToEntity("aura:favour:knockout_countdown", Entity);
        }

        // On-use spells are cast from the player. They target the player only when their target is
        // Caster, and otherwise have no target.
        if (castData.OnUseSpells is not null)
            foreach (var onUseSpell in castData.OnUseSpells)
                SpellManager.CastSpell(onUseSpell.SpellId,
                                       position: Entity.Position,
                                       direction: Controller.ActionDirection,
                                       castingEntity: Entity,
                                       itemData: null, overrideSpellTypeArgs: null, overrideAttackSpellArgs: null, worldId: GameState.CurrentWorld.Id,
                                       target: onUseSpell.Target == Shared.Aura.Args.Target.Caster ? Entity.Id : null);
        var spellCastArgs = SpellManager.CreateSpellArgs(spell, Entity, "skill:unarmed");

        // If argument creation fails, the main spell is skipped although any on-use spells have
        // already been cast.
        if (spellCastArgs is null)
        {
            WarningHelper.Warning("UnarmedAttackState: Failed creating CastSpellArgs");
            return;
        }

        var oCastingContext = new SpellCastingContext
        {
            CastingEntity = Entity,
            Direction = Controller.ActionDirection,
            Spell = spell,
            Position = Entity.Position,
            SpellTypeArgs = new ConeAttackSpellArgs()
            {
                RelativeCastPosition = new Vector3(0, 0, 1),
                Range = Range,
                AngularWidth = 0.5f,
                DistanceOffset = -24f,
            },
        };

        SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem,
                                           spell,
                                           oCastingContext,
                                           spellCastArgs,
                                           GameState.CurrentWorld.Id);
    }

    /// <summary>
    /// Priority is attack, then dash, then shield, then NormalState. A buffered attack stays in
    /// this state and restarts the swing through OnEnter.
    /// </summary>
    private void DoBufferedTransitions()
    {
        if (Controller.AttackCooldown <= 0 && AttackIsBuffered &&
            Controller.WeaponAttackState.Validate())
        {
            OnEnter();
        }
        else if (DashIsBuffered && AttackState.CheckDash(Entity))
        {
            TransitionDash.Invoke();
        }
        else if (ShieldIsBuffered && AttackState.CheckShield())
        {
            TransitionShield.Invoke();
        }
        else
        {
            TransitionNormal.Invoke();
        }

        DashIsBuffered = false;
        ShieldIsBuffered = false;
        AttackIsBuffered = false;
    }

    public override void Update(GameTime gameTime)
    {
        Timer -= Entity.Fdt;
        // In the last 0.2 seconds, an attack press or hold is buffered and replaces any other
        // buffered action.
        if (Timer <= 0.2)
            if (PlayerControllerKeyBinds.BindAttack.Pressed()
                || PlayerControllerKeyBinds.BindAttack.Held())
            {
                ShieldIsBuffered = false;
                DashIsBuffered = false;
                AttackIsBuffered = true;
            }

        // In the last 0.1 seconds, a shield or dash request replaces a buffered attack. Because &&
        // binds tighter than ||, a dash press is buffered even when CheckDash fails, but
        // DoBufferedTransitions checks it again.
        if (Timer <= 0.1)
        {
            if (PlayerControllerKeyBinds.BindAltAttack.Held() && AttackState.CheckShield())
            {
                ShieldIsBuffered = true;
                DashIsBuffered = false;
                AttackIsBuffered = false;
            }
            else if (PlayerControllerKeyBinds.BindDash.Pressed() || PlayerControllerKeyBinds.BindDash.Held() && AttackState.CheckDash(Entity))
            {
                DashIsBuffered = true;
                ShieldIsBuffered = false;
                AttackIsBuffered = false;
            }
        }

        if (Timer > 0) return;
        // Standing still gives no cooldown. With movement input, the full swing cooldown applies,
        // so a buffered attack fails its AttackCooldown check and the next option is taken.
        Controller.AttackCooldown = Controller.GetInputMovementDelta() == Vector2.Zero
                                        ? 0
                                        : Entity.Stats.GetCalculatedWeaponCooldownTimer(SwingTimer);
        DoBufferedTransitions();
    }
}
