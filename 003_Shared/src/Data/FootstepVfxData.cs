/*
 * Footstep visuals: whether to draw them, an RGBA color and a lifetime.
 */
using Microsoft.Xna.Framework;

namespace Shared.Data;

public struct FootstepVfxData
{
    public bool DrawFootsteps;
    public Vector4 FootstepsColor;
    public float FootstepLifeLength;
}
