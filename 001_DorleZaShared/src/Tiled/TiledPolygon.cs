using DorleZa.Shared.Collision;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Xna = Microsoft.Xna.Framework;

namespace DorleZa.Shared.Tiled;

/// <summary>
/// A Tiled polygon from an ObjectGroup.
/// </summary>
public class TiledPolygon : TiledObject
{
    /// <summary>
    /// The points that make up the tiled polygon.
    /// </summary>
    public Xna.Vector2[] Points = null;

    public TiledPolygon(XmlNode node) : base(node)
    {
        // Points come from the node's last child, which must carry a "points" attribute.
        GenerateList(node);
    }

    public TiledPolygon(XmlNode node, TiledTemplate template) : base(node, template)
    {
        // The object's own polygon is used if present; otherwise the template's shape is used.
        if (node["polygon"] != null)
            GenerateList(node);
        else
            GenerateList(template.XmlNode);
    }

    protected void GenerateList(XmlNode node)
    {
        var points = new List<Xna.Vector2>();
        // The bounds start at 0, so the origin is always inside them. For points (2,3) and (5,7),
        // Width is 5 and Height is 7, not 3 and 4.
        var minX = 0;
        var minY = 0;
        var maxX = 0;
        var maxY = 0;

        // Splitting on single spaces means doubled spaces give empty entries, which throw.
        var nums = node.LastChild.Attributes["points"].InnerText.Split(' ');
        foreach (var p in nums)
        {
            var splitIndex = p.IndexOf(',');
            // Coordinates may be fractional, like "1.5,2"; the bounds are widened to whole units.
            var x = float.Parse(p[..splitIndex], CultureInfo.InvariantCulture);
            var y = float.Parse(p[(splitIndex + 1)..], CultureInfo.InvariantCulture);

            minX = System.Math.Min(minX, (int)System.Math.Floor(x));
            minY = System.Math.Min(minY, (int)System.Math.Floor(y));
            maxX = System.Math.Max(maxX, (int)System.Math.Ceiling(x));
            maxY = System.Math.Max(maxY, (int)System.Math.Ceiling(y));

            points.Add(new Xna.Vector2(x, y));
        }
        Points = points.ToArray();
        Width = maxX - minX;
        Height = maxY - minY;
    }

    /// <summary>
    /// Gets the points of a polygon or polyline.
    /// </summary>
    public override Xna.Vector2[] GetPoints()
    {
        return Points;
    }

    public override CollisionShape GetCollisionShape()
    {
        return new CollisionPolygon(Points);
    }
}
