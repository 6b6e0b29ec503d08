namespace ObteRa.ServerManagers;

public enum TradeRouteResult
{
    /// <summary>
    /// Failures are split by cause: general, citizen, or bad arguments.
    /// </summary>
    Success,
    Error,
    CitizenError,
    InvalidArguments,
    // The same values under the names that the client uses.
    ErrorDataNotFound = Error,
    ErrorBadCitizenAssignment = CitizenError,
    ErrorInvalidRequest = InvalidArguments
}
