/*
 * Holds explosion settings: cast offset defaulting to zero, radius, optional SpacVfx id, visual
 * explosion data.
 */
using Calratec.Combat;
using Microsoft.Xna.Framework;

namespace Shared.Combat.Spells.Parameters;

public class ExplosionSpellArgs
{
    public Vector3 RelativeCastPosition = Vector3.Zero;
    public float Radius;
    public string? SpacVfx;
    public VisualExplosionData VisualExplosionData;
}
