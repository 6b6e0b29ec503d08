/*
 * Builds a detached snapshot of an inventory in which each slot becomes a value-type record of
 * item id, stack count and stack limit, and the money field is copied over. Changing the snapshot
 * does not touch the source ItemInstanceModel objects. SetStack keeps a slot's Empty flag in step
 * with its count.
 */
namespace Shared.Models.Items;

public struct TempInventorySlot
{
    /// <summary>
    /// Empty and Stack have private setters, so code outside this struct can change them only
    /// through SetStack.
    /// </summary>
    public bool Empty { get; private set; } = true;
    public string ItemId = string.Empty;
    public int Stack { get; private set; } = 0;
    public int MaxStackSize = int.MaxValue;

    public TempInventorySlot()
    {
    }

    /// <summary>
    /// A count of 0 marks the slot empty, a positive count marks it filled, and a negative count
    /// throws. ItemId and MaxStackSize are left unchanged.
    /// </summary>
    public void SetStack(int stack)
    {
        Stack = stack;
        if (stack == 0)
        {
            Empty = true;
        }
        else if (stack < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(stack));
        }
        else
        {
            Empty = false;
        }
    }

    public static TempInventorySlot[] FromInventorySlots(ItemInstanceModel?[] inventorySlots)
    {
        // Array elements are zero-initialised rather than built by the parameterless constructor,
        // so the field initialisers do not run. An empty slot therefore keeps a null ItemId and a
        // MaxStackSize of 0.
        TempInventorySlot[] tempInventorySlots = new TempInventorySlot[inventorySlots.Length];
        for (int i = 0; i < inventorySlots.Length; i++)
        {
            ItemInstanceModel? slot = inventorySlots[i];
            if (slot == null)
            {
                tempInventorySlots[i].Empty = true;
            }
            else
            {
                tempInventorySlots[i].Empty = false;
                tempInventorySlots[i].ItemId = slot.Data.Id;
                tempInventorySlots[i].MaxStackSize = slot.Data.MaxStackSize;
                tempInventorySlots[i].Stack = slot.StackCount;
            }
        }

        return tempInventorySlots;
    }
}

public class TempInventory
{
    public required TempInventorySlot[] TempInventorySlots;
    public required ulong? Money;

    /// <summary>
    /// Money is copied as it is, so a null money field in the source stays null here.
    /// </summary>
    public static TempInventory FromInventory(SharedInventoryModel inventory)
    {
        return new TempInventory
        {
            TempInventorySlots = TempInventorySlot.FromInventorySlots(inventory.InventorySlots),
            Money = inventory.Money
        };
    }
}
