using System;
using Microsoft.Xna.Framework;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data.Furniture;

public class FurnitureData
{
    public required string Id;
    public StringId DisplayNameKey;
    public StringId? DescriptionKey;
    /// <summary>
    /// Indexed [rotation][style]. Each tuple holds an entity base id, a Vector2, and frame groups
    /// indexed [frameOrder][], plus a bool. The lookup code reads only the Guid and the int[][].
    /// </summary>
    public required (Guid BasePrefabGuid, Vector2, int[][] Styles, bool)[][] Rotations;
    public required string[] Tags;
    public FurniturePlacementStyle PlacementStyle;
    public FurniturePlacementCriteria PlacementCriteria;
    
    public bool FurnitureCanBePlacedOnTop;
    public bool FurnitureCanBePlacedOnSide;

    // Instead of allowing player to move the furniture pixel by pixel, the furniture will snap to the grid.
    public bool SnapToGrid;

    // Set to true if all of the frames associated with the entity are furniture. Or set to false if not. If false ManualStyleOrder must be specified. 
    public bool AllFramesOfThisEntityAreThisFurniture;

    // (rotation, style, frame order)[][] Only used if AllFramesOfThisEntityAreThisFurniture is false.
    public (int, int, int)[][]? ManualStyleOrderView;
    
    // If null, the furniture is not constructible.
    public FurnitureRecipe? Recipe;

    public enum FurniturePlacementStyle
    {
        Floor,
        Wall,
        OnTop,
        OnSide,
        // The same values under the names that the client uses.
        Shelf = OnTop,
        WallmountedShelf = OnSide
    }

    public enum FurniturePlacementCriteria
    {
        Anywhere,
        OnlyInside,
        OnlyOutside,
        // The same values under the names that the client uses.
        Any = Anywhere,
        Interior = OnlyInside,
        InteriorOnly = OnlyInside,
        Exterior = OnlyOutside,
        ExteriorOnly = OnlyOutside
    }

    public struct FurnitureRecipe
    {
        /// <summary>
        /// LevelRequirement is required, and RequiredBiomeCategoryId may be null.
        /// </summary>
        public required string BuildingTypeId;
        public required int LevelRequirement;
        public string? RequiredBiomeCategoryId;
        public bool UnlockedByDefault;
        public ItemAmount[] ItemIngredients;
        public ResourceAmount[] ResourceAmounts;
    }
}
