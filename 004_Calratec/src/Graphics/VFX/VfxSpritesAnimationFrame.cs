namespace DorleZa.Shared.Models.VFX;

public class VfxSpritesAnimationFrame
{
    /// <summary>
    /// How long the frame shows, in VFX frames (1/60 s each).
    /// </summary>
    public int Duration;

    public VfxSpritesAnimationSprite[]? Sprites;

    /// <summary>
    /// Flashes the animation's target entity when the frame starts.
    /// </summary>
    public VfxFlashModel? Flash;
}
