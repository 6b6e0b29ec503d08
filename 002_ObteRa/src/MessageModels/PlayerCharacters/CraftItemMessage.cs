namespace ObteRa.MessageModels.PlayerCharacters;

public class CraftItemMessage
{
    public string CraftingRecipeId;
    public Guid PlayerCharacterId;
    public int CraftAmount;
    public int? SlotIndex;
    /// <summary>
    /// Set when the crafted item is dropped on the ground that way instead of stored.
    /// </summary>
    public float? DropOnGroundDirection;
}
