/*
 * Response data carrying an entity id with its main, equipment, secondary equipment and trash
 * inventory models.
 */
using Shared.Models.Items;

namespace ObteRa.MessageModels.PlayerCharacters;

public class GetCharacterInventoryResponse
{
    public Guid EntityId;
    public SharedInventoryModel InventoryModel;
    public SharedInventoryModel EquipmentInventoryModel;
    public SharedInventoryModel SecondaryEquipmentInventoryModel;
    public SharedInventoryModel TrashInventoryModel;
}
