/*
 * Holds a crafting station's id, translatable name and optional icon id; Id defaults to an empty
 * string.
 */
using Shared.Text;

namespace Shared.Models.Crafting;

public class CraftingStationData
{
    public string Id = string.Empty;
    public StringId Name;
    public string? IconId;
}
