/*
 * Builds the catalogue of plantable seed items by appending one ItemData per seed to a list
 * supplied by the caller. SetupSeedItems is a static member of the partial SharedDataSetup class
 * and holds no state. Its only effect is the Add calls, made in the fixed order written. Every
 * entry is flagged ItemFlag.Seed, uses the same spell:place-crop spell and names its crop through
 * a PlaceCropSpellArgs. The entries therefore differ only in data such as price, icon, crop id and
 * worship tier.
 */
using Shared.Combat.Spells.Parameters;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data.Items;

public partial class SharedDataSetup
{
	/// <summary>
	/// Appends 23 seed entries to items and returns nothing. The list must be non-null, or the
	/// first Add throws. Nothing checks for an Id that is already present, so calling this twice on
	/// one list adds every seed twice. Entries already in the list are left untouched.
	/// </summary>
	public static void SetupSeedItems( List<ItemData> items )
	{
		// Tier stays 1 for every seed here, while WorshipTier under ceres ranges from 0 to 3, so
		// the two tier fields vary independently. Biome limits appear only in the Description
		// text. The entry has no biome field, so editing that text alone changes no data in this
		// entry.
		items.Add( new ItemData
		{
			Id = "seed:wheat",
			Name = "Wheat Seeds",
			Icon = "wheat_seeds",
			Description = "Plant in farmland to grow wheat. Can only be planted in the Plains.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 10 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:wheat" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Uses the same numbers as wheat (price 10, WorshipTier 0); only Id, Icon and CropId
		// differ. The CropId is the item Id with the seed prefix swapped for crop, e.g. seed:olive
		// pairs with crop:olive.
		items.Add( new ItemData
		{
			Id = "seed:olive",
			Name = "Olive Seeds",
			Icon = "seed_olive",
			Description = "Plant in farmland to grow olives. Can only be planted in the Plains.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 10 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:olive" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Priced at 25 with WorshipTier 1, above the WorshipTier 0 plains crops at 10. The
		// watering need stated in the description has no matching field in this entry.
		items.Add( new ItemData
		{
			Id = "seed:grape",
			Name = "Grape Seeds",
			Icon = "seed_grape",
			Description = "Plant in farmland to grow grapes. Can only be planted in the Plains, Desert or Swamp. Must be watered!",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 25 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:grape" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 1 }
		} );

		// The Icon follows the name_seeds pattern like wheat, whereas olive and grape use
		// seed_name. Icon keys mix patterns, so an icon key cannot be inferred from the Id.
		items.Add( new ItemData
		{
			Id = "seed:cabbage",
			Name = "Cabbage Seeds",
			Icon = "cabbage_seeds",
			Description = "Plant in farmland to grow cabbage. Can only be planted in Plains.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 10 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:cabbage" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Id seed:tree and CropId crop:tree are the generic tree. The saplings below extend both
		// with a third segment, e.g. seed:tree:apple pairs with crop:tree:apple.
		items.Add( new ItemData
		{
			Id = "seed:tree",
			Name = "Tree Sapling",
			Icon = "seed:sapling",
			Description = "Plant in the ground to grow a tree. Can only be planted in the Plains, Swamp, or Forest.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 15 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:tree" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Icon seed:apple drops the tree segment that the Id has, so icon keys and item ids are
		// not interchangeable.
		items.Add( new ItemData
		{
			Id = "seed:tree:apple",
			Name = "Apple Tree Sapling",
			Icon = "seed:apple",
			Description = "Plant in the ground to grow an apple tree. Can only be planted in the Forest.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 15 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:tree:apple" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );
		
		// The desert saplings, apricot and palm, cost 30 at WorshipTier 1. That is double the 15
		// of the generic and apple saplings above.
		items.Add( new ItemData
		{
			Id = "seed:tree:apricot",
			Name = "Apricot Tree Sapling",
			Icon = "seed:apricot",
			Description = "Plant in the ground to grow an apricot tree. Can only be planted in the Desert.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 30 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:tree:apricot" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 1 }
		} );
		
		// Icon seed_palm uses an underscore, while the neighbouring saplings use colon-separated
		// icon keys.
		items.Add( new ItemData
		{
			Id = "seed:tree:palm",
			Name = "Palm Tree Sapling",
			Icon = "seed_palm",
			Description = "Plant in the ground to grow a Palm tree. Can only be planted in the Desert.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 30 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:tree:palm" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 1 }
		} );
		
		// Pinecone costs 30 like the desert saplings but keeps WorshipTier 0, so price does not
		// track worship tier.
		items.Add( new ItemData
		{
			Id = "seed:tree:pine",
			Name = "Pinecone",
			Icon = "pinecone",
			Description = "Plant in the ground to grow a Pine tree. Can only be planted in the Plains.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 30 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:tree:pine" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// At 100, this is the highest price in this list, and it carries WorshipTier 2.
		items.Add( new ItemData
		{
			Id = "seed:ember_orchid",
			Name = "Ember Orchid Seeds",
			Icon = "ember_orchid_seed",
			Description = "Plant in farmland to grow an Ember Orchid. Can only be planted in Volcanic soil.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 100 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:ember_orchid" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 2 }
		} );

		// Description comes after Flags here, unlike the entries above. Object initialisers assign
		// by name, so the order has no effect. The CropId adds a herb segment: seed:mint maps to
		// crop:herb:mint, not crop:mint.
		items.Add( new ItemData
		{
			Id = "seed:mint",
			Name = "Mint Seeds",
			Icon = "seed_mint",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow mint. Can only be planted in the Plains, Swamp, or Forest.",
			Tradable = new TradableItem { Price = 10 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:herb:mint" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Uses the same herb mapping as mint: seed:bay_leaf maps to crop:herb:bay_leaf.
		items.Add( new ItemData
		{
			Id = "seed:bay_leaf",
			Name = "Bay Seeds",
			Icon = "seed_bayleaf",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow bay leaves. Can only be planted in the Plains or Swamp.",
			Tradable = new TradableItem { Price = 10 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:herb:bay_leaf" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );
		
		// Priced at 50, this is the dearest of the WorshipTier 1 entries; the others cost 25, 30
		// or 5.
		items.Add( new ItemData
		{
			Id = "seed:aloe_vera",
			Name = "Aloe Seeds",
			Icon = "seed:aloe",
			Description = "Plant in farmland to grow Aloe Vera. Can only be planted in the Desert.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Tradable = new TradableItem { Price = 50 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:aloe_vera" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 1 }
		} );

		// Mushrooms

		items.Add( new ItemData
		{
			Id = "seed:mushroom:boletus",
			Name = "Boletus Mycelium",
			Icon = "seed:mushroom:boletus",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow Boletus Mushrooms. Can only be planted in the Forest or Swamp.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:mushroom_boletus_1" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Mushroom CropIds switch to underscores with a trailing _1, e.g.
		// crop:mushroom_chanterelle_1, instead of the colon form of the item Id. Such a CropId
		// cannot be built from the Id by swapping the prefix.
		items.Add( new ItemData
		{
			Id = "seed:mushroom:chanterelle",
			Name = "Chanterelle Mycelium",
			Icon = "seed:mushroom:chanterelle",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow Chanterelle Mushrooms. Can only be planted in the Forest or Swamp.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:mushroom_chanterelle_1" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// The Description says Poison Mushrooms, while Id, Name and CropId say amanita. The CropId
		// is the only crop reference handed to the spell.
		items.Add( new ItemData
		{
			Id = "seed:mushroom:amanita",
			Name = "Amanita Mycelium",
			Icon = "seed:mushroom:amanita",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow Poison Mushrooms. Can only be planted in the Forest or Swamp.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:mushroom_amanita_1" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Berries

		items.Add( new ItemData
		{
			Id = "seed:berry:redcurrant",
			Name = "Red Currant Bush Seed",
			Icon = "seed:berry:currant",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow a Red Currant bush. Can only be planted in the Plains, Forest or Swamp.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:berry:redcurrant" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Shares Icon seed:berry:currant with the red currant, so the two seeds have the same icon
		// key and differ only by Id, Name, Description and CropId.
		items.Add( new ItemData
		{
			Id = "seed:berry:whitecurrant",
			Name = "White Currant Bush Seed",
			Icon = "seed:berry:currant",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow a White Currant bush. Can only be planted in the Plains, Forest or Swamp.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:berry:whitecurrant" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Matches the currants: price 5, WorshipTier 0, and a three-segment CropId that mirrors
		// the Id.
		items.Add( new ItemData
		{
			Id = "seed:berry:blackberry",
			Name = "Blackberry Bush Seed",
			Icon = "seed:berry:blackberry",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow a Blackberry bush. Can only be planted in the Plains, Forest or Swamp.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:berry:blackberry" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 0 }
		} );

		// Spices

		items.Add( new ItemData
		{
			Id = "seed:pepper",
			Name = "Pepper Seed",
			Icon = "seed:pepper",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow a pepper plant. Can only be planted in the volcano.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:pepper" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 2 }
		} );

		// Every spice seed costs 5 whatever its WorshipTier. Coriander is 1, pepper above is 2 and
		// cumin below is 3.
		items.Add( new ItemData
		{
			Id = "seed:coriander",
			Name = "Coriander Seed",
			Icon = "seed:coriander",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow a coriander plant. Can only be planted in the desert.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:coriander" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 1 }
		} );

		// WorshipTier 3 is the highest in this list. The bracketed text is a literal part of the
		// Description string, and nothing in this method fills it in.
		items.Add( new ItemData
		{
			Id = "seed:cumin",
			Name = "Cumin Seed",
			Icon = "seed:cumin",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow a cumin plant. Can only be planted around the [REDACTED].",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:cumin" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 3 }
		} );

		// This is the last Add. Entries land in the list in call order, so a seed added after this
		// call comes after flax.
		items.Add( new ItemData
		{
			Id = "seed:flax",
			Name = "Flax Seed",
			Icon = "seed:flax",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Seed,
			Description = "Plant in farmland to grow a flax plant. Can only be planted in the desert.",
			Tradable = new TradableItem { Price = 5 },
			Usable = new UsableItem { UsesMax = 0, Cooldown = 0, SpellId = "spell:place-crop", SpellTypeArgs = new PlaceCropSpellArgs { CropId = "crop:flax" } },
			Worship = new ItemWorshipData { AssociatedGodId = "ceres", WorshipTier = 1 }
		} );
	}
}
