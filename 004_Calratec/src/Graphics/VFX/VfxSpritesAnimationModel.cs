using DorleZa.Shared.Graphics;

namespace DorleZa.Shared.Models.VFX;

/// <summary>
/// A sprite effect: frames that each show some sprites from the sheets, for a number of VFX
/// frames (1/60 s each).
/// </summary>
public class VfxSpritesAnimationModel
{
    public string Id;
    public SpriteSheet[] SpriteSheets;
    public VfxSpritesAnimationFrame[] Frames;
}
