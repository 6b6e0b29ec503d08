/*
 * Fills a caller-supplied list with Material item definitions. Each items.Add appends one
 * ItemData, in the order written, and nothing else is built or returned. Every entry sets an Id, a
 * display Name, an Icon string, a stack cap, a Tier and Flags that include ItemFlag.Material. Some
 * entries also set a Tradable price, a Fuel amount, or a Worship block naming a god id with tier
 * and value numbers. The list is not cleared and Ids are not checked, so a second call appends
 * every entry again. Apart from the list, the only state read is the stack-size constants
 * MassiveStack, BigStack and MediumStack of this partial class.
 */
using System.Collections.Generic;
using Shared.Models.Items;

namespace Shared.Data.Items;

/// <summary>
/// Contains the basic data setup of shared data, shared between both client, server and editor, which is dedicated to the Material item sub-type.
/// </summary>
public partial class SharedDataSetup
{
	/// <summary>
	/// Sets up the Material item sub-types in the given list of items.
	/// </summary>
	public static void SetupMaterialItems( List<ItemData> items )
	{
		// First append. A null list throws NullReferenceException here, before any item is added.
		// Flint shard sets no Fuel and no Worship, so both keep whatever ItemData's own
		// initialization gives them.
		items.Add( new ItemData()
		{
			Id = "material:flint_shard",
			Name = "Flint Shard",
			Icon = "flint_shard",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 20,
			},
			Flags = ItemFlag.Material,
		} );

