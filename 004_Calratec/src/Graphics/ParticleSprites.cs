using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.Graphics;

/// <summary>
/// The sheets of the particles the game makes in code: score digits (frame n is the digit n),
/// the spinning blob and its spin, and the healing cross.
/// </summary>
public static class ParticleSprites
{
    public static readonly SpriteSheet Score = Content.SpriteSheet("media/particles/score", 8, 8);
    public static readonly SpriteSheet Blobspin = Content.SpriteSheet("media/particles/blobspin", 8, 8);
    public static readonly SpriteSheet Health2 = Content.SpriteSheet("media/particles/health2", 16, 16);

    /// <summary>
    /// Every frame of the blob's row in turn, looping.
    /// </summary>
    public static readonly FrameAnimation BlobspinAnim = new(Enumerable.Range(0, Math.Max(1, Blobspin.ColumnCount)).ToArray(), 0.08f);
}
