using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models;

/// <summary>
/// A doodad placed in a world: its template, where it stands and which way it faces. The template
/// is not written with the world; whoever loads worlds links it again (by the template's Guid).
/// </summary>
public sealed class WorldDoodad
{
    /// <summary>
    /// The editor tint of a doodad that is not selected.
    /// </summary>
    public static readonly Vector3 DefaultColor = Vector3.One;
    /// <summary>
    /// The editor tint of the members of a multiple selection.
    /// </summary>
    public static readonly Vector3 MultiSelectColor = new(0.5f, 0.8f, 1f);

    [Unmanaged] public BaseDoodad Base;
    public Vector3 Position;
    public float Direction;
    public Matrix ModelToWorld = Matrix.Identity;
    [Unmanaged] public Vector3 EditorColor = DefaultColor;

    public WorldDoodad(BaseDoodad doodad)
    {
        Base = doodad;
    }

    /// <summary>
    /// Another placement of the same template at the same spot.
    /// </summary>
    public WorldDoodad Clone()
    {
        return new WorldDoodad(Base)
        {
            Position = Position,
            Direction = Direction,
            ModelToWorld = ModelToWorld,
            EditorColor = EditorColor
        };
    }
}
