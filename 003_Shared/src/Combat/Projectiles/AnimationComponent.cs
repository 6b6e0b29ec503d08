/*
 * Holds a FrameAnimation and a double TimeScale for a projectile.
 */
using DorleZa.Shared.Graphics;

namespace Shared.Combat.Projectiles;

public struct AnimationComponent
{
    public FrameAnimation FrameAnimation;
    public double TimeScale;
}
