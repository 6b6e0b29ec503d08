/*
 * Plain exception type that adds only its own type and a message constructor to Exception.
 */
using Shared.Inventory.DeltaModels;
using Shared.Interfaces;
using Shared.Models.Items;

namespace Shared.Inventory.Exceptions;

public class InventoryApplyException : Exception
{
    public InventoryApplyException(string message)
        : base(message)
    {
    }
}