		// Wood stick is the first of only three entries that set Fuel: stick 0.06, plank 0.25 and
		// coal 2. By those numbers a plank holds about four sticks' worth, since 0.25 / 0.06 ≈
		// 4.2.
		items.Add( new ItemData()
		{
			Id = "material:wood_stick",
			Name = "Wood Stick",
			Icon = "wood_stick",
			MaxStackSize = BigStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 5,
			},
			Flags = ItemFlag.Material,
			Fuel = new FuelItem()
			{
				Amount = 0.06f,
			},
		} );

		// The plank's Price of 20 is four times the stick's 5, close to the Fuel ratio of about
		// 4.2.
		items.Add( new ItemData()
		{
			Id = "material:wood_plank",
			Name = "Wood Plank",
			Icon = "wood_plank",
			MaxStackSize = BigStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 20,
			},
			Flags = ItemFlag.Material,
			Fuel = new FuelItem()
			{
				Amount = 0.25f,
			},
		} );

		// Coal is the only entry with both Fuel and a Worship block. Its Fuel of 2 equals eight
		// planks (8 × 0.25) or about 33 sticks (2 / 0.06). WorshipTier is written as the int 0,
		// while other entries assign float literals such as 0.5f. The int converts implicitly, so
		// the same kind of value is stored.
		items.Add( new ItemData()
		{
			Id = "material:coal",
			Name = "Coal",
			Icon = "coal",
			MaxStackSize = BigStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 40,
			},
			Flags = ItemFlag.Material,
			Fuel = new FuelItem()
			{
				Amount = 2f,
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 0,
			}
		} );

		// Bone sets Value but not WorshipTier, so its tier keeps ItemWorshipData's default.
		// Bonesplint below does the opposite: it sets WorshipTier and no Value.
		items.Add( new ItemData()
		{
			Id = "material:bone",
			Name = "Bone",
			Icon = "bone",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 20,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "mars",
				Value = 2f,
			}
		} );

		// Leather's Price 30 and diana Value 15 are the same numbers as material:meat_medium
		// further down.
		items.Add( new ItemData()
		{
			Id = "material:leather",
			Name = "Leather",
			Icon = "leather",
			MaxStackSize = BigStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 30,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				Value = 15f,
			}
		} );

		// Bonesplint is the first Tier 2 material. Cursed bone, gold bar and cumin also use
		// WorshipTier 4f, though their Tier and Price differ.
		items.Add( new ItemData()
		{
			Id = "material:bonesplint",
			Name = "Bonesplint",
			Icon = "bonesplint",
			MaxStackSize = BigStack,
			Tier = 2,
			Tradable = new TradableItem()
			{
				Price = 100,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 4f,
			}
		} );

		// The Icon is "cursed_bones" while the Id ends in cursed_bone. Icon is its own string, so
		// changing one does not change the other. Tier stays 1 even though the Price matches the
		// Tier 2 bonesplint's 100.
		items.Add( new ItemData()
		{
			Id = "material:cursed_bone",
			Name = "Cursed Bone",
			Icon = "cursed_bones",
			MaxStackSize = BigStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 100,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "mars",
				WorshipTier = 4f,
			}
		} );

		// Cured hide sets both WorshipTier and Value. Its 0.5 and 50 are the same numbers the
		// queen bee entry uses under a different god.
		items.Add( new ItemData()
		{
			Id = "material:cured_hide",
			Name = "Cured Hide",
			Icon = "cured_hide",
			MaxStackSize = BigStack,
			Tier = 2,
			Tradable = new TradableItem()
			{
				Price = 50,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 0.5f,
				Value = 50f,
			}
		} );

		// Wheat's Flags OR in Millable alongside Material, the only use of Millable in this
		// method. The stored value carries both bits, so a test for either flag matches this item.
		items.Add( new ItemData()
		{
			Id = "material:wheat",
			Name = "Wheat",
			Icon = "wheat",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 25,
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				Value = 2f,
			},
			Flags = ItemFlag.Material | ItemFlag.Millable,
		} );

		// Flour stays Tier 1 under ceres like wheat. Its Price of 15 is below wheat's 25, and its
		// Value 2.5 is just above wheat's 2. Its Flags are plain Material.
		items.Add( new ItemData()
		{
			Id = "material:flour",
			Name = "Flour",
			Icon = "flour",
			MaxStackSize = BigStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 15,
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				Value = 2.5f,
			},
			Flags = ItemFlag.Material,
		} );

		// This Worship block sets only AssociatedGodId, so WorshipTier and Value keep
		// ItemWorshipData's defaults. The Icon "rat_raw" shows that Icon strings need not match
		// the Id.
		items.Add( new ItemData()
		{
			Id = "material:meat_small",
			Name = "Raw Small Game Meat",
			Icon = "rat_raw",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 10,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
			}
		} );

		// The three plain meats multiply their Value by four at each step: 15 here, 60 for the
		// haunch and 240 for scorpion meat (15 × 4 = 60, 60 × 4 = 240). Their prices go 30, 50,
		// 100.
		items.Add( new ItemData()
		{
			Id = "material:meat_medium",
			Name = "Raw Meat Cut",
			Icon = "goat_raw",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 30,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				Value = 15f,
			}
		} );

		// The haunch has Value 60 and Price 50, with Tier 1 and MassiveStack like the other raw
		// meats.
		items.Add( new ItemData()
		{
			Id = "material:meat_large",
			Name = "Raw Meat Haunch",
			Icon = "venison_raw",
			Flags = ItemFlag.Material,
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 50,
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				Value = 60f,
			}
		} );

		// Scorpion meat is the first raw meat to set WorshipTier (1f). Its Price of 100 and Value
		// of 240 give 2.4 Value per unit of price.
		items.Add( new ItemData()
		{
			Id = "material:meat_scorpion",
			Name = "Raw Scorpion Meat",
			Icon = "scorpion_meat",
			Flags = ItemFlag.Material,
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 100,
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 1f,
				Value = 240f,
			}
		} );

		// Salamander rises to WorshipTier 2 and Value 2100, about 8.75 times scorpion's 240, while
		// Price only moves from 100 to 110.
		items.Add( new ItemData()
		{
			Id = "material:meat_salamander",
			Name = "Raw Salamander Meat",
			Icon = "salamander_meat",
			Flags = ItemFlag.Material,
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 110,
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 2f,
				Value = 2100f,
			}
		} );

		// Phoenix wing keeps salamander's WorshipTier 2 with Value 3200 and Price 130. Every raw
		// meat entry in this method stays Tier 1, whatever its worship numbers.
		items.Add( new ItemData()
		{
			Id = "material:meat_phoenix",
			Name = "Raw Phoenix Wing",
			Icon = "phoenix_meat",
			Flags = ItemFlag.Material,
			MaxStackSize = MassiveStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 130,
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 2f,
				Value = 3200f,
			}
		} );

		// Garum sets ValueMultiplier instead of Value, and writes WorshipTier out as 0f. It is the
		// first entry with a Description. Its Price of 250 matches olive oil's.
		items.Add( new ItemData()
		{
			Id = "material:garum",
			Name = "Garum",
			Icon = "garum",
			Description = "A common fish sauce used in a plethora of dishes to bring out a salty flavour.",
			MaxStackSize = BigStack,
			Tier = 2,
			Tradable = new TradableItem()
			{
				Price = 250,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 0f,
				ValueMultiplier = 2.5f,
			}
		} );

		// Copper and tin bars differ only in Id, Name and Icon. Both use MediumStack, Tier 1,
		// Price 100 and vulcan at WorshipTier 0.5 with no Value.
		items.Add( new ItemData()
		{
			Id = "material:copper_bar",
			Name = "Copper Bar",
			Icon = "copper_bar",
			MaxStackSize = MediumStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 100,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 0.5f,
			}
		} );

		// Nothing in this method rejects two entries with the same Id. If a copied entry keeps the
		// old Id, the list silently holds a duplicate.
		items.Add( new ItemData()
		{
			Id = "material:tin_bar",
			Name = "Tin Bar",
			Icon = "tin_bar",
			MaxStackSize = MediumStack,
			Tier = 1,
			Tradable = new TradableItem()
			{
				Price = 100,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 0.5f,
			}
		} );

		// Bronze bar starts the metal entries that set a Value: 280 here and 2500 for iron. Silver
		// and gold set only WorshipTier.
		items.Add( new ItemData()
		{
			Id = "material:bronze_bar",
			Name = "Bronze Bar",
			Icon = "bronze_bar",
			MaxStackSize = MediumStack,
			Tier = 2,
			Tradable = new TradableItem()
			{
				Price = 150,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 1f,
				Value = 280f,
			}
		} );

		// Iron's Price of 550 is about 3.7 times bronze's 150, and its Value of 2500 is about 8.9
		// times bronze's 280.
		items.Add( new ItemData()
		{
			Id = "material:iron_bar",
			Name = "Iron Bar",
			Icon = "iron_bar",
			MaxStackSize = MediumStack,
			Tier = 2,
			Tradable = new TradableItem()
			{
				Price = 550,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 2f,
				Value = 2500f,
			}
		} );

		// Silver bar is Tier 3 at Price 3500, the same price as spectral leather and ethereal
		// fabric. It sets WorshipTier 3 and no Value.
		items.Add( new ItemData()
		{
			Id = "material:silver_bar",
			Name = "Silver Bar",
			Icon = "silver_bar",
			MaxStackSize = MediumStack,
			Tier = 3,
			Tradable = new TradableItem()
			{
				Price = 3500,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 3f,
			}
		} );

		// Gold bar has the highest Price in this method: 10000, which is 100 times a copper bar.
		// Its WorshipTier is 4f.
		items.Add( new ItemData()
		{
			Id = "material:gold_bar",
			Name = "Gold Bar",
			Icon = "gold_bar",
			MaxStackSize = MediumStack,
			Tier = 3,
			Tradable = new TradableItem()
			{
				Price = 10000,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 4f,
			}
		} );

		//
		// Diver Forbiddens
		//

		items.Add( new ItemData()
		{
			Id = "material:guardians_feather",
			Name = "Guardians Feather",
			Description = "A skilled crafter could make some powerful equipment with this.",
			Icon = "guardians_feather",
			MaxStackSize = BigStack,
			Tier = 3,
			Tradable = new TradableItem()
			{
				Price = 400,
			},
			Flags = ItemFlag.Material,
		} );

		// The talon matches the feather before it in Price 400, Tier 3, BigStack and Description,
		// and neither sets a Worship block. Its Icon "guardian_talon" drops the s that the Id has.
		items.Add( new ItemData()
		{
			Id = "material:guardians_talon",
			Name = "Guardians Talon",
			Description = "A skilled crafter could make some powerful equipment with this.",
			Icon = "guardian_talon",
			MaxStackSize = BigStack,
			Tier = 3,
			Tradable = new TradableItem()
			{
				Price = 400,
			},
			Flags = ItemFlag.Material,
		} );

		// This is one of three entries flagged Quest as well as Material, at Tier 6, the highest
		// Tier in this method. It has no Tradable block, so Tradable keeps ItemData's default. It
		// gives minerva a Value of 0.01. The Id says owl_eye, while Name and Icon say guardian.
		items.Add( new ItemData()
		{
			Id = "material:owl_eye",
			Name = "Guardian's Eye",
			Description = "Claimed from a creature driven mad by its loss.",
			Icon = "guardian_eye",
			MaxStackSize = BigStack,
			Tier = 6,
			Flags = ItemFlag.Material | ItemFlag.Quest,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "minerva",
				Value = 0.01f
			}
		} );

		// Cyclops shard sells for 500, one step above the guardian parts' 400, and sets no Worship
		// block.
		items.Add( new ItemData()
		{
			Id = "material:cyclops_shard",
			Name = "Cyclops Shard",
			Description = "A skilled crafter could make some powerful equipment with this.",
			Icon = "cyclops_shard",
			MaxStackSize = BigStack,
			Tier = 3,
			Tradable = new TradableItem()
			{
				Price = 500,
			},
			Flags = ItemFlag.Material,
		} );

		// Granite Tooth has the same shape as the eye: Quest flag, Tier 6, no Tradable, and
		// minerva at Value 0.01. Its Name does not echo the Id.
		items.Add( new ItemData()
		{
			Id = "material:cyclops_tooth",
			Name = "Granite Tooth",
			Description = "What value is security, if villages are destroyed for its creation?",
			Icon = "cyclops_tooth",
			MaxStackSize = BigStack,
			Tier = 6,
			Flags = ItemFlag.Material | ItemFlag.Quest,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "minerva",
				Value = 0.01f
			}
		} );

		// Unlike the shard, this Tier 3 crafting part carries the same minerva Value of 0.01 as
		// the Quest items.
		items.Add( new ItemData()
		{
			Id = "material:cyclops_nail",
			Name = "Nail of the Cyclops",
			Description = "A skilled crafter could make some powerful equipment with this.",
			Icon = "cyclops_nail",
			MaxStackSize = BigStack,
			Tier = 3,
			Tradable = new TradableItem()
			{
				Price = 500,
			},
			Flags = ItemFlag.Material,
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "minerva",
				Value = 0.01f
			}
		} );

		// Core Vessel is the only Quest-flagged entry that also has a Tradable price (600). Its
		// god is vulcan, while the other two Quest items name minerva.
		items.Add( new ItemData()
		{
			Id = "material:talos_core",
			Name = "Core Vessel",
			Description = "How many of the Flamines Volcanalis died to bring this vessel of ichor into the world?",
			Icon = "talos_core",
			MaxStackSize = BigStack,
			Tier = 6,
			Flags = ItemFlag.Material | ItemFlag.Quest,
			Tradable = new TradableItem()
			{
				Price = 600,
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				Value = 0.01f
			}
		} );

		// Talos plate and bolt share Price 600 and Tier 3. Their Worship blocks name only vulcan,
		// so tier and value keep ItemWorshipData's defaults.
		items.Add( new ItemData()
		{
			Id = "material:talos_plate",
			Name = "Talos Plate",
			Description = "A skilled crafter could make some powerful equipment with this.",
			Icon = "talos_plate",
			MaxStackSize = BigStack,
			Tier = 3,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 600
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan"
			}
		} );

		// The bolt differs from the plate only in Id, Name and Icon.
		items.Add( new ItemData()
		{
			Id = "material:talos_bolt",
			Name = "Talos Bolt",
			Description = "A skilled crafter could make some powerful equipment with this.",
			Icon = "talos_bolt",
			MaxStackSize = BigStack,
			Tier = 3,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 600
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan"
			}
		} );

		//
		// Cook requirements
		//

		items.Add( new ItemData()
		{
			Id = "material:empty_pot",
			Name = "Empty Pot",
			Icon = "empty_pot",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 10
			}
		} );

		// Olive paste and grape paste are both MassiveStack ceres items. Olive paste sits at
		// WorshipTier 0 with Value 4, just below olive oil's 5, though oil costs 250 against 30.
		items.Add( new ItemData()
		{
			Id = "material:olive_paste",
			Name = "Olive Paste",
			Icon = "olive_paste",
			Description = "Can be turned into olive oil.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 30
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 0f,
				Value = 4f
			}
		} );

		// Value = 30 is an int literal, where other entries assign floats such as 2.5f. It
		// converts implicitly to the property's floating-point type, so 30 is stored. Grape paste
		// is the only paste with WorshipTier 1.
		items.Add( new ItemData()
		{
			Id = "material:grape_paste",
			Name = "Grape Paste",
			Icon = "grape_paste",
			Description = "Can be turned into wine.",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 35
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 1f,
				Value = 30
			}
		} );

		// Olive oil's Price of 250 is about 8.3 times olive paste's 30.
		items.Add( new ItemData()
		{
			Id = "material:olive_oil",
			Name = "Olive Oil",
			Icon = "olive_oil",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 250
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 0f,
				Value = 5f
			}
		} );

		// Bronze nails are Tier 2 at Price 50 with WorshipTier 1 and no multiplier. The copper and
		// iron nails further down are Tier 1 at Price 20 and set ValueMultiplier 0.1.
		items.Add( new ItemData()
		{
			Id = "material:bronze_nails",
			Name = "Bronze Nails",
			Icon = "bronze_nail",
			MaxStackSize = BigStack,
			Tier = 2,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 50
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 1f
			}
		} );

		// The Icon is just "bee". At Price 100, it costs the same as aloe vera below.
		items.Add( new ItemData()
		{
			Id = "material:queen_bee",
			Name = "Queen bee",
			Icon = "bee",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 100
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 0.5f,
				Value = 50f
			}
		} );

		// Aloe vera pairs WorshipTier 1 with ValueMultiplier 1.4 rather than a flat Value.
		items.Add( new ItemData()
		{
			Id = "material:aloe_vera",
			Name = "Aloe Vera",
			Icon = "aloe_vera",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 100
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 1f,
				ValueMultiplier = 1.4f
			}
		} );

		// Spectral leather is diana at WorshipTier 3 and Price 3500. It is Tier 1, while silver
		// bar at the same price is Tier 3.
		items.Add( new ItemData()
		{
			Id = "material:spectral_leather",
			Name = "Spectral Leather",
			Icon = "spectral_leather",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 3500
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 3f,
			}
		} );

		// Firescale's Value of 1400 is two thirds of salamander meat's 2100, at the same god and
		// WorshipTier 2.
		items.Add( new ItemData()
		{
			Id = "material:firescale",
			Name = "Firescale",
			Icon = "firescale",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 550
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 2f,
				Value = 1400f,
			}
		} );

		// Herb Ids have three colon-separated parts, material:herb:name. The literal 1L is a long,
		// so Price must accept a long value. Coriander, cumin and pepper all sell for 1.
		items.Add( new ItemData()
		{
			Id = "material:herb:coriander",
			Name = "Coriander",
			Icon = "coriander",
			MaxStackSize = BigStack,
			Tier = 2,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 1L
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 1f
			}
		} );

		// Cumin sets WorshipTier 4 with no Value, the highest tier among the herbs, at the same
		// Price 1.
		items.Add( new ItemData()
		{
			Id = "material:herb:cumin",
			Name = "Cumin",
			Icon = "cumin",
			MaxStackSize = BigStack,
			Tier = 2,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 1L
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 4f
			}
		} );

		// Pepper corns sit at WorshipTier 2, between coriander's 1 and cumin's 4.
		items.Add( new ItemData()
		{
			Id = "material:herb:pepper",
			Name = "Pepper Corns",
			Icon = "pepper",
			MaxStackSize = BigStack,
			Tier = 2,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 1L
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 2f,
			}
		} );

		// Bay leaf and mint both cost 5 and carry WorshipTier 0.5 and Value 15 under ceres. They
		// differ only in Id, Name, Icon and how the price literal is written.
		items.Add( new ItemData()
		{
			Id = "material:herb:bay_leaf",
			Name = "Bay Leaf",
			Icon = "bay_leaf",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 5L
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 0.5f,
				Value = 15f,
			}
		} );

		// 5 * 1 is a constant expression folded to 5 at compile time, so mint's price equals bay
		// leaf's 5L.
		items.Add( new ItemData()
		{
			Id = "material:herb:mint",
			Name = "Mint",
			Icon = "mint",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 5 * 1
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 0.5f,
				Value = 15f
			}
		} );

		// Dough is Tier 2 yet sells for 2, less than flour's 15. Its Value of 3 is just above
		// flour's 2.5.
		items.Add( new ItemData()
		{
			Id = "material:dough",
			Name = "Dough",
			Icon = "dough",
			MaxStackSize = BigStack,
			Tier = 2,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 2
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 0f,
				Value = 3f
			}
		} );

		// Honey comb is ceres at WorshipTier 0 with Value 10, sold for 50.
		items.Add( new ItemData()
		{
			Id = "material:honey_comb",
			Name = "Honey Comb",
			Icon = "honey_comb",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 50
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 0f,
				Value = 10f
			}
		} );

		// Fine cloth is the first venus entry. Like ember cloth, it has WorshipTier 2 and Price
		// 550 with no Value.
		items.Add( new ItemData()
		{
			Id = "material:fine_cloth",
			Name = "Fine Cloth",
			Icon = "fine_cloth",
			MaxStackSize = BigStack,
			Tier = 2,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 550
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "venus",
				WorshipTier = 2f,
			}
		} );

		// Ember orchid pairs venus WorshipTier 2 with a ValueMultiplier of 0.2.
		items.Add( new ItemData()
		{
			Id = "material:ember_orchid",
			Name = "Ember Orchid",
			Icon = "ember_orchid",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 250
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "venus",
				WorshipTier = 2f,
				ValueMultiplier = 0.2f
			}
		} );

		// AssociatedGodId here is the literal "*all*" rather than a single god name like the
		// entries around it. WorshipTier is written as the int 3.
		items.Add( new ItemData()
		{
			Id = "material:rome_fragment",
			Name = "Memory of Rome",
			Icon = "memory_of_rome",
			Description = "Rome is not a place. It never was. Rome is where our people stand together.",
			MaxStackSize = BigStack,
			Tier = 3,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 5000
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "*all*",
				WorshipTier = 3
			}
		} );

		// The five pilum heads share Tier 1, BigStack, mars and ValueMultiplier 0.1, and climb in
		// WorshipTier 0, 0.5, 1, 2, 3. Prices go 50, 150, 250, 350, 550: steps of 100, then a
		// final step of 200. Icons use pilum_head:metal, the reverse of the Id's
		// material:metal:pilum_head.
		items.Add( new ItemData()
		{
			Id = "material:flint:pilum_head",
			Name = "Flint Pilum Head",
			Icon = "pilum_head:flint",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 50
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "mars",
				WorshipTier = 0f,
				ValueMultiplier = 0.1f
			}
		} );

		// Copper head: WorshipTier 0.5, Price 150.
		items.Add( new ItemData()
		{
			Id = "material:copper:pilum_head",
			Name = "Copper Pilum Head",
			Icon = "pilum_head:copper",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 150
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "mars",
				WorshipTier = 0.5f,
				ValueMultiplier = 0.1f
			}
		} );

		// Bronze head: WorshipTier 1, Price 250.
		items.Add( new ItemData()
		{
			Id = "material:bronze:pilum_head",
			Name = "Bronze Pilum Head",
			Icon = "pilum_head:bronze",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 250
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "mars",
				WorshipTier = 1f,
				ValueMultiplier = 0.1f
			}
		} );

		// Iron head: WorshipTier 2, Price 350.
		items.Add( new ItemData()
		{
			Id = "material:iron:pilum_head",
			Name = "Iron Pilum Head",
			Icon = "pilum_head:iron",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 350
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "mars",
				WorshipTier = 2f,
				ValueMultiplier = 0.1f
			}
		} );

		// Silver head ends the series at WorshipTier 3 and Price 550.
		items.Add( new ItemData()
		{
			Id = "material:silver:pilum_head",
			Name = "Silver Pilum Head",
			Icon = "pilum_head:silver",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 550
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "mars",
				WorshipTier = 3f,
				ValueMultiplier = 0.1f
			}
		} );

		//
		// Resources
		//

		items.Add( new ItemData()
		{
			Id = "material:poison_gland",
			Name = "Poison Gland",
			Icon = "organ:3",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 50
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 1f,
				Value = 180,
			}
		} );

		// Wool is diana at WorshipTier 0 with Value 10. The poison gland just before it writes its
		// Value as the int 180 and uses the Icon "organ:3".
		items.Add( new ItemData()
		{
			Id = "material:wool",
			Name = "Wool",
			Icon = "wool",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 50
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 0f,
				Value = 10f,
			}
		} );

		// Chitin's Value of 140 at WorshipTier 1 is below the poison gland's 180, although chitin
		// costs 150 against the gland's 50.
		items.Add( new ItemData()
		{
			Id = "material:chitin",
			Name = "Chitin",
			Icon = "chitin",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 150
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "diana",
				WorshipTier = 1f,
				Value = 140f,
			}
		} );

		// Linen is a ceres item with ValueMultiplier 0.8, while the other cloths in this group
		// name venus.
		items.Add( new ItemData()
		{
			Id = "material:linen",
			Name = "Linen",
			Icon = "linen",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 150
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "ceres",
				WorshipTier = 1f,
				ValueMultiplier = 0.8f
			}
		} );

		// Ember cloth's Icon is "ember_hemp", a different string from its Id.
		items.Add( new ItemData()
		{
			Id = "material:ember_cloth",
			Name = "Ember Cloth",
			Icon = "ember_hemp",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 550
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "venus",
				WorshipTier = 2f,
			}
		} );

		// Ethereal fabric matches spectral leather and silver bar at Price 3500 and WorshipTier 3.
		items.Add( new ItemData()
		{
			Id = "material:ethereal",
			Name = "Ethereal Fabric",
			Icon = "ethereal_fabric",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 3500
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "venus",
				WorshipTier = 3f,
			}
		} );

		// Research paper and the unidentified scripture below share Description, Price 100 and
		// MassiveStack, and neither sets a Worship block.
		items.Add( new ItemData()
		{
			Id = "material:research_paper",
			Name = "Research Paper",
			Description = "A philosopher at the university would be interested in this.",
			Icon = "research_paper",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 100
			}
		} );

		// MaxStackSize is the literal 1 rather than one of the stack constants, which caps this
		// item at one per stack. Worship is mars at WorshipTier 1 with ValueMultiplier 2.
		items.Add( new ItemData()
		{
			Id = "material:medusa_head",
			Name = "Medusa's Head",
			Icon = "medusa_head",
			MaxStackSize = 1,
			Tier = 3,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 600
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "mars",
				WorshipTier = 1f,
				ValueMultiplier = 2f
			}
		} );

		// Worship uses target-typed new(), which builds an instance of the property's declared
		// type. Here it sets only the god id.
		items.Add( new ItemData()
		{
			Id = "material:iron_rod",
			Name = "Iron Rod",
			Icon = "iron_rod",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 500
			},
			Worship = new()
			{
				AssociatedGodId = "vulcan"
			}
		} );

		// Copper and iron nails share Price 20, vulcan and ValueMultiplier 0.1. Only WorshipTier
		// differs: 0.5 against 2.
		items.Add( new ItemData()
		{
			Id = "material:copper_nails",
			Name = "Copper Nails",
			Icon = "copper_nail",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 20
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 0.5f,
				ValueMultiplier = 0.1f
			}
		} );

		// Iron nails keep copper nails' price, so only WorshipTier 2 marks the higher metal.
		items.Add( new ItemData()
		{
			Id = "material:iron_nails",
			Name = "Iron Nails",
			Icon = "iron_nail",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 20
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 2f,
				ValueMultiplier = 0.1f
			}
		} );

		//
		// String curious
		//

		items.Add( new ItemData()
		{
			Id = "material:copper_needle",
			Name = "Copper Thread",
			Icon = "thread:copper",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 20
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 0.5f,
				ValueMultiplier = 0.1f
			}
		} );

		// The threads have Ids ending in _needle, Names ending in Thread, and Icons of the form
		// thread:metal. Price rises 20, 40, 60 and WorshipTier 0.5, 1, 2, all with ValueMultiplier
		// 0.1.
		items.Add( new ItemData()
		{
			Id = "material:bronze_needle",
			Name = "Bronze Thread",
			Icon = "thread:bronze",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 40
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 1f,
				ValueMultiplier = 0.1f
			}
		} );

		// Iron thread ends the priced series at 60 and WorshipTier 2.
		items.Add( new ItemData()
		{
			Id = "material:iron_needle",
			Name = "Iron Thread",
			Icon = "thread:iron",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 60
			},
			Worship = new ItemWorshipData()
			{
				AssociatedGodId = "vulcan",
				WorshipTier = 2f,
				ValueMultiplier = 0.1f
			}
		} );

		// The silver thread and the heart of Di Inferi that the work recipes take: the plainest
		// materials, sold for 10.
		items.Add( new ItemData()
		{
			Id = "material:silver_needle",
			Name = "Silver Thread",
			Icon = "thread:silver",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 10
			}
		} );

		// Like the silver thread, the heart sets no Worship block.
		items.Add( new ItemData()
		{
			Id = "material:di_inferi_heart",
			Name = "Di Inferi Heart",
			Icon = "di_inferi_heart",
			MaxStackSize = BigStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 10
			}
		} );

		//
		// Misc
		//

		items.Add( new ItemData()
		{
			Id = "material:unidentified_scripture",
			Name = "Unidentified Scripture",
			Description = "A philosopher at the university would be interested in this.",
			Icon = "unidentified_scripture",
			MaxStackSize = MassiveStack,
			Tier = 1,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 100
			}
		} );

		//
		// Valuable loot
		//

		items.Add( new ItemData()
		{
			Id = "ammo:unique:community_contributor_a",
			Name = "Radiant Pilum Shaft",
			Icon = "hot_knife",
			Description = "A divine weapon, separated into three parts. This must be one of them.",
			MaxStackSize = 1,
			Tier = 3,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 600
			},
			Worship = new ItemWorshipData()
			{
				WorshipTier = 1f,
				IsValuableLoot = true
			}
		} );

		// The three Radiant Pilum parts use the ammo:unique: Id prefix, yet they are flagged
		// Material and set up here. Their Worship blocks set IsValuableLoot and a WorshipTier but
		// no AssociatedGodId. Each caps its stack at 1 and sells for 600. The shaft before this
		// entry has WorshipTier 1; the shank and tip have 2.
		items.Add( new ItemData()
		{
			Id = "ammo:unique:community_contributor_b",
			Name = "Radiant Pilum Shank",
			Icon = "gold_shaft",
			Description = "A divine weapon, separated into three parts. This must be one of them.",
			MaxStackSize = 1,
			Tier = 3,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 600
			},
			Worship = new ItemWorshipData()
			{
				WorshipTier = 2f,
				IsValuableLoot = true
			}
		} );

		// The tip's Icon is the string "pilum_head:gold", though this method adds no gold pilum
		// head item.
		items.Add( new ItemData()
		{
			Id = "ammo:unique:community_contributor_c",
			Name = "Radiant Pilum Tip",
			Icon = "pilum_head:gold",
			Description = "A divine weapon, separated into three parts. This must be one of them.",
			MaxStackSize = 1,
			Tier = 3,
			Flags = ItemFlag.Material,
			Tradable = new TradableItem()
			{
				Price = 600
			},
			Worship = new ItemWorshipData()
			{
				WorshipTier = 2f,
				IsValuableLoot = true
			}
		} );
	}
}
