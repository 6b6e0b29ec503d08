using System.Xml;
using XnaC = Microsoft.Xna.Framework.Content;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A layer of Tiled objects, also used for the collision shapes of a tile in a tile set. Each
/// object becomes the TiledObject variant of its shape; an object made from a template takes the
/// template's shape.
/// </summary>
public class ObjectGroup : TiledLayer
{
    public readonly List<TiledObject> Objects = new();

    public ObjectGroup(XnaC.ContentManager content, XmlNode node)
    {
        ReadLayerAttributes(node);
        foreach (XmlNode child in node.ChildNodes)
        {
            if (child.Name != "object")
                continue;

            var template = child.Attributes?["template"]?.InnerText;
            TiledObject? tiledObject;
            if (template != null)
                tiledObject = TiledTemplateHandler.Get(content, template).Create(child);
            else if (child["ellipse"] != null)
                tiledObject = new TiledEllipse(child);
            else if (child["polygon"] != null)
                tiledObject = new TiledPolygon(child);
            else if (child["polyline"] != null)
                tiledObject = new TiledPolyLine(child);
            else
                tiledObject = new TiledObject(child);

            if (tiledObject != null)
                Objects.Add(tiledObject);
        }
    }
}
