using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models.VFX;

/// <summary>
/// A flash of colour on an entity, for Duration VFX frames (1/60 s each); it fades out unless
/// NoFading is set.
/// </summary>
public class VfxFlashModel
{
    public Vector4 Color;
    public int Duration;
    public bool NoFading;
}
