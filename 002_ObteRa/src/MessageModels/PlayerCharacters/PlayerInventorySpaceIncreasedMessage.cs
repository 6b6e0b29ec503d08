/*
 * Message data: a flag name, its new value and the new inventory.
 */
using Shared.Models.Items;

namespace ObteRa.MessageModels.PlayerCharacters;

public class PlayerInventorySpaceIncreasedMessage
{
    public string FlagName;
    public float NewFlagValue;
    public SharedInventoryModel NewInventory;
}
