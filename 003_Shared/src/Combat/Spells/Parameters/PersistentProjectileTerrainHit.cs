namespace Shared.Combat.Spells.Parameters;

/// <summary>
/// Hit look used when a persistent projectile strikes terrain.
/// </summary>
public struct PersistentProjectileTerrainHit
{
    public bool UseProjectileSprite; // Will use the projectile sprite and the animation frames from there
    public string SpriteSheet;
    public int SpriteSheetFrameWidth;
    public int SpriteSheetFrameHeight;

    public bool HasAnimation;
    /// <summary>
    /// Used only when HasAnimation is set.
    /// </summary>
    public int[] AnimationFrames;
    public float AnimationSecondsPerFrame;
    public bool PlayBallistaHitVfx;
}
