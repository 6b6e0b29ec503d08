/*
 * Builds the game's unlock items (one schematic and a catalogue of recipes) by appending ItemData
 * entries to a list passed in by the caller. SetupSchematicsItems is a single method of the
 * partial SharedDataSetup class. It only adds to the list: it never clears it and never checks
 * what is already there. Every entry is tradable, has a stack size of 1, and is usable once
 * through the same "spell:progression_unlock" spell. The spell receives an
 * UnlockProgressionSpellArgs whose RewardId names what gets unlocked. The entries differ only in
 * id, display name, icon, tier, price and RewardId.
 */
using System;
using System.Collections.Generic;
using Shared.Combat.Spells.Parameters;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data.Items;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends entries in source order and returns nothing, so the order of the Add calls sets the
    /// order of the entries in the list. The list must not be null, because items.Add is called on
    /// it directly. Existing contents are not checked, so a second call appends a second copy of
    /// every id.
    /// </summary>
    public static void SetupSchematicsItems(List<ItemData> items)
    {
        // This is the only entry with the "schematic" icon, and it sells for 150. Its RewardId is
        // "reward:" placed before the item id, so "schematic:logistics_tent:0" pairs with
        // "reward:schematic:logistics_tent:0". If the id is renamed, the RewardId must be renamed
        // too, or the two stop matching.
        items.Add(new ItemData
        {
            Id = "schematic:logistics_tent:0",
            Name = (StringId)"Schematic: Logistics Tent",
            Icon = "schematic",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 150
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:schematic:logistics_tent:0"
                },
            },
        });
        
        // First of the three trinket recipes, all tier 3. At a price of 50 it is the cheapest
        // entry in the method; every other recipe costs 100. The Usable block (Special type,
        // UsesMax 1, Cooldown 0, same spell id) is written out in full in every entry, so a change
        // to unlock settings must be repeated in each one.
        items.Add(new ItemData
        {
            Id = "recipe:trinket:fallen_cape",
            Name = (StringId)"Recipe: Cape of the Fallen",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 3,
            Tradable = new TradableItem
            {
                Price = 50
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:trinket:fallen_cape"
                },
            },
        });
        
        // Tier 3, price 100. The display name has a hyphen and capitals, while the id segment
        // "barkback" is lowercase with no hyphen. The two strings are set separately, and only the
        // id appears in the RewardId "reward:recipe:trinket:barkback".
        items.Add(new ItemData
        {
            Id = "recipe:trinket:barkback",
            Name = (StringId)"Recipe: Bark-back",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 3,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:trinket:barkback"
                },
            },
        });
        
        // Last of the three entries that share the "recipe:trinket:" prefix. Its RewardId repeats
        // the full id after "reward:".
        items.Add(new ItemData
        {
            Id = "recipe:trinket:bedouin_cloak",
            Name = (StringId)"Recipe: Bedouin Cloak",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 3,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:trinket:bedouin_cloak"
                },
            },
        });
        
        // Starts the velites set: four recipes (head, chest, legs, spear) at tier 3 and price 100.
        // The display name says Wolf Cowl with no set name. Only the id and RewardId carry
        // "velites", so a lookup by set has to go through the id.
        items.Add(new ItemData
        {
            Id = "recipe:velites:head",
            Name = (StringId)"Recipe: Wolf Cowl",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 3,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:velites:head"
                },
            },
        });
        
        // The RewardId is the id with "reward:" in front: "recipe:velites:chest" becomes
        // "reward:recipe:velites:chest".
        items.Add(new ItemData
        {
            Id = "recipe:velites:chest",
            Name = (StringId)"Recipe: Velites Armor",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 3,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:velites:chest"
                },
            },
        });
        
        // The id uses the slot segment "legs" while the display name says Sandals. Ids name slots
        // and names describe the item, and neither is built from the other.
        items.Add(new ItemData
        {
            Id = "recipe:velites:legs",
            Name = (StringId)"Recipe: Velites Sandals",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 3,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:velites:legs"
                },
            },
        });
        
        // The fourth velites entry uses "spear" as its last segment, so set recipes here are not
        // limited to the head, chest and legs segments.
        items.Add(new ItemData
        {
            Id = "recipe:velites:spear",
            Name = (StringId)"Recipe: Velites Hasta",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 3,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:velites:spear"
                },
            },
        });
        
        // From here to the end of the method, every recipe is tier 1 at price 100, while the
        // trinket and velites recipes above are tier 3. This begins the four-entry bearserker set.
        items.Add(new ItemData
        {
            Id = "recipe:bearserker:head",
            Name = (StringId)"Recipe: Bear Cowl",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:bearserker:head"
                },
            },
        });
        
        // Like every entry, UsesMax is 1 and Cooldown is 0: one configured use with no wait. The
        // reward is "reward:recipe:bearserker:chest".
        items.Add(new ItemData
        {
            Id = "recipe:bearserker:chest",
            Name = (StringId)"Recipe: Bearserker Furs",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:bearserker:chest"
                },
            },
        });
        
        // Another "legs" segment whose display name says Sandals, the same pairing used in the
        // velites, scorpio and onager sets.
        items.Add(new ItemData
        {
            Id = "recipe:bearserker:legs",
            Name = (StringId)"Recipe: Bearserker Sandals",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:bearserker:legs"
                },
            },
        });
        
        // The id ends in "cloak". After velites, bearserker is the only other set with a fourth
        // recipe beyond head, chest and legs.
        items.Add(new ItemData
        {
            Id = "recipe:bearserker:cloak",
            Name = (StringId)"Recipe: Bearserker Fur Cloak",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:bearserker:back"
                },
            },
        });
        
        
        // The druid set, with head, chest and legs recipes at tier 1 and price 100. The same
        // three-slot pattern repeats below for mirage, scorpio, onager, basalt, pyroclast and
        // crystalline.
        items.Add(new ItemData
        {
            Id = "recipe:druid:head",
            Name = (StringId)"Recipe: Druid Cowl",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:druid:head"
                },
            },
        });
        
        // Name is set through an explicit conversion of the English literal to StringId, the same
        // cast used in every entry.
        items.Add(new ItemData
        {
            Id = "recipe:druid:chest",
            Name = (StringId)"Recipe: Druid Robes",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:druid:chest"
                },
            },
        });
        
        // Closes the druid set. Its reward follows the prefix rule: "reward:" plus
        // "recipe:druid:legs".
        items.Add(new ItemData
        {
            Id = "recipe:druid:legs",
            Name = (StringId)"Recipe: Druid Shoes",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:druid:legs"
                },
            },
        });
        
        // The mirage set opens with the same three slots and values as the druid set. Only the id,
        // name and RewardId differ.
        items.Add(new ItemData
        {
            Id = "recipe:mirage:head",
            Name = (StringId)"Recipe: Mirage Cowl",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:mirage:head"
                },
            },
        });
        
        // The RewardId must match the id segment "mirage:chest"; a typo in either one leaves the
        // two unpaired.
        items.Add(new ItemData
        {
            Id = "recipe:mirage:chest",
            Name = (StringId)"Recipe: Mirage Robes",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:mirage:chest"
                },
            },
        });
        
        // The last mirage recipe. Like every entry it has a stack size of 1, so each copy can fill
        // only a stack of one.
        items.Add(new ItemData
        {
            Id = "recipe:mirage:legs",
            Name = (StringId)"Recipe: Mirage Shoes",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:mirage:legs"
                },
            },
        });
        
        // The scorpio set starts here: three recipes, tier 1, price 100.
        items.Add(new ItemData
        {
            Id = "recipe:scorpio:head",
            Name = (StringId)"Recipe: Scorpio Helmet",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:scorpio:head"
                },
            },
        });
        
        // The display name Breastplate maps to the generic "chest" segment. Ids keep slot words
        // that are the same across sets.
        items.Add(new ItemData
        {
            Id = "recipe:scorpio:chest",
            Name = (StringId)"Recipe: Scorpio Breastplate",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:scorpio:chest"
                },
            },
        });
        
        // The third scorpio entry, with "legs" in the id and Sandals in the name.
        items.Add(new ItemData
        {
            Id = "recipe:scorpio:legs",
            Name = (StringId)"Recipe: Scorpio Sandals",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:scorpio:legs"
                },
            },
        });
        
        // The onager set begins. The head slot is shown as a Scarf, but the id segment stays
        // "head" as in the other sets.
        items.Add(new ItemData
        {
            Id = "recipe:onager:head",
            Name = (StringId)"Recipe: Onager Scarf",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:onager:head"
                },
            },
        });
        
        // The chest segment for onager is displayed as a Sash. The RewardId is
        // "reward:recipe:onager:chest".
        items.Add(new ItemData
        {
            Id = "recipe:onager:chest",
            Name = (StringId)"Recipe: Onager Sash",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:onager:chest"
                },
            },
        });
        
        // Closes the onager set, again with "legs" paired to Sandals.
        items.Add(new ItemData
        {
            Id = "recipe:onager:legs",
            Name = (StringId)"Recipe: Onager Sandals",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:onager:legs"
                },
            },
        });
        
        // The basalt set: three recipes whose display names all begin "Basalt Bulwark", while the
        // id uses only "basalt".
        items.Add(new ItemData
        {
            Id = "recipe:basalt:head",
            Name = (StringId)"Recipe: Basalt Bulwark Helmet",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:basalt:head"
                },
            },
        });
        
        // The chest slot is shown as Chestplate. Tier 1 and price 100 are the same as every armor
        // recipe from the bearserker set onward.
        items.Add(new ItemData
        {
            Id = "recipe:basalt:chest",
            Name = (StringId)"Recipe: Basalt Bulwark Chestplate",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:basalt:chest"
                },
            },
        });
        
        // The legs slot is shown as Greaves; the RewardId "reward:recipe:basalt:legs" follows the
        // prefix rule.
        items.Add(new ItemData
        {
            Id = "recipe:basalt:legs",
            Name = (StringId)"Recipe: Basalt Bulwark Greaves",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:basalt:legs"
                },
            },
        });
        
        // The pyroclast set begins with the head slot, displayed as a Mask.
        items.Add(new ItemData
        {
            Id = "recipe:pyroclast:head",
            Name = (StringId)"Recipe: Pyroclast Mask",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:pyroclast:head"
                },
            },
        });
        
        // The pyroclast chest recipe, displayed as Armor. The same spell id and argument type are
        // reused, with only the RewardId changed.
        items.Add(new ItemData
        {
            Id = "recipe:pyroclast:chest",
            Name = (StringId)"Recipe: Pyroclast Armor",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:pyroclast:chest"
                },
            },
        });
        
        // Ends the pyroclast set. The legs slot is shown as Greaves, as in basalt.
        items.Add(new ItemData
        {
            Id = "recipe:pyroclast:legs",
            Name = (StringId)"Recipe: Pyroclast Greaves",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:pyroclast:legs"
                },
            },
        });
        
        // The crystalline set, the last group in the method, opens with the head slot shown as a
        // Hood.
        items.Add(new ItemData
        {
            Id = "recipe:crystalline:head",
            Name = (StringId)"Recipe: Crystalline Hood",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:crystalline:head"
                },
            },
        });
        
        // The crystalline chest recipe, displayed as Vestments; reward
        // "reward:recipe:crystalline:chest".
        items.Add(new ItemData
        {
            Id = "recipe:crystalline:chest",
            Name = (StringId)"Recipe: Crystalline Vestments",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:crystalline:chest"
                },
            },
        });
        
        // Final entry. After it returns, the method has appended 33 entries: one schematic, three
        // trinket recipes, four velites, four bearserker, and three each for seven more sets (1 +
        // 3 + 4 + 4 + 21).
        items.Add(new ItemData
        {
            Id = "recipe:crystalline:legs",
            Name = (StringId)"Recipe: Crystalline Boots",
            Icon = "recipe",
            MaxStackSize = 1,
            Tier = 1,
            Tradable = new TradableItem
            {
                Price = 100
            },
            Usable = new UsableItem
            {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0,
                SpellId = "spell:progression_unlock",
                SpellTypeArgs = new UnlockProgressionSpellArgs {
                    RewardId = "reward:recipe:crystalline:legs"
                },
            },
        });
    }
}
