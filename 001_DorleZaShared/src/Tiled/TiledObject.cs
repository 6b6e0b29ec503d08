using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using System.Globalization;
using System.Xml;
using Xna = Microsoft.Xna.Framework;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A Tiled object from an ObjectGroup.
/// </summary>
public class TiledObject
{
    /// <summary>
    /// Optional, the name of the object.
    /// </summary>
    public string Name { get; protected set; } = null;

    /// <summary>
    /// Optional, the type of the object.
    /// </summary>
    public string Type;

    /// <summary>
    /// Optional, the width of the object.
    /// </summary>
    public float Width;

    /// <summary>
    /// Optional, the height of the object.
    /// </summary>
    public float Height;

    /// <summary>
    /// Optional, the rotation of the object.
    /// </summary>
    public float Rotation;

    /// <summary>
    /// The x position of the object.
    /// </summary>
    public float X { get; protected set; }

    /// <summary>
    /// The y position of the object.
    /// </summary>
    public float Y { get; protected set; }

    /// <summary>
    /// Keeps the source XML node; templates read its last child to pick their shape.
    /// </summary>
    public XmlNode XmlNode = null;

    /// <summary>
    /// Parameters of the tiled object.
    /// </summary>
    public readonly Parameters Properties = new(16);

    public TiledObject(XmlNode node)
    {
        BaseConstructor(node);
    }

    /// <summary>
    /// Template values are set first so that attributes and properties on the node override them in
    /// BaseConstructor.
    /// </summary>
    public TiledObject(XmlNode node, TiledTemplate template)
    {
        Width = template.Width;
        Height = template.Height;
        Type = template.Type;
        // Template properties are added without overwriting; per-object properties later replace
        // them by name.
        Properties.AddWithoutOverwrite(template.Properties);
        BaseConstructor(node);
    }

    protected void BaseConstructor(XmlNode node)
    {
        // A missing name becomes an empty string, never null.
        Name = node.Attributes["name"]?.InnerText ?? "";
        XmlNode = node;

        // Get the parameters
        var child = node.FirstChild;
        // Assumes the first child is the properties element. If it is something else, such as a
        // polygon with no properties, its child nodes are read as properties.
        if (child != null)
        {
            foreach (XmlNode n in child.ChildNodes)
            {
                // Writing by index means the last duplicate name wins, with no exception.
                Properties.Dictionary[n.Attributes["name"].InnerText] = n.Attributes["value"].InnerText;
            }
        }

        // Get the type
        Type = node.Attributes["type"]?.InnerText ?? node.Attributes["class"]?.InnerText ?? Type;

        // Get the position and size
        X = float.Parse(node.Attributes["x"]?.InnerText ?? "0", CultureInfo.InvariantCulture);
        // Invariant culture keeps "1.5" parsing correctly on locales that use a comma as the
        // decimal mark.
        Y = float.Parse(node.Attributes["y"]?.InnerText ?? "0", CultureInfo.InvariantCulture);
        var attrb = node.Attributes["width"];
        // Size and rotation are only set when present, so template values survive when the
        // attributes are absent.
        if (attrb != null)
            Width = float.Parse(attrb.InnerText, CultureInfo.InvariantCulture);
        attrb = node.Attributes["height"];
        if (attrb != null)
            Height = float.Parse(attrb.InnerText, CultureInfo.InvariantCulture);
        attrb = node.Attributes["rotation"];
        if (attrb != null)
            Rotation = float.Parse(attrb.InnerText, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Gets the shape of the object for collisions.
    /// </summary>
    public virtual CollisionShape GetCollisionShape()
    {
        return new CollisionRectangle(Width, Height);
    }

    /// <summary>
    /// Gets the position offset of the object for collisions.
    /// </summary>
    public virtual Xna.Vector2 GetPositionOffset()
    {
        return Xna.Vector2.Zero;
    }

    /// <summary>
    /// Gets the points of a polygon or polyline.
    /// </summary>
    public virtual Xna.Vector2[] GetPoints()
    {
        return new Xna.Vector2[0];
    }

    /// <summary>
    /// Checks if the object contains a pixel.
    /// </summary>
    /// <param name="point">The pixel to check.</param>
    public bool Contains(Xna.Vector2 point)
    {
        // Edges are inclusive and rotation is ignored, so the test always uses the axis-aligned
        // box.
        return (point.X >= X &&
            point.X <= X + Width &&
            point.Y >= Y &&
            point.Y <= Y + Height);
    }

    public Xna.Vector2 GetPositionVector()
    {
        return new Xna.Vector2(X, Y);
    }

    public Xna.Vector2 GetSizeVector()
    {
        return new Xna.Vector2(Width, Height);
    }
}
