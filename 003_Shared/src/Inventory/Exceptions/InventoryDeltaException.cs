/*
 * Plain exception type, thrown by DeltaTransaction and its bridge when planning inventory moves
 * reaches an impossible state.
 */
using Shared.Inventory.DeltaModels;
using Shared.Interfaces;
using Shared.Models.Items;

namespace Shared.Inventory.Exceptions;

public class InventoryDeltaException : Exception
{
    public InventoryDeltaException(string message)
        : base(message)
    {
    }
}
