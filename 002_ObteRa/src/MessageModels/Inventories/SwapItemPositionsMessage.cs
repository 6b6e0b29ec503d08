namespace ObteRa.MessageModels.Inventories;

/// <summary>
/// Asks for two inventory slots to trade places (an equip or unequip moves the item this way).
/// Its slots are not read anywhere yet.
/// </summary>
public class SwapItemPositionsMessage
{
}

/// <summary>
/// Several such swaps at once.
/// </summary>
public class SwapManyItemPositionsMessage
{
}
