using System.Collections.Generic;
using System.Xml;
using XnaC = Microsoft.Xna.Framework.Content;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// Handler for tiled templates, prevents loading the same template multiple times.
/// </summary>
public static class TiledTemplateHandler
{
    /// <summary>
    /// Dictionary of handled templates, so a single template isn't loaded more than once.
    /// </summary>
    public static readonly Dictionary<string, TiledTemplate> Dict = new();

    /// <summary>
    /// Gets the template at a path, loads and creates the template if not already handled.
    /// </summary>
    /// <param name="content">The ContentManager to load the template.</param>
    /// <param name="name">The path to load the template at.</param>
    /// <returns>The TiledTemplate at the path.</returns>
    public static TiledTemplate Get(XnaC.ContentManager content, string name)
    {
        // The cache key is the path with every "../" and ".tx" removed, so "../t/a.tx" and
        // "t/a.tx" share one entry.
        name = name.Replace("../", "").Replace(".tx", "");
        if (!Dict.TryGetValue(name, out var template))
        {
            var doc = content.Load<XmlDocument>(name);
            // The object element is taken as the first child of the document's last node.
            template = new TiledTemplate(doc.LastChild.FirstChild);

            // The static cache is never cleared, so templates live for the whole process.
            Dict.Add(name, template);
        }
        return template;
    }
}

/// <summary>
/// The template to create a TiledObject, can be one of 4 derived variants.
/// </summary>
public class TiledTemplate : TiledObject
{
    public TiledTemplate(XmlNode node) : base(node)
    {

    }

    /// <summary>
    /// Creates a TiledObject from an XML element.
    /// </summary>
    /// <param name="child">The XML element to load from.</param>
    /// <returns>A TiledObject created from the template, or null if the template's shape is unknown.</returns>
    public TiledObject Create(XmlNode child)
    {
        TiledObject result = null;
        // The template's last child picks the variant. Any other element, or a template with no
        // children, returns null.
        switch (XmlNode.LastChild?.Name)
        {
            case "ellipse":
                result = new TiledEllipse(child, this);
                break;
            case "polygon":
                result = new TiledPolygon(child, this);
                break;
            case "polyline":
                result = new TiledPolyLine(child, this);
                break;
            case "properties":
                result = new TiledObject(child, this);
                break;
        }
        return result;
    }
}
