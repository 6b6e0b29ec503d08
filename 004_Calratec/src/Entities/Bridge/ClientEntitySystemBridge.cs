/*
 * Connects the shared entity system to client-side game state, effects, sound and networking
 * through one instance of the IEntitySystemBridge implementation. Damage reports go through
 * OnEntityTookDamage. It acts only on hits involving the local player or arriving from the
 * network. It plays hit animations and material-specific sounds and shows floating damage text.
 * For damage the local player caused, it also awards skill experience, logs analytics and sends an
 * entity-deal-damage message. IgnoreDoDamage works with it so that another player's damage is
 * applied only when it arrives over the network. Spell casts, knockback and kills are forwarded to
 * client managers, and aura queries build new aura instances from the aura databases;
 * GetFavourAndGlobalAuras hands back one static list that each call clears and refills.
 */
using System;
using System.Collections.Generic;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels;
using Microsoft.Xna.Framework;
using Shared.Analytics;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Interfaces.Entity;
using Shared.Models.Auras;
using Shared.Models.Items;
using Shared.Models.Spells;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Entities.Bridge;

/// <summary>
/// Holds no instance state of its own. Apart from ReuseList, it reads and writes static client
/// services such as GameState, SpellManager and NetworkManager.
/// </summary>
public class ClientEntitySystemBridge : IEntitySystemBridge
{
    /// <summary>
    /// The only instance, since the constructor is private; callers reach the bridge through this
    /// field.
    /// </summary>
    public static readonly ClientEntitySystemBridge Instance = new();

    /// <summary>
    /// Buffer that GetFavourAndGlobalAuras fills and returns; its contents are replaced on the next
    /// call, so a caller that needs the auras after that must copy them first.
    /// </summary>
    private static readonly List<AbstractAura<EntityWrapper>> ReuseList = new();

    private ClientEntitySystemBridge()
    {
    }

    /// <summary>
    /// Delegates removal bookkeeping to EntityController, passing calledByEntityRemove as true to
    /// mark that the call comes from the entity system's remove path.
    /// </summary>
    public void OnEntityRemove(EntityWrapper entity, EntityRemoveInfo removeInfo)
    {
        EntityController.ForgetEntity(entity, removeInfo, calledByEntityRemove: true);
    }

    /// <summary>
    /// For the local player, the multiplier is the CurrentValue of the skill found by skillId in
    /// that character's skill table; the indexer is used without a presence check. Every other
    /// entity gets 0.
    /// </summary>
    public float GetSkillDamageMultiplier(EntityWrapper entity, string skillId)
    {
        if (PlayerHelper.IsLocalPlayer(entity))
        {
            return GameState.LocalPlayer.Character.Character.Skills.CharacterSkills[skillId].CurrentValue;
        }

        return 0;
    }

