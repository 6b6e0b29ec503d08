/*
 * Response data carrying a single shared inventory model.
 */
using Shared.Models.Items;

namespace ObteRa.MessageModels.Inventories;

public class GetSimpleInventoryResponse
{
    public SharedInventoryModel Model;
}
