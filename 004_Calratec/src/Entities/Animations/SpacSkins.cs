namespace DorleZa.Shared.Models.SpritesAnimationCollections;

/// <summary>
/// The skins drawn over a spac: for each sprite tag, the layers drawn in order in place of (or over,
/// see SpacSkin.HideBase) the spac's own sprite with that tag.
/// </summary>
public class SpacSkins
{
    public readonly Dictionary<int, List<SpacSkin>> Skins = new();

    /// <summary>
    /// Leaves out the skin layers of the tool tag (8), as when the hands are busy.
    /// </summary>
    public bool HideTools;
}
