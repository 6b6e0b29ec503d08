namespace ObteRa.SimulationModels;

public enum TradeRouteCancelStatus
{
    /// <summary>
    /// Error values record why a route stopped, apart from a user cancelling it.
    /// </summary>
    NotCancelled,
    CancelledByUser,

    ErrorInvalidCitizen,
    ErrorHomeTradingPost,
    ErrorDestinationTradingPost,
    ErrorInitializing,

    // The same reasons under the names that the client uses.
    None = NotCancelled,
    Active = NotCancelled,
    ManualCancel = CancelledByUser,
    CitizenMissing = ErrorInvalidCitizen,
    BuildingMissing = ErrorHomeTradingPost,
    VehicleMissing = ErrorDestinationTradingPost,
    RouteFailure = ErrorInitializing,
}
