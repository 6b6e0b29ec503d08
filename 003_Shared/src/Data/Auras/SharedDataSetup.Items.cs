/*
 * Builds the catalogue of item, trinket and scroll auras by appending EntityAuraInfo records to a
 * list the caller owns. Each record ties a string Id to an aura type id, an instance type id, a
 * status type and an optional display id. It also carries a GetStateArgs delegate that creates the
 * args object whose class matches that aura type, such as stats change, stun, heal or damage over
 * time, character flag or on-hit spell. Entries refer to one another only by string: on-hit
 * entries name the Id of the aura they cast, and the flag-based entry names a flag that another
 * entry sets. Nothing is validated here, so ids, flag names and stat keys must match what the
 * consumers of this list expect.
 */
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Models.Auras;
using Shared.Text;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends the entries in a fixed order and returns nothing. The list must not be null, because
    /// the first Add would then throw a NullReferenceException. Existing contents are kept and
    /// there is no duplicate check, so calling this twice on the same list adds every Id a second
    /// time. Each GetStateArgs is a lambda that builds its object when it runs, so every invocation
    /// yields a new args instance and a new StatsToAdd dictionary, and changes to one aura's args
    /// do not carry into another.
    /// </summary>
    public static void SetupItemsEntityAuras(List<EntityAuraInfo> auras)
    {
        // Short stat buff that adds MovementSpeed 0.10 and CritChance 0.5 as additive
        // modifications for Duration 3. The context parameter is ignored here, as in every entry
        // except the vulcan scroll, so the values do not depend on who applies the aura.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:ninja",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "MovementSpeed", new Models.Stats.StatModificationData { Additive = 0.10f } },
                    { "CritChance", new Models.Stats.StatModificationData { Additive = 0.5f } },
                },
                Duration = 3f,
            },
            InstanceTypeId = "ninja",
            AuraTypeId = "auratype:stats_change",
            AuraDisplayId = "aura_display_ninja",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Unlike the other timed entries, IsBuff is false and it uses its own status type
        // "status:stun" rather than the shared "status:other_aura_type". It has Duration 3 and no
        // display id.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:stun",
            GetStateArgs = _ => new StunAuraArgs
            {
                Duration = 3f,
            },
            InstanceTypeId = "stun",
            AuraTypeId = "auratype:stun",
            AuraStatusTypeId = "status:stun",
            IsBuff = false,
        });
        
        // Same stats-change shape as the ninja entry, adding AttackSpeed and MovementSpeed 0.05
        // each, with Duration 300, the largest positive duration in this list.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:shroom_bar",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "AttackSpeed", new Models.Stats.StatModificationData { Additive = 0.05f } },
                    { "MovementSpeed", new Models.Stats.StatModificationData { Additive = 0.05f } },
                },
                Duration = 300f,
            },
            AuraDisplayId = "aura_display_shroom_bar",
            AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "shroom_bar",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // First of five shield tiers with the same structure; only the Id suffix, the
        // InstanceTypeId and the Armor value differ. Armor follows 4 + 2 × tier, so tier 0 gives 4
        // and tier 4 gives 12. All tiers share Duration 30 and the "aura_display_barrier" display.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:shield:0",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "Armor", new Models.Stats.StatModificationData { Additive = 4 } },
                },
                Duration = 30f,
            },
            AuraDisplayId = "aura_display_barrier",
            AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "novice_barrier",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Tier 1: 4 + 2 × 1 = 6 Armor.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:shield:1",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "Armor", new Models.Stats.StatModificationData { Additive = 6 } },
                },
                Duration = 30f,
            },
            AuraDisplayId = "aura_display_barrier",
            AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "leatherbound_barrier",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Tier 2: 4 + 2 × 2 = 8 Armor.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:shield:2",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "Armor", new Models.Stats.StatModificationData { Additive = 8 } },
                },
                Duration = 30f,
            },
            AuraDisplayId = "aura_display_barrier",
            AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "chitin_barrier",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Tier 3: 4 + 2 × 3 = 10 Armor. Keep the formula when adding or changing a tier so the
        // steps stay even.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:shield:3",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "Armor", new Models.Stats.StatModificationData { Additive = 10 } },
                },
                Duration = 30f,
            },
            AuraDisplayId = "aura_display_barrier",
            AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "firescale_barrier",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Tier 4, the top of the sequence: 4 + 2 × 4 = 12 Armor.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:shield:4",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "Armor", new Models.Stats.StatModificationData { Additive = 12 } },
                },
                Duration = 30f,
            },
            AuraDisplayId = "aura_display_barrier",
            AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "spectral_barrier",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Raises the stat keyed "ChloroResistance" by 0.5 for Duration 30. Stat keys are plain
        // dictionary strings, so this one must be spelled exactly as the stat system names it.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:nature_resistance:short",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "ChloroResistance", new Models.Stats.StatModificationData { Additive = 0.5f } },
                },
                Duration = 30f,
            },
            AuraDisplayId = "aura_display_nature_resistance",
            AuraTypeId = "auratype:stats_change",
            InstanceTypeId = "nature_resistance",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Heals 2 per tick with TimeBetweenTicks 5. No Duration is set, so it keeps whatever
        // default HealingOverTimeAuraArgs gives. Its InstanceTypeId "health_regen" is shared with
        // the next entry, and these are the only two entries in the list that share one.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:player:minor_health_regen",
            GetStateArgs = _ => new HealingOverTimeAuraArgs()
            {
                HealingPerTick = 2f,
                TimeBetweenTicks = 5f,
            },
            InstanceTypeId = "health_regen",
            AuraTypeId = "auratype:healing_over_time",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Half the healing of the previous entry, 1 per tick at the same 5 between ticks. It has
        // Duration -1, the same value as the flag, control and invisibility entries below.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:pine_trinket:health_regen",
            GetStateArgs = _ => new HealingOverTimeAuraArgs()
            {
                HealingPerTick = 1f,
                TimeBetweenTicks = 5f,
                Duration = -1f,
            },
            InstanceTypeId = "health_regen",
            AuraTypeId = "auratype:healing_over_time",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Uses the do-not-generate-threat aura type. The args carry only Duration -1, so all
        // behaviour comes from the aura type itself.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:invisibility",
            GetStateArgs = _ => new DoNotGenerateThreatAuraArgs()
            {
                Duration = -1f,
            },
            AuraTypeId = "auratype:do_not_generate_threat",
            InstanceTypeId = "no_aggro",
            AuraDisplayId = "aura_display_invisible",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Sets flag "pyzifax_cape" without a FlagValue1 and supplies a localisation key, through
        // the explicit StringId cast, as its description.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:pyzifax_banner",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs
            {
                Duration = -1f,
                Flag = "pyzifax_cape",
                Description = (StringId)"Aura_Description_PyzifaxCape"
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "pyzifax_banner",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Sets flag "phoenix_cape" with no value and no description.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:phoenix_cape",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs
            {
                Duration = -1f,
                Flag = "phoenix_cape",
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "phoenix_cape",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Same pattern as the phoenix cape, for flag "tectonic_maul".
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:tectonic_maul",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs
            {
                Duration = -1f,
                Flag = "tectonic_maul",
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "tectonic_maul",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Sets "repair_speed_boost" with FlagValue1 0.2. The next entry sets the same flag with
        // 0.10, so code reading this flag can see two sources with different values; how they
        // combine is decided where the flag is read.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:strange_machinery",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs
            {
                Duration = -1f,
                Flag = "repair_speed_boost",
                FlagValue1 = 0.2f,
                Description = (StringId)"Aura_Description_StrangeMachinery"
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "strange_machinery",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Second source of "repair_speed_boost", at half the strange machinery value and without a
        // description.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:cyclopelli_tools",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs
            {
                Duration = -1f,
                Flag = "repair_speed_boost",
                FlagValue1 = 0.10f,
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "cyclopelli_tools",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Sets "cart_wheel" with FlagValue1 1 and a description key.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:cart_wheel",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs
            {
                Duration = -1f,
                Flag = "cart_wheel",
                FlagValue1 = 1f,
                Description = (StringId)"Aura_Description_CartWheel"
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "cart_wheel",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Sets "pomonas_gift" with FlagValue1 1 and a description key, in the same layout as the
        // cart wheel entry.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:pomonas_gift",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs
            {
                Duration = -1f,
                Flag = "pomonas_gift",
                FlagValue1 = 1f,
                Description = (StringId)"Aura_Description_PomonasGift"
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "pomonas_gift",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Control-potmen aura with ControlType AttackTarget. The next entry uses the same args
        // class with AssistTarget, so the two differ only in that enum value and in their ids.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:clay_face",
            GetStateArgs = _ => new ControlPotmenAuraArgs
            {
                Duration = -1f,
                ControlType = ControlPotmenAuraArgs.PotmenControlType.AttackTarget
            },
            AuraTypeId = "auratype:control_potmen",
            InstanceTypeId = "clay_face",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // AssistTarget variant of the clay face entry.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:potman_charm",
            GetStateArgs = _ => new ControlPotmenAuraArgs
            {
                Duration = -1f,
                ControlType = ControlPotmenAuraArgs.PotmenControlType.AssistTarget
            },
            AuraTypeId = "auratype:control_potmen",
            InstanceTypeId = "potman_charm",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Same shape for vultures, with its own args class and its own enum,
        // ControlVulturesAuraArgs.VultureControlType, set to AssistTarget.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:vulture_charm",
            GetStateArgs = _ => new ControlVulturesAuraArgs
            {
                Duration = -1f,
                ControlType = ControlVulturesAuraArgs.VultureControlType.AssistTarget
            },
            AuraTypeId = "auratype:control_vultures",
            InstanceTypeId = "vulture_charm",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Sets flag "rusted_weapon" to 1; the int literal converts to the float FlagValue1. The
        // Robigus idol entry below names this same flag with Flag1Requirement 1, so the two
        // strings and values must be changed together.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:rusted",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs
            {
                Duration = -1f,
                Flag = "rusted_weapon",
                FlagValue1 = 1,
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "item:rusted",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Stat change tied to a flag: the args name FlagId "rusted_weapon" with CheckFlag1 true
        // and Flag1Requirement 1, and add MeleeDamageModifier 0.5. The rusted entry above sets
        // that flag to exactly 1, matching the requirement; how the flag is compared is decided by
        // the flag-based stats aura type.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:robigus_idol",
            GetStateArgs = _ => new FlagBasedStatsChangeAuraArgs()
            {
                Duration = -1f,
                FlagId = "rusted_weapon",
                CheckFlag1 = true,
                Flag1Requirement = 1f,
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>()
                {
                    {
                        "MeleeDamageModifier", new Models.Stats.StatModificationData
                        {
                            Additive = 0.5f
                        }
                    }
                },
                Description = (StringId)"Aura_Description_RobigusIdol"
            },
            AuraTypeId = "auratype:flag_based_stats_change",
            InstanceTypeId = "item:robigus_idol",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // On-hit trigger: with AuraTriggers AnyHitDealt and Chance 0.1, it names
        // "aura:general:petrified" as the aura to cast. It uses Target.Target, whereas the clay
        // sword, ghostly ring and pinecone triggers use Target.Self.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:petrified_finger",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 0.1f,
                AuraId = "aura:general:petrified",
                Target = Target.Target
            },
            InstanceTypeId = "petrified_finger",
            AuraTypeId = "auratype:onhitcastspell",
            AuraTriggers = AuraTrigger.AnyHitDealt,
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Uses a much lower Chance, 0.01, on AnyHitDealt and casts "aura:item:clay_sword:proc",
        // defined right below, on Target.Self. Renaming either Id means changing the other.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:clay_sword",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 0.01f,
                AuraId = "aura:item:clay_sword:proc",
                Target = Target.Self
            },
            InstanceTypeId = "clay_sword",
            AuraTypeId = "auratype:onhitcastspell",
            AuraTriggers = AuraTrigger.AnyHitDealt,
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Proc cast by the clay sword: adds CritChance 1 for Duration 4, with its own display id.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:clay_sword:proc",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "CritChance", new Models.Stats.StatModificationData { Additive = 1f } },
                },
                Duration = 4f,
            },
            InstanceTypeId = "clay_sword_proc",
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            AuraDisplayId = "aura_display_clay_sword"
        });
        
        // Fires on AnyHitTaken rather than on hits dealt, with Chance 0.1, and casts
        // "aura:item:ghostly_ring:proc" on Target.Self. WhenDamagedTooltip is true, as on the
        // other hit-taken trigger in this list.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:ghostly_ring",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 0.1f,
                AuraId = "aura:item:ghostly_ring:proc",
                Target = Target.Self,
                WhenDamagedTooltip = true
            },
            InstanceTypeId = "ghostly_ring",
            AuraTypeId = "auratype:onhitcastspell",
            AuraTriggers = AuraTrigger.AnyHitTaken,
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Heal cast by the ghostly ring: 5 per tick with TimeBetweenTicks 1 and Duration 2.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:ghostly_ring:proc",
            GetStateArgs = _ => new HealingOverTimeAuraArgs
            {
                HealingPerTick = 5f,
                Duration = 2f,
                TimeBetweenTicks = 1f,
            },
            InstanceTypeId = "ghostly_ring:proc",
            AuraTypeId = "auratype:healing_over_time",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            AuraDisplayId = "aura_display_ghostly_ring_heal"
        });

        // First of three entries sharing the "aura:item:decayed_pinecone" prefix. It deals 2 in
        // the ninth slot of the DamageTypesArray and 0 in the others, with TimeBetweenTicks 1,
        // Duration -1, DamageVfxType Hidden and IsBuff false.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:decayed_pinecone:drain",
            GetStateArgs = _ => new DamageOverTimeAuraArgs
            {
                DamageVfxType = DamageVfxType.Hidden,
                DamagePerTick = new DamageTypesArray(0, 0, 0, 0, 0, 0, 0, 0, 2),
                TimeBetweenTicks = 1f,
                Duration = -1f
            },
            InstanceTypeId = "decayed_pinecone_drain",
            AuraTypeId = "auratype:damage_over_time",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = false,
            AuraDisplayId = "aura_display_decayed_pinecone_drain"
        });

        // Hit-taken trigger that casts "aura:item:decayed_pinecone:proc" on Target.Self. Its
        // Chance of 0.25 is the highest among the on-hit entries here, which also use 0.1 and
        // 0.01.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:decayed_pinecone:chance",
            GetStateArgs = _ => new HitCastSpellAuraArgs
            {
                Chance = 0.25f,
                AuraId = "aura:item:decayed_pinecone:proc",
                Target = Target.Self,
                WhenDamagedTooltip = true
            },
            InstanceTypeId = "decayed_pinecone_chance",
            AuraTypeId = "auratype:onhitcastspell",
            AuraTriggers = AuraTrigger.AnyHitTaken,
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
        
        // Proc cast by the pinecone trigger: adds 100 Armor for Duration 4, far above the 12 of
        // the top shield tier but for a much shorter time.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:decayed_pinecone:proc",
            GetStateArgs = _ => new StatsChangeAuraArgs
            {
                StatsToAdd = new Dictionary<string, Models.Stats.StatModificationData>
                {
                    { "Armor", new Models.Stats.StatModificationData { Additive = 100 } },
                },
                Duration = 4f,
            },
            InstanceTypeId = "decayed_pinecone_proc",
            AuraTypeId = "auratype:stats_change",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
            AuraDisplayId = "aura_display_defence_buff"
        });
        
        // Sets flag "phoenix_Feather" with a description key. Flag names are plain strings, so
        // readers must use this exact spelling, including the capital F.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:item:phoenix_feather_equip",
            GetStateArgs = _ => new SetCharacterFlagAuraArgs()
            {
                Duration = -1f,
                Flag = "phoenix_Feather",
                Description = (StringId)"Aura_Description_PhoenixFeather"
            },
            AuraTypeId = "auratype:set:character:flag",
            InstanceTypeId = "phoenix_feather",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });

        // Only entry whose GetStateArgs uses its context, so the damage it produces depends on the
        // owner when the args are built.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:vulcan_scroll:burning",
            GetStateArgs = (context) =>
            {
                // Base damage is 5 in the fifth slot of the array and 0 in the others.
                DamageTypesArray damageTypesArray = new DamageTypesArray(0, 0, 0, 0, 5, 0, 0, 0, 0);
                // When OwnerEntityId has a value, the spell bridge is asked to scale the array by
                // the owner's magic stats, as AttackType.Magic with factor 0.25. The call's result
                // is not used, and this same array object is placed in DamagePerTick. With no
                // owner, the unscaled 5 is used.
                if (context.OwnerEntityId != null) context.SpellBridge.ScaleDamageWithMagicStats(context.OwnerEntityId.Value, damageTypesArray, AttackType.Magic, 0.25f);
                // Uses Incinerating visuals, TimeBetweenTicks 1 and Duration 5. The entry is also
                // marked with status "status:burning" and IsBuff false.
                return new DamageOverTimeAuraArgs
                {
                    DamageVfxType = DamageVfxType.Incinerating,
                    DamagePerTick = damageTypesArray,
                    TimeBetweenTicks = 1f,
                    Duration = 5f
                };
            },
            AuraDisplayId = "aura_display_burning",
            AuraTypeId = "auratype:damage_over_time",
            InstanceTypeId = "fire",
            AuraStatusTypeId = "status:burning",
            IsBuff = false,
        });

        // Scroll regeneration: 2 per tick with TimeBetweenTicks 1 and Duration 10. Compared with
        // the minor player regen, it heals the same amount every 1 instead of every 5.
        auras.Add(new EntityAuraInfo
        {
            Id = "aura:heal_scroll:regen",
            GetStateArgs = _ => new HealingOverTimeAuraArgs
            {
                HealingPerTick = 2,
                TimeBetweenTicks = 1f,
                Duration = 10f,
            },
            InstanceTypeId = "heal_scroll_regen",
            AuraTypeId = "auratype:healing_over_time",
            AuraDisplayId = "aura_display_health_regen",
            AuraStatusTypeId = "status:other_aura_type",
            IsBuff = true,
        });
    }
}
