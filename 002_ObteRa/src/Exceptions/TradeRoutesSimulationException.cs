namespace ObteRa.Exceptions;

/// <summary>
/// Thrown when a trade route's simulation finds the route in a state its stage cannot be in.
/// </summary>
public class TradeRoutesSimulationException(string message) : Exception(message);
