using Shared.Models.Items;
using Shared.Text;

namespace Shared.Messages;

/// <summary>
/// Request for a new inventory; a null NewId lets the receiver pick one.
/// </summary>
public class CreateNewInventoryMessage
{
    public Guid? NewId;
    public StringId NameId;
    public int InventorySize;
    public InventoryType InventoryType;
    public ItemFlag FilteredItemFlags;
    public ulong? Money;
    public Guid? OwnerEntityId;
    /// <summary>
    /// The items the inventory starts with, slot by slot; null starts it empty.
    /// </summary>
    public ItemInstanceModel?[]? Items;
}
