/*
 * Sets one route's state by id: status, cancel status, timer, calculated route time and fulfilled
 * units, plus an optional inventory id and an optional resource storage id.
 */
using ObteRa.SimulationModels;

namespace ObteRa.MessageModels.TradeRoutes;

public class UpdateTradeRouteMessage
{
    public Guid TradeRouteId;
    public TradeRouteStatus Status;
    public TradeRouteCancelStatus CancelStatus;
    public float Timer;
    public float CalculatedRouteTime;
    public int FulfilledUnits;
    public Guid? AssociatedInventoryId;
    public Guid? AssociatedResourceStorageId;
}
