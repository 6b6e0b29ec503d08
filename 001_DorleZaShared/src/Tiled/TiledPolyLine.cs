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
        // Like the polygon version, this uses the node's own "polyline" element when present and
        // otherwise falls back to the template shape.
        if (node["polyline"] != null)
            GenerateList(node);
        else
            GenerateList(template.XmlNode);
    }

    public override CollisionShape GetCollisionShape()
    {
        return new CollisionPolyLine(Points);
    }
}