    /// <summary>
    /// actualDamage feeds skill experience, analytics and the network message; displayDamage drives
    /// the negligible-hit test, crit sound, blood and floating text; blockedDamage only gates
    /// whether effects play; beforeDamagedHealth is only forwarded in the network message.
    /// </summary>
    public void OnEntityTookDamage(EntityWrapper entity, float actualDamage, float displayDamage, float blockedDamage,
        DamageInfo damageInfo, float beforeDamagedHealth, bool countAsHit)
    {
        // Continues only when the local player dealt the damage, the damage came from the network,
        // or the victim is the local player. Example: a hit between two non-local entities that
        // was raised locally returns here, with no effects, text or message.
        if (!PlayerHelper.IsLocalPlayer(damageInfo.SourceEntity) && !damageInfo.FromNetwork &&
            !PlayerHelper.IsLocalPlayer(entity))
            return;

        // Satchel damage and hits not counted as hits skip every visual and sound effect, but
        // still reach the floating-text and network steps below.
        if (damageInfo.DamageSourceType != DamageSourceType.Satchel && countAsHit)
        {
            // effects
            if (blockedDamage == 0 || blockedDamage < actualDamage)
            {
                // The crit sound is heard only on the attacker's own client and only when
                // something is displayed; a critical hit with displayDamage 0 plays no crit sound.
                if (damageInfo.HitInfo.Critical && displayDamage > 0 &&
                    PlayerHelper.IsLocalPlayer(damageInfo.SourceEntity))
                {
                    entity.EmitSoundOneShot("event:/player/crit");
                }

                var rand = Globals.Random;
                // NextSingle returns a value in [0, 1), so rand * 4 - 2 falls in [-2, 2): the
                // effect lands up to 2 units off the hit point on X and Y, while Z is left
                // unchanged.
                var position = HitPositionHelper.GetHitPosition(entity, damageInfo) +
                               new Vector3(rand.NextSingle() * 4f - 2f, rand.NextSingle() * 4f - 2f, 0);
                // Random angle in [0, 2π) radians, used for whichever spac animation plays below.
                var rotation = rand.NextSingle() * MathF.PI * 2;

                // A hit with displayDamage of 1 or less counts as negligible unless it comes from
                // a summon. Example: displayDamage 0.5 from a Slash weapon gives isFist true,
                // while the same value with DamageVfxType.Summon gives false.
                var isFist =
                    displayDamage <= 1 &&
                    damageInfo.DamageVfx.Type != DamageVfxType.Summon;
                if (isFist)
                {
                    // Negligible hits get the thud animation only when they come from a weapon and
                    // are not flagged Large; other negligible hits play no spac animation here.
                    if (damageInfo.DamageVfx.Modifier != DamageVfxModifier.Large &&
                        damageInfo.DamageSourceType == DamageSourceType.Weapon)
                    {
                        VfxPlayer.PlaySpacAnimation(VfxSpacAnimationDataBase.GetAnimation("hit:thud"), position,
                            rotation);
                    }
                }
                else
                {
                    // For non-negligible hits, a critical hit always uses hit:crit; otherwise the
                    // choice follows the modifier, so a non-critical Large hit matches no branch
                    // and plays no spac animation.
                    if (damageInfo.HitInfo.Critical)
                        VfxPlayer.PlaySpacAnimation(VfxSpacAnimationDataBase.GetAnimation("hit:crit"), position,
                            rotation);
                    else if (damageInfo.DamageVfx.Modifier == DamageVfxModifier.None)
                        VfxPlayer.PlaySpacAnimation(VfxSpacAnimationDataBase.GetAnimation("hit:med"), position,
                            rotation);
                    else if (damageInfo.DamageVfx.Modifier == DamageVfxModifier.Small)
                        VfxPlayer.PlaySpacAnimation(VfxSpacAnimationDataBase.GetAnimation("hit:small"), position,
                            rotation);

                    // A sprite animation also attaches to the entity: crit for critical hits
                    // unless the modifier is Small, otherwise damaged. So a Small critical hit
                    // plays hit:crit as its spac animation but the damaged sprite.
                    if (damageInfo.HitInfo.Critical && damageInfo.DamageVfx.Modifier != DamageVfxModifier.Small)
                        VfxPlayer.PlayAnimation(VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("crit"), entity);
                    else
                        VfxPlayer.PlayAnimation(VfxSpritesAnimationDataBase.GetVfxSpritesAnimation("damaged"), entity);
                }

                // The four weapon-family types listed next get sounds chosen per type and per
                // material; every other type goes to the general branch, which plays a type sound
                // and then a shared impact sound.
                switch (damageInfo.DamageVfx.Type)
                {
                    case DamageVfxType.Slash:
                    case DamageVfxType.PierceInfantryScope:
                    case DamageVfxType.Pierce:
                    case DamageVfxType.Blunt:
                    {
                        // Dispatches again on the damage type to pick the weapon family's sound
                        // set; a value with no case here throws ArgumentOutOfRangeException.
                        switch (damageInfo.DamageVfx.Type)
                        {
                            case DamageVfxType.MotorBlunt:
                                break;
                            // Blunt: a negligible hit plays only the sledgehammer thud and skips
                            // the material sounds.
                            case DamageVfxType.Blunt:
                                if (isFist)
                                {
                                    entity.EmitSoundOneShot(
                                        "event:/items/sledgehammer/sledgehammer_thud");
                                    break;
                                }

                                // Glass makes no sound; metal armour and metal shields share the
                                // shield sound; FleshBone also spawns blood through
                                // CombatVfxHelper using displayDamage; a material with no case
                                // logs a warning naming the entity and plays nothing.
                                switch (entity.Material)
                                {
                                    case Material.Glass:
                                    {
                                        break;
                                    }
                                    case Material.MetalArmour:
                                        entity.EmitSoundOneShot("event:/hits/weapons/blunt/blunt_hit_shield");

                                        break;
                                    case Material.MetalShield:
                                        entity.EmitSoundOneShot("event:/hits/weapons/blunt/blunt_hit_shield");

                                        break;
                                    case Material.WoodThin:
                                        entity.EmitSoundOneShot("event:/hits/weapons/blunt/blunt_hit_furniture");

                                        break;
                                    case Material.WoodThick:
                                        entity.EmitSoundOneShot("event:/hits/weapons/blunt/blunt_hit_wood");

                                        break;
                                    case Material.Shrubbery:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery");

                                        break;
                                    case Material.FleshBone:
                                    {
                                        CombatVfxHelper.HandleFleshHitBlood(damageInfo, displayDamage);

                                        entity.EmitSoundOneShot("event:/hits/weapons/blunt/blunt_hit_flesh");

                                        break;
                                    }
                                    case Material.Stone:
                                    {
                                        entity.EmitSoundOneShot("event:/hits/weapons/blunt/blunt_hit_stone");

                                        break;
                                    }
                                    case Material.LooseBone:
                                        entity.EmitSoundOneShot("event:/hits/weapons/blunt/blunt_hit_bone");

                                        break;
                                    case Material.IntangibleInteractable:
                                        entity.EmitSoundOneShot("event:/hits/weapons/blunt/blunt_hit_ethereal");

                                        break;
                                    default:
                                        WarningHelper.Warning(
                                            $"Undefined material '{entity.Material}' on {entity}");
                                        break;
                                }

                                break;
                            // Slash uses the same material layout as Blunt, with slash sounds and
                            // a sword thud for negligible hits.
                            case DamageVfxType.Slash:
                                if (isFist) // accounting for negligible damage with thud for feedback to user.
                                {
                                    entity.EmitSoundOneShot("event:/items/sword/sword_thud");
                                    break;
                                }

                                switch (entity.Material)
                                {
                                    case Material.Glass:
                                    {
                                        break;
                                    }
                                    case Material.MetalArmour:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_shield");

                                        break;
                                    case Material.MetalShield:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_shield");

                                        break;
                                    case Material.WoodThin:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_furniture");

                                        break;
                                    case Material.WoodThick:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_wood");

                                        break;
                                    case Material.Shrubbery:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery");

                                        break;
                                    case Material.FleshBone:
                                    {
                                        CombatVfxHelper.HandleFleshHitBlood(damageInfo, displayDamage);

                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_flesh");

                                        break;
                                    }
                                    case Material.Stone:
                                    {
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_stone");

                                        break;
                                    }
                                    case Material.LooseBone:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_bone");

                                        break;
                                    case Material.IntangibleInteractable:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_ethereal");

                                        break;
                                    default:
                                        WarningHelper.Warning(
                                            $"Undefined material '{entity.Material}' on {entity}");
                                        break;
                                }

                                break;
                            // Summon reuses the slash material sounds and the sword thud.
                            case DamageVfxType.Summon:
                                if (isFist) // accounting for negligible damage with thud for feedback to user.
                                {
                                    entity.EmitSoundOneShot("event:/items/sword/sword_thud");
                                    break;
                                }

                                switch (entity.Material)
                                {
                                    case Material.Glass:
                                    {
                                        break;
                                    }
                                    case Material.MetalArmour:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_shield");
                                        break;
                                    case Material.MetalShield:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_shield");
                                        break;
                                    case Material.WoodThin:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_furniture");
                                        break;
                                    case Material.WoodThick:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_wood");
                                        break;
                                    case Material.Shrubbery:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery");
                                        break;
                                    case Material.FleshBone:
                                    {
                                        CombatVfxHelper.HandleFleshHitBlood(damageInfo, displayDamage);
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_flesh");
                                        break;
                                    }
                                    case Material.Stone:
                                    {
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_stone");
                                        break;
                                    }
                                    case Material.LooseBone:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_bone");
                                        break;
                                    case Material.IntangibleInteractable:
                                        entity.EmitSoundOneShot("event:/hits/weapons/slash/slash_hit_ethereal");
                                        break;
                                    default:
                                        WarningHelper.Warning(
                                            $"Undefined material '{entity.Material}' on {entity}");
                                        break;
                                }

                                break;
                            // Pierce: a negligible hit plays only the arrow thud; otherwise the
                            // arrow hit sound always plays first, then a generic impact sound for
                            // the material.
                            case DamageVfxType.Pierce:
                                if (isFist) // accounting for negligible damage with thud for feedback to user.
                                {
                                    entity.EmitSoundOneShot("event:/items/bow/arrow_thud");
                                    break;
                                }

                                entity.EmitSoundOneShot("event:/hits/weapons/arrow_hit");

                                // Unlike the other weapon families, Pierce has an explicit case
                                // for Material.None, which adds nothing, like Glass.
                                switch (entity.Material)
                                {
                                    case Material.IntangibleInteractable:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_ethereal");
                                        break;
                                    case Material.None:
                                        break;
                                    case Material.MetalArmour:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_armor");
                                        break;
                                    case Material.MetalShield:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_shield");
                                        break;
                                    case Material.WoodThin:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_wood");
                                        break;
                                    case Material.WoodThick:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_thick_wood");
                                        break;
                                    case Material.Shrubbery:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery");
                                        break;
                                    case Material.FleshBone:
                                        CombatVfxHelper.HandleFleshHitBlood(damageInfo, displayDamage);
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_flesh");
                                        break;
                                    case Material.Stone:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_stone");
                                        break;
                                    case Material.LooseBone:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_bone");
                                        break;
                                    case Material.Glass:
                                        break;
                                    default:
                                        // This warning names the method rather than the entity, so
                                        // it shows where the missing sound is needed.
                                        WarningHelper.Warning(
                                            $"Missing impact damage sound effect for {entity.Material} in {nameof(OnEntityTookDamage)}");
                                        break;
                                }

                                break;
                            // PierceInfantryScope follows the Blunt and Slash layout, with sharp
                            // sounds and a spear thud for negligible hits.
                            case DamageVfxType.PierceInfantryScope:
                                if (isFist)
                                {
                                    entity.EmitSoundOneShot("event:/items/spear/spear_thud");
                                    break;
                                }

                                switch (entity.Material)
                                {
                                    case Material.Glass:
                                    {
                                        break;
                                    }
                                    case Material.MetalArmour:
                                        entity.EmitSoundOneShot("event:/hits/weapons/sharp/sharp_hit_shield");

                                        break;
                                    case Material.MetalShield:
                                        entity.EmitSoundOneShot("event:/hits/weapons/sharp/sharp_hit_shield");

                                        break;
                                    case Material.WoodThin:
                                        entity.EmitSoundOneShot("event:/hits/weapons/sharp/sharp_hit_furniture");

                                        break;
                                    case Material.WoodThick:
                                        entity.EmitSoundOneShot("event:/hits/weapons/sharp/sharp_hit_wood");

                                        break;
                                    case Material.Shrubbery:
                                        entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery");

                                        break;
                                    case Material.FleshBone:
                                    {
                                        CombatVfxHelper.HandleFleshHitBlood(damageInfo, displayDamage);

                                        entity.EmitSoundOneShot("event:/hits/weapons/sharp/sharp_hit_flesh");

                                        break;
                                    }
                                    case Material.Stone:
                                    {
                                        entity.EmitSoundOneShot("event:/hits/weapons/sharp/sharp_hit_stone");

                                        break;
                                    }
                                    case Material.LooseBone:
                                        entity.EmitSoundOneShot("event:/hits/weapons/sharp/sharp_hit_bone");

                                        break;
                                    case Material.IntangibleInteractable:
                                        entity.EmitSoundOneShot("event:/hits/weapons/sharp/sharp_hit_ethereal");

                                        break;
                                    default:
                                        WarningHelper.Warning(
                                            $"Undefined material '{entity.Material}' on {entity}");
                                        break;
                                }

                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        break;
                    }
                    // All other damage types. A negligible hit plays the general thud instead of a
                    // type sound, but then still falls through to the material impact table below,
                    // so it gets both sounds.
                    default:
                    {
                        if (isFist)
                            entity.EmitSoundOneShot("event:/hits/general_thud");
                        else
                            switch (damageInfo.DamageVfx.Type)
                            {
                                // None, and any type without a case, plays no type sound but still
                                // reaches the material impact sounds.
                                case DamageVfxType.None:
                                    break;
                                // The crit parameter passed with the sound is 1 only for a
                                // critical hit with positive displayDamage and 0 otherwise; Lazer
                                // is the one listed type played without it.
                                case DamageVfxType.Slashing:
                                    entity.EmitSoundOneShot("event:/hits/hit_slashing", "crit",
                                        damageInfo.HitInfo.Critical && displayDamage > 0 ? 1 : 0);

                                    break;
                                case DamageVfxType.Piercing:
                                    entity.EmitSoundOneShot("event:/hits/hit_piercing", "crit",
                                        damageInfo.HitInfo.Critical && displayDamage > 0 ? 1 : 0);

                                    break;
                                case DamageVfxType.Unarmed:
                                    entity.EmitSoundOneShot("event:/hits/hit_unarmed", "crit",
                                        damageInfo.HitInfo.Critical && displayDamage > 0 ? 1 : 0);

                                    break;
                                case DamageVfxType.Lazer:
                                    entity.EmitSoundOneShot("event:/hits/hit_lazer");

                                    break;
                                case DamageVfxType.Burn:
                                    entity.EmitSoundOneShot("event:/hits/hit_fire", "crit",
                                        damageInfo.HitInfo.Critical && displayDamage > 0 ? 1 : 0);

                                    break;
                            }

                        // hit material sfx
                        if (actualDamage <= 0 && !countAsHit)
                            return; // dont play hit sounds if actual damage is 0 or less

                        // Material impact table, the same one Pierce uses: None and Glass are
                        // silent, FleshBone adds blood, and a material with no case logs a warning
                        // instead of playing a sound.
                        switch (entity.Material)
                        {
                            case Material.None:
                                break;
                            case Material.MetalArmour:
                                entity.EmitSoundOneShot("event:/hits/impact/impact_armor");
                                break;
                            case Material.MetalShield:
                                entity.EmitSoundOneShot("event:/hits/impact/impact_shield");
                                break;
                            case Material.WoodThin:
                                entity.EmitSoundOneShot("event:/hits/impact/impact_wood");
                                break;
                            case Material.WoodThick:
                                entity.EmitSoundOneShot("event:/hits/impact/impact_thick_wood");
                                break;
                            case Material.Shrubbery:
                                entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery");
                                break;
                            case Material.FleshBone:
                                CombatVfxHelper.HandleFleshHitBlood(damageInfo, displayDamage);
                                entity.EmitSoundOneShot("event:/hits/impact/impact_flesh");
                                break;
                            case Material.Stone:
                                entity.EmitSoundOneShot("event:/hits/impact/impact_stone");
                                break;
                            case Material.Glass:
                                break;
                            case Material.LooseBone:
                                entity.EmitSoundOneShot("event:/hits/impact/impact_bone");
                                break;
                            case Material.IntangibleInteractable:
                                entity.EmitSoundOneShot("event:/hits/impact/impact_ethereal");
                                break;
                            default:
                                WarningHelper.Warning(
                                    $"Missing impact damage sound effect for {entity.Material} in {nameof(OnEntityTookDamage)}");
                                break;
                        }

                        break;
                    }
                }
            }
        }

        // This runs for every hit that passed the first filter, whether or not effects played.
        // Negative actual damage that is not counted as a hit stops here; zero continues. Example:
        // actualDamage -5 with countAsHit false returns, while the same value with countAsHit true
        // goes on.
        if (actualDamage < 0 && !countAsHit)
            return;

        // Floating text needs both the damage's ShowDamageText flag and positive displayDamage; it
        // also appears for hits that came from the network.
        if (damageInfo.ShowDamageText && displayDamage > 0)
            FloatingTextSystem.AddNewDamageText(displayDamage, damageInfo);

        if (damageInfo.FromNetwork)
            return; // Don't send network update for something that has just come from the network

        // Only damage dealt by the local player earns experience and is broadcast; hasSourceEntity
        // records that check for the block further down.
        var hasSourceEntity = false;
        var localPlayerSource = false; // Don't share damage if the source is not the local player
        if (PlayerHelper.IsLocalPlayer(damageInfo.SourceEntity))
        {
            hasSourceEntity = true;

            // Experience for the associated skill grows by actualDamage, the health actually
            // removed, not by the displayed figure.
            SkillsManager.AddExperienceToSkillType(GameState.LocalPlayer.Character.Character,
                damageInfo.AssociatedSkillId, actualDamage);
        }

        if (hasSourceEntity)
        {
            // Adds actualDamage to an analytics total keyed as "damage:" plus the skill id; damage
            // with no associated skill is not logged but is still sent.
            if (damageInfo.AssociatedSkillId != null)
            {
                PlayerGameState.Analytics.Log("damage:" + damageInfo.AssociatedSkillId, actualDamage,
                    AnalyticsHandler.LogType.Total);
            }

            // Carries the health before the hit, and the entity's Health at the time of this call,
            // along with the hit's visual and source details. While localPlayerSource is false,
            // OwnerId is the local player's entity id and DoNotShareDamage is false.
            NetworkManager.SendMessage(
                "entity-deal-damage",
                new DealDamageMessage
                {
                    Damage = actualDamage,
                    BeforeHealth = beforeDamagedHealth,
                    NewHealth = entity.Health,
                    OwnerId = localPlayerSource ? damageInfo.SourceEntity?.Id : GameState.LocalPlayer.EntityId,
                    VictimId = entity.Id,
                    DamageVfx = damageInfo.DamageVfx,
                    HitPosition = damageInfo.HitPosition,
                    HitVelocity = damageInfo.HitVelocity,
                    ShowDamageText = damageInfo.ShowDamageText,
                    HitInfo = damageInfo.HitInfo,
                    DoNotShareDamage = localPlayerSource,
                    DamageSourceType = damageInfo.DamageSourceType,
                    AttackType = damageInfo.AttackType,
                    SpellId = damageInfo.SpellId
                });
        }
    }

    /// <summary>
    /// True for damage whose source is another player and that did not come over the network, so
    /// such damage is applied here only when it arrives as a network message. A null source, the
    /// local player or any non-player source returns false.
    /// </summary>
    public bool IgnoreDoDamage(DamageInfo damageInfo)
    {
        if (damageInfo.SourceEntity != null && PlayerHelper.IsOtherPlayer(damageInfo.SourceEntity) &&
            !damageInfo.FromNetwork)
            // Only handle 'victim' damage message on local client
            return true;

        return false;
    }

    /// <summary>
    /// Forwards to SpellManager with no item data and the caster's world id, so castingEntity and
    /// its System must not be null.
    /// </summary>
    public void CastSpell(string spellId, Vector3 position, float direction, EntityWrapper castingEntity,
        object overrideSpellTypeArgs,
        AttackSpellArgs overrideAttackSpellArgs, Guid? target = null,
        ProjectileHitFlags canHit = ProjectileHitFlags.Enemy)
    {
        SpellManager.CastSpell(
            spellId,
            position,
            direction,
            castingEntity,
            null,
            overrideSpellTypeArgs,
            overrideAttackSpellArgs,
            castingEntity.System.WorldId,
            target,
            canHit,
            true
        );
    }

    /// <summary>
    /// Resolves the spell first and returns without casting when GetSpellAndSanityCheck yields
    /// null. Otherwise it builds the casting context itself and passes it, with castSpellArgs, to
    /// SpellManager.CastSnapshotSpell in the caster's world.
    /// </summary>
    public void CastSnapshotSpell(CastSpellArgs castSpellArgs, Vector3 position,
        float direction, EntityWrapper castingEntity, object overrideSpellTypeArgs,
        AttackSpellArgs overrideAttackSpellArgs, Guid? target = null,
        ProjectileHitFlags canHit = ProjectileHitFlags.Enemy)
    {
        var spell = SpellManager.GetSpellAndSanityCheck(castSpellArgs.SpellId, overrideSpellTypeArgs);
        if (spell == null)
            return;

        var context = new SpellCastingContext
        {
            Spell = spell,
            Direction = direction,
            CastingEntity = castingEntity,
            OverrideAttackSpellArgs = overrideAttackSpellArgs,
            Position = position,
            SpellTypeArgs = overrideSpellTypeArgs ?? spell.SpellTypeArgs,
            ItemData = null,
            Target = target,
        };

        SpellManager.CastSnapshotSpell(context, castSpellArgs, canHit, castingEntity.System.WorldId, true);
    }

    /// <summary>
    /// The server takes the knockback too, from where this client sees the victim.
    /// </summary>
    public void ApplyKnockback(EntityWrapper victim, Vector3 knockBackVelocity, float duration)
    {
        // Hands the victim, velocity and duration to EntityService as a single send call.
        EntityService.SendSetKnockback(victim, knockBackVelocity, duration);
    }

    public void OnThrownHit(EntityWrapper entityWrapper, bool kill)
    {
    }

    /// <summary>
    /// The null-conditional makes this null when PlayerHelper finds no equipment for the entity;
    /// otherwise it returns the equipment model's inventory slots.
    /// </summary>
    public IReadOnlyCollection<ItemInstanceModel> GetEquippedItems(EntityWrapper entity)
    {
        return PlayerHelper.GetPlayerEquipment(entity)?.Model.InventorySlots;
    }

    /// <summary>
    /// Order matters here. For a kill by the local player, a player-killed-entity event carrying
    /// the victim is raised first. EntityManager then handles the kill, and finally the victim is
    /// queued on EntitiesToRemoveList rather than removed at once.
    /// </summary>
    public void OnEntityKilled(DamageInfo damageInfo, OnKilledBehaviour handledInfo, float damageDone)
    {
        // Compares ids with the local player's EntityId directly, and skips the event when there
        // is no source entity.
        if (damageInfo.SourceEntity != null && damageInfo.SourceEntity.Id == GameState.LocalPlayer.EntityId)
        {
            Globals.Game.ClientEventBusManager.SendEvent(
                "player-killed-entity",
                damageInfo.Victim);
        }

        EntityManager.OnEntityKilled(damageInfo, handledInfo);

        GameState.EntitiesToRemoveList.Add(damageInfo.Victim);
    }

    /// <summary>
    /// Returns null for an entity with no player in GameState. Otherwise it builds new aura
    /// instances in a fixed order: every global player aura, then each favour that has an aura,
    /// then the current blessing if any.
    /// </summary>
    public IReadOnlyCollection<AbstractAura<EntityWrapper>> GetFavourAndGlobalAuras(EntityWrapper entity)
    {
        if (!GameState.TryGetPlayerForEntityId(entity.Id, out var clientPlayerCharacter))
            return null;

        // Clearing here discards the previous call's result, because every call returns this same
        // list object.
        ReuseList.Clear();

        foreach (var auraId in GameState.GlobalPlayerAuras)
        {
            var auraModel = AuraDataBase.GetAuraOrMissing(auraId);
            // The aura factory is looked up by the model's AuraTypeId with an indexer that has no
            // presence check; global and favour auras get default as the last argument.
            var aura = EntityAuraTypesDataBase.EntityAuraTypeDataMap[auraModel.AuraTypeId](
                auraModel, new ApplyAuraContext
                {
                    SpellBridge = ClientSpellManagerBridge.Instance,
                }, default);

            ReuseList.Add(aura);
        }

        foreach (var favourIdPair in clientPlayerCharacter.Character.Skills.Favours)
        {
            // Favours whose data can't be found, or whose AuraId is null, contribute no aura.
            if (!FavourDataBase.TryGetFavour(favourIdPair.Key, out var favourData) ||
                favourData.AuraId == null) continue;

            var favourAuraModel = AuraDataBase.GetAuraOrMissing(favourData.AuraId);
            var aura = EntityAuraTypesDataBase.EntityAuraTypeDataMap[favourAuraModel.AuraTypeId](
                favourAuraModel, new ApplyAuraContext
                {
                    SpellBridge = ClientSpellManagerBridge.Instance,
                }, default);
            ReuseList.Add(aura);
        }

        // The "is var" pattern binds the nullable tuple for the null test. Item1 is the aura id to
        // look up, and Item2 is passed to the factory in place of the default that the other auras
        // get.
        if (BlessingsManager.GetCurrentBlessing(clientPlayerCharacter, entity) is var currentBlessing &&
            currentBlessing != null)
        {
            var auraModel = AuraDataBase.GetAuraOrMissing(currentBlessing.Value.Item1);
            var aura = EntityAuraTypesDataBase.EntityAuraTypeDataMap[auraModel.AuraTypeId](
                auraModel, new ApplyAuraContext
                {
                    SpellBridge = ClientSpellManagerBridge.Instance,
                }, currentBlessing.Value.Item2);

            ReuseList.Add(aura);
        }

        return ReuseList;
    }

    /// <summary>
    /// Builds a single aura from the given info, and unlike the global, favour and blessing auras
    /// above, it records ownerEntityId in the context.
    /// </summary>
    public AbstractAura<EntityWrapper> GetEntityAuraInstance(EntityAuraInfo auraInfo, Guid? ownerEntityId)
        => EntityAuraTypesDataBase.EntityAuraTypeDataMap[auraInfo.AuraTypeId](
            auraInfo, new ApplyAuraContext
            {
                OwnerEntityId = ownerEntityId,
                SpellBridge = ClientSpellManagerBridge.Instance,
            }, default);

    /// <summary>
    /// Delegates to GameState's world-stat lookup by id.
    /// </summary>
    public float GetWorldStatsValue(string worldStatId) => GameState.GetWorldStat(worldStatId);
}
