/*
 * Plain data for one trade route between two towns' trading posts, with the ratios to send and
 * receive and the assigned citizen; members marked required must be set when the object is
 * created.
 */
using System;
using Shared.Models.Citizens;
using Shared.Models.Items;

namespace Shared.Models.TradeRoutes;

public class TradeRouteInstance
{
    public required Guid Id;
    public required Guid HomeTownId;
    public required Guid HomeTradingPostId;
    public required Guid DestinationTownId;
    public required Guid DestinationTradingPostId;
    public required ItemAmount[] SendItemRatios;
    public required ItemAmount[] ReceiveItemRatios;
    public required ResourceAmount[] SendResourceRatios;
    public required ResourceAmount[] ReceiveResourceRatios;
    public bool IsRepeating;
    public required int UnitAmount;
    /// <summary>
    /// A const, so its value is compiled into any code that reads it.
    /// </summary>
    public const int MaxUnitAmount = 9;
    public required Guid CitizenId;
    public int RepeatingHomeReserveUnitAmount;
    public int RepeatingDestinationReserveUnitAmount;
}
