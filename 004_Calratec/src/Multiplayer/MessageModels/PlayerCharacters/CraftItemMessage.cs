namespace ObteRa.MessageModels.PlayerCharacters;

public class CraftItemMessage
{
    public string CraftingRecipeId;
    public Guid PlayerCharacterId;
    public int CraftAmount;
    public int? SlotIndex;
    public float DropOnGroundDirection;
}
