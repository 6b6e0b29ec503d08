namespace Shared.Data;

/// <summary>
/// sbyte backing, so only seven bits can be used.
/// </summary>
[Flags]
public enum GroundTileFlags : sbyte
{
    None = 0,
    Road = 1 << 0,
    DirtBased = 1 << 1,
    // The client's construction checks: soil plots build on dirt-based ground, paved
    // constructions on roads.
    CanBuild = DirtBased,
    CanPaveBuild = Road,
    // The server's name for the grounds any dirt crop grows on.
    CanPlantAnyDirtCrop = DirtBased
}
