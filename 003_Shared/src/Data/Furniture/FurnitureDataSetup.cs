/*
 * Builds the game's furniture table as a list of FurnitureData records. SetupFurniture makes one
 * FurnitureSetupState and one shared WorkRecipeBuilder, then calls AddFurniture once per piece.
 * Each call turns its entities into rotations, copies the placement settings and, when a recipe is
 * given, converts it to a FurnitureRecipe before appending to state.list. The OnEveryRow, Range,
 * Options and Random helpers build int arrays of the kind passed as style options, and
 * AddFurnitureWithRotations takes fully formed rotations instead of building them.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Shared.Constants;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data.Furniture;

#pragma warning disable SA1202

public static partial class FurnitureDataSetup
{
	/// <summary>
	/// The furniture table, in its plainest form: the bed, the leather bedroll and the placeable
	/// chest (the entities of their constructions), each in two styles (its first two frames),
	/// placed on the floor anywhere and made at a carpenter from the start, for nothing.
	/// </summary>
	public static List<FurnitureData> SetupFurniture()
	{
		// Both lists start empty: rotationsReUseList is scratch space that each AddFurniture call
		// clears, and list collects the results returned below.
		var state = new FurnitureSetupState { rotationsReUseList = [], list = [] };
		// A struct, so each AddFurniture call receives its own copy of the builder, while the
		// empty cost arrays inside are shared by reference across all three recipes.
		WorkRecipeBuilder recipe = WorkRecipe(BuildingTypeIds.Carpenter, 0, [], [], true, null);
		// One entity with a zero sprite origin yields one rotation, and style options [0, 1]
		// become two single-frame styles through Options.
		AddFurniture("bed", "Bed", null, [(Guid.Parse("d49fde53-18e7-48af-a747-dcbf49d54ee3"), Vector2.Zero)], ["bed"], [0, 1], recipe,
			FurnitureData.FurniturePlacementStyle.Floor, FurnitureData.FurniturePlacementCriteria.Anywhere, false, false, false, true, ref state);
		AddFurniture("leather_bed", "Leather Bedroll", null, [(Guid.Parse("7c17463d-c1b5-45ed-93c1-e6fd273140bb"), Vector2.Zero)], ["bed"], [0, 1], recipe,
			FurnitureData.FurniturePlacementStyle.Floor, FurnitureData.FurniturePlacementCriteria.Anywhere, false, false, false, true, ref state);
		AddFurniture("placeable_chest", "Chest", null, [(EntityIds.Chest, Vector2.Zero)], ["chest"], [0, 1], recipe,
			FurnitureData.FurniturePlacementStyle.Floor, FurnitureData.FurniturePlacementCriteria.Anywhere, false, false, false, true, ref state);
		return state.list;
	}

	/// <summary>
	/// Holds recipe settings until AddFurniture maps them onto FurnitureData.FurnitureRecipe;
	/// BuildingTypeId and RequiredLevel are required members, so any initializer must set them.
	/// </summary>
	private struct WorkRecipeBuilder
	{
		public required string BuildingTypeId;
		public required int RequiredLevel;
		public string? RequiredBiomeCategoryId;
		public bool UnlockedByDefault;
		public ItemAmount[] ItemCosts;
		public ResourceAmount[] ResourceCosts;
	}

	private static WorkRecipeBuilder WorkRecipe(string buildingTypeId, int requiredLevel, ItemAmount[] itemCosts, ResourceAmount[] resourceCosts, bool unlockedByDefault, string? requiredBiome)
	{
		var workRecipe = new WorkRecipeBuilder
		{
			BuildingTypeId = buildingTypeId,
			RequiredLevel = requiredLevel,
			RequiredBiomeCategoryId = requiredBiome,
			ItemCosts = itemCosts,
			ResourceCosts = resourceCosts,
			UnlockedByDefault = unlockedByDefault,
		};
		return workRecipe;
	}

	/// <summary>
	/// Repeats column indices on each row of a grid, row by row: columns 4, rows 2 and indices [1,
	/// 3] give [1, 3, 5, 7].
	/// </summary>
	private static int[] OnEveryRow(int columns, int rows, int[] indices)
	{
		var result = new int[indices.Length * rows];
		for (var row = 0; row < rows; row++)
		{
			for (var index = 0; index < indices.Length; index++)
			{
				result[index + (indices.Length * row)] = indices[index] + (row * columns);
			}
		}

		return result;
	}

	/// <summary>
	/// Both ends of each range are inclusive here, unlike C# slicing, so columns 4, rows 2 and
	/// ranges [0..1] give [0, 1, 4, 5]. Start and End are read through Value, so a from-end index
	/// such as ^1 counts as 1.
	/// </summary>
	private static int[] OnEveryRow(int columns, int rows, System.Range[] ranges)
	{
		var result = new List<int>();

		for (var row = 0; row < rows; row++)
		{
			for (var rangeIndex = 0; rangeIndex < ranges.Length; rangeIndex++)
			{
				var range = ranges[rangeIndex];
				var x = range.Start.Value;
				while (x <= range.End.Value)
				{
					result.Add(x + (row * columns));
					x++;
				}
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// Lists every index for all rows first, then every range for all rows, so the output is not
	/// grouped by row: columns 4, rows 2, indices [0] and ranges [2..3] give [0, 4, 2, 3, 6, 7].
	/// </summary>
	private static int[] OnEveryRow(int columns, int rows, int[] indices, System.Range[] ranges)
	{
		var result = new List<int>();

		for (var row = 0; row < rows; row++)
		{
			for (var index = 0; index < indices.Length; index++)
			{
				result.Add(indices[index] + (row * columns));
			}
		}

		for (var row = 0; row < rows; row++)
		{
			for (var rangeIndex = 0; rangeIndex < ranges.Length; rangeIndex++)
			{
				var range = ranges[rangeIndex];
				var x = range.Start.Value;
				while (x <= range.End.Value)
				{
					result.Add(x + (row * columns));
					x++;
				}
			}
		}

		return result.ToArray();
	}

	/// <summary>
	/// Inclusive on both ends: Range(2, 4) is [2, 3, 4]. A max one below min gives an empty array,
	/// and anything lower makes a negative length, which throws OverflowException.
	/// </summary>
	private static int[] Range(int min, int max)
	{
		var result = new int[max - min + 1];
		var index = 0;
		for (var x = min; x <= max; x++)
		{
			result[index++] = x;
		}

		return result;
	}

	/// <summary>
	/// LayoutKind.Auto lets the runtime order the fields; the struct is passed by ref so each call
	/// works on the caller's instance rather than a copy.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	private struct FurnitureSetupState
	{
		public List<(Guid EntityGuid, Vector2 SpriteOrigin, int[][] StyleOptions, bool IsSecondaryFurniture)[]> rotationsReUseList;
		public List<FurnitureData> list;
	}

	private static void AddFurniture(string id, StringId nameKey, StringId? descriptionKey, (Guid EntityGuid, Vector2 SpriteOrigin)[] entityIds, string[] tags, int[] styleOptions, WorkRecipeBuilder? workRecipe, FurnitureData.FurniturePlacementStyle placementStyle, FurnitureData.FurniturePlacementCriteria placementCriteria, bool flatTop, bool flatSide, bool snapToGrid, [Optional, DefaultParameterValue(false)] bool allFramesAreThisFurniture, ref FurnitureSetupState state)
	{
		// The scratch list is cleared on each call and copied out by ToArray below, so later calls
		// don't alter rotations already stored.
		state.rotationsReUseList.Clear();
		foreach (var (entity, origin) in entityIds)
		{
			// Each entity becomes its own rotation holding a single, non-secondary entry, with
			// every style option as a one-frame style.
			state.rotationsReUseList.Add(
			[
				(entity, origin, Options(styleOptions), false),
			]);
		}

		var data = new FurnitureData
		{
			Id = id,
			DisplayNameKey = nameKey,
			DescriptionKey = descriptionKey,
			Rotations = state.rotationsReUseList.ToArray(),
			Tags = tags,
			PlacementStyle = placementStyle,
			PlacementCriteria = placementCriteria,
			FurnitureCanBePlacedOnTop = flatTop,
			FurnitureCanBePlacedOnSide = flatSide,
			SnapToGrid = snapToGrid,
			AllFramesOfThisEntityAreThisFurniture = allFramesAreThisFurniture,
		};

		if (workRecipe.HasValue)
		{
			var workRecipeResolved = workRecipe.GetValueOrDefault();
			data.Recipe = new FurnitureData.FurnitureRecipe
			{
				BuildingTypeId = workRecipeResolved.BuildingTypeId,
				LevelRequirement = workRecipeResolved.RequiredLevel,
				RequiredBiomeCategoryId = workRecipeResolved.RequiredBiomeCategoryId,
				ResourceAmounts = workRecipeResolved.ResourceCosts,
				ItemIngredients = workRecipeResolved.ItemCosts,
				UnlockedByDefault = workRecipeResolved.UnlockedByDefault,
			};
		}

		state.list.Add(data);
	}

	/// <summary>
	/// Wraps each value in its own array, so [0, 1] becomes [[0], [1]].
	/// </summary>
	private static int[][] Options(int[] values)
	{
		var result = new int[values.Length][];
		for (var index = 0; index < values.Length; index++)
		{
			result[index] = [values[index]];
		}

		return result;
	}

	/// <summary>
	/// Flattens groups into one-frame options, so [[0, 1], [2]] becomes [[0], [1], [2]].
	/// </summary>
	private static int[][] Options(int[][] values)
	{
		var count = 0;
		for (var i = 0; i < values.Length; i++)
		{
			count += values[i].Length;
		}

		var result = new int[count][];
		var index = 0;
		for (var i = 0; i < values.Length; i++)
		{
			for (var j = 0; j < values[i].Length; j++)
			{
				result[index++] = [values[i][j]];
			}
		}

		return result;
	}

	/// <summary>
	/// Returns the given array itself. Calls with one to four separate arguments bind to the fixed
	/// overloads below, which each build a new array.
	/// </summary>
	private static int[] Random(params int[] options)
	{
		return options;
	}

	private static int[] Random(int a)
	{
		return [a];
	}

	private static int[] Random(int a, int b)
	{
		return [a, b];
	}

	private static int[] Random(int a, int b, int c)
	{
		return [a, b, c];
	}

	private static int[] Random(int a, int b, int c, int d)
	{
		return [a, b, c, d];
	}

	/// <summary>
	/// Like AddFurniture, but it stores the rotations as passed, without the scratch list, and also
	/// keeps an optional manual style order view.
	/// </summary>
	private static void AddFurnitureWithRotations(string id, StringId nameKey, StringId? descriptionKey, (Guid entityId, Vector2 origin, int[][] styles, bool isSecondary)[][] rotations, string[] tags, WorkRecipeBuilder? workRecipe, FurnitureData.FurniturePlacementStyle placementStyle, FurnitureData.FurniturePlacementCriteria placementCriteria, bool flatTop, bool flatSide, bool snapToGrid, [Optional, DefaultParameterValue(false)] bool allFramesAreThisFurniture, [Optional, DefaultParameterValue(null)] (int X, int Y, int order)[][]? manualStyleViewOverride, ref FurnitureSetupState state)
	{
		var data = new FurnitureData
		{
			Id = id,
			DisplayNameKey = nameKey,
			DescriptionKey = descriptionKey,
			Rotations = rotations,
			Tags = tags,
			PlacementStyle = placementStyle,
			PlacementCriteria = placementCriteria,
			FurnitureCanBePlacedOnTop = flatTop,
			FurnitureCanBePlacedOnSide = flatSide,
			SnapToGrid = snapToGrid,
			AllFramesOfThisEntityAreThisFurniture = allFramesAreThisFurniture,
			ManualStyleOrderView = manualStyleViewOverride,
		};

		if (workRecipe.HasValue)
		{
			var workRecipeResolved = workRecipe.GetValueOrDefault();
			data.Recipe = new FurnitureData.FurnitureRecipe
			{
				BuildingTypeId = workRecipeResolved.BuildingTypeId,
				LevelRequirement = workRecipeResolved.RequiredLevel,
				RequiredBiomeCategoryId = workRecipeResolved.RequiredBiomeCategoryId,
				ResourceAmounts = workRecipeResolved.ResourceCosts,
				ItemIngredients = workRecipeResolved.ItemCosts,
				UnlockedByDefault = workRecipeResolved.UnlockedByDefault,
			};
		}

		state.list.Add(data);
	}
}
