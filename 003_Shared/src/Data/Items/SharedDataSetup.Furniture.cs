/*
 * Registers the placeable items (crafting stations, beds, storage, throwable pots, instruments and
 * carts) by appending ItemData entries to a list the caller supplies. Each entry is used through
 * the same place-construction spell, and its PlaceConstructionSpellArgs carries the ConstructionId
 * that picks what gets placed, so an item and its construction are linked only by that string. The
 * method keeps no state and adds the entries in a fixed order. It does not check for ids already
 * in the list, so calling it twice on one list adds every entry twice.
 */
using Shared.Combat.Spells.Parameters;
using Shared.Models;
using Shared.Models.Items;
using Shared.Models.Quests;
using Shared.Text;
using System.Numerics;

namespace Shared.Data.Items;

public partial class SharedDataSetup
{
    /// <summary>
    /// Fills items in place and returns nothing, so the list must be non-null because Add is called
    /// on it directly. Stack limits are either literal numbers or the class constants SmallStack
    /// and MassiveStack.
    /// </summary>
    public static void SetupFurnitureItems(List<ItemData> items)
    {
        // With MaxStackSize 1, each placement uses up a whole item. Cooldown is set here to 5f,
        // and entries that leave Cooldown out get whatever the Usable type defaults to.
        // MaxPlacementDistance of 5 is likewise set only on some entries.
        items.Add(new()
        {
            Id = "placeable:workbench", Name = "Workbench", Description = "Used for constructing buildings.",
            Icon = "workbench", MaxStackSize = 1, Tier = 1, Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "workbench:0", MaxPlacementDistance = 5 }, Cooldown = 5f }, Tradable = new() { Price = 25 }, Worship = new() { AssociatedGodId = "vulcan" }
        });

        // The ConstructionId has no ":0" suffix, unlike most entries, so any lookup must match
        // this string exactly as written. This item stacks to 99.
        items.Add(new()
        {
            Id = "furniture:target_dummy", Name = "Target Dummy", Icon = "chest", MaxStackSize = 99, Tier = 1,
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "target_dummy", MaxPlacementDistance = 5 }, Cooldown = 5f }, Tradable = new() { Price = 10 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        // ======================
        // PLACEABLES
        // ======================
        
        items.Add(new() { Id = "furniture:barricade", Name = "Barricade", Icon = "barricade", MaxStackSize = SmallStack, Tier = 1,
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "barricade:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 20 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        // No MaxPlacementDistance is given, so the campfire uses the default from
        // PlaceConstructionSpellArgs, while the barricade above caps it at 5.
        items.Add(new()
        {
            Id =  "placeable:campfire", Name = "Campfire", Icon = "campfire", MaxStackSize = 1, Tier = 1,
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "campfire:0" }, Cooldown = 5f }, Tradable = new() { Price = 30 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        // The cauldron follows the campfire's pattern: cooldown 5f, the default placement
        // distance, and one item per stack.
        items.Add(new() { Id = "placeable:cauldron", Name = "Cauldron", Description = "Used to create salves, remedies and potions.", Icon = "cauldron", MaxStackSize = 1, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "cauldron:0" }, Cooldown = 5f }, Tradable = new() { Price = 50 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        // This ConstructionId uses a "construction:" prefix instead of the "name:0" form the other
        // entries follow. It is also the only entry whose Worship points at mars.
        items.Add(new() { Id = "placeable:wartable", Name = "War Table", Description = "Used for creating declarations of war against the trespassers of Rome.", Icon = "war_table", MaxStackSize = 1, Tier = 1,
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "construction:wartable" }, Cooldown = 5f }, Tradable = new() { Price = 70 }, Worship = new() { AssociatedGodId = "mars" }
        });
        
        // The three sleeping items (bed, bedroll and tent) differ only in ConstructionId, icon and
        // price: 185, 75 and 150. None of them sets a cooldown or a placement distance.
        items.Add(new() { Id = "furniture:bed", Name = "Bed", Description = "Sleeping sets your spawn point.", Icon = "furniture:bed", MaxStackSize = 1, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "bed:0" } }, Tradable = new() { Price = 185 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        items.Add(new() { Id = "furniture:leather_bed", Name = "Leather Bedroll", Description = "Sleeping sets your spawn point.", Icon = "furniture:leather_bed", MaxStackSize = 1, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "leather_bed:0" } }, Tradable = new() { Price = 75 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        items.Add(new() { Id = "furniture:player_tent", Name = "Camping Tent", Description = "Sleeping sets your spawn point. Can be moved and placed outside.", Icon = "tent_red", MaxStackSize = 1, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "player_tent:0" } }, Tradable = new() { Price = 150 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        // The icon reuses the item's own id string "furniture:chest", but the ConstructionId is
        // "placeable_chest:0", so item ids and construction ids cannot be assumed to match.
        items.Add(new() { Id = "furniture:chest", Name = "Chest", Icon = "furniture:chest", MaxStackSize = MassiveStack, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "placeable_chest:0" } }, Tradable = new() { Price = 100 }, Worship = new() { AssociatedGodId = "venus" }
        });
        
        // The four combat pots share MassiveStack, a placement distance of 5 and vulcan as their
        // god. The explosive pot is tier 1 and the poison, incendiary and lightning pots are tier
        // 2, priced 500, 300, 400 and 600 respectively.
        items.Add(new() { Id = "placeable:explosive_pot", Name = "Explosive Pot", Icon = "pot:explosive", MaxStackSize = MassiveStack, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "explosive_pot:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 500 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        items.Add(new() { Id = "placeable:poison_pot", Name = "Poison Pot", Icon = "pot:poison", MaxStackSize = MassiveStack, Tier = 2, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "poison_pot:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 300 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        items.Add(new() { Id = "placeable:incendiary_pot", Name = "Incendiary Pot", Icon = "pot:incendiary", MaxStackSize = MassiveStack, Tier = 2, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "incendiary_pot:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 400 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
        
        items.Add(new() { Id = "placeable:lightning_pot", Name = "Lightning Pot", Icon = "pot:lightning", MaxStackSize = MassiveStack, Tier = 2, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "lightning_pot:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 600 }, Worship = new() { AssociatedGodId = "vulcan" }
        });

        // The drum and the lyre are identical apart from their ids, icons and ConstructionIds: one
        // per stack, price 250, and worship going to venus.
        items.Add(new() { Id = "furniture:drum", Name = "Drum", Icon = "drum", MaxStackSize = 1, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "placeable_drum:0" } }, Tradable = new() { Price = 250 }, Worship = new() { AssociatedGodId = "venus" }
        });

        items.Add(new() { Id = "furniture:lyre", Name = "Lyre", Icon = "lyre", MaxStackSize = 1, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "placeable_lyre:0" } }, Tradable = new() { Price = 250 }, Worship = new() { AssociatedGodId = "venus" }
        });

        // The bucket sets no Worship, so its Worship stays at whatever ItemData initialises it to,
        // and code that reads AssociatedGodId must allow for that. Its stack size of 10 is a
        // literal, not one of the class constants.
        items.Add(new()
        {
            Id = "placeable:bucket", Name = "Bucket", Icon = "bucket", MaxStackSize = 10, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "bucket:wood" } }, Tradable = new() { Price = 100 }
        });

        // The Id comes from ItemIds.PlaceableBeehive rather than a literal, so other code can
        // refer to this item through that constant. Changing the constant changes the id
        // registered here.
        items.Add(new()
        {
            Id = ItemIds.PlaceableBeehive, Name = "Beehive", Description = "A structure that produces honey at a steady pace.", Icon = "honey_comb", MaxStackSize = SmallStack, Tier = 1,
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "beehive:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 250 }, Worship = new() { AssociatedGodId = "ceres" }
        });

        // The small pot and the massive pot below both use SmallStack and a placement distance of
        // 5. Their ConstructionIds, "small_pot:0" and "massive_pot:0", are separate from the
        // combat pots' ids.
        items.Add(new ItemData()
        {
            Id =  "placeable:pot:small", Name = "Small Pot", Icon = "pot:throwing", MaxStackSize = SmallStack, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "small_pot:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 10 }, Worship = new() { AssociatedGodId = "vulcan" }
        });

        // The icon uses a "ui:" key instead of an item icon, and worship goes to minerva, the only
        // entry here that does so.
        items.Add(new()
        {
            Id = "placeable:pot:massive", Name = "Massive Pot", Icon = "ui:throwing_damage_bonus", MaxStackSize = SmallStack, Tier = 1,
            Description = "Allows players to be picked up!",
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "massive_pot:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 247 }, Worship = new() { AssociatedGodId = "minerva" }
        });
        
        // ==============
        // CARTS
        // ==============
        items.Add(new ItemData()
        {
            Id =  "placeable:cart:0", Name = "Wooden Cart", Description = "Used for transporting multiple resources at once.", Icon = "wooden_cart", MaxStackSize = 1, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "cart:0", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 50 }, Worship = new() { AssociatedGodId = "vulcan" }
        });

        // This is the same as the wooden cart except for ConstructionId "cart:1" and a price of
        // 2500, which is fifty times the wooden cart's 50. Both carts stay tier 1 with one per
        // stack.
        items.Add(new ItemData()
        {
            Id =  "placeable:cart:1", Name = "Bronze Cart", Description = "Can take a lot more damage before breaking.", Icon = "bronze_cart", MaxStackSize = 1, Tier = 1, 
            Usable = new() { SpellId = "spell:place-construction", SpellTypeArgs = new PlaceConstructionSpellArgs() { ConstructionId = "cart:1", MaxPlacementDistance = 5 } }, Tradable = new() { Price = 2500 }, Worship = new() { AssociatedGodId = "vulcan" }
        });
    }
}
