/*
 * Builds the static item definitions and appends them to a caller-supplied list of ItemData.
 * SetupEquipmentItems produces plain equipment through the Equipment helper, which gives every
 * such item stack size 1, Tier 1 and Flint material, and the Words helper, which turns id
 * fragments into display names. SetupCheatItems writes each definition out in full: cheat gear,
 * placeable constructions, healing and worship items, then one placeable item for each ground and
 * structure tile in TileDataBase, and a few extra items. Both methods only append, and List.Add
 * does not check whether an id is already in the list, so the caller must avoid duplicate ids.
 */
namespace Shared.Data.Items;

using Combat.Spells.Parameters;
using Shared.Models;
using Shared.Models.Items;
using Shared.Models.Stats;
using Text;

public partial class SharedDataSetup {
    private const int SmallStack = 20;
    private const int MediumStack = 40;
    private const int BigStack = 60;
    private const int MassiveStack = 100;

    /// <summary>
    /// The plainest armour and tools, under the ids the code names, each for the equipment slot of
    /// its kind: the player classes' starting clothes (a tunic of each class's number, and the
    /// trousers), the flint axe and pickaxe that the woodcutter and the miner start with (and the
    /// first quests ask for), whose power is what they hit trees and rocks with, and the two torches
    /// that every new game can make (torch:0, torch:2), light sources; and the equipment that the
    /// other data names.
    /// </summary>
    public static void SetupEquipmentItems(List<ItemData> items)
    {
        // Makes eight tunics, ids armor:civilian:1 to :4 and :6 to :9, all named "Civilian Tunic"
        // and fitted to the Armor slot. No price is passed, so Equipment leaves Tradable null for
        // them.
        foreach (var number in new[] { 1, 2, 3, 4, 6, 7, 8, 9 })
        {
            items.Add(Equipment($"armor:civilian:{number}", "Civilian Tunic", EquipmentType.Armor));
        }

        // Leg pieces use the Boots equipment type, both here and for every set in the loop below.
        items.Add(Equipment("armor:civilian:legs", "Civilian Trousers", EquipmentType.Boots));
        // Passing a stat id makes Equipment add a single StatBonuses entry with Additive 1, so
        // each flint tool gives +1 to its tool power. The pickaxe on the next line does the same
        // with PickaxePower.
        items.Add(Equipment("axe:flint", "Flint Axe", EquipmentType.LumberAxe, StatId.AxePower));
        items.Add(Equipment("pickaxe:flint", "Flint Pickaxe", EquipmentType.Pickaxe, StatId.PickaxePower));
        // torch:0 and torch:2 get no price, so they are not tradable. torch:1, added further down,
        // is sold for 10.
        items.Add(Equipment("torch:0", "Torch", EquipmentType.LightSource));
        items.Add(Equipment("torch:2", "Torch", EquipmentType.LightSource));

        // The equipment that the shops' lists, the work recipes and the drop tables name and no table
        // held, each of the slot its id names, named by its id's words and sold for 10: an armour
        // set's head a helmet, its chest the armour and its legs worn as the civilian trousers; the
        // axes and pickaxes with their power, as the flint ones; the cloaks on the back; the third
        // torch a light source; the trinkets, with the lobber's starting wrist wraps.
        foreach (var set in new[]
                 {
                     "augur", "basalt", "bearserker", "bonesplint", "bronze", "camillus", "chitin", "copper", "crystalline", "cultus", "druid",
                     "feathered", "firescale", "flamines_minor", "gold", "iron", "leather", "mechanicus", "mirage", "onager", "pontifex", "pyroclast",
                     "scorpio", "silver", "spectral", "tectonic", "thick_leather", "velites",
                 })
        {
            // Each set name yields three items, so these 28 names give 84 entries. For example,
            // "thick_leather" becomes ids armor:thick_leather:head/chest/legs named "Thick Leather
            // Helmet", "Thick Leather Armor" and "Thick Leather Trousers".
            items.Add(Equipment($"armor:{set}:head", $"{Words(set)} Helmet", EquipmentType.Helmet, price: 10));
            items.Add(Equipment($"armor:{set}:chest", $"{Words(set)} Armor", EquipmentType.Armor, price: 10));
            items.Add(Equipment($"armor:{set}:legs", $"{Words(set)} Trousers", EquipmentType.Boots, price: 10));
        }

        // These pieces are added outside the set loop, one slot each. Adventuring gets only a head
        // piece and a legs piece from this method.
        items.Add(Equipment("armor:adventuring:head", "Adventuring Helmet", EquipmentType.Helmet, price: 10));
        items.Add(Equipment("armor:adventuring:legs", "Adventuring Trousers", EquipmentType.Boots, price: 10));
        items.Add(Equipment("armor:mercury_helmet:head", "Mercury Helmet", EquipmentType.Helmet, price: 10));
        items.Add(Equipment("armor:withered_laurel:head", "Withered Laurel", EquipmentType.Helmet, price: 10));
        items.Add(Equipment("armor:root_boots:legs", "Root Boots", EquipmentType.Boots, price: 10));
        // Five materials each give an axe and a pickaxe with the same +1 power as the flint tools.
        // Here the price 10 is passed as the fifth positional argument rather than by name. The
        // helper still sets Material to Flint for these items.
        foreach (var material in new[] { "bronze", "copper", "iron", "rusted", "silver" })
        {
            items.Add(Equipment($"axe:{material}", $"{Words(material)} Axe", EquipmentType.LumberAxe, StatId.AxePower, 10));
            items.Add(Equipment($"pickaxe:{material}", $"{Words(material)} Pickaxe", EquipmentType.Pickaxe, StatId.PickaxePower, 10));
        }

        // The three cloaks use the Back slot. Their ids start with "back:" rather than "armor:".
        items.Add(Equipment("back:adventuring_cloak", "Adventuring Cloak", EquipmentType.Back, price: 10));
        items.Add(Equipment("back:thick_cloak", "Thick Cloak", EquipmentType.Back, price: 10));
        items.Add(Equipment("back:bearserker", "Bearserker Cloak", EquipmentType.Back, price: 10));
        items.Add(Equipment("torch:1", "Torch", EquipmentType.LightSource, price: 10));
        foreach (var trinket in new[]
                 {
                     "abacus", "archers_gloves", "ashen_ring", "barkback", "bedouin_cloak", "birch_idol", "blacksmiths_gloves", "blessed_waterskin",
                     "bracelet_of_rage", "brittonic_ring", "broken_fibulae", "burning_fallen_cape", "burnt_oak_gall", "cart_wheel", "carved_antler",
                     "cinder_leaf", "clay_face", "clay_sword", "cloak_of_protection", "cloudy_bead", "community_symbol", "cornucopia", "crab_fossil",
                     "cursed_walking_stick", "cyclopelli_tools", "decayed_pinecone", "dino_tooth", "elemental_core", "fallen_Cape", "fallen_star",
                     "fascinus", "flaming_bowstring", "flammable_oil", "fools_gold", "fossilised_amber", "gardener_gloves", "ghostly_ring",
                     "giants_gloves", "gold_leaf", "grandiose_plans", "heatproof_sandals", "horseshoe_crab", "incense_box", "ivory_charm",
                     "lobber_wristguard", "lobster", "lucky_dice", "magus_vulcan_cape", "mechanicus_fibulae", "mechanicus_schematic", "mirror",
                     "nitrodi_trace", "obsidian_necklace", "obsidian_shards", "orcus_idol", "petrified_finger", "petrified_wood", "phoenix_feather",
                     "phoenix_feather_cape", "physicians_robe", "pinecone", "plutonic_idol", "pomonas_gift", "potman_charm", "pumice",
                     "pyromancers_ring", "pyzifax", "robigus_idol", "silvanic_idol", "sinew_bowstring", "smoldering_ring", "spiritual_stone",
                     "strange_machinery", "walking_stick", "warm_rock", "wicker_man", "wrist_wraps",
                 })
        {
            // The trinket name is just the title-cased id fragment, with no suffix. For example,
            // "fallen_Cape" becomes "Fallen Cape" and "lobber_wristguard" becomes "Lobber
            // Wristguard".
            items.Add(Equipment($"trinket:{trinket}", Words(trinket), EquipmentType.Trinket, price: 10));
        }
    }

