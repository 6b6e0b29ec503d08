/*
 * Registers the miscellaneous item catalogue by appending fixed ItemData records to a list the
 * caller supplies. The records cover placeable ground tiles and road upgrades, gems, four money
 * denominations, worship offerings, citizen gifts, loose materials and fishing bait. Nothing is
 * read or computed: each entry is an object initializer built in place, so the list's order is the
 * order of the Add calls. Items reach other game systems only through string ids. Placeables name
 * a construction for the place-construction spell, worship data names a god, and gifts name a
 * citizen aura or a job.
 */
using System.Collections.Generic;
using Shared.Combat.Spells.Parameters;
using Shared.Models.Items;

namespace Shared.Data.Items;

public partial class SharedDataSetup
{
    /// <summary>
    /// Appends to items in place and returns nothing. It neither clears the list nor checks for an
    /// existing Id, so calling it twice on the same list adds every item twice. A null list throws
    /// NullReferenceException at the first Add, before any item is added. Any property an entry
    /// leaves unset, such as Tradable, Usable, Worship, Flags or Description, keeps whatever
    /// default ItemData declares for it.
    /// </summary>
    public static void SetupMiscItems(List<ItemData> items)
    {
        // Placeable tile: using it casts spell:place-construction, and its
        // PlaceConstructionSpellArgs name the construction to build. For ground tiles the
        // ConstructionId is the item's own Id, so renaming one side without the other breaks the
        // link. Every placeable below repeats UsesMax 0 and Cooldown 0; what a zero means for uses
        // is decided by the code that reads UsableItem.
        items.Add(new ItemData
        {
            Id = "tile:dirt",
            Name = "Placeable Dirt",
            Icon = "dirt",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 10 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "tile:dirt" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 1
        });
        // Grass tiles come in pairs per biome, normal and tall. The Id and ConstructionId match,
        // but the Icon follows its own scheme (grass:dry_plains here, grass:dry_plains_tall for
        // the tall one), so an icon name can't be derived from the Id.
        items.Add(new ItemData
        {
            Id = "tile:grass:dry_plains",
            Name = "Placeable Grass - Dry Plains",
            Icon = "grass:dry_plains",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 10 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "tile:grass:dry_plains" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 1
        });
        // The tall variant changes grass to tall_grass in the Id and ConstructionId, but appends
        // _tall to the Icon instead.
        items.Add(new ItemData
        {
            Id = "tile:tall_grass:dry_plains",
            Name = "Placeable Tall Grass - Dry Plains",
            Icon = "grass:dry_plains_tall",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 10 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "tile:tall_grass:dry_plains" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 1
        });
        // The plains pair mirrors the dry plains pair above. It swaps the biome part in Id, Icon
        // and ConstructionId alike and keeps the same price of 10 and tier 1.
        items.Add(new ItemData
        {
            Id = "tile:grass:plains",
            Name = "Placeable Grass - Plains",
            Icon = "grass:plains",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 10 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "tile:grass:plains" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 1
        });
        items.Add(new ItemData
        {
            Id = "tile:tall_grass:plains",
            Name = "Placeable Tall Grass - Plains",
            Icon = "grass:plains_tall",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 10 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "tile:tall_grass:plains" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 1
        });
        // Sand costs 20, against 10 for dirt and grass. Its Cooldown is written as the int literal
        // 0, which C# converts implicitly to the same zero the other entries give as 0f.
        items.Add(new ItemData
        {
            Id = "tile:sand:desert",
            Name = "Placeable Sand - Desert",
            Icon = "sand:desert",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 20 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "tile:sand:desert" },
                UsesMax = 0,
                Cooldown = 0
            },
            Tier = 1
        });
        // Road upgrades differ from tiles. The Id uses an upgrade:material:road form, while the
        // ConstructionId uses a separate material_road_upgrade form; for example,
        // upgrade:stone:road places stone_road_upgrade. A new upgrade needs both strings chosen by
        // hand. Price rises with Tier across the roads: 100 at tier 1, 250 at tier 2, 500 at tier
        // 3 and 1000 at tier 4.
        items.Add(new ItemData
        {
            Id = "upgrade:stone:road",
            Name = "Stone Road Upgrade",
            Icon = "stone_road",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 100 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "stone_road_upgrade" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 1
        });
        // Placed the same way, but the Id has no upgrade: prefix. Its ConstructionId
        // flagstone_path matches neither the Id pattern nor the road-upgrade naming.
        items.Add(new ItemData
        {
            Id = "flagstone:path",
            Name = "Flagstone Path",
            Icon = "flagstone_path",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 100 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "flagstone_path" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 1
        });
        // Priced at 101, one more than the plain stone road and the flagstone path at the same
        // tier 1. Its ConstructionId puts town first, as town_stone_road_upgrade.
        items.Add(new ItemData
        {
            Id = "upgrade:stone:road_town",
            Name = "Town Stone Road Upgrade",
            Icon = "town_stone_road",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 101 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs
                    { ConstructionId = "town_stone_road_upgrade" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 1
        });
        // Tier 2 roads: brick and orange brick both cost 250. They differ only in their id
        // strings, name and icon.
        items.Add(new ItemData
        {
            Id = "upgrade:brick:road",
            Name = "Brick Road Upgrade",
            Icon = "brick_road",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 250 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "brick_road_upgrade" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "upgrade:brick_orange:road",
            Name = "Orange Brick Road Upgrade",
            Icon = "brick_orange_road",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 250 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "brick_orange_road_upgrade" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 2
        });
        // Tier 3 concrete roads: the plain and town variants both cost 500.
        items.Add(new ItemData
        {
            Id = "upgrade:concrete:road",
            Name = "Concrete Road Upgrade",
            Icon = "concrete_road",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 500 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "concrete_road_upgrade" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 3
        });
        // The Id ends in road_town, but the Icon and ConstructionId use concrete_town_road. That
        // word order also differs from the stone town road's town_stone_road, so each town
        // variant's strings must be copied as written.
        items.Add(new ItemData
        {
            Id = "upgrade:concrete:road_town",
            Name = "Concrete Town Road Upgrade",
            Icon = "concrete_town_road",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 500 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "concrete_town_road_upgrade" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 3
        });
        // Tier 4 marble roads cost 1000 each, the top of the road price scale.
        items.Add(new ItemData
        {
            Id = "upgrade:marble:road",
            Name = "Marble Road Upgrade",
            Icon = "marble_road",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 1000 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "marble_road_upgrade" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 4
        });
        items.Add(new ItemData
        {
            Id = "upgrade:marble_brick:road",
            Name = "Marble Brick Road Upgrade",
            Icon = "marble_brick_road",
            MaxStackSize = 5000,
            Tradable = new TradableItem { Price = 1000 },
            Usable = new UsableItem
            {
                SpellId = "spell:place-construction",
                SpellTypeArgs = new PlaceConstructionSpellArgs { ConstructionId = "marble_brick_road_upgrade" },
                UsesMax = 0,
                Cooldown = 0f
            },
            Tier = 4
        });
        // Gems carry the Material flag and a venus worship entry that sets ValueMultiplier rather
        // than a flat Value. Across the five gems, price rises 1000, 2000, 3000, 5000, 100000 and
        // WorshipTier runs 0, 1, 2, 2, 4. Each stack holds at most 999.
        items.Add(new ItemData
        {
            Id = "gem:amethyst",
            Name = "Amethyst",
            Icon = "amethyst",
            MaxStackSize = 999,
            Tradable = new TradableItem { Price = 1000 },
            Flags = ItemFlag.Material,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                WorshipTier = 0,
                ValueMultiplier = 1.5f
            },
            Tier = 2
        });
        // The sapphire doubles the amethyst's price and moves WorshipTier from 0 to 1. The
        // multiplier stays at 1.5.
        items.Add(new ItemData
        {
            Id = "gem:sapphire",
            Name = "Sapphire",
            Icon = "sapphire",
            MaxStackSize = 999,
            Tradable = new TradableItem { Price = 2000 },
            Flags = ItemFlag.Material,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                WorshipTier = 1,
                ValueMultiplier = 1.5f
            },
            Tier = 2
        });
        // The emerald is the first gem at item Tier 3. Its WorshipTier of 2 is shared with the
        // ruby.
        items.Add(new ItemData
        {
            Id = "gem:emerald",
            Name = "Emerald",
            Icon = "emerald",
            MaxStackSize = 999,
            Tradable = new TradableItem { Price = 3000 },
            Flags = ItemFlag.Material,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                WorshipTier = 2,
                ValueMultiplier = 1.5f
            },
            Tier = 3
        });
        // The ruby shares WorshipTier 2 with the emerald but has ValueMultiplier 3.0, twice the
        // 1.5 the other gems use.
        items.Add(new ItemData
        {
            Id = "gem:ruby",
            Name = "Ruby",
            Icon = "ruby",
            MaxStackSize = 999,
            Tradable = new TradableItem { Price = 5000 },
            Flags = ItemFlag.Material,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                WorshipTier = 2,
                ValueMultiplier = 3.0f
            },
            Tier = 4
        });
        // The diamond's price of 100000 is twenty times the ruby's 5000. Among the gems, only the
        // diamond sits at Tier 5 and WorshipTier 4.
        items.Add(new ItemData
        {
            Id = "gem:diamond",
            Name = "Diamond",
            Icon = "diamond",
            MaxStackSize = 999,
            Tradable = new TradableItem { Price = 100000 },
            Flags = ItemFlag.Material,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                WorshipTier = 4,
                ValueMultiplier = 1.5f
            },
            Tier = 5
        });
        // Money denominations: each has the Money flag, mercury worship data, Tier 1, and a
        // Worship.Value equal to its Price. Values step by a factor of 100 from one coin to the
        // next (1, 100, 10000, 1000000). By these values, 3 money:2 coins are worth 30000 of this
        // base coin, or 300 money:1.
        items.Add(new ItemData
        {
            Id = "money",
            Name = "Quadrans",
            Icon = "money",
            MaxStackSize = 999999,
            Tradable = new TradableItem { Price = 1 },
            Flags = ItemFlag.Money,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mercury",
                WorshipTier = 0,
                Value = 1
            },
            Tier = 1
        });
        // WorshipTier rises 0, 1, 2, 3 with the denominations, while the item Tier stays at 1 for
        // all four.
        items.Add(new ItemData
        {
            Id = "money:1",
            Name = "Denarius",
            Icon = "money:1",
            MaxStackSize = 999999,
            Tradable = new TradableItem { Price = 100 },
            Flags = ItemFlag.Money,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mercury",
                WorshipTier = 1,
                Value = 100
            },
            Tier = 1
        });
        // 999999 of these at Value 10000 totals about 10^10, already past the 32-bit int maximum
        // of 2147483647.
        items.Add(new ItemData
        {
            Id = "money:2",
            Name = "Aureus",
            Icon = "money:2",
            MaxStackSize = 999999,
            Tradable = new TradableItem { Price = 10000 },
            Flags = ItemFlag.Money,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mercury",
                WorshipTier = 2,
                Value = 10000
            },
            Tier = 1
        });
        // Electrum's stack cap is 1073741822, where the other coins allow 999999. At Value 1000000
        // each, a full stack totals about 1.07 × 10^15, so any sum of value over whole stacks
        // needs a type wider than int.
        items.Add(new ItemData
        {
            Id = "money:3",
            Name = "Electrum",
            Icon = "money:3",
            MaxStackSize = 1073741822,
            Tradable = new TradableItem { Price = 1000000 },
            Flags = ItemFlag.Money,
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mercury",
                WorshipTier = 3,
                Value = 1000000
            },
            Tier = 1
        });
        // A single-item stack whose worship entry uses the literal *all* instead of one god id. No
        // Value or ValueMultiplier is set, so both keep ItemWorshipData's defaults. It shares the
        // price 1000000 with the electrum coin but has no Money flag.
        items.Add(new ItemData
        {
            Id = "misc:bronze_dodecahedron",
            Name = "Bronze Dodecahedron",
            Icon = "bronze_dodecahedron",
            MaxStackSize = 1,
            Tradable = new TradableItem { Price = 1000000 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "*all*",
                WorshipTier = 2
            },
            Tier = 5
        });
        // Only the god id is set on this worship entry, so WorshipTier, Value and ValueMultiplier
        // keep their defaults. The escaped quotes make the quotation marks part of the Description
        // text. This icon and the next item's share the gold_canteen prefix, but nothing here
        // turns one item into the other.
        items.Add(new ItemData
        {
            Id = "misc:strange_golden_canteen",
            Name = "Strange Golden Canteen",
            Icon = "gold_canteen:empty",
            MaxStackSize = 999,
            Tradable = new TradableItem { Price = 10000 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "minerva",
            },
            Description = "\"Imple me ad fontem iuventutis.\"",
            Tier = 2
        });
        // The only usable item here that is not a placeable. It has Type Special and SpellId
        // item:reset-favours, which uses an item: prefix rather than the spell: prefix of the
        // placeables. It also sets UsesMax 1 and Cooldown 30.0f, holds one per stack, and gives
        // venus a flat Value of 250.
        items.Add(new ItemData
        {
            Id = "misc:canteen_of_youth",
            Name = "Canteen of Youth",
            Icon = "gold_canteen:blue",
            MaxStackSize = 1,
            Tradable = new TradableItem { Price = 1000 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                Value = 250,
            },
            Usable = new UsableItem
            {
                SpellId = "item:reset-favours",
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 30.0f
            },
            Tier = 3
        });
        // Offerings: each of ceres, diana, mars, mercury, venus and vulcan gets three, flagged
        // Offering and capped at 5 per stack. The three levels follow one table: Price 50, 300,
        // 600; worship Value 200, 1000, 12000; Tier 1, 2, 3. From that table, Value per unit of
        // Price is 4 at level 0, about 3.3 at level 1 and 20 at level 2.
        items.Add(new ItemData
        {
            Id = "trinket:ceres:worship:0",
            Name = "Dried Seed Pouch",
            Icon = "pouch_dry",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 50 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "ceres",
                Value = 200,
            },
            Flags = ItemFlag.Offering,
            Tier = 1
        });
        // Only this ceres level-1 pouch sets WorshipTier, to 1. The other offerings leave it at
        // the default.
        items.Add(new ItemData
        {
            Id = "trinket:ceres:worship:1",
            Name = "Mixed Seed Pouch",
            Icon = "pouch_mixed",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 300 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "ceres",
                WorshipTier = 1,
                Value = 1000,
            },
            Flags = ItemFlag.Offering,
            Tier = 2
        });
        // Level 2 jumps to Value 12000, twelve times level 1's 1000, for only double the price.
        items.Add(new ItemData
        {
            Id = "trinket:ceres:worship:2",
            Name = "Healthy Seed Pouch",
            Icon = "pouch_healthy",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 600 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "ceres",
                Value = 12000,
            },
            Flags = ItemFlag.Offering,
            Tier = 3
        });
        // Diana's pelts repeat the ceres table exactly; only the Id, Name, Icon and god id change.
        items.Add(new ItemData
        {
            Id = "trinket:diana:worship:0",
            Name = "Torn Pelts",
            Icon = "pelt_torn",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 50 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "diana",
                Value = 200,
            },
            Flags = ItemFlag.Offering,
            Tier = 1
        });
        items.Add(new ItemData
        {
            Id = "trinket:diana:worship:1",
            Name = "Mediocre Pelts",
            Icon = "pelt_mediocre",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 300 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "diana",
                Value = 1000,
            },
            Flags = ItemFlag.Offering,
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "trinket:diana:worship:2",
            Name = "Quality Pelts",
            Icon = "pelt_quality",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 600 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "diana",
                Value = 12000,
            },
            Flags = ItemFlag.Offering,
            Tier = 3
        });
        // The mars offerings follow the same table, with banner icons going from ripped to bloody
        // to glorious.
        items.Add(new ItemData
        {
            Id = "trinket:mars:worship:0",
            Name = "Scattered Spoils of War",
            Icon = "banner_ripped",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 50 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mars",
                Value = 200,
            },
            Flags = ItemFlag.Offering,
            Tier = 1
        });
        items.Add(new ItemData
        {
            Id = "trinket:mars:worship:1",
            Name = "Bloodied Spoils of War",
            Icon = "banner_bloody",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 300 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mars",
                Value = 1000,
            },
            Flags = ItemFlag.Offering,
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "trinket:mars:worship:2",
            Name = "Glorious Spoils of War",
            Icon = "banner_glorious",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 600 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mars",
                Value = 12000,
            },
            Flags = ItemFlag.Offering,
            Tier = 3
        });
        // The golden scales sit outside the three-level table. They are a mercury Offering with
        // Value 500, price 200 and tier 2, and the stack cap is 999 instead of 5.
        items.Add(new ItemData
        {
            Id = "trinket:mercury:scales",
            Name = "Golden Scales",
            Icon = "scales",
            MaxStackSize = 999,
            Tradable = new TradableItem { Price = 200 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mercury",
                Value = 500,
            },
            Flags = ItemFlag.Offering,
            Tier = 2
        });
        // Mercury's cargo bags follow the standard table, so together with the scales mercury has
        // four offerings. The icons go copper, silver, gold by level.
        items.Add(new ItemData
        {
            Id = "trinket:mercury:worship:0",
            Name = "Basic Cargo",
            Icon = "bag_copper",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 50 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mercury",
                Value = 200,
            },
            Flags = ItemFlag.Offering,
            Tier = 1
        });
        items.Add(new ItemData
        {
            Id = "trinket:mercury:worship:1",
            Name = "Scarce Cargo",
            Icon = "bag_silver",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 300 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mercury",
                Value = 1000,
            },
            Flags = ItemFlag.Offering,
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "trinket:mercury:worship:2",
            Name = "Valuable Cargo",
            Icon = "bag_gold",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 600 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "mercury",
                Value = 12000,
            },
            Flags = ItemFlag.Offering,
            Tier = 3
        });
        // Venus's accessories follow the standard table, with necklace icons told apart only by
        // colour.
        items.Add(new ItemData
        {
            Id = "trinket:venus:worship:0",
            Name = "Fine Accessory",
            Icon = "necklace:yellow",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 50 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                Value = 200,
            },
            Flags = ItemFlag.Offering,
            Tier = 1
        });
        items.Add(new ItemData
        {
            Id = "trinket:venus:worship:1",
            Name = "Delicate Accessory",
            Icon = "necklace:gray",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 300 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                Value = 1000,
            },
            Flags = ItemFlag.Offering,
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "trinket:venus:worship:2",
            Name = "Astounding Accessory",
            Icon = "necklace:orange",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 600 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                Value = 12000,
            },
            Flags = ItemFlag.Offering,
            Tier = 3
        });
        // Vulcan's crafts follow the standard table, with trophy_fish icons in copper, silver and
        // gold by level.
        items.Add(new ItemData
        {
            Id = "trinket:vulcan:worship:0",
            Name = "Handmade Craft",
            Icon = "trophy_fish_copper",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 50 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "vulcan",
                Value = 200,
            },
            Flags = ItemFlag.Offering,
            Tier = 1
        });
        items.Add(new ItemData
        {
            Id = "trinket:vulcan:worship:1",
            Name = "Impressive Craft",
            Icon = "trophy_fish_silver",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 300 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "vulcan",
                Value = 1000,
            },
            Flags = ItemFlag.Offering,
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "trinket:vulcan:worship:2",
            Name = "Masterwork Craft",
            Icon = "trophy_fish_gold",
            MaxStackSize = 5,
            Tradable = new TradableItem { Price = 600 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "vulcan",
                Value = 12000,
            },
            Flags = ItemFlag.Offering,
            Tier = 3
        });
        // Loose materials have no worship data or flags. Their stack cap is the shared
        // MassiveStack constant rather than a literal, so changing that constant changes every
        // item that uses it, including the bait at the end.
        items.Add(new ItemData
        {
            Id = "misc:rock_crystal",
            Name = "Rock Crystal",
            Icon = "rock_crystal",
            MaxStackSize = MassiveStack,
            Tradable = new TradableItem { Price = 50 },
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "misc:desert_glass",
            Name = "Desert Glass",
            Icon = "desert_glass",
            MaxStackSize = MassiveStack,
            Tradable = new TradableItem { Price = 100 },
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "misc:obsidian_shard",
            Name = "Obsidian Shard",
            Icon = "obsidian_shard",
            MaxStackSize = MassiveStack,
            Tradable = new TradableItem { Price = 300 },
            Tier = 2
        });
        // Citizen gifts hold a CitizenConsumable that names a citizen aura by id, one item per
        // stack. Several items share an aura: the stone heart and pretty feather grant
        // citizen_aura:gift:0, and the desert rose and old phoenix feather grant gift:2.
        items.Add(new ItemData
        {
            Id = "misc:stone_heart",
            Name = "Stone Heart",
            Icon = "stone_heart",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem()
            {
                CitizenAuraId = "citizen_aura:gift:0"
            },
            Tradable = new TradableItem { Price = 250 },
            Tier = 2
        });
        // A vulcan material with ValueMultiplier 1.5 at WorshipTier 0, like the amethyst is for
        // venus. Unlike the gems, it stacks to MassiveStack and has no Material flag.
        items.Add(new ItemData
        {
            Id = "misc:fossilised_skull",
            Name = "Fossilised Skull",
            Icon = "fossilised_skull",
            Description =
                "Rumors say that the Flamines Volcanalis employed creatures of legend to assist in their creations.",
            MaxStackSize = MassiveStack,
            Tradable = new TradableItem { Price = 150 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "vulcan",
                WorshipTier = 0,
                ValueMultiplier = 1.5f,
            },
            Tier = 2
        });
        // Priced at 350, above the stone heart's 250, and grants the gift:2 aura instead of
        // gift:0.
        items.Add(new ItemData
        {
            Id = "misc:desert_rose",
            Name = "Desert Rose",
            Description = "A rose-like formation of natural crystal clusters. This seems like a fine gift.",
            Icon = "desert_rose",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem()
            {
                CitizenAuraId = "citizen_aura:gift:2"
            },
            Tradable = new TradableItem { Price = 350 },
            Tier = 2
        });
        // Amber sets its god and WorshipTier 0 explicitly but neither Value nor ValueMultiplier.
        items.Add(new ItemData
        {
            Id = "misc:amber",
            Name = "Chunk of Amber",
            Icon = "amber",
            MaxStackSize = MassiveStack,
            Tradable = new TradableItem { Price = 100 },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                WorshipTier = 0,
            },
            Tier = 2
        });
        // The feather is both a citizen gift and a venus worship item. Unlike the stone heart and
        // desert rose, it has no Tradable entry.
        items.Add(new ItemData
        {
            Id = "misc:pretty_feather",
            Name = "Pretty Feather",
            Icon = "pretty_feather",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem()
            {
                CitizenAuraId = "citizen_aura:gift:0"
            },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "venus",
                WorshipTier = 1,
            },
            Tier = 2
        });
        // WorshipTier is given here as 0.5f, so that property takes fractional values; the whole
        // numbers in other entries convert implicitly. The aura id names an effect rather than a
        // numbered level.
        items.Add(new ItemData
        {
            Id = "misc:chicken_mushroom",
            Name = "Chicken of the Woods",
            Description = "A mushroom with the distinct texture and taste of chicken.",
            Icon = "mushroom:chicken",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem()
            {
                CitizenAuraId = "citizen_aura:gift:food_cost_reduction"
            },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "ceres",
                WorshipTier = 0.5f,
            },
            Tier = 2
        });
        // Nectar grants the gift:1 aura and is a ceres worship item at WorshipTier 1. It is the
        // only gift here at Tier 3, and it has no price.
        items.Add(new ItemData
        {
            Id = "misc:delightful_nectar",
            Name = "Delightful Nectar",
            Description = "Sweet and delicious liquid gathered from flowers.",
            Icon = "delightful_nectar",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem()
            {
                CitizenAuraId = "citizen_aura:gift:1"
            },
            Worship = new ItemWorshipData
            {
                AssociatedGodId = "ceres",
                WorshipTier = 1,
            },
            Tier = 3
        });
        // A priced, single-stack item with no use, worship data or flags, like the fossil and
        // smoking bracelet below.
        items.Add(new ItemData
        {
            Id = "misc:ancient_amulet",
            Name = "Ancient Amulet",
            Icon = "ancient_amulet",
            MaxStackSize = 1,
            Tradable = new TradableItem { Price = 800 },
            Tier = 3
        });
        // Volcanic amber stacks to 1, while regular amber stacks to MassiveStack, and the two have
        // different prices and no shared worship data.
        items.Add(new ItemData
        {
            Id = "misc:volcanic_amber",
            Name = "Chunk of Volcanic Amber",
            Icon = "volcanic_amber",
            MaxStackSize = 1,
            Tradable = new TradableItem { Price = 250 },
            Tier = 2
        });
        // This gift grants the same gift:2 aura as the desert rose but has no Tradable entry.
        items.Add(new ItemData
        {
            Id = "misc:old_phoenix_feather",
            Name = "Old Phoenix Feather",
            Description = "This beautiful feather has lost its power.",
            Icon = "old_phoenix_feather",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem()
            {
                CitizenAuraId = "citizen_aura:gift:2"
            },
            Tier = 2
        });
        // The bare feather grants citizen_aura:gift:bad, another aura id that is not a numbered
        // level.
        items.Add(new ItemData
        {
            Id = "misc:bare_feather",
            Name = "Bare Feather",
            Icon = "bare_feather",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem()
            {
                CitizenAuraId = "citizen_aura:gift:bad"
            },
            Tier = 2
        });
        // Instead of an aura, this gift sets JobLevelUp to a tuple pairing the job id job:digger
        // with the integer 1. It is the only CitizenConsumable in this method without a
        // CitizenAuraId.
        items.Add(new ItemData
        {
            Id = "misc:sarritoris_gift",
            Name = "Sarritor's Gift",
            Description = "The god of sowing and seeding was worshipped daily by farmers.",
            Icon = "sarritoris_gift",
            MaxStackSize = 1,
            CitizenConsumable = new CitizenConsumableItem()
            {
                JobLevelUp = ("job:digger", 1),
            },
            Tradable = new TradableItem { Price = 250 },
            Tier = 2
        });
        // The fossil and the fossilised skull above are separate ids. The fossil holds one per
        // stack, has no worship data and costs 150, the same price as the skull.
        items.Add(new ItemData
        {
            Id = "misc:fossil",
            Name = "Fossil",
            Icon = "fossil",
            MaxStackSize = 1,
            Tradable = new TradableItem { Price = 150 },
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "misc:smoking_bracelet",
            Name = "Smoking Bracelet",
            Icon = "smoking_bracelet",
            MaxStackSize = 1,
            Tradable = new TradableItem { Price = 250 },
            Tier = 2
        });
        // Bait entries set only id, name, icon, stack cap and tier, with no price, use or worship
        // data. The plain line runs through tiers 1, 2, 3 and 5.
        items.Add(new ItemData
        {
            Id = "bait:worm",
            Name = "Worm",
            Icon = "worm_basic",
            MaxStackSize = MassiveStack,
            Tier = 1
        });
        items.Add(new ItemData
        {
            Id = "bait:larvae",
            Name = "Larvae",
            Icon = "larvae",
            MaxStackSize = MassiveStack,
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "bait:juicy_worm",
            Name = "Juicy Worm",
            Icon = "worm",
            MaxStackSize = MassiveStack,
            Tier = 3
        });
        items.Add(new ItemData
        {
            Id = "bait:enchanted_worm",
            Name = "Enchanted Worm",
            Icon = "worm_enchanted",
            MaxStackSize = MassiveStack,
            Tier = 5
        });
        // The sand, ember and ghost variants all sit at tier 2 alongside the larvae.
        items.Add(new ItemData
        {
            Id = "bait:sand_worm",
            Name = "Sandworm",
            Icon = "worm_sand",
            MaxStackSize = MassiveStack,
            Tier = 2
        });
        items.Add(new ItemData
        {
            Id = "bait:ember_worm",
            Name = "Emberworm",
            Icon = "worm_ember",
            MaxStackSize = MassiveStack,
            Tier = 2
        });
        // This is the last entry, so any item added after it lands at the end of the list, behind
        // the bait.
        items.Add(new ItemData
        {
            Id = "bait:ghost_worm",
            Name = "Ghostworm",
            Icon = "worm_ghost",
            MaxStackSize = MassiveStack,
            Tier = 2
        });
    }
}
