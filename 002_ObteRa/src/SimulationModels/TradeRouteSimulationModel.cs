using Microsoft.Xna.Framework;
using Shared.Models.TradeRoutes;

namespace ObteRa.SimulationModels;

/// <summary>
/// A trade route in the server's game state: the route as it was made (TradeRouteInstance) and its
/// progress, which the clients receive with it and in UpdateTradeRouteMessage.
/// </summary>
public class TradeRouteSimulationModel
{
    public TradeRouteInstance TradeRouteInstance = null!;
    public TradeRouteStatus Status;
    public TradeRouteCancelStatus CancelStatus;
    public float Timer;
    public float CalculatedRouteTime;
    public int FulfilledUnits;
    public int FailCounter;
    public Guid? AssociatedInventoryId;
    public Guid? AssociatedResourceStorageId;
    public Vector2 HomeWorldLocation;
    public Vector2 DestinationWorldLocation;

    public bool IsCancelled => CancelStatus != TradeRouteCancelStatus.NotCancelled;

    /// <summary>
    /// One-off routes can always be cancelled; repeating routes cannot while they wait to load or
    /// unload.
    /// </summary>
    public bool IsCancellable()
    {
        if (TradeRouteInstance.IsRepeating)
        {
            switch (Status)
            {
                case TradeRouteStatus.AwaitingInventory:
                case TradeRouteStatus.AwaitingGoingHome:
                case TradeRouteStatus.AwaitingReceivingInventory:
                    return false;
            }
        }
        return true;
    }
}
