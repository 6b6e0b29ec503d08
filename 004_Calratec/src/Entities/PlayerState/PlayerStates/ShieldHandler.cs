/*
 * Holds the blocking logic used by the shield states. Each owning state creates its own handler.
 * It calls CanTurnOn when checking entry, TurnOn on enter, Update every frame and OnDamaged for
 * each hit. OnDamaged uses the hit's velocity, or failing that its position, to decide whether the
 * hit lands inside the block arc around the facing. BlockDamage then turns blocked damage into an
 * energy cost: the first block is cheaper, and a first block made very soon after TurnOn counts as
 * perfect. If a block leaves energy below 0.5, the stance breaks once and the owner's callback
 * runs.
 */
using Shared.Helpers;
using System;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Items;
using Shared.Models.Spells;
using DorleZa.Shared.Helpers;
using Calratec.Database;
using CombatService = Calratec.GameModels.Services.CombatService;
using ShieldBlockMessage = ObteRa.ServerServices.ShieldBlockMessage;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class ShieldHandler
{
    /// <summary>
    /// True from TurnOn until the first block; only that block gets the reduced cost and the
    /// perfect-block check.
    /// </summary>
    private bool _firstBlock;
    /// <summary>
    /// Assigned in TurnOn; OnDamaged and BlockDamage assume TurnOn has already run.
    /// </summary>
    private ShieldStats _shieldStats = null!;
    private readonly PlayerController _controller;
    private float _timeWithShield;
    /// <summary>
    /// Guards StanceBreak so that its sound and callback fire at most once per TurnOn.
    /// </summary>
    private bool _stanceBroken;
    private readonly Action _onStanceBreak;

    private EntityWrapper Entity => _controller.Entity;

    public ShieldHandler(PlayerController controller, Action onStanceBreak)
    {
        _controller = controller;
        _onStanceBreak = onStanceBreak;
    }

    public bool CanTurnOn(ShieldStats shieldStats)
    {
        // Chaining from any shield state is always allowed, and TurnOn then charges nothing.
        if (_controller.StateMachine.PreviousStateName is nameof(ShieldDashState) or nameof(ShieldState) or nameof(SpearShieldState))
        {
            return true;
        }

        if (Entity.Energy < shieldStats.EnterCost)
        {
            FloatingTextSystem.AddNewMissingEnergyText(shieldStats.EnterCost, Entity);
            return false;
        }

        return true;
    }

    public void TurnOn(ShieldStats shieldStats)
    {
        // Uses the same shield-state test as CanTurnOn, so a cost waived there is not charged here
        // either.
        if (_controller.StateMachine.PreviousStateName is not (nameof(ShieldDashState) or nameof(ShieldState) or nameof(SpearShieldState)))
        {
            Entity.Energy -= shieldStats.EnterCost;
        }
        _timeWithShield = 0;
        _firstBlock = true;
        _stanceBroken = false;
        _shieldStats = shieldStats;
    }

    public void Update(float dt)
    {
        _timeWithShield += dt;
    }

    private void StanceBreak()
    {
        if (_stanceBroken)
        {
            return;
        }

        _stanceBroken = true;
        SoundExtensions.EmitSoundOneShot(Entity, "event:/items/shield_defense_break");
        _onStanceBreak.Invoke();
    }

    public void OnDamaged(DamageResult damageResult)
    {
        // Only attack damage can be blocked; every other source type passes through untouched.
        if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.Attack)
        {
            return;
        }

        var hitPos = damageResult.DamageInfo.HitPosition;
        var hitVelocity = damageResult.DamageInfo.HitVelocity;

        var blockDir = Entity.Direction.DirectionToVector2();
        var pos = Entity.Position2;

        // Threshold is the cosine of the arc size widened by the flag's fraction; e.g. an arc of
        // 1.0 with flag 0.5 gives cos(1.5) ≈ 0.07.
        var arcSize = MathF.Cos(_shieldStats.BlockArcSize * (1 + LocalPlayerFlags.GetFlagValue1("shield_arc_increase", 0)));

        // Velocity is tested first. A hit travelling straight at the shield face gives blockLevel
        // 1, and one arriving from behind gives -1.
        if (hitVelocity != null && hitVelocity.Value.ToVector2() != Vector2.Zero)
        {
            var hitDir = hitVelocity.Value.ToVector2();
            var blockLevel = -Vector2.Dot(Vector2.Normalize(hitDir), blockDir);
            if (blockLevel > arcSize)
            {
                BlockDamage(damageResult, blockLevel);
                return;
            }
        }

        // If the velocity test is absent or misses the arc, the hit position is tried; no
        // position, or one equal to the entity's own, means no block and also avoids normalizing a
        // zero vector.
        if (hitPos == null || hitPos.Value.ToVector2() == pos)
        {
            return;
        }

        var strikeDir = hitPos.Value.ToVector2();
        // pos minus the hit point points from the hit toward the entity, so a hit directly in
        // front of the facing gives a factor of 1.
        var blockScaleFactor = -Vector2.Dot(Vector2.Normalize(pos - strikeDir), blockDir);
        if (blockScaleFactor > arcSize)
        {
            BlockDamage(damageResult, blockScaleFactor);
        }
    }

    public void BlockDamage(DamageResult damageResult, float blockLevel)
    {
        // The thud effect is placed 11 units above the hit point and is shown only when a position
        // is known.
        if (damageResult.DamageInfo.HitPosition != null)
        {
            VfxPlayer.PlaySpacAnimation(
                VfxSpacAnimationDataBase.GetAnimation("hit:thud"),
                damageResult.DamageInfo.HitPosition.Value + new Vector3(0, 0, 11), 0);
        }

        var totalDamage = damageResult.TotalDamageTaken;
        // Cost per point of damage runs from 10 at BlockStrength 0 down to 1 at BlockStrength 1,
        // then is multiplied by one plus the Shields skill value; e.g. 20 damage, strength 0.5 and
        // skill 0 gives 20 × 5.5 = 110.
        var energyCost = totalDamage * MathHelper.Lerp(10, 1, _shieldStats.BlockStrength) * (1 + GameState.LocalPlayer.Character.Character.Skills.CharacterSkills[CharacterSkillsHelper.Shields].CurrentValue);
        var startEnergy = Entity.Energy;

        // Experience earned per point of blocked damage; a perfect block raises it to 10.
        var exp = 5;

        var perfectBlock = false;
        if (LocalPlayerFlags.HasFlag("shield_enrage"))
        {
            AuraManager.TryApplyAuraToEntity("aura:favour:shield_enrage", Entity);
        }

        if (_firstBlock)
        {
            _firstBlock = false;
            var energyCostMultiplier = .5f;

            // The first block is perfect while _timeWithShield is below 0.1, widened by the flag's
            // fraction; e.g. a flag value of 0.5 makes it 0.15.
            perfectBlock = _timeWithShield < .1f * (1 + LocalPlayerFlags.GetFlagValue1("shield_perfect_block_window", 0));
            if (perfectBlock)
            {
                energyCostMultiplier = .2f;
                exp = 10;
            }

            // The discount applies only if the discounted cost is affordable. Otherwise the full
            // cost stands and the perfect-block auras and Medusa counter are skipped, but
            // perfectBlock and its doubled experience still hold.
            if (energyCost * energyCostMultiplier <= startEnergy)
            {
                energyCost *= energyCostMultiplier;

                if (perfectBlock)
                {
                    AuraManager.TryApplyAuraToEntity("aura:special:player_shield_buff", Entity);
                    
                    if (LocalPlayerFlags.HasFlag("shield_perfect_block_speed"))
                    {
                        AuraManager.TryApplyAuraToEntity("aura:special:shield_perfect_block_speed", Entity);
                    }

                    var offHandWeapon = PlayerEquipmentHelper.GetOffHandWeapon();
                    if (offHandWeapon?.Data.Id == "weapon:medusa:shield")
                    {
                        MedusaBlock(offHandWeapon, damageResult);
                    }
                }
            }
        }

        // Blocks with a blockLevel below the cosine of the strong arc cost 50% more, on top of any
        // first-block discount.
        if (blockLevel < MathF.Cos(_shieldStats.StrongBlockArcSize * (1 + LocalPlayerFlags.GetFlagValue1("shield_arc_increase", 0))))
        {
            energyCost *= 1.5f;
        }

        var damageTaken = totalDamage;
        // When energy cannot cover the cost, the blocked damage shrinks in proportion and all
        // remaining energy is spent; e.g. a cost of 110 against 55 energy blocks 10 of 20 damage.
        if (energyCost > startEnergy)
        {
            damageTaken *= startEnergy / energyCost;
            energyCost = startEnergy;
        }

        var casterEntity = damageResult.SourceEntity;
        if (casterEntity != null)
        {
            // The server is told how much of the source's damage was blocked, but only when a
            // source entity exists.
            CombatService.SendShieldBlock(new ShieldBlockMessage
            {
                BlockedEntityId = casterEntity.Id,
                BlockingEntityId = Entity.Id,
                BlockedAmount = damageTaken
            });
        }

        Entity.Energy -= energyCost;
        // Records the blocked portion on the result and clears any total-damage override.
        damageResult.BlockedDamage = damageTaken;
        damageResult.DamageInfo.TotalDamageOverride = null;

        SkillsManager.AddExperienceToSkillType(GameState.LocalPlayer.Character.Character, CharacterSkillsHelper.Shields,
            damageTaken * exp);

        if (!perfectBlock)
        {
            SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/impact/impact_shield");
        }

        // Any block that leaves energy below 0.5 breaks the stance; both shield states shown pass
        // a transition to NormalState as the callback.
        if (Entity.Energy < .5f)
        {
            StanceBreak();
        }
    }

    private void MedusaBlock(ItemInstanceModel shield, DamageResult damageResult)
    {
        // Without a source entity there is no target for the counter spell.
        if (damageResult.SourceEntity == null)
        {
            return;
        }
        var weaponStats = shield?.Data.Equippable?.WeaponStats;
        if (weaponStats == null)
        {
            return;
        }

        var spellTomeArgs = weaponStats.SpellTomeArgs;
        if (spellTomeArgs != null)
        {
            // The shield's spell-tome spell is cast from the local player with no position,
            // targeting the attacker's id in the attacker's world.
            SpellManager.CastSpell(
                spellTomeArgs.SpellId,
                null, 
                0,
                GameState.LocalPlayer.Character.Entity, 
                null,
                default,
                default,
                damageResult.SourceEntity.WorldId, damageResult.SourceEntityId);
        }
    }
}
