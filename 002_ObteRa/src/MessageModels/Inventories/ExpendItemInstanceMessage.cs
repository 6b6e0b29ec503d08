namespace ObteRa.MessageModels.Inventories;

/// <summary>
/// Uses up an amount of an item's stack.
/// </summary>
public class ExpendItemInstanceMessage
{
    public Guid ItemInstanceId;
    public int Amount;
}