    /// <summary>
    /// Replaces underscores with spaces, then title-cases with the invariant culture, so the result
    /// does not depend on the machine's locale. ToTitleCase capitalises the first letter of each
    /// word and lowercases the rest, but it leaves words written entirely in capitals unchanged.
    /// For example, "flamines_minor" becomes "Flamines Minor".
    /// </summary>
    private static string Words(string idPart) => System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(idPart.Replace('_', ' '));

    /// <summary>
    /// The icon key is the item id itself. StatBonuses is null unless powerStat is given; in that
    /// case it holds one entry adding 1. Tradable is built only when a price is supplied, so a null
    /// price means the item cannot be traded. Tier is always 1.
    /// </summary>
    private static ItemData Equipment(string id, string name, EquipmentType type, string? powerStat = null, ulong? price = null) => new()
    {
        Id = id,
        Name = name,
        Icon = id,
        MaxStackSize = 1,
        Equippable = new EquippableItem
        {
            EquipmentType = type,
            Material = EquipmentMaterial.Flint,
            StatBonuses = powerStat == null ? null : new Dictionary<string, StatModificationData> { { powerStat, new StatModificationData { Additive = 1 } } },
        },
        Tradable = price == null ? null : new TradableItem { Price = price.Value },
        Tier = 1,
    };

