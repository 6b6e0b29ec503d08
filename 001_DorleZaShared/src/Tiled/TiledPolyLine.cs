using DorleZa.Shared.Collision;
using System.Xml;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A Tiled polyline from an ObjectGroup.
/// </summary>
public class TiledPolyLine : TiledPolygon
{
    public TiledPolyLine(XmlNode node) : base(node)
    {
        // The base constructor has already built the list, so this parses the same points a second
        // time.
        GenerateList(node);
    }

    public TiledPolyLine(XmlNode node, TiledTemplate template) : base(node, template)
    {
        // Like the polygon version, this only checks for a "polygon" element, so a polyline node
        // falls back to the template shape.
        if (node["polygon"] != null)
            GenerateList(node);
        else
            GenerateList(template.XmlNode);
    }

    public override CollisionShape GetCollisionShape()
    {
        return new CollisionPolyLine(Points);
    }
}
