using DorleZa.Shared.Collision;
using System.Xml;
using Xna = Microsoft.Xna.Framework;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A Tiled ellipse from an ObjectGroup. Tiled places it by its bounding box's top-left corner, so
/// its collision circle (as wide as the ellipse) is offset to the box's centre.
/// </summary>
public class TiledEllipse : TiledObject
{
    public TiledEllipse(XmlNode node) : base(node)
    {
    }

    public TiledEllipse(XmlNode node, TiledTemplate template) : base(node, template)
    {
    }

    public override CollisionShape GetCollisionShape()
    {
        return new CollisionCircle(Width / 2f);
    }

    public override Xna.Vector2 GetPositionOffset()
    {
        return new Xna.Vector2(Width / 2f, Height / 2f);
    }
}
