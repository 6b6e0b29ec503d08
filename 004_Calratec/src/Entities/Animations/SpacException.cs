namespace Calratec.Entities.Animations;

/// <summary>
/// A spac that an animation asks for cannot be played (it is missing from the database).
/// </summary>
public class SpacException(string message) : Exception(message);
