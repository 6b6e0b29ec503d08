using Shared.Models.Construction;

namespace Shared.Models.Items;

/// <summary>
/// Amounts of items by item id, summed as construction materials are.
/// </summary>
public class ItemMaterialsAggregate : ConstructionMaterialsAggregate
{
}
