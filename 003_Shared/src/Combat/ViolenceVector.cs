/*
 * Bundles a direction, a violence percentage and a DamageVfx.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat;

public struct ViolenceVector
{
    public Vector3 Direction;
    public float ViolencePercentage;
    public DamageVfx DamageVfx;
}
