using Shared.Models.Items;

namespace Shared.Models.TradeRoutes;

/// <summary>
/// Struct with required members; an empty ratio array differs from a null one, and only the empty
/// one is a valid value.
/// </summary>
public struct TradeRouteArgs
{
    public required Guid NewId;
    public required Guid HomeTradingPostId;
    public required Guid DestinationTradingPostId;
    public required ItemAmount[] SendItemRatio;
    public required ItemAmount[] ReceiveItemRatio;
    public required ResourceAmount[] SendResourceRatio;
    public required ResourceAmount[] ReceiveResourceRatio;
    public required Guid CitizenId;
    public required bool IsRepeating;
    
    /// <summary>
    /// Attention: Overridden by ReserveRatio!
    /// </summary>
    public int HomeReserveUnitAmount;
    /// <summary>
    /// Attention: Ignored if the destination is a wallet!
    /// </summary>
    public int DestinationReserveUnitAmount;
    /// <summary>
    /// Unit amounts default to zero when not set; there is no required marker on them.
    /// </summary>
    public int SingleRouteUnitAmount;
}
