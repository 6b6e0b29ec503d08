/*
 * Builds fixed game data as lists of records and registers them in static databases.
 * SetupConstructionsGroups, SetupCraftingStations and SetupDecorations each return a freshly built
 * list. Setup passes every builder's result to the matching database's add method, in the order
 * listed. ClearSharedDataBases empties those same databases, so Setup can be run again on a clean
 * state.
 */
using System;
using System.Collections.Generic;
using Shared.Data;
using Shared.Data.Decorations;
using Shared.Models.Construction;
using Shared.Models.Crafting;
using Shared.Text;

namespace Shared.Data;

public partial class SharedDataSetup
{
	/// <summary>
	/// Returns four construction groups, one for each tier from 0 to 3, in tier order. Each
	/// construction id is a decoration id from SetupDecorations with a "decoration_" prefix, for
	/// example "decoration_big_bush:0" and "big_bush:0". No group lists small_bush:0 or the two
	/// test decorations.
	/// </summary>
	public static List<ConstructionsGroupData> SetupConstructionsGroups()
	{
		// A new list is built on every call, so the caller can change it without affecting later
		// calls.
		var result = new List<ConstructionsGroupData>();
		result.Add(new ConstructionsGroupData() 
		{ 
			Id = "schematics:tier:0",
			ConstructionIds = new string[]
			{
				"decoration_horizontal_bush:0", 
				"decoration_vertical_bush:0", 
				"decoration_big_tree:0",
				"decoration_bonfire:0",
			} 
		});
		// Tiers can mix decoration levels: this group holds big_bush:0 next to horizontal_bush:1,
		// so a suffix does not match the tier number.
		result.Add(new ConstructionsGroupData() 
		{ 
			Id = "schematics:tier:1", 
			ConstructionIds = new string[]
			{
				"decoration_horizontal_bush:1", 
				"decoration_vertical_bush:1", 
				"decoration_big_bush:0",
				"decoration_small_bush:1",
				"decoration_brazier:0",
				"decoration_torch_bearer_statue:0",
				"decoration_bonfire:1",
			} 
		});
		// Only tier 2 lists monument:0 and cyclop_statue:0, and fountain:2 first appears here.
		result.Add(new ConstructionsGroupData() 
		{ 
			Id = "schematics:tier:2", 
			ConstructionIds = new string[]
			{
				"decoration_horizontal_bush:2", 
				"decoration_vertical_bush:2", 
				"decoration_big_bush:1",
				"decoration_monument:0",
				"decoration_big_tree:1",
				"decoration_brazier:1",
				"decoration_cyclop_statue:0",
				"decoration_bonfire:2",
				"decoration_fountain:2",
			} 
		});
		// Tier 3 has no horizontal or vertical bush. Their last level, :2, is already in tier 2.
		result.Add(new ConstructionsGroupData() 
		{ 
			Id = "schematics:tier:3", 
			ConstructionIds = new string[]
			{
				"decoration_big_bush:2",
				"decoration_small_bush:2",
				"decoration_big_tree:2",
				"decoration_brazier:2",
				"decoration_vulcan_statue:0",
				"decoration_bonfire:3",
				"decoration_fountain:3",
			} 
		});

		// Setup adds this list and then the SetupPlacedAsGroups list to the same
		// ConstructionsGroupDataBase.
		return result;
	}

	/// <summary>
	/// Returns three crafting stations, built as a new list on each call.
	/// </summary>
	public static List<CraftingStationData> SetupCraftingStations()
	{
		return new List<CraftingStationData>()
		{
			new CraftingStationData()
			{
				// IconId and Id are the same for the first two stations, but "war-table" uses the
				// "recipe" icon. Keep them separate when adding a station. Name is cast explicitly
				// from a string to StringId.
				IconId = "campfire",
				Id = "campfire",
				Name = (StringId)"Campfire",
			},
			new CraftingStationData()
			{
				IconId = "cauldron",
				Id = "cauldron",
				Name = (StringId)"Cauldron",
			},
			new CraftingStationData()
			{
				IconId = "recipe",
				Id = "war-table",
				Name = (StringId)"War Table",
			},
		};
	}

