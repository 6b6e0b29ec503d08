namespace ObteRa.Data.DataModels;

/// <summary>
/// What a crop grows into, which decides how it is harvested.
/// </summary>
public enum CropType
{
    Plant,
    Mushroom,
    Flower,
    FruitTree,
    Tree,
}
