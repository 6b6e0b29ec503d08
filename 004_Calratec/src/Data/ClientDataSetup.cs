/*
 * Builds the client's fixed lookup tables for audio and visual presentation as plain in-memory
 * lists. One method gives ambience tracks that map a string Id to an "event:/" sound path. The
 * other gives aura display entries that map an aura display Id to an icon, a name, sounds,
 * particles, light and sprite animation settings. Both methods are static, take no input, read no
 * shared state and build a new list on each call, so they can be called in any order and any
 * number of times. The two static flags beside them start as false and are not read by either
 * method.
 */
using System;
using System.Collections.Generic;
using Calratec.Graphics.VFX;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Text;
using DorleZa.Shared.Helpers;
using Shared;
using DorleZa.Shared;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.VFX;

namespace Calratec.Data
{
    public partial class ClientDataSetup
    {
        #region statics
        /// <summary>
        /// Static flag that starts as false. Because it is static, one value is shared by every
        /// caller in the process, and any change to it stays in effect until it is set again.
        /// </summary>
        private static bool _ignoreIconIdValidation = false;
        /// <summary>
        /// Static flag that also starts as false. Like the flag above, it is a single process-wide
        /// value. Neither setup method below reads or writes it.
        /// </summary>
        private static bool _ignoreDroptableValidation = false;


        /// <summary>
        /// Returns the ambience track table as a new list. It has seven entries, each pairing an Id
        /// with an "event:/" path string. Nothing is cached, so a second call builds equal but
        /// separate objects. Changes one caller makes to its list or entries do not reach the list
        /// another call returns.
        /// </summary>
        private static List<AmbienceTrackData> SetupAmbienceTrackData()
        {
            // Entries are created in a fixed order, so callers that index the list by position
            // rather than search by Id get the same order on each call. The first two entries come
            // before the five entries that have real event paths.
            return new List<AmbienceTrackData>()
            {
                new AmbienceTrackData()
                {
                    // The "*none*" and "*biome ambience*" entries are the only ones whose Id is
                    // wrapped in asterisks and whose EventName is string.Empty. They carry no
                    // event path of their own, which sets them apart from "cave", "crypt" and the
                    // other entries that name a concrete "event:/biomes/dungeon/..." path.
                    Id = "*none*",
                    EventName = string.Empty,
                },
                new AmbienceTrackData()
                {
                    Id = "*biome ambience*",
                    EventName = string.Empty,
                },
                new AmbienceTrackData()
                {
                    Id ="cave",
                    EventName = "event:/biomes/dungeon/dungeon_cave_ambience",
                },
                new AmbienceTrackData()
                {
                    Id = "crypt",
                    EventName = "event:/biomes/dungeon/dungeon_crypt_ambience",
                },
                new AmbienceTrackData()
                {
                    Id = "volcanic workshop",
                    EventName = "event:/biomes/dungeon/dungeon_volcanic_workshop",
                },
                new AmbienceTrackData()
                {
                    Id = "pyzifax arena",
                    EventName = "event:/biomes/dungeon/pyzifax_arena_ambience",
                },
                new AmbienceTrackData()
                {
                    Id = "talos arena",
                    EventName = "event:/biomes/dungeon/talos_arena_ambience",
                },
            };
        }

