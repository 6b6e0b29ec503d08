namespace ObteRa.Exceptions;

/// <summary>
/// Thrown by the world generator when it was asked to stop (WorldGeneratorContext.StopGenerating),
/// to leave the generation wherever it is.
/// </summary>
public class WorldGeneratorStopException() : Exception("The world generation was stopped.");
