/*
 * Separate friction factors for ground contact and for air.
 */
namespace Calratec.Graphics;

public struct Friction
{
    public float GroundFriction;
    public float AirFriction;
}
