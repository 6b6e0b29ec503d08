namespace DorleZa.Shared.Models.Particle.SpawnArea;

public enum RectanglePositioning
{
    /// <summary>
    /// None is zero and therefore the default positioning value.
    /// </summary>
    None,
    Center,
    CenterFloorZ,
    // The same positions under the names that the client uses.
    Centered = Center,
    Volume = Center,
    BottomMiddle = CenterFloorZ
}