	/// <summary>
	/// Fills every shared database by passing each builder's output to that database's add method.
	/// ConstructionsGroupDataBase receives two lists. FurnitureDataBase is filled from
	/// FurnitureDataSetup, not from a SharedDataSetup builder. Each database added here also needs
	/// a matching clear in ClearSharedDataBases.
	/// </summary>
	public static void Setup()
	{
		TileDataBase.AddData(SetupGroundTileData());
		TileDataBase.AddData(SetupStructureTileData());
		EntityStatsDataBase.AddStatDefinitions(SetupCitizenStats());
		EntityStatsDataBase.AddStatDefinitions(SetupWorldStats());
		EntityStatsDataBase.AddStatDefinitions(SetupEntityStats());
		AuraStatusTypeDataBase.AddData(SetupAuraStatusTypes());
		AuraDataBase.AddData(SetupEntityAuras());
		ItemAuraDataBase.AddData(SetUpItemAuras());
		CitizenAuraDatabase.AddData(SetupCitizenAuras());
		WorldStatAurasDataBase.AddData(SetupWorldStatAuras());
		SpellDataBase.AddData(SetupSpells());
		GodsDataBase.AddGods(SetupGods());
		BuildingDataBase.AddBuildings(SetupBuildings());
		ConstructionDataBase.AddConstructions(SetupConstructions());
		ConstructionsGroupDataBase.AddData(SetupConstructionsGroups());
		// This second list goes into the same database as the tier groups and is added after them.
		ConstructionsGroupDataBase.AddData(SetupPlacedAsGroups());
		ItemDataBase.AddItems(SetupItems());
		ShopDataBase.AddData(SetupShops());
		CitizenRequestDataBase.AddCitizenRequestData(SetupCitizenRequests());
		WorldOrdinancesDataBase.AddWorldOrdinances(SetupWorldOrdinances());
		BlessingsDataBase.AddBlessings(SetupBlessings());
		OfferingDataBase.AddOfferings(SetupOfferings());
		WorshipUnlocksDataBase.AddWorshipUnlocks(SetupWorshipUnlocks());
		SkillsDataBase.AddData(SetupSkills());
		FavourDataBase.AddFavours(SetupFavours());
		DecorationsDataBase.AddData(SetupDecorations());
		ConstructionResourcesDataBase.AddConstructionMaterials(SetupConstructionResources());
		CraftingStationDataBase.AddCraftingStations(SetupCraftingStations());
		ItemRecipeDataBase.AddRecipes(SetupItemRecipes());
		BossDataBase.AddBosses(SetupBosses());
		JobDataBase.AddJobs(SetupJobs());
		// PlayerClassDataBase is reached through its full namespace, ObteRa.Database, which
		// this file does not import.
		ObteRa.Database.PlayerClassDataBase.AddPlayerClass(SetupPlayerClasses());
		WorkRecipeDataBase.AddRecipes(SetupWorkRecipes());
		QuestsDataBase.AddQuests(SetupQuests());
		CitizenBackgroundDataBase.AddCitizenBackgroundData(SetupCitizenBackgrounds());
		RaidDataBase.AddData(SetupRaids());
		BiomeCategoryDataBase.AddData(SetupBiomeCategories());
		// Furniture types are reached through the Furniture namespace prefix.
		Furniture.FurnitureDataBase.AddData(Furniture.FurnitureDataSetup.SetupFurniture());
	}

	/// <summary>
	/// Clears every database that Setup fills. Most databases are cleared through their public map
	/// directly; TileDataBase, ConstructionDataBase and FurnitureDataBase go through their own Clear
	/// method. Calling Setup again without clearing first would add the same ids a second time.
	/// </summary>
	public static void ClearSharedDataBases()
	{
		// Listed in the same order as Setup, which makes it easier to check that each database
		// added there is also cleared here.
		TileDataBase.Clear();
		EntityStatsDataBase.DataMap.Clear();
		AuraStatusTypeDataBase.DataMap.Clear();
		AuraDataBase.AuraDataMap.Clear();
		ItemAuraDataBase.AuraDataMap.Clear();
		CitizenAuraDatabase.DataMap.Clear();
		WorldStatAurasDataBase.DataMap.Clear();
		SpellDataBase.DataMap.Clear();
		GodsDataBase.DataMap.Clear();
		BuildingDataBase.BuildingDataMap.Clear();
		ConstructionDataBase.Clear();
		ConstructionsGroupDataBase.ConstructionsGroupDataMap.Clear();
		ItemDataBase.DataMap.Clear();
		ShopDataBase.ShopDataMap.Clear();
		CitizenRequestDataBase.DataMap.Clear();
		WorldOrdinancesDataBase.DataMap.Clear();
		BlessingsDataBase.DataMap.Clear();
		OfferingDataBase.OfferingDataMap.Clear();
		WorshipUnlocksDataBase.DataMap.Clear();
		SkillsDataBase.DataMap.Clear();
		FavourDataBase.DataMap.Clear();
		DecorationsDataBase.DecorationDataMap.Clear();
		ConstructionResourcesDataBase.DataMap.Clear();
		CraftingStationDataBase.DataMap.Clear();
		ItemRecipeDataBase.ItemRecipeDataMap.Clear();
		BossDataBase.DataMap.Clear();
		JobDataBase.DataMap.Clear();
		// Uses the full ObteRa.Database namespace, as Setup does.
		ObteRa.Database.PlayerClassDataBase.DataMap.Clear();
		WorkRecipeDataBase.DataMap.Clear();
		QuestsDataBase.DataMap.Clear();
		CitizenBackgroundDataBase.CitizenBackgroundDataMap.Clear();
		RaidDataBase.DataMap.Clear();
		BiomeCategoryDataBase.DataMap.Clear();
		Furniture.FurnitureDataBase.Clear();
	}

