/*
 * A single gravity scale factor stored as a component.
 */
namespace Calratec.Graphics;

public struct Gravity
{
    public float GravityScale;
}
