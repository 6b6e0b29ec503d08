/*
 * Collision data: floor height, previous position, a particle id and bounciness.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Graphics;

public struct Collision
{
    public float FloorHeight;
    public Vector3 OldPosition;
    public string CollisionParticleId;
    public float Bounciness;
}
