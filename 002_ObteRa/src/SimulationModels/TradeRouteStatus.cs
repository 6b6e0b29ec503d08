namespace ObteRa.SimulationModels;

public enum TradeRouteStatus
{
    /// <summary>
    /// Immediately after creating one
    /// </summary>
    Initializing,
    /// <summary>
    /// Loading, travel and unloading run in this order; the cancelled states dump all cargo at one
    /// end.
    /// </summary>
    WaitingToLoadAtHome,
    TravellingToDestination,
    WaitingToUnloadAtDestination,
    WaitingToLoadAtDestination,
    TravellingToHome,
    WaitingToUnloadAtHome,

    Cancelled_DumpEverythingAtHome,
    Cancelled_DumpEverythingAtDestination,

    /// <summary>
    /// Used when deleting citizen, trying to order this has same effect as cancelling
    /// </summary>
    Deleting,

    // The same states under the names that the client's trade route views use.
    None = Initializing,
    FindingDestination = WaitingToLoadAtHome,
    SearchingForShipmentToDestination = TravellingToDestination,
    MovingToLocalStorage = WaitingToUnloadAtDestination,
    SearchingForShipmentBack = WaitingToLoadAtDestination,
    ReturnToSource = TravellingToHome,
    StayingInLocalStorage = WaitingToUnloadAtHome,
    WaitingToUnloadAtSource = Cancelled_DumpEverythingAtHome,
    InactiveMissingStock = Cancelled_DumpEverythingAtHome,
    WaitingToUnloadAtLastDestination = Cancelled_DumpEverythingAtDestination,
    InactiveMissingSpace = Cancelled_DumpEverythingAtDestination,
    Disposing = Deleting,
    SearchingForShipmentToSource = Deleting,
    // The waiting states in which a repeating route can't be cancelled.
    AwaitingInventory = WaitingToLoadAtHome, AwaitingReceivingInventory = WaitingToUnloadAtDestination, AwaitingGoingHome = WaitingToLoadAtDestination,
}
