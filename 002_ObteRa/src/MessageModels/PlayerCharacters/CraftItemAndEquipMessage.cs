/*
 * Message data: a recipe id, a player character, a craft amount and a target slot.
 */
namespace ObteRa.MessageModels.PlayerCharacters;

public class CraftItemAndEquipMessage
{
    public string CraftingRecipeId;
    public Guid PlayerCharacterId;
    public int CraftAmount;
    public int TargetSlotIndex;
}
