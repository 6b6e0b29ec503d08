/*
 * Radius used for rolling, stored as a single float.
 */
namespace Calratec.Graphics;

public struct RollComponent
{
    public float RollRadius;
}