        /// <summary>
        /// Returns the aura display table as a new list of AuraDisplayInfo objects. Each object is
        /// keyed by its Id string. Each entry sets only the fields it needs, and any property not
        /// named in an initializer keeps whatever default AuraDisplayInfo gives it. Like the
        /// ambience table, nothing is cached, so every call allocates new entries, new
        /// VfxLightSourceArgs, new spac animation data and new rendering args.
        /// </summary>
        public static List<AuraDisplayInfo> SetupAuraDisplayInfo()
        {
            List<AuraDisplayInfo> ret = new List<AuraDisplayInfo>
            {
                new AuraDisplayInfo()
                {
                    // The burning light color is given in byte form divided by 255 and then
                    // multiplied by 4, so the values go above 1. For example, (255, 154, 71) / 255
                    // is about (1.0, 0.604, 0.278), and times 4 that becomes about (4.0, 2.42,
                    // 1.11). Attenuation's third component is written as 1 * 32 * 2, which gives
                    // 64. That is twice the Radius of 32 set a few lines below, so the full
                    // Attenuation is (1, 144, 64). The light sits 8 units up on Z through Offset.
                    // EntityShadows, TerrainShadows and Fade are all false, and IgnoreDuration is
                    // true.
                    Id = "aura_display_burning",
                    OnApplySoundEvent = "event:/effects/ignite",
                    OnUpdateParticleEmitterId = "flame_small2",
                    VfxLightSource = new VfxLightSourceArgs()
                    {
                        Color = new Vector3(255f / 255f, 154f / 255f, 71f / 255f) * 4,
                        Attenuation = new Vector3(1f, 144f, 1 * 32 * 2),
                        EntityShadows = false,
                        TerrainShadows = false,
                        IgnoreDuration = true,
                        Fade = false,
                        Radius = 32,
                        Offset = new Vector3(0, 0, 8)
                    },
                    IconId = "fire",
                    Name = "Burning",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_poisoned",
                    OnApplySoundEvent = "event:/effects/poisoned",
                    OnUpdateParticleEmitterId = "poisoned",
                    IconId = "poison",
                    Name = "Poisoned",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_petrified",
                    OnApplySoundEvent = "event:/effects/petrification",
                    IconId = "nature",
                    Name = "Petrified",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_stunned",
                    OnApplySoundEvent = "event:/effects/stun",
                    IconId = "stun",
                    Name = "Stunned",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_dot_water",
                    OnUpdateParticleEmitterId = "blue_sparks",
                    IconId = "water",
                    Name = "Boiling Water",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_paranoia",
                    IconId = "paranoia",
                    Name = "Paranoia",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_potion_cooldown",
                    Name = "Potion Cooldown",
                    IconId = "potion:round_small:red",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_perfect_block",
                    OnUpdateParticleEmitterId = "magic_flame",
                    OnApplySoundEvent = "event:/items/shield/shield_perfect_block",
                    OnApplyVfxSpritesAnimation = "buffed",
                    IconId = "shield",
                    Name = "Perfect Block",
                    SoundEvent = "event:/hits/impact/impact_perfect_block",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_fully_charged",
                    OnUpdateParticleEmitterId = "magic_flame",
                    OnApplySoundEvent = "event:/items/sledgehammer/sledgehammer_full_charge",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_fully_charged_spell",
                    OnUpdateParticleEmitterId = "magic_flame",
                    OnApplySoundEvent = "event:/items/sledgehammer/sledgehammer_full_charge",
                    LoopingSpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        AnimationName = "dustcircle",
                        SpacId = "vfx_dustcircle",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = 1f,
                            Is3D = true,
                            Horizontal3DPlane = true,
                            TintColor = new Vector4(1f, 1f, 1f, 0.12f),
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0f, 0f, 3f)
                        }
                    }
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_mars_blessing",
                    IconId = "blessing:mars",
                    Name = "Blessing of Mars",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_ceres_blessing",
                    IconId = "blessing:ceres",
                    Name = "Blessing of Ceres",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_diana_blessing",
                    IconId = "blessing:diana",
                    Name = "Blessing of Diana",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_vulcan_blessing",
                    IconId = "blessing:vulcan",
                    Name = "Blessing of Vulcan",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_venus_blessing",
                    IconId = "blessing:venus",
                    Name = "Blessing of Venus",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_mercury_blessing",
                    IconId = "blessing:mercury",
                    Name = "Blessing of Mercury",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_mars_damage",
                    IconId = "sword",
                    Name = "+1 Melee Damage",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_charging",
                    LoopingSpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        AnimationName = "dustcircle_small",
                        SpacId = "vfx_dustcircle",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = 1f,
                            Is3D = true,
                            Horizontal3DPlane = true,
                            TintColor = new Vector4(1f, 1f, 1f, 0.12f),
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0f, 0f, 3f)
                        }
                    }
                },
                new AuraDisplayInfo()
                {
                    Id = "display_deep_wounds_applicator",
                    OnApplySoundEvent = "event:/effects/bleed",
                    IconId = "bleed",
                    Name = "Deep Wounds",
                    OnUpdateParticleEmitterId = "bleeding",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_deep_wounds",
                    OnApplySoundEvent = "event:/effects/bleed",
                    OnUpdateParticleEmitterId = "bleeding",
                    IconId = "bleed",
                    Name = "Deep Wounds",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_health_regen",
                    OnApplyParticleEmitterId = "healing_burst",
                    OnApplySoundEvent = "event:/effects/buff_regeneration",
                    IconId = "hp_regen",
                    Name = "Regeneration",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_health_regen_springwater",
                    OnApplyParticleEmitterId = "healing_burst",
                    OnApplySoundEvent = "event:/effects/buff_regeneration",
                    IconId = "hp_regen",
                    Name = "Hot Spring Water",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_ghostly_ring_heal",
                    OnApplySoundEvent = "event:/effects/buff_regeneration",
                    IconId = "ring:ghost",
                    Name = "Ghostly Regeneration",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_npc_health_regen",
                    OnApplyParticleEmitterId = "healing_burst2",
                    OnApplySoundEvent = "event:/effects/buff_regeneration",
                    IconId = "hp_regen",
                    Name = "Regeneration",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_well_fed",
                    IconId = "pasta_bolognese",
                    Name = "Well Fed",
                    SimplifiedItemTooltip = true,
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_strength_buff",
                    OnApplySoundEvent = "event:/effects/buff",
                    VfxLightSource = new VfxLightSourceArgs()
                    {
                        Color = Color.DarkRed.ToVector3(),
                        Attenuation = new Vector3(1, 144f, 0),
                        EntityShadows = false,
                        TerrainShadows = false,
                        IgnoreDuration = true,
                        Fade = false,
                        Offset = new Vector3(0, 0, 8)
                    },
                    IconId = "ui:strength",
                    Name = "Enhanced Strength",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_set_max_health",
                    IconId = "health",
                    Name = "Max Health Modified",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_ninja",
                    SoundEvent = "event:/spells/cast_fireball",
                    IconId = "ninja",
                    Name = "Sicario",
                    OnApplySpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        AnimationName = "big_poof",
                        SpacId = "vfx_poof",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = 1f,
                            Is3D = true,
                            Horizontal3DPlane = false,
                            TintColor = new Vector4(1f, 1f, 1f, 1f),
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0, -1, 0),
                        },
                    },
                    OnApplyVfxSpritesAnimation = "stealth",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_necro_resistance",
                    OnApplySoundEvent = "event:/spells/cast_spell_necro",
                    IconId = "ui:necrotic_resistance",
                    Name = "Minor Necrotic Resistance",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_fire_resistance",
                    OnApplySoundEvent = "event:/spells/cast_fireball",
                    IconId = "fire_resistance",
                    Name = "Fire Resistance",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_nature_resistance",
                    OnApplySoundEvent = "event:/spells/cast_spell_nature",
                    IconId = "nature_resistance",
                    Name = "Nature Resistance",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_root_curse",
                    OnApplySoundEvent = "event:/effects/curse",
                    OnUpdateParticleEmitterId = "shadow_cloud",
                    IconId = "curse",
                    Name = "Curse of Immobilization",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_root_root",
                    IconId = "roots",
                    Name = "Root",
                    OnApplySoundEvent = "event:/effects/root",
                    LoopingSpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        AnimationName = "roots",
                        SpacId = "vfx_rooted",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = 1f,
                            Is3D = true,
                            Horizontal3DPlane = false,
                            TintColor = new Vector4(1f, 1f, 1f, 1f),
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0, 7, 0),
                        },
                    },
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_movement_speed_buff",
                    Name = "Speed Buff",
                    OnApplyParticleEmitterId = "magus_ceres_charge_healing",
                    OnApplySoundEvent = "event:/effects/buff",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_shield_enrage",
                    IconId = "sword_plus",
                    Name = "Enrage",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_bow_damage_stack",
                    IconId = "bow",
                    Name = "Thrill of the Hunt",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_no_aggro",
                    OnApplySoundEvent = "event:/effects/buff",
                    IconId = "no_aggro",
                    Name = "Wonderful Smell",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_invisible",
                    OnApplySoundEvent = "event:/items/drink",
                    IconId = "skill:invisible:0",
                    Name = "Invisibile",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_energy_regen",
                    OnApplySoundEvent = "event:/effects/buff",
                    IconId = "lightning",
                    Name = "Improved Energy Regeneration",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_rage",
                    OnApplySoundEvent = "event:/effects/buff",
                    IconId = "rage",
                    Name = "Enraged",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_spellpower_major",
                    OnApplySoundEvent = "event:/spells/cast_spell_cosmo",
                    IconId = "void",
                    Name = "Increased Magic Damage",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_tome_dash_energy",
                    IconId = "void",
                    Name = "Magic Surge",
                    OnApplySoundEvent = "event:/effects/buff_small",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_tome_magic_penetration",
                    IconId = "void",
                    Name = "Affliction of Magic",
                    OnUpdateParticleEmitterId = "flame_small2",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_spear_armor_penetration",
                    IconId = "void",
                    Name = "Exposed Armor",
                    OnUpdateParticleEmitterId = "flame_small2",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_crit_movement_speed",
                    IconId = "ui:movement_speed",
                    Name = "Surge of Speed",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_shroom_bar",
                    IconId = "bread:black",
                    Name = "Shroom Bar",
                    OnApplySoundEvent = "event:/effects/buff",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_damage_energy_reg",
                    IconId = "ui:energy_regeneration",
                    Name = "Amor Interfectorem",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_dagger_movement_speed",
                    IconId = "dagger_buff",
                    Name = "Pugio Peritum",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_crossbow_hit_speed",
                    IconId = "crossbow",
                    Name = "Rapidus",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_knockout_countdown",
                    IconId = "fist_clutched",
                    Name = "Knockout is recharging"
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_hook_attach",
                    VfxSpringData = new VfxSpringData()
                    {
                        RetractingTime = 0.3f,
                        Type = SpringType.EntityToEntity,
                    }
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_slow",
                    OnApplySoundEvent = "event:/effects/slow",
                    IconId = "speed_nerf",
                    Name = "Lentus",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_slow_skeleton",
                    OnApplySoundEvent = "event:/effects/slow",
                    IconId = "speed_nerf",
                    Name = "Lentus",
                    OnApplyParticleEmitterId = "shadow_cloud_fire",
                    OnUpdateParticleEmitterId = "shadow_cloud",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_barrier",
                    SoundEvent = "event:/spells/cast_fireball",
                    IconId = "ui:magic_resistance",
                    Name = "Barrier",
                    OnApplySpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        AnimationName = "bang_big",
                        SpacId = "vfx_dustcircle",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = 1f,
                            Is3D = true,
                            Horizontal3DPlane = true,
                            TintColor = new Vector4(1f, 1f, 1f, 1f),
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0, -1, 0),
                        },
                    },
                    OnApplyVfxSpritesAnimation = "buffed",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_crossbow_chloro_buff",
                    IconId = "skill:dagger:2",
                    Name = "Nature Enhanced Weapon",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_confused",
                    IconId = "skill:questionmarks:0",
                    Name = "Confused",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_satyr_boss_targeted_circle",
                    OnApplySoundEvent = "event:/effects/curse",
                    Name = "Satyr Boss Targeted",
                    LoopingSpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        UniqueId = "vfx_dustcircle",
                        AnimationName = "dustcircle",
                        SpacId = "vfx_dustcircle",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = .8f,
                            Is3D = true,
                            Horizontal3DPlane = true,
                            TintColor = ColorPaletteHelper.BrightRed.ToVector4(),
                            FlashColor = ColorPaletteHelper.BrightRed.ToVector4(),
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0, -1, 0),
                        },
                    },
                    OnApplyVfxSpritesAnimation = "buffed",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_satyr_boss_targeted_skull",
                    Name = "Satyr Boss Targeted",
                    LoopingSpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        UniqueId = "vfx_skull",
                        AnimationName = "skull",
                        SpacId = "vfx_skull",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = .6f,
                            Is3D = true,
                            TintColor = ColorPaletteHelper.White.ToVector4(),
                            Horizontal3DPlane = true,
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0, -1, 33),
                        },
                    },
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_blazing",
                    SoundEvent = "event:/spells/cast_fireball",
                    IconId = "ui:magic_resistance",
                    Name = "Blazing",
                    OnUpdateParticleEmitterId = "flame_small2",
                    LoopingSpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        AnimationName = "dustcircle",
                        SpacId = "vfx_dustcircle",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = 1f,
                            Is3D = true,
                            Horizontal3DPlane = true,
                            TintColor = ColorPaletteHelper.Orange.ToVector4(),
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0, -1, 0),
                        },
                    },
                    OnApplyVfxSpritesAnimation = "buffed",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_demonic",
                    SoundEvent = "event:/spells/cast_fireball",
                    IconId = "ui:magic_resistance",
                    Name = "Demonic",
                    LoopingSpacAnimation = new AuraDisplayInfoSpacAnimationData()
                    {
                        AnimationName = "dustcircle",
                        SpacId = "vfx_dustcircle",
                        SpacRenderingArgs = new SpacRenderingArgs()
                        {
                            Scale = 1f,
                            Is3D = true,
                            Horizontal3DPlane = true,
                            TintColor = ColorPaletteHelper.PurpleDark.ToVector4(),
                            AllowAngleOverride = false,
                            Angle = 0f,
                            Offset = new Vector3(0, -1, 0),
                        },
                    },
                    OnApplyVfxSpritesAnimation = "buffed",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_verdant",
                    SoundEvent = "event:/spells/cast_fireball",
                    IconId = "ui:magic_resistance",
                    Name = "Verdant",
                    OnUpdateParticleEmitterId = "leaf_aura",
                    OnApplyVfxSpritesAnimation = "buffed",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_teleporting",
                    SoundEvent = "event:/spells/cast_fireball",
                    IconId = "ui:magic_resistance",
                    Name = "Teleporting",
                    OnUpdateParticleEmitterId = "blue_sparks",
                    OnApplyVfxSpritesAnimation = "buffed",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_phoenix_protection",
                    SoundEvent = "event:/spells/cast_fireball",
                    IconId = "ui:guardian_angel",
                    Name = "Guardian Angel",
                    OnUpdateParticleEmitterId = "red_sparks4",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_clay_sword",
                    SoundEvent = "event:/effects/buff_small",
                    IconId = "clay_sword",
                    Name = "Fired Up",
                    OnApplyVfxSpritesAnimation = "buffed",
                    OnUpdateParticleEmitterId = "blue_sparks3",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_decayed_pinecone_drain",
                    SoundEvent = "event:/spells/cast_spell_necro",
                    IconId = "decayed_pinecone",
                    Name = "Decaying",
                    OnUpdateParticleEmitterId = "cursed_slow",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_bad_omen",
                    IconId = "skull",
                    Name = "Bad Omen",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_defence_buff",
                    IconId = "ui:magic_resistance",
                    Name = "Enhanced Defence",
                    OnApplySoundEvent = "event:/effects/buff",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_attack_speed_buff",
                    IconId = "ui:attack_speed",
                    Name = "Enhanced Attacks",
                    OnApplySoundEvent = "event:/effects/buff",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_damage_buff",
                    IconId = "ui:magic_weapon",
                    Name = "Enhanced Damage",
                    OnApplySoundEvent = "event:/effects/buff",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_crit_buff",
                    IconId = "ui:crit_chance",
                    Name = "Enhanced Precision",
                    OnApplySoundEvent = "event:/effects/buff",
                },
                new AuraDisplayInfo()
                {
                    Id = "aura_display_knockback_resist",
                    IconId = "ui:knockback_resistance",
                    Name = "Knockback Resistance",
                    OnApplySoundEvent = "event:/effects/buff",
                },
            };
            // The caller receives the only reference to this newly built list. It may sort, filter
            // or change it without affecting the result of a later call to this method.
            return ret;
        }
        #endregion
    }
}
