/*
 * Holds cone attack settings: cast offset, range, angular width, relative direction, distance
 * offset, and an owner-rotation flag.
 */
using Microsoft.Xna.Framework;

namespace Shared.Combat.Spells.Parameters;

public class ConeAttackSpellArgs
{
    public Vector3 RelativeCastPosition = Vector3.Zero;
    public float Range;
    public float AngularWidth;
    public bool RotateAlongOwnerEntity = false;
    public Vector2 RelativeCastDirection;
    public float DistanceOffset;
}
