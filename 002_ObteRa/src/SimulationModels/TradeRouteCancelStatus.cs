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
}
