namespace ObteRa.ServerManagers;

public enum TradeRouteResult
{
    /// <summary>
    /// Failures are split by cause: general, citizen, or bad arguments.
    /// </summary>
    Success,
    Error,
    CitizenError,
    InvalidArguments
}
