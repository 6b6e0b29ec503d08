namespace Calratec.CandideUI.Containers;

/// <summary>
/// Determines which window graphic the panel will use.
/// Notice: Make sure the enums equals the sprite sheet sprite numbers!
/// </summary>
public enum WindowGraphics
{
    /// <summary>
    /// The values map to sprite frames: None = 0, Standard = 1, Dark = 2. Reordering changes which
    /// frame is drawn.
    /// </summary>
    None,
    Standard,
    Dark
}
