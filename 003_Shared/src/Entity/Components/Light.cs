using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;

namespace Shared.Entity.Components;

/// <summary>
/// Light emitted by an entity, placed at Offset from it.
/// </summary>
[EntityComponent]
public struct LightSourceComponent
{
    public float Radius;
    public Vector3 Color;
    public Vector3 Offset;
    /// <summary>
    /// Falloff terms as a constant, linear and quadratic coefficient per component.
    /// </summary>
    public Vector3 Attenuation; //x=constant, y=linear, z=quadratic
    public bool DrawShadows;
    public bool DrawEntityShadows;
    public bool SelfShadow;
    public float Hardness;
    

    public LightSourceComponentType Type;
}

/// <summary>
/// Stored as a byte, so at most 256 light types fit.
/// </summary>
public enum LightSourceComponentType : byte
{
    Point,
    Spot,
    // The same values under the names that the client uses.
    Default = Point,
    Standard = Point,
    // Values that only the client tells apart.
    Ambient = 2
}