    /// <summary>
    /// Unlike the equipment above, every entry here is written out in full rather than built
    /// through the Equipment helper. Because of that, each one sets its own icon, tier and price.
    /// </summary>
    public static void SetupCheatItems(List<ItemData> items) {
        // Uses Material Cheat and Tier 6, and its icon key differs from its id. Its bonus is keyed
        // by the literal string "PickaxePower" instead of a StatId constant. The axe that follows
        // has the same structure with "AxePower".
        items.Add(new ItemData {
            Id = "cheat:pickaxe",
            Name = "Keeper's Pickaxe of the Core",
            Description = "Discovered deep underground near a peculiar structure.",
            Icon = "pickaxe:legendary",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Pickaxe,
                Material = EquipmentMaterial.Cheat,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    {
                        "PickaxePower", new StatModificationData {
                            Additive = 200
                        }
                    },
                },
            },
            Tier = 6,
            Tradable = new TradableItem {
                Price = 27082024
            },
        });
        items.Add(new ItemData {
            Id = "cheat:axe",
            Name = "Diamond Axe",
            Description = "Found near a strange square structure made from obsidian.",
            Icon = "axe:legendary",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.LumberAxe,
                Material = EquipmentMaterial.Cheat,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    {
                        "AxePower", new StatModificationData {
                            Additive = 200
                        }
                    },
                },
            },
            Tier = 6,
            Tradable = new TradableItem {
                Price = 11092011
            },
        });
        // This item is used rather than equipped: it casts spell:place-construction with the
        // construction id in PlaceConstructionSpellArgs. The boat below differs only in
        // construction id, icon and price. The boat and the tile items share the same UsesMax 0
        // and Cooldown 0.
        items.Add(new ItemData {
            Id = "cheat:kart",
            Name = "Frontinus' Racing Kart",
            Icon = "cog",
            MaxStackSize = 1,
            Usable = new UsableItem {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs {
                    ConstructionId = "kart",
                },
                UsesMax = 0,
                Cooldown = 0,
            },
            Tier = 3,
            Tradable = new TradableItem {
                Price = 20_000,
            },
        });
        items.Add(new ItemData {
            Id = "cheat:boat",
            Name = "Boat (Raft)",
            Icon = "tobin",
            MaxStackSize = 1,
            Usable = new UsableItem {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs {
                    ConstructionId = "boat_raft",
                },
                UsesMax = 0,
                Cooldown = 0,
            },
            Tier = 3,
            Tradable = new TradableItem {
                Price = 1_000,
            },
        });
        // The only construction item that stacks (up to 99) and the only one with a nonzero
        // cooldown, 5. It is also the only one in this method that sets MaxPlacementDistance, here
        // to 99.
        items.Add(new ItemData {
            Id = "cheat:invisible_dummy",
            Name = "Invisible Dummy",
            Icon = "chest",
            MaxStackSize = 99,
            Usable = new UsableItem {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs {
                    ConstructionId = "invisible_dummy",
                    MaxPlacementDistance = 99,
                },
                UsesMax = 0,
                Cooldown = 5,
            },
            Tier = 1,
            Tradable = new TradableItem {
                Price = 5,
            },
        });
        // A Healing-type usable that casts spell:heal with an InstantHeal of 1,000,000 and UsesMax
        // 1. It also carries the Food flag, and stacks to 99.
        items.Add(new ItemData {
            Id = "cheat:potion:halvard",
            Name = "Halvard's Potion",
            Icon = "potion:skull:red",
            Description = "Help! I'm stuck in a potion making factory!",
            MaxStackSize = 99,
            Usable = new UsableItem {
				Type = UsableItem.UsableType.Healing,
                UsesMax = 1,
                Cooldown = 1,
                SpellId = "spell:heal",
                SpellTypeArgs = new HealSpellArgs {
					InstantHeal = 1_000_000,
				},
            },
            Flags = ItemFlag.Food,
            Tier = 2,
            Tradable = new TradableItem {
                Price = 50,
            },
        });
        // Has only worship data, with no Usable or Equippable part. It names the god id "*all*",
        // the same string used for the demo ring's worship data and for the citizen level-up
        // item's job. Stacks to 1000 and sells for 1.
        items.Add(new ItemData {
            Id = "cheat:worship_bone",
            Name = "Really Impressive Bone",
            Icon = "bone",
            MaxStackSize = 1000,
            Worship = new ItemWorshipData {
                AssociatedGodId = "*all*",
                Value = 1000,
            },
            Tradable = new TradableItem {
                Price = 1
            },
            Tier = 6,
        });

        // Stat bonuses are keyed by plain stat-name strings, and each StatModificationData here
        // sets only Additive. The cape:health cape further down carries the same two bonuses on
        // the Back slot.
        items.Add(new ItemData {
            Id = "cheat:ring:health",
            Name = "Halvard's Ring",
            Description = "Help! I am stuck in an item description factory!",
            Icon = "ring:black",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "Health", new StatModificationData {
                        Additive = 1_000_000,
                    } },
                    { "EnergyRegeneration", new StatModificationData {
                        Additive = 100,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // Combines three additive bonuses in one trinket: CritChance +1, EnergyRegeneration +100
        // and KnockbackResistance +1.
        items.Add(new ItemData {
            Id = "cheat:ring:crit_chance",
            Name = "Tobin's Ring",
            Icon = "ring:red",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "CritChance", new StatModificationData {
                        Additive = 1,
                    } },
                    { "EnergyRegeneration", new StatModificationData {
                        Additive = 100,
                    } },
                    { "KnockbackResistance", new StatModificationData {
                        Additive = 1,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // AttackSpeed +2 and AttackRangeModifier +1, alongside the same +100 EnergyRegeneration as
        // the two rings before it.
        items.Add(new ItemData {
            Id = "cheat:ring:attack_range_speed",
            Name = "Arjeploger 2000",
            Description = "Forged in the furnaces of the north.",
            Icon = "ring:blue",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "AttackSpeed", new StatModificationData {
                        Additive = 2,
                    } },
                    { "EnergyRegeneration", new StatModificationData {
                        Additive = 100,
                    } },
                    { "AttackRangeModifier", new StatModificationData {
                        Additive = 1,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // Adds 200 to each of the three damage stats. The cape:damage cape below repeats these
        // exact bonuses on the Back slot.
        items.Add(new ItemData {
            Id = "cheat:ring:big_damage",
            Name = "Ring of Ingrid",
            Description = "I CAN hit arrows, I just choose not to so you have a chance.",
            Icon = "ring:green",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "MeleeDamage", new StatModificationData {
                        Additive = 200,
                    } },
                    { "RangedDamage", new StatModificationData {
                        Additive = 200,
                    } },
                    { "MagicDamage", new StatModificationData {
                        Additive = 200,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // The only bonus in this file that sets Multiplier instead of Additive, here -1 on
        // MeleeDamage.
        items.Add(new ItemData {
            Id = "cheat:ring:thud",
            Name = "Ring of Thuds",
            Icon = "ring:yellow",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "MeleeDamage", new StatModificationData {
                        Multiplier = -1,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // Has no StatBonuses; its whole effect comes from the entity aura it names. The
        // unthreatening ring further down follows the same pattern with a different aura id.
        items.Add(new ItemData {
            Id = "cheat:ring:noclip",
            Name = "Ring of Noclip",
            Icon = "ring:gray",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                EntityAuraId = "aura:special:ignore_collisions",
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // Knockback +5 and MovementSpeed +1. The demo-completion ring also gives Knockback +5.
        items.Add(new ItemData {
            Id = "cheat:ring:knockback",
            Name = "Corwin's Ring",
            Icon = "ring:light_blue",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "Knockback", new StatModificationData {
                        Additive = 5,
                    } },
                    { "MovementSpeed", new StatModificationData {
                        Additive = 1,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // Shares the ring:light_blue icon with the knockback ring above, so the two look alike.
        // Its only bonus is ChloroResistance +1.
        items.Add(new ItemData {
            Id = "cheat:ring:nature_immunity",
            Name = "Tubilian Productions Top Security Insignia",
            Icon = "ring:light_blue",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "ChloroResistance", new StatModificationData {
                        Additive = 1,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        items.Add(new ItemData {
            Id = "cheat:ring:unthreatening",
            Name = "Ring of Unthreatening",
            Icon = "ring:yellow",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                EntityAuraId = "aura:special:do_not_generate_threat",
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // Pairs MagicDamage +200 with a negative additive, -0.75, on MovementSpeed.
        items.Add(new ItemData {
            Id = "cheat:ring:big_magic_damage",
            Name = "Tobin's Ring 2 - De Bicus de Dicus",
            Icon = "ring:green",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "MagicDamage", new StatModificationData {
                        Additive = 200,
                    } },
                    { "MovementSpeed", new StatModificationData {
                        Additive = -0.75f,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // The capes set DisplayId as well as Icon. This cape's DisplayId is not the same string as
        // its icon, unlike the purple and black capes, whose DisplayId is "cdd:" plus the icon.
        items.Add(new ItemData {
            Id = "cheat:cape:knockback_resistance",
            Name = "Cape of the Immovable Object",
            Description = "Pray that there is no unstoppable force.",
            Icon = "cape:black",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Back,
                DisplayId = "cdd:cloak_black_striped",
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "KnockbackResistance", new StatModificationData {
                        Additive = 1,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // Same three +200 damage bonuses as the ring:big_damage trinket, but worn on the Back
        // slot.
        items.Add(new ItemData {
            Id = "cheat:cape:damage",
            Name = "Cape of Ingrid",
            Description = "Disclaimer: wearing this cape does not improve your aim.",
            Icon = "cape:purple",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Back,
                DisplayId = "cdd:cape:purple",
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "MeleeDamage", new StatModificationData {
                        Additive = 200,
                    } },
                    { "RangedDamage", new StatModificationData {
                        Additive = 200,
                    } },
                    { "MagicDamage", new StatModificationData {
                        Additive = 200,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // Health +1,000,000 and EnergyRegeneration +100, matching the cheat:ring:health ring.
        items.Add(new ItemData {
            Id = "cheat:cape:health",
            Name = "Cape of Halvard",
            Description = "Oh gods, now he's stuck in a cape making factory too!?",
            Icon = "cape:black",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Back,
                DisplayId = "cdd:cape:black",
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "Health", new StatModificationData {
                        Additive = 1_000_000,
                    } },
                    { "EnergyRegeneration", new StatModificationData {
                        Additive = 100,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 1,
            },
            Tier = 6,
        });
        // The description is joined with + and contains \r\n line breaks. It is the one item in
        // this method with both Equippable and Worship data, and it is priced at 5000 rather than
        // the rings' 1.
        items.Add(new ItemData {
            Id = "cheat:ring:demo_finished",
            Name = "Signet of Demo Completion",
            Description = "Thank you for playing our demo! We are currently working on adding more biomes and content. " +
                          "If you enjoyed the demo so far, consider wishlisting the game on Steam.\r\n" +
                          "You can also let us know in our Discord channel about any issues or feedback you have.\r\n\r\n" +
                          "From Vallazo",
            Icon = "ring:black",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "Knockback", new StatModificationData {
                        Additive = 5,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 5000,
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "*all*",
                Value = 1000
            },
            Tier = 6,
        });

        // Tiles
        foreach (GroundTileData ground in TileDataBase.Grounds) {
            // Skips null entries and entries marked PlaceholderData, so only real tiles get an
            // item.
            if (ground == null || ground.PlaceholderData) continue;
            var name = ground.Tile.ToString();
            // The tile's enum name becomes the display name as it is, and its snake_case form
            // becomes the icon and the middle of the id. For example, a member named DarkGrass
            // would give the name "DarkGrass", the icon "dark_grass" and the id
            // tile:dark_grass:ground.
            var icon = System.Text.Json.JsonNamingPolicy.SnakeCaseLower.ConvertName(name);
            items.Add(new ItemData {
                Id = $"tile:{icon}:ground",
                Name = name,
                Icon = icon,
                MaxStackSize = 1000,
                Usable = new UsableItem {
                    UsesMax = 0,
                    Cooldown = 0,
                    SpellId = "spell:place-tile",
                    SpellTypeArgs = new PlaceTileSpellArgs {
                        Ground = ground.Tile,
                        PlacementMaxDistanceTiles = 32,
                    },
                },
                Tier = 1,
                Tradable = new TradableItem {
                    Price = 1
                },
            });
        }
        // Same construction as the ground loop but for structures, with
        // PlaceTileSpellArgs.Structure set instead of Ground. The ":structure" suffix keeps ids
        // distinct when a ground and a structure share an enum name, though such a pair would also
        // share an icon key.
        foreach (StructureTileData structure in TileDataBase.Structures) {
            if (structure == null || structure.PlaceholderData) continue;
            var name = structure.Tile.ToString();
            var icon = System.Text.Json.JsonNamingPolicy.SnakeCaseLower.ConvertName(name);
            items.Add(new ItemData {
                Id = $"tile:{icon}:structure",
                Name = name,
                Icon = icon,
                MaxStackSize = 1000,
                Usable = new UsableItem {
                    UsesMax = 0,
                    Cooldown = 0,
                    SpellId = "spell:place-tile",
                    SpellTypeArgs = new PlaceTileSpellArgs {
                        Structure = structure.Tile,
                        PlacementMaxDistanceTiles = 32,
                    },
                },
                Tier = 1,
                Tradable = new TradableItem {
                    Price = 1
                },
            });
        }

        // A plain tradable item with no Usable, Equippable or Worship part. It carries only its
        // text.
        items.Add(new ItemData {
            Id = "dev:warning_item",
            Name = "Under Construction",
            Description = "Hello! Whatever you're discovering right now, it's still being developed! Things may be weird or broken here, but enjoy the visit anyways! \n -Ingrid",
            Icon = "ingrid",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem {
                Price = 1
            },
        });
        // Consumed by a citizen instead of a player. JobLevelUp is a tuple of job id and level
        // count, here "*all*" and 1.
        items.Add(new ItemData {
            Id = "consumable:citizen_cheat",
            Name = "Citizen Level Up",
            Icon = "cyclops_eye",
            Description = "A strange power lies dormant in this idol. You feel a powerful gaze upon you.",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem {
                JobLevelUp = ("*all*", 1),
            },
            Tier = 1,
            Tradable = new TradableItem {
                Price = 1
            },
        });
        // Combines stat bonuses (Health +20, MeleeDamageModifier +0.5) with an entity aura in a
        // single trinket. It has Tier 5 and a price of 10,000.
        items.Add(new ItemData {
            Id = "fun:trinket:power_ring",
            Name = "Ring of Power",
            Description = "After all, why shouldn't you keep it?",
            Icon = "ring:orange",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "Health", new StatModificationData {
                        Additive = 20,
                    } },
                    { "MeleeDamageModifier", new StatModificationData {
                        Additive = 0.5f,
                    } },
                },
                EntityAuraId = "aura:item:invisibility",
            },
            Tradable = new TradableItem {
                Price = 10_000,
            },
            Tier = 5,
        });
        // An offhand item whose WeaponStats use the SpellTome class. SpellTomeArgs names the spell
        // id to cast and a ChargeTime of 1, and each use costs 80 energy.
        items.Add(new ItemData {
            Id = "fun:weapon:petey:scroll",
            Name = "Petey's Scroll of Secrets",
            Icon = "scroll:black",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Offhand,
                WeaponStats = new WeaponStats {
                    SwingTimer = 1,
                    Class = WeaponClass.SpellTome,
                    SpellTomeArgs = new SpellTomeArgs {
                        SpellId = "item:summon_bilian:0",
                        ChargeTime = 1,
                    },
                    EnergyCost = 80,
                },
            },
            Tier = 3,
            Tradable = new TradableItem {
                Price = 600
            },
        });
        // Gives a flat ThrowingDamage +5 and a ThrowingDamageModifier +0.2 on the Trinket slot,
        // priced at 600 and Tier 3 like the offhand scroll above.
        items.Add(new ItemData {
            Id = "fun:trinket:barreks_bluntness",
            Name = "Barrek's Bluntness",
            Description = "These gloves have withstood the most violent of confrontations.",
            Icon = "gloves:black_gold",
            MaxStackSize = 1,
            Equippable = new EquippableItem {
                EquipmentType = EquipmentType.Trinket,
                StatBonuses = new Dictionary<string, StatModificationData> {
                    { "ThrowingDamage", new StatModificationData {
                        Additive = 5,
                    } },
                    { "ThrowingDamageModifier", new StatModificationData {
                        Additive = 0.2f,
                    } },
                },
            },
            Tradable = new TradableItem {
                Price = 600,
            },
            Tier = 3,
        });
    }
}