	/// <summary>
	/// Returns one DecorationData per decoration id. Each entry has a spawned entity GUID and a
	/// radius, and may also have a BuildingAppeal value and CitizenStatBonuses keyed by stat name.
	/// Appeal is a tier multiplier times a category multiplier. For example, big_tree:2 is
	/// x3*xFountain = 3*4 = 12.
	/// </summary>
	public static List<DecorationData> SetupDecorations()
	{
		var result = new List<DecorationData>();

		// Integer radius values shared by the entries below. huge is used by big bushes and big
		// trees, pillar by fountains, and statueRadius by the monument and the three statues.
		int mediumRadius = 32;
		int bigRadius = 48;
		int huge = 70;
		int pillar = 112;
		int statueRadius = 96;
		// x1 to x3 are tier multipliers, and the names ending in Bush, Tree, Fountain and Castle
		// are category multipliers. Go by the values, not the names. big_bush uses xTree (3),
		// big_tree uses xFountain (4), and fountains use xCastle (6).
		float x1 = 1;
		float x2 = 2;
		float x3 = 3;
		float xBush = 2;
		float xTree = 3;
		float xFountain = 4;
		float xCastle = 6;

		// Both test entries share one GUID and a radius of 128. test_good only adds appeal 1, and
		// test_bad only lowers Citizen_Happiness by 10.
		result.Add(new DecorationData()
		{
			Id = "test_good",
			SpawnedEntityGuid = Guid.Parse("e034174b-e802-467b-87e1-744f972fe185"),
			Radius = 128,
			BuildingAppeal = 1,
		});

		result.Add(new DecorationData()
		{
			Id = "test_bad",
			SpawnedEntityGuid = Guid.Parse("e034174b-e802-467b-87e1-744f972fe185"),
			CitizenStatBonuses = new System.Collections.Generic.Dictionary<string, Models.Stats.StatModificationData>()
			{
				{ "Citizen_Happiness", new Models.Stats.StatModificationData()
					{
						Additive = -10,
					}
				},
			},
			Radius = 128,
		});

		// Bush G1
		result.Add(new DecorationData()
		{
			Id = "big_bush:0",
			SpawnedEntityGuid = Guid.Parse("c19c6918-92c4-49aa-ae8c-2d00d1dce82e"),
			Radius = huge,
			BuildingAppeal = x1*xTree,
		});
		// Appeal 2*3 = 6. big_bush:2 below gives 3*3 = 9.
		result.Add(new DecorationData()
		{
			Id = "big_bush:1",
			SpawnedEntityGuid = Guid.Parse("3fca13ea-6f6b-4d63-8bc6-94a9e76f91de"),
			Radius = huge,
			BuildingAppeal = x2*xTree,
		});
		result.Add(new DecorationData()
		{
			Id = "big_bush:2",
			SpawnedEntityGuid = Guid.Parse("b4eb733d-0256-4189-9abf-a68d7391c335"),
			Radius = huge,
			BuildingAppeal = x3*xTree,
		});

		// Horizontal bushes give appeal 2, 4 and 6 for :0, :1 and :2, with a 48 radius.
		result.Add(new DecorationData()
		{
			Id = "horizontal_bush:0",
			SpawnedEntityGuid = Guid.Parse("939ea3a0-3e04-4493-a0e9-afacf941958d"),
			Radius = bigRadius,
			BuildingAppeal = x1*xBush,
		});
		result.Add(new DecorationData()
		{
			Id = "horizontal_bush:1",
			SpawnedEntityGuid = Guid.Parse("800db815-d39a-4bcc-9843-46b073c5c96a"),
			Radius = bigRadius,
			BuildingAppeal = x2*xBush,
		});
		// This is the only bush that also carries a stat bonus, +2 Citizen_Happiness, on top of
		// appeal 3*2 = 6.
		result.Add(new DecorationData()
		{
			Id = "horizontal_bush:2",
			SpawnedEntityGuid = Guid.Parse("db2d11fc-51c6-45e9-ae05-85b196b5855f"),
			CitizenStatBonuses = new System.Collections.Generic.Dictionary<string, Models.Stats.StatModificationData>()
			{
				{ "Citizen_Happiness", new Models.Stats.StatModificationData()
					{
						Additive = 2,
					}
				},
			},
			Radius = bigRadius,
			BuildingAppeal = x3*xBush,
		});

		// Vertical bushes use the same radius and appeal values as horizontal bushes but have no
		// happiness bonus.
		result.Add(new DecorationData()
		{
			Id = "vertical_bush:0",
			SpawnedEntityGuid = Guid.Parse("2e1ad084-4d46-4bf9-a5e4-9843263664e1"),
			Radius = bigRadius,
			BuildingAppeal = x1*xBush,
		});
		result.Add(new DecorationData()
		{
			Id = "vertical_bush:1",
			SpawnedEntityGuid = Guid.Parse("d195e7a9-2085-4163-8c51-5f5e5107bff2"),
			Radius = bigRadius,
			BuildingAppeal = x2*xBush,
		});
		result.Add(new DecorationData()
		{
			Id = "vertical_bush:2",
			SpawnedEntityGuid = Guid.Parse("fc5baed8-1f0b-45a5-96be-60ce72d6abe1"),
			Radius = bigRadius,
			BuildingAppeal = x3*xBush,
		});

		// Tree G1
		result.Add(new DecorationData()
		{
			Id = "big_tree:0",
			SpawnedEntityGuid = Guid.Parse("31690067-ca36-4bcb-b3b7-e031c8788ddc"),
			Radius = huge,
			BuildingAppeal = x1*xFountain,
		});
		// Appeal 2*4 = 8. big_tree:2 gives 12.
		result.Add(new DecorationData()
		{
			Id = "big_tree:1",
			SpawnedEntityGuid = Guid.Parse("7a9e5d20-bd9d-435d-906f-1b731fc0b3b1"),
			Radius = huge,
			BuildingAppeal = x2*xFountain,
		});
		result.Add(new DecorationData()
		{
			Id = "big_tree:2",
			SpawnedEntityGuid = Guid.Parse("7508b063-5a9f-497d-914f-115c62126cfc"),
			Radius = huge,
			BuildingAppeal = x3*xFountain,
		});

		// Small G1
		result.Add(new DecorationData()
		{
			Id = "small_bush:0",
			SpawnedEntityGuid = Guid.Parse("d6edf82b-e081-4abc-b9f8-667eaf25ae63"),
			Radius = mediumRadius,
			BuildingAppeal = x1,
		});
		// Small bushes use the tier multiplier alone, giving appeal 1, 2 and 3, with a 32 radius.
		result.Add(new DecorationData()
		{
			Id = "small_bush:1",
			SpawnedEntityGuid = Guid.Parse("551ab9c7-574f-4692-be22-6b9430010e22"),
			Radius = mediumRadius,
			BuildingAppeal = x2,
		});
		result.Add(new DecorationData()
		{
			Id = "small_bush:2",
			SpawnedEntityGuid = Guid.Parse("b99f194b-d25e-435e-8763-442605a21f54"),
			Radius = mediumRadius,
			BuildingAppeal = x3,
		});

		// Brasier G1

		result.Add(new DecorationData()
		{
			Id = "brazier:0",
			SpawnedEntityGuid = Guid.Parse("2b6db663-aa4d-46b6-ac2f-5bc01ffab19a"),
			Radius = mediumRadius,
		});
		// Braziers are shifted one level down: brazier:0 leaves BuildingAppeal unset, brazier:1
		// uses x1 and brazier:2 uses x2.
		result.Add(new DecorationData()
		{
			Id = "brazier:1",
			SpawnedEntityGuid = Guid.Parse("253e6389-f085-4472-9306-433aa313f68f"),
			Radius = mediumRadius,
			BuildingAppeal = x1,
		});
		result.Add(new DecorationData()
		{
			Id = "brazier:2",
			SpawnedEntityGuid = Guid.Parse("43666c1f-00e3-4978-a5f3-c04bca0b5be9"),
			Radius = mediumRadius,
			BuildingAppeal = x2,
		});

		// Fire G1
		result.Add(new DecorationData()
		{
			Id = "bonfire:0",
			SpawnedEntityGuid = Guid.Parse("62200422-f8fb-4601-8084-adee2d6a5b81"),
			Radius = mediumRadius,
		});
		// All four bonfires set neither BuildingAppeal nor stat bonuses. They differ only by their
		// GUID.
		result.Add(new DecorationData()
		{
			Id = "bonfire:1",
			SpawnedEntityGuid = Guid.Parse("05c82a2f-7612-4033-bef7-a0233eb9ced1"),
			Radius = mediumRadius,
		});
		result.Add(new DecorationData()
		{
			Id = "bonfire:2",
			SpawnedEntityGuid = Guid.Parse("78175ef5-04f8-4706-ad85-7049ec278370"),
			Radius = mediumRadius,
		});
		result.Add(new DecorationData()
		{
			Id = "bonfire:3",
			SpawnedEntityGuid = Guid.Parse("eb7e659f-757e-45af-9c75-bcbb3dab0d8b"),
			Radius = mediumRadius,
		});

		// Fountain
		result.Add(new DecorationData()
		{
			Id = "fountain:2",
			SpawnedEntityGuid = Guid.Parse("bde4d66e-2628-4048-b100-c1aec2b7b5ba"),
			Radius = pillar,
			BuildingAppeal = x1 * xCastle,
		});
		// The fountain suffix and multiplier differ: fountain:2 uses x1 (6*1 = 6) and fountain:3
		// uses x2 (6*2 = 12).
		result.Add(new DecorationData()
		{
			Id = "fountain:3",
			SpawnedEntityGuid = Guid.Parse("3dfc386c-e9ac-407b-af0c-4cfd5143fc95"),
			Radius = pillar,
			BuildingAppeal = x2 * xCastle,
		});

		// Monument
		result.Add(new DecorationData()
		{
			Id = "monument:0",
			SpawnedEntityGuid = Guid.Parse("a0f78109-162e-4416-80bf-bb330b6a0760"),
			CitizenStatBonuses = new System.Collections.Generic.Dictionary<string, Models.Stats.StatModificationData>()
			{
				{ "Citizen_Expertise", new Models.Stats.StatModificationData()
					{
						Additive = 1,
					}
				},
				{ "Citizen_Efficiency", new Models.Stats.StatModificationData()
					{
						Additive = 1,
					}
				},
			},
			Radius = statueRadius,
		});


		// The monument and the three statues all give +1 Citizen_Expertise and +1
		// Citizen_Efficiency over a 96 radius, without appeal. Each entry builds its own
		// dictionary, so changing one entry's bonuses does not affect another.
		result.Add(new DecorationData()
		{
			Id = "torch_bearer_statue:0",
			SpawnedEntityGuid = Guid.Parse("775cfeb1-b731-46f6-a7cc-f03f4541e948"),
			CitizenStatBonuses = new System.Collections.Generic.Dictionary<string, Models.Stats.StatModificationData>()
			{
				{ "Citizen_Expertise", new Models.Stats.StatModificationData()
					{
						Additive = 1,
					}
				},
				{ "Citizen_Efficiency", new Models.Stats.StatModificationData()
					{
						Additive = 1,
					}
				},
			},
			Radius = statueRadius,
		});

		result.Add(new DecorationData()
		{
			Id = "cyclop_statue:0",
			SpawnedEntityGuid = Guid.Parse("4f893a5a-dd65-4fe4-a8ca-e285f32192c7"),
			CitizenStatBonuses = new System.Collections.Generic.Dictionary<string, Models.Stats.StatModificationData>()
			{
				{ "Citizen_Expertise", new Models.Stats.StatModificationData()
					{
						Additive = 1,
					}
				},
				{ "Citizen_Efficiency", new Models.Stats.StatModificationData()
					{
						Additive = 1,
					}
				},
			},
			Radius = statueRadius,
		});

		result.Add(new DecorationData()
		{
			Id = "vulcan_statue:0",
			SpawnedEntityGuid = Guid.Parse("26c2eb60-ef02-4668-9d73-a37229e52d4d"),
			CitizenStatBonuses = new System.Collections.Generic.Dictionary<string, Models.Stats.StatModificationData>()
			{
				{ "Citizen_Expertise", new Models.Stats.StatModificationData()
					{
						Additive = 1,
					}
				},
				{ "Citizen_Efficiency", new Models.Stats.StatModificationData()
					{
						Additive = 1,
					}
				},
			},
			Radius = statueRadius,
		});

		// Entries are returned in the order they were added above.
		return result;
	}
}
