/*
 * Frame animation with time scale, a remove-on-finish flag and movement-driven animation.
 */
using DorleZa.Shared.Graphics;

namespace Calratec.Graphics;

public struct ParticleAnimation
{
    public FrameAnimation FrameAnimation;
    public float TimeScale;
    public bool RemoveOnFinish;
    public bool AnimateBasedOnMovement;
}
