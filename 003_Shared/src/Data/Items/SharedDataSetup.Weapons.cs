/*
 * The shared weapon catalog is built as a flat run of object initializers, one items.Add per
 * entry, with every value written out literally and no loops or helpers. Each entry combines slot
 * placement (EquipmentType, plus ExtraEquipmentType for two-slot weapons) and WeaponStats with
 * nine-value DamageTypesArray minimum and maximum rows. Entries may also carry ShieldStats, spell
 * hooks through CastSpellTomeArgs and SpellTomeArgs, and string-keyed StatBonuses, along with a
 * shop Price and worship data. Fields an entry leaves out keep the defaults of those model types,
 * which is why the comments below track which entries omit Tier, Flags, Target or MovementFactor.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Shared.Aura.Args;
using Shared.Combat;
using Shared.Data;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Stats;
using Shared.Text;

namespace Shared.Data.Items;

public partial class SharedDataSetup
{
    /// <summary>
    /// Registers every weapon, shield, ammunition, spell scroll and grappling hook entry by
    /// appending it to the given list. Entries are only added and never deduplicated, so an Id used
    /// twice appears twice in the list. Tier lines hold five entries each (flint or wood, copper,
    /// bronze, iron, silver). Price and WorshipTier step up with the tier: prices of 10, 50, 130,
    /// 1000 and 3500, and WorshipTier values of 0, 0.5, 1, 2 and 3. New tiered entries should
    /// follow that ladder so shop and worship values stay consistent.
    /// </summary>
    public static void SetupWeaponItems(List<ItemData> items)
    {
        // The shield line differs only in BlockStrength, which rises by 0.1 per tier, from 0.2
        // here to 0.6 on silver. The arcs stay fixed: 60 degrees for a block and 50 for a strong
        // block. The strong arc is narrower than the full arc on every shield in this file.
        items.Add(new ItemData()
        {
            Id = "weapon:wood:shield",
            Name = "Wooden Shield",
            Icon = "wooden_shield",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>(),
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Shield,
                },
                ShieldStats = new ShieldStats()
                {
                    BlockStrength = 0.2f,
                    BlockArcSize = MathHelper.ToRadians(60),
                    StrongBlockArcSize = MathHelper.ToRadians(50),
                    EnterCost = 10f,
                },
                DisplayId = "cdd:shield_wood",
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        // The copper shield is the second rung: BlockStrength 0.3 is the wood value plus 0.1.
        // MathHelper.ToRadians stores the 60 and 50 degree arcs as about 1.047 and 0.873 radians.
        // Every shield here sets StatBonuses to an empty dictionary. Except for the Aegis, which
        // adds a spell, every shield gives WeaponStats only a Class, with no damage rows,
        // SwingTimer or knockback, so those keep the WeaponStats defaults. Like the wooden shield,
        // it sets no Tier.
        items.Add(new ItemData()
        {
            Id = "weapon:copper:shield",
            Name = "Copper Shield",
            Icon = "round_shield:copper",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>(),
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Shield,
                },
                ShieldStats = new ShieldStats()
                {
                    BlockStrength = 0.3f,
                    BlockArcSize = MathHelper.ToRadians(60),
                    StrongBlockArcSize = MathHelper.ToRadians(50),
                    EnterCost = 10f,
                },
                DisplayId = "cdd:shield_copper",
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            }
        });
        // Bronze is the first shield that sets Tier. The wood and copper shields leave Tier at
        // whatever ItemData defaults to.
        items.Add(new ItemData()
        {
            Id = "weapon:bronze:shield",
            Name = "Bronze Shield",
            Icon = "round_shield:bronze",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>(),
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Shield,
                },
                ShieldStats = new ShieldStats()
                {
                    BlockStrength = 0.4f,
                    BlockArcSize = MathHelper.ToRadians(60),
                    StrongBlockArcSize = MathHelper.ToRadians(50),
                    EnterCost = 10f,
                },
                DisplayId = "cdd:shield_bronze",
            },
            Tradable = new TradableItem()
            {
                Price = 130,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
            Tier = 2,
        });
        // Iron raises BlockStrength to 0.5 and sets Tier 3, one above bronze. Its price jumps from
        // 130 to 1000, almost eight times the bronze price, while WorshipTier only doubles from 1
        // to 2. The Icon key here is iron_shield, not the round_shield: form followed by the metal
        // used by copper and bronze, so Icon strings cannot be derived from the metal and must be
        // copied as written. EnterCost stays 10, the same as on the lower shields.
        items.Add(new ItemData()
        {
            Id = "weapon:iron:shield",
            Name = "Iron Shield",
            Icon = "iron_shield",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>(),
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Shield,
                },
                ShieldStats = new ShieldStats()
                {
                    BlockStrength = 0.5f,
                    BlockArcSize = MathHelper.ToRadians(60),
                    StrongBlockArcSize = MathHelper.ToRadians(50),
                    EnterCost = 10f,
                },
                DisplayId = "cdd:shield_iron",
            },
            Tradable = new TradableItem()
            {
                Price = 1000,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
            Tier = 3,
        });
        // Unlike the other four tiered shields, the silver shield sets no EnterCost, so it takes
        // the ShieldStats default for that field.
        items.Add(new ItemData()
        {
            Id = "weapon:silver:shield",
            Name = "Silver Shield",
            Icon = "silver_shield",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>(),
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Shield,
                },
                ShieldStats = new ShieldStats()
                {
                    BlockStrength = 0.6f,
                    BlockArcSize = MathHelper.ToRadians(60),
                    StrongBlockArcSize = MathHelper.ToRadians(50),
                },
                DisplayId = "cdd:shield_silver",
            },
            Tradable = new TradableItem()
            {
                Price = 3500,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
            Tier = 4,
        });

        // Crossbows are offhand weapons, while bows take the main weapon slot. Across the crossbow
        // line only damage, EnergyCost and price change. SwingTimer stays at 0.5 and BaseKnockback
        // at 16.
        items.Add(new ItemData()
        {
            Id = "weapon:wood:crossbow",
            Name = "Wooden Arcuballista",
            Icon = "crossbow",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:crossbow_leather",
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Crossbow,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 0, 3, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0, 0, 4, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        // The copper crossbow puts 5 to 7 into the third slot of both damage rows, the only slot
        // any tiered crossbow uses. Its average of 6 against the wooden crossbow's 3.5 nearly
        // doubles the output, while EnergyCost only rises from 25 to 30. The cost per average
        // point therefore falls from about 7.1 (25 / 3.5) to 5 (30 / 6). Like the wooden entry, it
        // sets no Tier and no StatBonuses, so both keep their model defaults.
        items.Add(new ItemData()
        {
            Id = "weapon:copper:crossbow",
            Name = "Copper Arcuballista",
            Icon = "crossbow:copper",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:crossbow_copper",
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Crossbow,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 0, 5, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0, 0, 7, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 30,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            }
        });
        // The crossbow damage range stays two points wide at most tiers: 9 to 11 on bronze and 24
        // to 26 on silver. Wood is 3 to 4 and copper is 5 to 7. EnergyCost climbs from 25 to 40.
        items.Add(new ItemData()
        {
            Id = "weapon:bronze:crossbow",
            Name = "Bronze Arcuballista",
            Icon = "crossbow:bronze",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:crossbow_bronze",
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Crossbow,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 0, 9, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0, 0, 11, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 34,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 130,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            }
        });
        // Iron lifts the range only two points above bronze, to 11 to 13, while the price goes
        // from 130 to 1000 and EnergyCost from 34 to 38. The Icon key switches to an underscore
        // form, crossbow_iron, after crossbow:copper and crossbow:bronze, so the keys on this line
        // share no single pattern and must be matched as written. The Tectonic and Graverobber's
        // Arcuballistas further down also spend 38 energy.
        items.Add(new ItemData()
        {
            Id = "weapon:iron:crossbow",
            Name = "Iron Arcuballista",
            Icon = "crossbow_iron",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:crossbow_iron",
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Crossbow,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 0, 11, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0, 0, 13, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 38,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 1000,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            }
        });
        // Silver more than doubles the iron range, from 11 to 13 up to 24 to 26, the largest step
        // in the crossbow line, while EnergyCost rises only by 2 to 40. Per average point that is
        // 40 / 25 = 1.6 energy, against 38 / 12 ≈ 3.2 for iron. The named Tectonic and
        // Graverobber's Arcuballistas top out at 12 and 15, far below this entry. Tier 4, price
        // 3500 and WorshipTier 3 match the top of the ladder.
        items.Add(new ItemData()
        {
            Id = "weapon:silver:crossbow",
            Name = "Silver Arcuballista",
            Icon = "crossbow_silver",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:crossbow_silver",
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Crossbow,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 0, 24, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0, 0, 26, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 40,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 3500,
            },
            Tier = 4,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            }
        });

        // Bows set EquipmentType to Weapon and ExtraEquipmentType to Offhand, so a bow uses both
        // slots. Hammers use the same pair. The bow's charged attack is paid through
        // SpecialEnergyCost rather than EnergyCost.
        items.Add(new ItemData()
        {
            Id = "weapon:wood:bow",
            Name = "Wooden Bow",
            Icon = "bow_red",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 3, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 6, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                },
                DisplayId = "cdd:bow_wood",
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        // On this line, item names do not follow the metal in the Id. The Id keeps the metal key
        // ("copper", "bronze"...), and lookups use the Id.
        items.Add(new ItemData()
        {
            Id = "weapon:copper:bow",
            Name = "Arquites Bow",
            Icon = "bow_green_blue",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 5, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 8, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                },
                DisplayId = "cdd:bow_leather",
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            }
        });
        // On the tiered bows, both ends of the damage range rise by exactly 2 per step from wood
        // to iron: 3 to 6, 5 to 8, 7 to 10 and 9 to 12, keeping a three-point spread. Bronze is
        // the first bow to set Tier (2); the wooden and copper bows set none. Every tiered bow
        // leaves EnergyCost unset and shares SwingTimer 1, knockback 32, SpecialEnergyCost 30 and
        // the Small hit effect. A new bow rung therefore normally changes only the damage rows,
        // names, visuals, tier, price and worship.
        items.Add(new ItemData()
        {
            Id = "weapon:bronze:bow",
            Name = "Sagittarii Bow",
            Icon = "bow_purple_grey",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 7, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 10, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                },
                DisplayId = "cdd:bow_bronze",
            },
            Tradable = new TradableItem()
            {
                Price = 130,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            }
        });
        // Iron is the last rung on the plus-two step, at 9 to 12; the step to silver adds 9 to the
        // minimum. Price 1000, WorshipTier 2 and Tier 3 follow the ladder. The visual key is
        // cdd:bow_iron, but the Icon is a colour pair, bow_blue_yellow, so the Icons on this line
        // name colours rather than metals and cannot be inferred from the Id. The iron bow's
        // average of 10.5 is below the iron crossbow's 12, though the crossbow sets an EnergyCost
        // of 38 that the bow leaves unset.
        items.Add(new ItemData()
        {
            Id = "weapon:iron:bow",
            Name = "Ballistarii Bow",
            Icon = "bow_blue_yellow",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 9, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 12, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                },
                DisplayId = "cdd:bow_iron",
            },
            Tradable = new TradableItem()
            {
                Price = 1000,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            }
        });
        // The silver bow narrows its range to 18 to 20, while the lower bow tiers each have a
        // three-point spread.
        items.Add(new ItemData()
        {
            Id = "weapon:silver:bow",
            Name = "Imperator Bow",
            Icon = "bow_black_purple",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 18, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 20, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                },
                DisplayId = "cdd:bow_silver",
            },
            Tradable = new TradableItem()
            {
                Price = 3500,
            },
            Tier = 4,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            }
        });

        // Arrows are ammunition stacking to 999. Each arrow has a single damage value, with Min
        // equal to Max, and that value is added to the bow's roll. They set no SwingTimer,
        // knockback or energy cost, so those come from the launching weapon or the defaults.
        items.Add(new ItemData()
        {
            Id = "ammo:flint:arrow",
            Name = "Flint Arrow",
            Icon = "arrow:flint",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 1, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 1, 0, 0, 0, 0, 0, 0),
                    }
                },
                DisplayId = "cdd:arrow:flint",
            },
            Tradable = new TradableItem()
            {
                Price = 2,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        // Arrow damage runs 1, 2, 3, 5 and 7 from flint to silver, always in the third slot, the
        // same slot the tiered bows fill. Arrow prices run 2, 20, 40, 60 and 60 on a scale of
        // their own rather than the 10, 50, 130, 1000, 3500 weapon ladder. Their worship values,
        // however, follow the ladder's 0, 0.5, 1, 2 and 3. The copper arrow sets no Tier.
        items.Add(new ItemData()
        {
            Id = "ammo:copper:arrow",
            Name = "Copper Arrow",
            Icon = "arrow:copper",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 2, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 2, 0, 0, 0, 0, 0, 0),
                    }
                },
                DisplayId = "cdd:arrow:copper",
            },
            Tradable = new TradableItem()
            {
                Price = 20,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            }
        });
        // Bronze is the first arrow to set Tier (2), with price 40 and WorshipTier 1. The price
        // doubles copper's 20 while the damage goes from 2 to 3. Bronze through iron are the only
        // plain arrows with a Tier; flint and copper leave it unset.
        items.Add(new ItemData()
        {
            Id = "ammo:bronze:arrow",
            Name = "Bronze Arrow",
            Icon = "arrow:bronze",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 3, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 3, 0, 0, 0, 0, 0, 0),
                    }
                },
                DisplayId = "cdd:arrow:bronze",
            },
            Tradable = new TradableItem()
            {
                Price = 40,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
            Tier = 2
        });
        // Iron sets 5, two above bronze, and Tier 3. The price rises by 20 to 60, the same
        // increment as from copper to bronze, and worship follows the weapon ladder at 2. Against
        // the iron bow's 9 to 12 range, the arrow's fixed 5 is more than half of the bow's
        // minimum.
        items.Add(new ItemData()
        {
            Id = "ammo:iron:arrow",
            Name = "Iron Arrow",
            Icon = "arrow:iron",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 5, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 5, 0, 0, 0, 0, 0, 0),
                    }
                },
                DisplayId = "cdd:arrow:iron",
            },
            Tradable = new TradableItem()
            {
                Price = 60,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
            Tier = 3
        });
        // The silver arrow is priced the same as the iron arrow (60) and sets no Tier, so it gets
        // the ItemData default tier.
        items.Add(new ItemData()
        {
            Id = "ammo:silver:arrow",
            Name = "Silver Arrow",
            Icon = "arrow:silver",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 7, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 7, 0, 0, 0, 0, 0, 0),
                    }
                },
                DisplayId = "cdd:arrow:silver",
            },
            Tradable = new TradableItem()
            {
                Price = 60,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            }
        });
        // This arrow does no direct damage of any type. Its effect comes only from the spell cast
        // on hit. SpellEvent.OnAnyHit is used here, while the elemental arrows below use
        // OnEntityHit, so this spell can also trigger on hits that are not on entities.
        items.Add(new ItemData()
        {
            Id = "ammo:explosive:arrow",
            Name = "Explosive Arrow",
            Icon = "arrow_explosive",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 0, 0, 0),
                    },
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnAnyHit,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "explosive_arrow_explosion",
                    }
                },
                DisplayId = "cdd:arrow:darkiron",
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        // The poison, lightning, fire and aqua arrows each place their damage in a different slot
        // of the array, and each pairs that slot with a matching on-hit spell. Their damage values
        // are 3, 3, 3 and 5.
        items.Add(new ItemData()
        {
            Id = "ammo:poison:arrow",
            Name = "Poisoned Arrow",
            Icon = "arrow_poison",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 3, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 3, 0, 0, 0),
                    },
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "poison_arrow_hit",
                    }
                },
                DisplayId = "cdd:arrow:green",
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            }
        });
        // The lightning arrow puts its 3 points in the eighth slot, the slot that the Talon of
        // Minerva and the Flamen Volcanalis Spellblade use for all their damage. Its spell id,
        // lightning_arrow_hit, belongs to this arrow alone, like the poison arrow's. The fire and
        // aqua arrows instead call item-prefixed spells, and item:ignite is also cast by Vulcan's
        // Fire Iron. WorshipTier is 0 here, while the poison, fire and aqua arrows use 1, 2 and 1,
        // so the elemental arrows follow no single worship rung despite sharing price 10.
        items.Add(new ItemData()
        {
            Id = "ammo:lightning:arrow",
            Name = "Lightning Arrow",
            Icon = "arrow_lightning",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 0, 3, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 0, 3, 0),
                    },
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "lightning_arrow_hit",
                    }
                },
                DisplayId = "cdd:arrow:blue",
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        // The fire and aqua arrows reuse the bronze arrow's DisplayId. Only their Icon sets them
        // apart in the inventory.
        items.Add(new ItemData()
        {
            Id = "ammo:fire:arrow",
            Name = "Fire Arrow",
            Icon = "arrow_fire",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 0, 3, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 0, 3, 0, 0, 0, 0),
                    },
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:ignite"
                    }
                },
                DisplayId = "cdd:arrow:bronze",
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            }
        });
        // The aqua arrow's damage sits in the seventh slot, which the Sancta Trinita Pilum also
        // fills. It casts item:slow on entity hits only, and like every arrow in this file it sets
        // no Probability. Its damage of 5 equals the iron arrow's, at a price of 10 against 60.
        // Its WorshipTier of 1 matches the poison arrow's.
        items.Add(new ItemData()
        {
            Id = "ammo:aqua:arrow",
            Name = "Aqua Arrow",
            Icon = "arrow_water",
            MaxStackSize = 999,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Arrow,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 5, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 5, 0, 0),
                    },
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:slow"
                    }
                },
                DisplayId = "cdd:arrow:bronze",
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            }
        });

        // Pilums stack to 5 and, unlike arrows, carry their own SwingTimer, knockback and
        // EnergyCost. Their description says they need a Pilum Quiver equipped in the offhand to
        // be thrown.
        items.Add(new ItemData()
        {
            Id = "ammo:flint:javelin",
            Name = "Flint Pilum",
            Icon = "javelin:flint",
            MaxStackSize = 5,
            Flags = ItemFlag.Ammunition,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:javelin:flint",
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Javelin,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 15, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 10, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            },
            Description = "Requires a Pilum Quiver to be thrown."
        });
        // Pilum damage climbs 5 per tier from flint to iron (10 to 15, 15 to 20, 20 to 25, 25 to
        // 30), so each tier's minimum equals the previous tier's maximum. Unlike the flint pilum,
        // this entry sets neither Flags nor Description, so both keep the ItemData defaults, and
        // the bronze, iron and silver pilums do the same. Price 15 and WorshipTier 1 do not follow
        // the weapon ladder.
        items.Add(new ItemData()
        {
            Id = "ammo:copper:javelin",
            Name = "Copper Pilum",
            Icon = "javelin:copper",
            MaxStackSize = 5,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:javelin:copper",
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Javelin,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 20, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 15, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 15,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        // Bronze adds Tier 2 and raises damage to 20 to 25 while keeping WorshipTier 1, the same
        // as copper. Across the whole pilum line, SwingTimer 0.5, BaseKnockback 16 and EnergyCost
        // 25 never change, so only damage, price, tier and worship separate the pilums. The Pilum
        // Quivers carry exactly these three values as well. The price of 20 is five above copper's
        // 15; iron then jumps to 550.
        items.Add(new ItemData()
        {
            Id = "ammo:bronze:javelin",
            Name = "Bronze Pilum",
            Icon = "javelin:bronze",
            MaxStackSize = 5,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:javelin:bronze",
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Javelin,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 25, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 20, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 20,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        // Iron sets 25 to 30 with Tier 3 and WorshipTier 2. Its price of 550 is 27.5 times the
        // bronze pilum's 20, the only steep price step in the line. From here to silver the damage
        // jumps by 10 at each end rather than 5, reaching 35 to 40. The average per throw at iron
        // is 27.5, more than double the flint pilum's 12.5, while EnergyCost stays 25.
        items.Add(new ItemData()
        {
            Id = "ammo:iron:javelin",
            Name = "Iron Pilum",
            Icon = "javelin:iron",
            MaxStackSize = 5,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:javelin:iron",
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Javelin,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 30, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 25, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 550,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        // The silver pilum has the highest damage in its line (35 to 40) but a price of 25, below
        // the iron pilum's 550. It also sets no Tier.
        items.Add(new ItemData()
        {
            Id = "ammo:silver:javelin",
            Name = "Silver Pilum",
            Icon = "javelin:silver",
            MaxStackSize = 5,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:javelin:silver",
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Javelin,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 40, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 35, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 25,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });
        
        // Gladius entries put their damage in the second slot of the array, while spears and
        // daggers use the third. StunPower 0.25 and knockback 60 are shared across the line. Only
        // the flint gladius uses a range of 28; the rest use 26.
        items.Add(new ItemData()
        {
            Id = "weapon:flint:sword",
            Name = "Flint Gladius",
            Icon = "sword:flint",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 3, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 4, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseAttackRange = 28f,
                    BaseKnockback = 60,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
                DisplayId = "cdd:flint_sword",
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Tier = 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        // Copper roughly doubles the flint gladius's damage, from 3 to 4 up to 6 to 7, and sets
        // the reach of 26 that every later gladius keeps. After copper, each rung adds 4 to the
        // minimum: 6, 10, 14, 18. The sword, dagger, spear and hammer lines give both their flint
        // and copper entries Tier 1. The shield, crossbow and bow lines leave their two lowest
        // rungs without a Tier.
        items.Add(new ItemData()
        {
            Id = "weapon:copper:sword",
            Name = "Copper Gladius",
            Icon = "sword:copper",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:copper_sword",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 6, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 7, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseAttackRange = 26f,
                    BaseKnockback = 60,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Tier = 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            },
        });
        // Bronze widens the spread to two points, 10 to 12, and that spread holds through silver.
        // Dividing average damage by SwingTimer gives a rough comparison across melee lines. It is
        // 11 / 0.4 = 27.5 here, against 5 / 0.175 ≈ 28.6 for the bronze daggers and 13 / 0.4 =
        // 32.5 for the bronze hasta, which also reaches 38 instead of 26. The gladius adds
        // StunPower 0.25 and knockback 60, neither of which the daggers have, so this ratio alone
        // does not capture the difference between lines.
        items.Add(new ItemData()
        {
            Id = "weapon:bronze:sword",
            Name = "Bronze Gladius",
            Icon = "sword:bronze",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:bronze_sword",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 10, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 12, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseAttackRange = 26f,
                    BaseKnockback = 60,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 130
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        // Iron gives 14 to 16, with Tier 3, price 1000 and WorshipTier 2. Its DisplayId
        // cdd:iron_sword and Icon sword:iron are reused by the Ashen Sword, which deals 12 to 14
        // at knockback 30 and price 250. A change to this display entry therefore also changes how
        // the Ashen Sword looks.
        items.Add(new ItemData()
        {
            Id = "weapon:iron:sword",
            Name = "Iron Gladius",
            Icon = "sword:iron",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:iron_sword",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 14, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 16, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseAttackRange = 26f,
                    BaseKnockback = 60,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 1000
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        // Silver ends the gladius line at 18 to 20 with Tier 4. Its DisplayId cdd:silver_sword is
        // also used by the Talon of Minerva, whose 26 to 28 sits in a different slot of the damage
        // rows, so the two look alike while dealing damage of a different kind. Average over
        // SwingTimer is 19 / 0.4 = 47.5, just below the silver daggers' 8.5 / 0.175 ≈ 48.6.
        items.Add(new ItemData()
        {
            Id = "weapon:silver:sword",
            Name = "Silver Gladius",
            Icon = "sword:silver",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:silver_sword",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 18, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 20, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseAttackRange = 26f,
                    BaseKnockback = 60,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 3500
            },
            Tier = 4,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });
        // Daggers have the fastest timer in the file (0.175), no knockback and a small hit effect.
        // They trade reach and stagger for swing rate. Only the flint dagger sets StunPower
        // explicitly, to 0.
        items.Add(new ItemData()
        {
            Id = "weapon:flint:dagger",
            Name = "Flint Daggers",
            Icon = "daggers:flint",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:dagger_flint",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 1, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 2, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.175f,
                    StunPower = 0f,
                    BaseKnockback = 0f,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    Class = WeaponClass.Dagger,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Tier = 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        // Copper daggers roll 2 to 4. Like every dagger after flint, they leave StunPower unset
        // and rely on the WeaponStats default, and BaseKnockback stays 0 across all five tiered
        // daggers. Flint and copper share Tier 1. Average over SwingTimer is 3 / 0.175 ≈ 17.1,
        // slightly above the copper gladius's 6.5 / 0.4 = 16.25.
        items.Add(new ItemData()
        {
            Id = "weapon:copper:dagger",
            Name = "Copper Daggers",
            Icon = "daggers:copper",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:dagger_copper",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 2, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 4, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.175f,
                    BaseKnockback = 0f,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    Class = WeaponClass.Dagger,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Tier = 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            },
        });
        // Bronze daggers roll 4 to 6 with Tier 2. From copper to iron, each end rises by 2 (2 to
        // 4, 4 to 6, 6 to 8). The Small hit effect is set on every dagger in the file, including
        // the Satyr and Sacrificial daggers. Price 130 and WorshipTier 1 follow the ladder.
        items.Add(new ItemData()
        {
            Id = "weapon:bronze:dagger",
            Name = "Bronze Daggers",
            Icon = "daggers:bronze",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:dagger_bronze",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 4, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 6, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.175f,
                    BaseKnockback = 0f,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    Class = WeaponClass.Dagger,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 130
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        // Iron daggers roll 6 to 8 with Tier 3, price 1000 and WorshipTier 2. Average over
        // SwingTimer is 7 / 0.175 = 40, above the iron gladius's 15 / 0.4 = 37.5, so by this
        // measure the dagger line pulls slightly ahead at iron. The Sacrificial Daggers, also Tier
        // 3, swing slower (0.3) and add a last-slot row. Their 1 to 2 plus 2 to 4 totals 3 to 6.
        items.Add(new ItemData()
        {
            Id = "weapon:iron:dagger",
            Name = "Iron Daggers",
            Icon = "daggers:iron",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:dagger_iron",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 6, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 8, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.175f,
                    BaseKnockback = 0f,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    Class = WeaponClass.Dagger,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 1000
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        // Silver daggers roll 8 to 9, a one-point spread after three rungs with a two-point
        // spread, with Tier 4 and the top ladder price of 3500. Average over SwingTimer is 8.5 /
        // 0.175 ≈ 48.6. Every tiered dagger keeps reach 26 and SwingTimer 0.175, so only damage,
        // price, tier and worship change between rungs.
        items.Add(new ItemData()
        {
            Id = "weapon:silver:dagger",
            Name = "Silver Daggers",
            Icon = "daggers:silver",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:dagger_silver",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 8, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 9, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.175f,
                    BaseKnockback = 0f,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    Class = WeaponClass.Dagger,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 3500
            },
            Tier = 4,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });
        
        // Spears reach 38, against 26 to 28 for swords and daggers and 32 for hammers. They set no
        // StunPower.
        items.Add(new ItemData()
        {
            Id = "weapon:flint:spear",
            Name = "Flint Hasta",
            Icon = "spear:flint",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 4, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 5, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 60,
                    BaseAttackRange = 38f,
                    Class = WeaponClass.Spear,
                },
                DisplayId = "cdd:spear_flint"
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Tier = 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        // The spear line runs 4 to 5, 7 to 9, 12 to 14, 16 to 19 and 21 to 23, so the minimums
        // rise by 3, 5, 4 and 5 and follow no single fixed step. Copper shares Tier 1 with flint,
        // at price 50 and WorshipTier 0.5. SwingTimer 0.4 and BaseKnockback 60 are the same on
        // every tiered spear. DisplayId follows the cdd:spear_ form with the metal appended.
        items.Add(new ItemData()
        {
            Id = "weapon:copper:spear",
            Name = "Copper Hasta",
            Icon = "spear:copper",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 7, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 9, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 60,
                    BaseAttackRange = 38f,
                    Class = WeaponClass.Spear,
                },
                DisplayId = "cdd:spear_copper"
            },
            Tradable = new TradableItem()
            {
                Price = 50,

            },
            Tier = 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            },
        });
        // Bronze sets 12 to 14 and Tier 2. Its DisplayId, cdd:spear_bronze, is reused by the
        // Scorpion Stinger, Vulcan's Fire Iron and the Velites Hasta, so editing this display key
        // changes all four spears. Average over SwingTimer is 13 / 0.4 = 32.5, ahead of the bronze
        // gladius's 27.5, with 12 more reach.
        items.Add(new ItemData()
        {
            Id = "weapon:bronze:spear",
            Name = "Bronze Hasta",
            Icon = "spear:bronze",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 12, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 14, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 60,
                    BaseAttackRange = 38f,
                    Class = WeaponClass.Spear,
                },
                DisplayId = "cdd:spear_bronze"
            },
            Tradable = new TradableItem()
            {
                Price = 130
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        // Iron is the only tiered spear with a three-point spread, 16 to 19, and sets Tier 3 with
        // price 1000 and WorshipTier 2. Vulcan's Fire Iron, also Tier 3, matches its timer,
        // knockback and reach. It deals 10 to 12 plus 4 to 6 in the fifth slot, 14 to 18 in total,
        // and adds a 0.5 chance to cast item:ignite.
        items.Add(new ItemData()
        {
            Id = "weapon:iron:spear",
            Name = "Iron Hasta",
            Icon = "spear:iron",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 16, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 19, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 60,
                    BaseAttackRange = 38f,
                    Class = WeaponClass.Spear,
                },
                DisplayId = "cdd:spear_iron"
            },
            Tradable = new TradableItem()
            {
                Price = 1000
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        // Silver ends the spear line at 21 to 23 with Tier 4. Against the silver gladius at the
        // same SwingTimer, it averages 22 against 19 and reaches 38 against 26. It sets no
        // StunPower, so only the gladius carries the 0.25 stun. Knockback is 60 on both lines.
        items.Add(new ItemData()
        {
            Id = "weapon:silver:spear",
            Name = "Silver Hasta",
            Icon = "spear:silver",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 21, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 23, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 60,
                    BaseAttackRange = 38f,
                    Class = WeaponClass.Spear,
                },
                DisplayId = "cdd:spear_silver"
            },
            Tradable = new TradableItem()
            {
                Price = 3500
            },
            Tier = 4,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });

        // Quivers occupy the offhand. The pilum descriptions name the quiver as required for
        // throwing, so removing the Quiver class from these entries would leave pilums with no
        // offhand to throw from.
        items.Add(new ItemData()
        {
            Id = "weapon:leather:quiver",
            Name = "Leather Pilum Quiver",
            Description = "Required to throw Pilum.",
            Icon = "belt:yellow",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Quiver,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 20,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        // The Fallen quiver is the only quiver with damage, 1 in the third slot, and it sets Tier
        // 2 like the Velites quiver. Price 75 and WorshipTier 0.5 put it above the leather
        // quiver's 20 and 0. It shares the belt:green Icon with the Velites quiver, so only Name
        // and stats tell the two apart in the inventory.
        items.Add(new ItemData()
        {
            Id = "weapon:fallen:quiver",
            Name = "Fallen Pilum Quiver",
            Description = "Required to throw Pilum.",
            Icon = "belt:green",
            MaxStackSize = 1,
            Tier = 2,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Quiver,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 1, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 1, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 75,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            }
        });
        // The Velites quiver adds 0.1 to AttackSpeed through the stat bonus dictionary. Stat keys
        // are plain strings, so a misspelled key compiles but matches nothing.
        items.Add(new ItemData()
        {
            Id = "weapon:velites:quiver",
            Name = "Velites Pilum Quiver",
            Description = "Required to throw Pilum.",
            Icon = "belt:green",
            MaxStackSize = 1,
            Tier = 2,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Quiver,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
                StatBonuses = new()
                {
                    {
                        "AttackSpeed", new StatModificationData()
                        {
                            Additive = 0.1f
                        }
                    }
                }
            },
            Tradable = new TradableItem()
            {
                Price = 75,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        
        // Scrolls are offhand spell tomes. SpellId is the quick cast and costs EnergyCost.
        // ChargedSpellId fires after holding for ChargeTime seconds and costs SpecialEnergyCost.
        // MovementFactor 0.5 marks the speed factor applied while using the scroll.
        items.Add(new ItemData()
        {
            Id = "weapon:novice:scroll",
            Name = "Scroll of the Novice",
            Icon = "scroll:brown",
            MaxStackSize = 1,
            Flags = ItemFlag.Material,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:bolt:0",
                        ChargedSpellId = "item:scroll:shield:0",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        
        // The tiered scrolls number their spells by rung: novice uses bolt:0 and shield:0, then
        // wool 1, linen 2, ember 3 and ethereal 4, so a new rung needs its own bolt and shield
        // ids. Wool sets no Tier, and its WorshipTier of 1 equals the linen scroll's instead of
        // the 0.5 that the ladder gives other entries priced 50. Apart from ids, name, price and
        // worship, it repeats the novice values: SwingTimer 0.5, ChargeTime 1, self targets, costs
        // of 30 and 40, MovementFactor 0.5 and the Material flag.
        items.Add(new ItemData()
        {
            Id = "weapon:wool:scroll",
            Name = "Woolbound Scroll",
            Icon = "scroll:brown",
            MaxStackSize = 1,
            Flags = ItemFlag.Material,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:bolt:1",
                        ChargedSpellId = "item:scroll:shield:1",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        
        // Linen is the first tiered scroll to set Tier (2), at the bronze price of 130. Its
        // charged spell id, item:scroll:shield:2, is also the charged spell of the Magus Ceres
        // Scroll, so changing that spell changes both scrolls' charged cast. Only the five tiered
        // scrolls use the bolt spells as their quick cast.
        items.Add(new ItemData()
        {
            Id = "weapon:linen:scroll",
            Name = "Linen-wrapped Scroll",
            Icon = "scroll:brown",
            MaxStackSize = 1,
            Flags = ItemFlag.Material,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:bolt:2",
                        ChargedSpellId = "item:scroll:shield:2",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 130,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        
        // The ember scroll swings faster (0.4) and charges more (60) than the others in its line.
        items.Add(new ItemData()
        {
            Id = "weapon:ember_hemp:scroll",
            Name = "Ember Scroll",
            Icon = "scroll:brown",
            Flags = ItemFlag.Material,
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.4f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:bolt:3",
                        ChargedSpellId = "item:scroll:shield:3",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 60,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 1000,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        
        // The ethereal scroll has tier 4 and a price of 3500 but a WorshipTier of 2, the same as
        // the ember scroll, instead of following the ladder's 3.
        items.Add(new ItemData()
        {
            Id = "weapon:ethereal:scroll",
            Name = "Ethereal Scroll",
            Icon = "scroll:brown",
            Flags = ItemFlag.Material,
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:bolt:4",
                        ChargedSpellId = "item:scroll:shield:4",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 3500,
            },
            Tier = 4,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });

        // This entry gives no Target fields, so both casts use the SpellTomeArgs default target.
        // Its ChargeTime of 0.4 is the shortest among the scrolls.
        items.Add(new ItemData()
        {
            Id = "weapon:feathered:scroll",
            Name = "Feathered Scroll",
            Icon = "feathered_scroll",
            Description = "Minerva's wisdom fills this scroll, allowing you to access a sliver of her power.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:minerva_scroll:feathers",
                        ChargedSpellId = "item:minerva_scroll:strike",
                        ChargeTime = 0.4f
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },
            Tier = 2,
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        // The tectonic scroll's one-second swing timer doubles the usual 0.5 for scrolls.
        items.Add(new ItemData()
        {
            Id = "weapon:tectonic:scroll",
            Name = "Tectonic Scroll",
            Icon = "tectonic_scroll",
            Description = "This ever-dusty scroll is written in the language of the Cyclopes, and contains the power to move the earth itself.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 1f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:tectonic_scroll:boulder",
                        ChargedSpellId = "item:tectonic_scroll:arrow",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },
            Tier = 2,
            Tradable = new TradableItem()
            {
                Price = 450,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        
        // Magus Minerva
        items.Add(new ItemData()
        {
            Id = "weapon:magus_minerva:scroll",
            Name = "Magus Minerva Scroll",
            Icon = "scroll:brown",
            MaxStackSize = 1,
            Flags = ItemFlag.Material,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:magus_minerva:0",
                        ChargedSpellId = "item:scroll:shield:0",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        
        // The snakeskin scroll is the only one in this group with its own charged spell. The magus
        // scrolls reuse the shield spells of the tiered line.
        items.Add(new ItemData()
        {
            Id = "weapon:snakeskin:scroll",
            Name = "Snakeskin Scroll",
            Icon = "scroll:green",
            MaxStackSize = 1,
            Flags = ItemFlag.Material,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:snakeskin:0",
                        ChargedSpellId = "item:scroll:snakeskin_charged:0",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        
        // The magus scrolls give each god its own quick cast but take the tiered charged spells in
        // order. Minerva uses shield:0, Mars shield:1 and Ceres shield:2, the charged casts of the
        // novice, wool and linen scrolls. All three cost 10, set no Tier and have WorshipTier 0,
        // whichever charged spell they use. Their remaining stats copy the novice scroll exactly.
        items.Add(new ItemData()
        {
            Id = "weapon:magus_mars:scroll",
            Name = "Magus Mars Scroll",
            Icon = "scroll:brown",
            MaxStackSize = 1,
            Flags = ItemFlag.Material,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:magus_mars:0",
                        ChargedSpellId = "item:scroll:shield:1",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        
        // Ceres uses item:scroll:magus_ceres:0 for its quick cast and item:scroll:shield:2 for its
        // charged cast. At price 10 it shares the linen scroll's charged spell, which the linen
        // scroll carries at price 130 and Tier 2. Like the other magus scrolls and the snakeskin
        // scroll, it keeps the Material flag, which the scrolls with a Description, such as Vulcan
        // or Orcus, do not set.
        items.Add(new ItemData()
        {
            Id = "weapon:magus_ceres:scroll",
            Name = "Magus Ceres Scroll",
            Icon = "scroll:brown",
            MaxStackSize = 1,
            Flags = ItemFlag.Material,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:scroll:magus_ceres:0",
                        ChargedSpellId = "item:scroll:shield:2",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },

            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        
        // This scroll defines no charged spell and no SpecialEnergyCost. Its single self-cast
        // costs 80 energy, and a MovementFactor of 1 means no slowdown while casting.
        items.Add(new ItemData()
        {
            Id = "weapon:assassin:scroll",
            Name = "Assassin's Scroll",
            Icon = "scroll:black",
            Description = "This scroll depicts anatomical weak points and instructions on weapon techniques.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.2f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:ninja",
                        Target = Target.Self
                    },
                    EnergyCost = 80,
                    MovementFactor = 1
                },
            },
            Tier = 3,
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        
        // The Vulcan and Orcus scrolls leave Target and MovementFactor unset, so both use the
        // defaults for those fields.
        items.Add(new ItemData()
        {
            Id = "weapon:vulcan:scroll",
            Name = "Scroll of Vulcan",
            Icon = "scroll:red",
            Description = "The scrolls of Flamines Volcanalis double as a religious text, and schematics for important and strange machines.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.75f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:firebolt:0",
                        ChargedSpellId = "item:fireball:0",
                        ChargeTime = 1f
                    },
                    EnergyCost = 25,
                    SpecialEnergyCost = 50
                },
            },
            Tier = 3,
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        
        // Orcus has the same Tier 3 and price 600 as the Vulcan and Assassin scrolls, but
        // WorshipTier 3 instead of their 1. Its charged summon costs 60, the highest
        // SpecialEnergyCost among the scrolls, a value it shares only with the ember scroll, while
        // the quick necrobolt costs 30. SwingTimer 0.5 and ChargeTime 1 match the tiered scrolls.
        items.Add(new ItemData()
        {
            Id = "weapon:orcus:scroll",
            Name = "Scroll of Orcus",
            Icon = "scroll:black",
            Description = "Cultists of Orcus had the means to do terrible things, like bringing back the dead.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:necrobolt:0",
                        ChargedSpellId = "item:summon_skull:0",
                        ChargeTime = 1f
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 60
                },
            },
            Tier = 3,
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            }
        });
        
        // This is the only scroll where the charged cast (30) costs less than the quick cast (60).
        // It also has the longest charge, at 2 seconds.
        items.Add(new ItemData()
        {
            Id = "weapon:healing:scroll",
            Name = "Volumen Vitae",
            Icon = "scroll:white",
            MaxStackSize = 1,
            Description = "A Scroll of Life, featuring hymns and songs dedicated to Apollo, the God of Healing.",
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 1f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:heal_scroll:regen",
                        ChargedSpellId = "item:mass_heal:tier_2",
                        ChargeTime = 2f,
                        Target = Target.Self,                        
                    },
                    EnergyCost = 60,
                    SpecialEnergyCost = 30
                },
            },
            Tier = 4,
            Tradable = new TradableItem()
            {
                Price = 5000,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        
        // Mirage sets both targets to Self and MovementFactor to 0.5, like the tiered scrolls.
        // Like the other scrolls with a Description, it leaves Flags unset; only the tiered, magus
        // and snakeskin scrolls carry Material. It shares Tier 2, price 450 and WorshipTier 1 with
        // the Tectonic Scroll, and these two are the most expensive tier-2 scrolls.
        items.Add(new ItemData()
        {
            Id = "weapon:mirage:scroll",
            Name = "Scroll of Mirage",
            Icon = "scroll:blue",
            Description = "In the arid deserts, Mirage mages were a necessity.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:mirage_scroll:confusion",
                        ChargedSpellId = "item:mirage_scroll:watersplash",
                        ChargeTime = 1f,
                        Target = Target.Self,
                        ChargedTarget = Target.Self,
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },
            Tier = 2,
            Tradable = new TradableItem()
            {
                Price = 450,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        
        // The druid scroll sets neither Target, ChargedTarget nor MovementFactor, so all three
        // take their defaults. Its ChargeTime of 0.8 sits between the feathered scroll's 0.4 and
        // the usual 1. Its charged spell is the tier_0 variant of the mass heal whose tier_2
        // variant the Volumen Vitae uses, at 600 against 5000. WorshipTier is 0 despite Tier 3.
        items.Add(new ItemData()
        {
            Id = "weapon:druid:scroll",
            Name = "Volumen Naturae",
            Icon = "scroll:green",
            MaxStackSize = 1,
            Description = "A scroll belonging to an order of druids rooted deep in the forests. It contains knowledge on bending nature to your will.",
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 0.5f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:druid_scroll:root",
                        ChargedSpellId = "item:mass_heal:tier_0",
                        ChargeTime = 0.8f,                      
                    },
                    EnergyCost = 30,
                    SpecialEnergyCost = 40,
                },
            },
            Tier = 3,
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        
        // Diana's quick cast costs 20, the lowest EnergyCost of any scroll, but it is one of three
        // scrolls with SwingTimer 1, the slowest value among scrolls. ChargeTime 0.6 brings the
        // charged arrowcone sooner than the usual 1. No Target fields are set, so both casts take
        // the SpellTomeArgs default, as on the feathered scroll, which also shares its Tier 2,
        // price 250 and WorshipTier 0.
        items.Add(new ItemData()
        {
            Id = "weapon:diana:scroll",
            Name = "Scroll of Diana",
            Icon = "scroll:purple",
            Description = "Wielded by the members of Diana's order, Cultus Nemorensis.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    SwingTimer = 1f,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:diana_scroll:arrow",
                        ChargedSpellId = "item:diana_scroll:arrowcone",
                        ChargeTime = 0.6f,
                    },
                    EnergyCost = 20,
                    SpecialEnergyCost = 40,
                    MovementFactor = 0.5f
                },
            },
            Tier = 2,
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
         
        // Caestus weapons put their damage in the fourth slot, the same slot the sledgehammers
        // use.
        items.Add(new ItemData()
        {
            Id = "weapon:improvised:caestus",
            Name = "Improvised Caestus",
            Icon = "bearserker_caestus",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:caestus_improvised",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Fists,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 2, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 3, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small
                },
            },

            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        
        // The Bearserker Caestus deals about four times the improvised caestus: 10 to 12 against 2
        // to 3, with Tier 2 and price 250 against 50 and no Tier. Both caestus entries use the
        // same Icon, bearserker_caestus, and differ visually only through DisplayId. Unlike the
        // hammers that share their damage slot, they set no ExtraEquipmentType, so they do not
        // also claim the offhand.
        items.Add(new ItemData()
        {
            Id = "weapon:bearserker:caestus",
            Name = "Bearserker Caestus",
            Icon = "bearserker_caestus",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:caestus_bearserker",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Fists,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 12, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 10, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small
                },
            },

            Tier = 2,
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        
        // Sledgehammers take both slots, like bows. They have the heaviest knockback of the tiered
        // lines (160) and a StunPower of 0.5. The bronze hammer's range of 22 to 24 is narrower
        // than the copper hammer's 12 to 16.
        items.Add(new ItemData()
        {
            Id = "weapon:flint:hammer",
            Name = "Flint Sledgehammer",
            Icon = "flint_hammer",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_flint",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 6, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 8, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 160,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 60,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.5f
                },
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Tier= 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        // Hammer SpecialEnergyCost climbs 60, 70, 70, 80, 80 from flint to silver, so copper and
        // bronze share one cost and iron and silver another. No tiered hammer sets EnergyCost, so
        // that field keeps the WeaponStats default. Copper's four-point spread is the widest in
        // the hammer line; the other four tiered hammers each have two. Copper shares Tier 1 with
        // flint.
        items.Add(new ItemData()
        {
            Id = "weapon:copper:hammer",
            Name = "Copper Sledgehammer",
            Icon = "hammer:copper",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_copper",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 12, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 16, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 160,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 70,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.5f
                },
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Tier= 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            }
        });
        // Bronze jumps from an average of 14 to 23, the largest step in the hammer line. From here
        // each rung adds 8 at both ends (22 to 24, 30 to 32, 38 to 40). Tier 2, price 130 and
        // WorshipTier 1 follow the ladder. Its DisplayId, cdd:sledgehammer_bronze, is also used by
        // the Tectonic Maul and the Malleus Mechanicus.
        items.Add(new ItemData()
        {
            Id = "weapon:bronze:hammer",
            Name = "Bronze Sledgehammer",
            Icon = "hammer:bronze",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_bronze",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 22, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 24, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 160,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 70,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.5f
                },
            },
            Tradable = new TradableItem()
            {
                Price = 130
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        // Iron sets 30 to 32 and raises SpecialEnergyCost to 80. The Malleus Mechanicus, also Tier
        // 3, splits 18 to 19 and 12 to 13 across two slots, which sums to the same 30 to 32. It
        // adds StunPower 0.7 and an ignite cast, at price 600 against this hammer's 1000. The Icon
        // key iron_hammer departs from the hammer:copper and hammer:bronze form used by the two
        // rungs below.
        items.Add(new ItemData()
        {
            Id = "weapon:iron:hammer",
            Name = "Iron Sledgehammer",
            Icon = "iron_hammer",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_iron",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 30, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 32, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 160,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 80,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.5f
                },
            },
            Tradable = new TradableItem()
            {
                Price = 1000
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        // Silver tops the hammer line at 38 to 40, an average of 39, while keeping iron's
        // SwingTimer 0.5 and SpecialEnergyCost 80. BaseKnockback stays 160 on all five tiered
        // hammers. Only the Tectonic Maul (180), the Cyclopelli Hammer and The Basher (both 200)
        // go higher. Tier 4, price 3500 and WorshipTier 3 close the ladder.
        items.Add(new ItemData()
        {
            Id = "weapon:silver:hammer",
            Name = "Silver Sledgehammer",
            Icon = "silver_hammer",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_silver",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 38, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 40, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 160,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 80,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.5f
                },
            },
            Tradable = new TradableItem()
            {
                Price = 3500
            },
            Tier = 4,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });
        
        // The Satyr daggers reuse the copper dagger's visuals but have their own stats, including
        // a knockback of 30 that the tiered daggers lack.
        items.Add(new ItemData()
        {
            Id = "weapon:satyr:dagger",
            Name = "Satyr Daggers",
            Icon = "daggers:copper",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:dagger_copper",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 2, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 3, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.175f,
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    Class = WeaponClass.Dagger,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 200,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0.5f
            },
        });
        // This dagger adds damage in the last slot as well. CritChance +0.1 is added additively,
        // so 0.1 means ten percentage points if chance is kept as a fraction.
        items.Add(new ItemData()
        {
            Id = "weapon:occultist:dagger",
            Name = "Sacrificial Daggers",
            Description = "Daggers used in terrible rituals conducted by followers of Orcus.",
            Icon = "dagger:red",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:dagger:cultist",
                EquipmentType = EquipmentType.Weapon,
                StatBonuses = new()
                {
                    {"CritChance", new StatModificationData()
                    {
                        Additive = 0.1f
                    }}
                },
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 2, 0, 0, 0, 0, 0, 4),
                        MinDamage = new DamageTypesArray(0f, 0, 1, 0, 0, 0, 0, 0, 2),
                    },
                    
                    SwingTimer = 0.3f,
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Small,
                    Class = WeaponClass.Dagger,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        
        // These swords halve the tiered knockback, to 30, and set the hit effect size to Normal
        // explicitly.
        items.Add(new ItemData()
        {
            Id = "weapon:fallen:sword",
            Name = "Fallen Sword",
            Icon = "sword:copper",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:copper_sword",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 8, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 10, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Normal,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        // The Skeleton Sword and the Feathered Sword further down carry identical stats, Icon and
        // DisplayId. Both have 8 to 10 in the second slot, AttackSpeed +0.05, knockback 30, reach
        // 26, Tier 2, price 250 and WorshipTier 0. Only Id, Name and the Feathered Sword's
        // Description separate them. The Fallen Sword has the same damage, but no stat bonus and
        // WorshipTier 1.
        items.Add(new ItemData()
        {
            Id = "weapon:skeleton:sword",
            Name = "Skeleton Sword",
            Icon = "feathered_sword",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sword:feathered",
                EquipmentType = EquipmentType.Weapon,
                StatBonuses = new()
                {
                    {"AttackSpeed", new StatModificationData()
                        {
                            Additive = 0.05f
                        }
                    }
                },
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 8, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 10, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Normal,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        // The Ashen Sword has the same price (250) and Tier (2) as the Fallen, Skeleton and
        // Feathered swords, but deals 12 to 14, four more at each end. It sets no stat bonus and
        // has WorshipTier 0. It keeps StunPower 0.25 and reach 26 from the gladius line, with
        // knockback halved to 30.
        items.Add(new ItemData()
        {
            Id = "weapon:ashen:sword",
            Name = "Ashen Sword",
            Icon = "sword:iron",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:iron_sword",
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 12, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 14, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Normal,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });
        // The Description is written as two literals joined with +, which form a single string, so
        // the split only affects source layout. Apart from Name, Id and this Description, the
        // entry repeats the Skeleton Sword's values. Each entry holds its own literals, so a
        // balance change to one leaves the other as it was.
        items.Add(new ItemData()
        {
            Id = "weapon:feathered:sword",
            Name = "Feathered Sword",
            Icon = "feathered_sword",
            Description = "The claws of this divine creature never dull, and make excellent swords if one manages to bend the" +
                          " material to their will.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sword:feathered",
                EquipmentType = EquipmentType.Weapon,
                StatBonuses = new()
                {
                    {"AttackSpeed", new StatModificationData()
                        {
                            Additive = 0.05f
                        }
                    },
                },
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 8, 0, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0, 10, 0, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Normal,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            },
        });

        // The highest-priced sword in the file, with tier 5 and WorshipTier 4. All of its damage
        // sits in the eighth slot.
        items.Add(new ItemData()
        {
            Id = "weapon:guardian:sword",
            Name = "Talon of Minerva",
            Icon = "guardians_talon",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:silver_sword",
                EquipmentType = EquipmentType.Weapon,
                StatBonuses = new()
                {
                    {"MovementSpeed", new StatModificationData()
                        {
                            Additive = 0.2f
                        }
                    }
                },
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 0, 0, 0, 0, 0, 0, 26, 0),
                        MaxDamage = new DamageTypesArray(0, 0, 0, 0, 0, 0, 0, 28, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 30,
                    BaseAttackRange = 26f,
                    DamageVfxModifier = DamageVfxModifier.Normal,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 10000,
            },
            Tier = 5,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 4f
            },
        });

        // This sword has three stat bonuses. It splits damage evenly between the second and eighth
        // slots (13 to 15 each), and its worship data ties it to a god and flags it as valuable
        // loot.
        items.Add(new ItemData()
        {
            Id = "weapon:unique:gladius_divinus",
            Name = "Gladius Divinus",
            Description = "Forged in the center of the Empire, and blessed by the power of Janus, the God of Passage.",
            Icon = "gladius_divinus",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sword:light_reaver",
                EquipmentType = EquipmentType.Weapon,
                StatBonuses = new()
                {
                    {"Health", new StatModificationData()
                        {
                            Additive = 5f
                        }
                    },
                    {"EnergyRegeneration", new StatModificationData()
                        {
                            Additive = 1f
                        }
                    },
                    {"MovementSpeed", new StatModificationData()
                        {
                            Additive = 0.03f
                        }
                    }
                },
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 13, 0, 0, 0, 0, 0, 13, 0),
                        MaxDamage = new DamageTypesArray(0, 15, 0, 0, 0, 0, 0, 15, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 90,
                    BaseAttackRange = 26f,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 5000,
            },
            Tier = 4,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 4f,
                AssociatedGodId = "mars",
                IsValuableLoot = true
            },
        });
        
        // The MagicDamage bonus uses a Multiplier instead of Additive, so it scales the stat
        // rather than adding a flat amount.
        items.Add(new ItemData()
        {
            Id = "weapon:mechanicus:sword",
            Name = "Flamen Volcanalis Spellblade",
            Icon = "spellblade",
            Description = "By some miracle, the priesthood has caused the sword to resonate with nearby scrolls and " +
                          "religious texts.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sword:mechanicus",
                EquipmentType = EquipmentType.Weapon,
                StatBonuses = new()
                {
                    {"MagicDamage", new StatModificationData()
                        {
                            Multiplier = 0.3f
                        }
                    }
                },
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage =  new DamageTypesArray(0, 0, 0, 0, 0, 0, 0, 14, 0),
                        MaxDamage = new DamageTypesArray(0, 0, 0, 0, 0, 0, 0, 16, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 90,
                    BaseAttackRange = 26f,
                    Class = WeaponClass.Sword,
                    StunPower = 0.25f,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:ignite:fast",
                    }
                },
            },
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        
        // Probability 0.25 limits the poison proc to roughly one hit in four. Entries without a
        // Probability take the CastSpellTomeArgs default.
        items.Add(new ItemData()
        {
            Id = "weapon:stinger:spear",
            Name = "Scorpion Stinger",
            Icon = "velites_hasta",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 10, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 12, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 70,
                    BaseAttackRange = 42f,
                    Class = WeaponClass.Spear,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                        Probability = 0.25f,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:poison:fast",
                        Target = Target.Target
                    }
                },
                DisplayId = "cdd:spear_bronze"
            },
            Tier = 2,
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        
        // This entry assigns Worship through a nested initializer without "new". That sets
        // properties on the existing Worship object, which only works if ItemData constructs one
        // by default.
        items.Add(new ItemData()
        {
            Id = "weapon:unique:vulcans_fire_iron",
            Name = "Vulcan's Fire Iron",
            Icon = "fire_iron",
            Description = "It is said that Vulcan would use a similar weapon to ignite volcanoes when his rage was invoked.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                DisplayId = "cdd:spear_bronze",
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 10, 0, 4, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 12, 0, 6, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.4f,
                    BaseKnockback = 60,
                    BaseAttackRange = 38f,
                    Class = WeaponClass.Spear,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                        Probability = 0.5f,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:ignite",
                        Target = Target.Target
                    }
                },
            },
            Tier = 3,
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship =
            {
                WorshipTier = 2f,
                AssociatedGodId = "vulcan",
                IsValuableLoot = true
            }
        });
        
        // The Velites Hasta swings at 0.2, twice as fast as the standard hasta's 0.4, and reaches
        // 42.
        items.Add(new ItemData()
        {
            Id = "weapon:velites:spear",
            Name = "Velites Hasta",
            Icon = "velites_hasta",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 6, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 8, 0, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.2f,
                    BaseKnockback = 70,
                    BaseAttackRange = 42f,
                    Class = WeaponClass.Spear,
                },
                DisplayId = "cdd:spear_bronze"
            },
            Tier = 2,
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f,
                IsValuableLoot = true
            }
        });
        
        // This pilum stacks to 1 and carries the Material flag instead of Ammunition.
        items.Add(new ItemData()
        {
            Id = "ammo:fallen:javelin",
            Name = "Fallen Pilum",
            Icon = "javelin:copper",
            MaxStackSize = 1,
            Tier = 3,
            Flags = ItemFlag.Material,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:javelin:dark_iron",
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Javelin,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 12, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 17, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f, 
                IsValuableLoot = true,
            },
        });
        
        // This pilum puts equal ranges of 10 to 15 in three consecutive slots. Its explode spell
        // sets Target to Self and ChargedTarget to Target, though it defines no charged spell id.
        items.Add(new ItemData()
        {
            Id = "ammo:unique:holy_trinity",
            Name = "Sancta Trinita Pilum",
            Icon = "javelin:copper",
            Description = "The writing around the handle tells a story of how this weapon was forged by the hands of three " +
                          "mighty brothers. Like their spirit, the pilum was indestructible.",
            MaxStackSize = 1,
            Tier = 5,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:javelin:gold",
                EquipmentType = EquipmentType.Ammunition,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Javelin,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0,0, 0, 15, 15, 15, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 0, 0, 10, 10, 10, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 25,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnAnyHit,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:fireball_explode:0",
                        Target = Target.Self,
                        ChargedTarget = Target.Target
                    }
                },
            },
            Tradable = new TradableItem()
            {
                Price = 10000,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f,
                IsValuableLoot = true,
            },
        });
        
        // The skeleton bow matches the wooden bow's price and visuals but has a higher range, 6 to
        // 9.
        items.Add(new ItemData()
        {
            Id = "weapon:skeleton:bow",
            Name = "Skeleton Bow",
            Icon = "bow_red",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 6, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 9, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                },
                DisplayId = "cdd:bow_wood",
            },
            Tradable = new TradableItem()
            {
                Price = 10,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f
            }
        });
        
        // The Ashen Bow costs 250, like the Feathered Bow, but sets no Tier. Its WorshipTier of
        // 1.5 falls between ladder rungs, a value shared only with the Construct Shield. Its
        // damage, 8 to 11, is exactly one above the bronze bow at each end. It uses cdd:bow_wood
        // and Icon bow_red, the same visuals as the wooden and Skeleton bows.
        items.Add(new ItemData()
        {
            Id = "weapon:ashen:bow",
            Name = "Ashen Bow",
            Icon = "bow_red",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 8, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 11, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                },
                DisplayId = "cdd:bow_wood",
            },
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1.5f
            }
        });
        
        // A 0.5 proc chance on entity hits applies the poison spell. The ChloroDamageModifier
        // bonus raises the matching damage modifier by 0.1.
        items.Add(new ItemData()
        {
            Id = "weapon:scorpio:bow",
            Name = "Scorpio Bow",
            Icon = "bow:green",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 4, 0, 0, 5, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 5, 0, 0, 6, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                        Probability = 0.5f
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:poison",
                        Target = Target.Target
                    }
                },
                DisplayId = "cdd:bow_scorpio",
                StatBonuses = new()
                {
                    {"ChloroDamageModifier", new StatModificationData(){Additive=0.1f}}
                }
            },
            Tradable = new TradableItem()
            {
                Price = 450,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f,
            }
        });
        
         // The Feathered Bow rolls 8 to 10, a two-point spread where the tiered bows below silver
         // have three, and adds CritChance +0.05, half of the Sacrificial Daggers' +0.1. Its
         // DisplayId, cdd:bow_copper, is used by no tiered bow (the copper bow uses
         // cdd:bow_leather) and is shared with the Flamen Volcanalis Bow. Tier 2 and WorshipTier 1
         // match the bronze rung, while the price of 250 sits between the bronze 130 and the iron
         // 1000.
         items.Add(new ItemData()
        {
            Id = "weapon:feathered:bow",
            Name = "Feathered Bow",
            Icon = "feathered_bow",
            Tier = 2,
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>()
                {
                    {"CritChance", new StatModificationData(){Additive = 0.05f}}
                },
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 10, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 8, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                },
                DisplayId = "cdd:bow_copper",
            },
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
         
        // This bow uses CastType.OnUse rather than OnHit, so its spell is tied to firing rather
        // than to hits.
        items.Add(new ItemData()
        {
            Id = "weapon:unique:victoria_bow",
            Name = "Bow of Victoria",
            Icon = "bow_black_purple",
            Description = "Blessed by Victoria, the deified personification of victory whose arrows never missed a target.",
            Tier = 5,
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1f,
                    BaseKnockback = 32,
                    SpecialEnergyCost = 30,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 8, 0, 0, 0, 0, 6, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 6, 0, 0, 0, 0, 5, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnUse,
                        SpellEvent = SpellEvent.OnAnyHit,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:victoria_bow:arrow",
                        Target = Target.Target
                    }
                },
                DisplayId = "cdd:bow_silver",
            },
            Tradable = new TradableItem()
            {
                Price = 10000,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f,
                AssociatedGodId = "mars",
                IsValuableLoot = true
            },
        });
        
        // This bow carries an empty StatBonuses dictionary. It has the slowest bow timer (1.5) and
        // knockback of 180.
        items.Add(new ItemData()
        {
            Id = "weapon:mechanicus:bow",
            Name = "Flamen Volcanalis Bow",
            Icon = "bow:red",
            Description = "The Vulcan priesthood were unmatched not only in machinery, but in weaponry as well. " +
                          "The bow features several strings and wheels, designed to deliver brutal force to each arrow.",
            Tier = 3,
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>()
                {
                    
                },
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Bow,
                    SwingTimer = 1.5f,
                    BaseKnockback = 180,
                    SpecialEnergyCost = 40,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0.0f, 0, 11, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0.0f, 0, 13, 0, 0, 0, 0, 0, 0),
                    },
                    DamageVfxModifier = DamageVfxModifier.Small,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:ignite:fast",

                    }
                },
                DisplayId = "cdd:bow_copper",
            },
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f,
            }
        });
        
        // The tremor spell targets TargetGround and casts on use.
        items.Add(new ItemData()
        {
            Id = "weapon:tectonic:crossbow",
            Name = "Tectonic Arcuballista",
            Icon = "tectonic_crossbow",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:crossbow_bronze",
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Crossbow,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0, 0, 10, 0, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0, 0, 12, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 16,
                    EnergyCost = 38,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnUse,
                        SpellEvent = SpellEvent.OnAnyHit,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:tectonic_scroll:tremor",
                        Target = Target.TargetGround
                    }
                },
            },
            Tier = 2,
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });
        // The Graverobber's Arcuballista pairs a flat RangedDamage +2 with AttackSpeed +0.1, and
        // its knockback of 120 far exceeds the 16 on the other crossbows.
        items.Add(new ItemData()
        {
            Id = "weapon:graverobber:crossbow",
            Name = "Graverobber's Arcuballista",
            Icon = "crossbow_bronze",
            Description = "Designed for navigating tight crypt corridors and small tombs in search of riches.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:crossbow_bronze",
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Crossbow,
                    SwingTimer = 0.5f,
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0, 0, 15, 0, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0, 0, 13, 0, 0, 0, 0, 0, 0),
                    },
                    BaseKnockback = 120,
                    EnergyCost = 38,
                },
                StatBonuses = new()
                {
                    { "RangedDamage", new StatModificationData(){Additive = 2}},
                    { "AttackSpeed", new StatModificationData(){Additive = 0.1f}},
                }
            },
            Tier = 3,
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });
        
        // Hammers
        items.Add(new ItemData()
        {
            Id = "weapon:cyclopelli:hammer",
            Name = "Cyclopelli Hammer",
            Icon = "sledgehammer:dark_gray",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_flint",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 26, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 28, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 200,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 65,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.5f,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                        Probability = 0.5f,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:stun",
                        Target = Target.Target
                    }
                },
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Tier= 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f,
                IsValuableLoot = true,
            }
        });
        
        // The Basher copies the cyclopelli hammer's timing, proc and knockback but uses the copper
        // hammer's damage range.
        items.Add(new ItemData()
        {
            Id = "weapon:unique:basher",
            Name = "The Basher",
            Icon = "bludgeoning",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_flint",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 12, 0, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 16, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 200,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 65,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.5f,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                        Probability = 0.5f,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:stun",
                        Target = Target.Target
                    }
                },
            },
            Tradable = new TradableItem()
            {
                Price = 50,
            },
            Tier= 1,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 0f,
                IsValuableLoot = true,
            }
        });
        
        // This hammer declares an OnUse cast with no SpellTomeArgs. Its effect is attached through
        // EntityAuraId instead.
        items.Add(new ItemData()
        {
            Id = "weapon:tectonic:hammer",
            Name = "Tectonic Maul",
            Icon = "tectonic_hammer",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_bronze",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 28, 0, 0, 0, 0, 0),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 26, 0, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 180,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 80,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.5f,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnUse,
                        SpellEvent = SpellEvent.OnAnyHit,
                    },
                },
                EntityAuraId = "aura:item:tectonic_maul"
            },
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Tier = 2,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f
            },
        });
        // The fifth-slot part of its damage pairs with item:ignite:fast, just as the fire arrow
        // and Vulcan's Fire Iron pair fifth-slot damage with an ignite spell. The cast runs on
        // entity hits and gives no Probability, unlike the Fire Iron's 0.5. StunPower 0.7 is the
        // highest in the file and is shared only with the Gravedigger's Shovel. SpellTomeArgs sets
        // no Target.
        items.Add(new ItemData()
        {
            Id = "weapon:mechanicus:hammer",
            Name = "Malleus Mechanicus",
            Icon = "sledgehammer:red",
            Description = "Used by the Flamen Volcanalis, both for defense and for hammering bolts.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:sledgehammer_bronze",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MinDamage = new DamageTypesArray(0f, 0, 0, 18, 12, 0, 0, 0, 0),
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 19, 13, 0, 0, 0, 0),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 160,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 80,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.7f,
                    CastSpellTomeArgs = new CastSpellTomeArgs()
                    {
                        CastType = CastType.OnHit,
                        SpellEvent = SpellEvent.OnEntityHit,
                    },
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:ignite:fast"
                    }
                },
            },
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 2f
            },
        });
        
        // The shovel's DamageRanges mixes the fourth slot with the last one.
        items.Add(new ItemData()
        {
            Id = "weapon:unique:gravedigger_shovel",
            Name = "Gravedigger's Shovel",
            Icon = "shovel_iron",
            Description = "In a time where the dead don't stay in their graves, such tools have to become weapons.",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                DisplayId = "cdd:gravedigger_shovel",
                EquipmentType = EquipmentType.Weapon,
                ExtraEquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    DamageRanges = new DamageTypeRanges()
                    {
                        MaxDamage = new DamageTypesArray(0f, 0, 0, 10, 0, 0, 0, 0, 12),
                        MinDamage = new DamageTypesArray(0f, 0, 0, 11, 0, 0, 0, 0, 13),
                    },
                    
                    SwingTimer = 0.5f,
                    BaseKnockback = 160,
                    BaseAttackRange = 32f,
                    SpecialEnergyCost = 80,
                    Class = WeaponClass.Sledgehammer,
                    StunPower = 0.7f,
                },
            },
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Tier = 3,
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });
        
        // Shields

        items.Add(new ItemData()
        {
            Id = "weapon:construct:shield",
            Name = "Construct Shield",
            Icon = "bronze_shield",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>(),
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Shield,
                },
                ShieldStats = new ShieldStats()
                {
                    BlockStrength = 0.45f,
                    BlockArcSize = MathHelper.ToRadians(62),
                    StrongBlockArcSize = MathHelper.ToRadians(52),
                    EnterCost = 10f,
                },
                DisplayId = "cdd:shield_bronze",
            },
            Tradable = new TradableItem()
            {
                Price = 310,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1.5f
            }
        });
        
        // This shield has full BlockStrength (1) but narrower arcs, 50 and 42 degrees.
        items.Add(new ItemData()
        {
            Id = "weapon:vigiles_manium:shield",
            Name = "Eternal Watch",
            Description = "These heavy shields acted as unmatched barricades for holding back the fallen horde.",
            Icon = "square_shield:black",
            MaxStackSize = 1,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>(),
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Shield,
                },
                ShieldStats = new ShieldStats()
                {
                    BlockStrength = 1f,
                    BlockArcSize = MathHelper.ToRadians(50),
                    StrongBlockArcSize = MathHelper.ToRadians(42),
                    EnterCost = 10f,
                },
                DisplayId = "cdd:eternal_watch",
            },
            Tier = 3,
            Tradable = new TradableItem()
            {
                Price = 600,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 3f
            },
        });
        
        // The spell here has no CastSpellTomeArgs. By the description, it fires when the shield is
        // struck. ValueMultiplier 2 doubles the worship value.
        items.Add(new ItemData()
        {
            Id = "weapon:medusa:shield",
            Name = "Aegis",
            Description = "The furious glare of her eyes only open once the shield is struck.",
            Icon = "shield:aegis",
            MaxStackSize = 1,
            Tier = 5,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                StatBonuses = new Dictionary<string, StatModificationData>(),
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.Shield,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:medusa_shield:petrify",
                        Target = Target.Target,
                    }
                },
                ShieldStats = new ShieldStats()
                {
                    BlockStrength = 0.5f,
                    BlockArcSize = MathHelper.ToRadians(60),
                    StrongBlockArcSize = MathHelper.ToRadians(50),
                    EnterCost = 10f,
                },
                DisplayId = "cdd:medusa_shield",
            },
            Tradable = new TradableItem()
            {
                Price = 10000,
            },
            Worship = new ItemWorshipData()
            {
                WorshipTier = 1f,
                ValueMultiplier = 2f,
            },
        });
        
        // Grapple Hooks
        
        items.Add(new ItemData()
        {
            Id = "weapon:hook",
            Name = "Grappling Hook",
            Icon = "grappling_hook:blue",
            MaxStackSize = 1,
            Tier = 2,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.GrapplingHook,
                    EnergyCost = 15f,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:grappling_hook:0",
                        Target = Target.Target
                    }
                },
            },
            Tradable = new TradableItem()
            {
                Price = 250,
            },
            Worship = new ItemWorshipData()
            {
                AssociatedGodId = "mars",
                WorshipTier = 0f,
            },
        });
        
        // Grappling hooks cast their hook spell at the target, and EnergyCost is paid per throw.
        // The ThrowingDamage bonuses are flat, while the Modifier bonuses are fractional.
        items.Add(new ItemData()
        {
            Id = "weapon:bronze:hook",
            Name = "Bronze Grappling Hook",
            Icon = "grappling_hook:bronze",
            MaxStackSize = 1,
            Tier = 2,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.GrapplingHook,
                    EnergyCost = 25f,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:grappling_hook:1",
                        Target = Target.Target
                    }
                },
                StatBonuses = new()
                {
                    {"ThrowingDamageModifier", new StatModificationData{Additive = 0.05f}}
                }
            },
            Tradable = new TradableItem()
            {
                Price = 250
            },
            Worship = new ItemWorshipData()
            {
                AssociatedGodId = "mars",
                WorshipTier = 1f,
            },
        });
        
        // The Onager hook throws the same item:grappling_hook:1 spell as the bronze hook, at the
        // same 25 energy and price of 250. It doubles the bronze hook's ThrowingDamageModifier to
        // 0.1, adds a flat ThrowingDamage of 2, and is marked valuable loot. Only the basic hook
        // uses spell index 0, and at 15 energy. The bronze, Onager and Lucky Clover hooks share
        // index 1.
        items.Add(new ItemData()
        {
            Id = "weapon:onager:hook",
            Name = "Onager Grappling Hook",
            Icon = "grappling_hook:red",
            MaxStackSize = 1,
            Tier = 2,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.GrapplingHook,
                    EnergyCost = 25f,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:grappling_hook:1",
                        Target = Target.Target
                    }
                },
                StatBonuses = new()
                {
                    {"ThrowingDamageModifier", new StatModificationData{Additive = 0.1f}},
                    {"ThrowingDamage", new StatModificationData{Additive = 2}}
                }
            },
            Tradable = new TradableItem()
            {
                Price = 250
            },
            Worship = new ItemWorshipData()
            {
                AssociatedGodId = "mars",
                WorshipTier = 1f,
                IsValuableLoot = true,
            },
        });
        
        // Lucky Clover is the only hook with Tier 3 and the only one with three stat bonuses:
        // CritChance +0.05, ThrowingDamageModifier +0.05 and a flat ThrowingDamage of 5. Its price
        // of 600 sits between the 250 hooks and the 5000 scorched hand, whose WorshipTier of 2 it
        // shares. Its spell and energy cost are the same as the bronze hook's.
        items.Add(new ItemData()
        {
            Id = "weapon:lucky:hook",
            Name = "Lucky Clover Hook",
            Icon = "grappling_hook:green",
            MaxStackSize = 1,
            Tier = 3,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.GrapplingHook,
                    EnergyCost = 25f,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:grappling_hook:1",
                        Target = Target.Target
                    }
                },
                StatBonuses = new()
                {
                    {"CritChance", new StatModificationData{Additive = 0.05f}},
                    {"ThrowingDamageModifier", new StatModificationData{Additive = 0.05f}},
                    {"ThrowingDamage", new StatModificationData{Additive = 5}}
                }
            },
            Tradable = new TradableItem()
            {
                Price = 600
            },
            Worship = new ItemWorshipData()
            {
                AssociatedGodId = "mars",
                WorshipTier = 2f,
                IsValuableLoot = true
            },
        });
        
        // This hook uses the third hook spell (index 2), adds 15 maximum energy and adds flat
        // throwing damage of 9.
        items.Add(new ItemData()
        {
            Id = "weapon:magic:hook",
            Name = "Scaevola's Scorched Hand",
            Icon = "hand",
            Description = "The decapitated hand of a skilled assassin. Its grip remains firm.",
            MaxStackSize = 1,
            Tier = 4,
            Equippable = new EquippableItem()
            {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats()
                {
                    Class = WeaponClass.GrapplingHook,
                    EnergyCost = 25f,
                    SpellTomeArgs = new SpellTomeArgs()
                    {
                        SpellId = "item:grappling_hook:2",
                        Target = Target.Target
                    }
                },
                StatBonuses = new()
                {
                    {"ThrowingDamage", new StatModificationData{Additive = 9.0f}},
                    {"Energy", new StatModificationData{Additive = 15f}}
                }
            },
            Tradable = new TradableItem()
            {
                Price = 5000
            },
            Worship = new ItemWorshipData()
            {
                AssociatedGodId = "mars",
                WorshipTier = 2f,
                IsValuableLoot = true
            },
        });
    }
}
