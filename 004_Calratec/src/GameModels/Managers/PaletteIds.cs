/*
 * Lowercase string ids for nine palettes; Skin, Fabric, Leather, Metal, Details, Eyes and Weapon
 * share names with the row-number classes beside them.
 */
namespace Calratec.GameModels.Managers;

public static class PaletteIds
{
    public const string Skin = "skin";
    public const string Fabric = "fabric";
    public const string Leather = "leather";
    public const string Metal = "metal";
    public const string Details = "details";
    public const string Eyes = "eyes";
    public const string Hair = "hair";
    public const string Wood = "wood";
    public const string Weapon = "weapon";
}
