/*
 * Holds the identifiers of a character's main, equipment, secondary equipment and trash
 * inventories.
 */
using System.Text.Json.Serialization;
using Shared.Models.Items;

namespace Shared.Models.Player;

public struct CharacterInventoryModel
{
    public Guid InventoryId;
    public Guid EquipmentInventoryId;
    public Guid SecondaryEquipmentInventoryId;
    public Guid TrashId;
}
