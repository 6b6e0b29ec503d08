/*
 * Parses small Tiled XML maps in data-only mode. The tests check map size, properties, layers and
 * overlays, tile lookup by pixel position and object shapes. Two further maps check that a
 * multi-line property on a layer does not disturb its tile data, and that polygon points with
 * fractions are parsed.
 */
using System.Xml;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;

namespace Tests.DorleZaShared;

public class TiledMapTests
{
    /// <summary>
    /// A 3×2 map of 16-pixel tiles holding one tile layer, one layer named with an overlay_ prefix
    /// and one object group of a box, an ellipse and a polygon.
    /// </summary>
    private const string Map = """
        <map width="3" height="2" tilewidth="16" tileheight="16">
          <properties><property name="music" value="calm"/></properties>
          <tileset firstgid="1" name="ground" tilewidth="16" tileheight="16" tilecount="8"/>
          <layer name="floor" width="3" height="2">
            <data encoding="csv">1,2,3,
        4,5,2147483654</data>
          </layer>
          <layer name="overlay_clouds" width="3" height="2"><data encoding="csv">0,0,0,0,0,0</data></layer>
          <objectgroup name="terrain">
            <object id="1" name="rock" type="cube" x="8" y="4" width="10" height="6"/>
            <object id="2" name="pond" x="20" y="20" width="8" height="8"><ellipse/></object>
            <object id="3" name="hill" x="0" y="0"><polygon points="0,0 10,0 10,5"/></object>
          </objectgroup>
        </map>
        """;

    [Fact]
    public void DataOnlyParseKeepsTilesObjectsAndProperties()
    {
        var doc = new XmlDocument();
        doc.LoadXml(Map);

        var map = TiledMapParser.ParseXMLDataOnly(doc, null!);

        // Width 3 tiles × 16 pixels = 48.
        Assert.Equal(48, map.PixelWidth);
        Assert.Equal("calm", map.Properties["music"]);
        // The overlay layer is not returned by GetLayer; it is the one entry in Overlayers.
        Assert.Null(map.GetLayer("overlay_clouds"));
        Assert.Single(map.Overlayers);

        var floor = map.GetLayer("floor");
        // The pixel (17, 3) lies in column 1, row 0, whose tile id in the CSV is 2.
        Assert.Equal(2, floor.GetTile(new Vector2(17, 3), 16, 16));
        // The flip bits are masked off the tile id.
        Assert.Equal(6, floor.GetTile(new Vector2(40, 20), 16, 16));

        var objects = Assert.IsType<ObjectGroup>(map.GetLayer("terrain")).Objects;
        Assert.Equal(["rock", "pond", "hill"], objects.Select(o => o.Name));
        Assert.Equal("cube", objects[0].Type);
        // The pond object has an ellipse element, and its collision shape comes back as a circle.
        Assert.IsType<CollisionCircle>(objects[1].GetCollisionShape());
        Assert.Equal(new Vector2(10, 0), Assert.IsType<TiledPolygon>(objects[2]).Points[1]);
    }

    [Fact]
    public void ALayerWithAPropertyTextKeepsItsTiles()
    {
        var doc = new XmlDocument();
        doc.LoadXml("""
            <map width="2" height="1" tilewidth="16" tileheight="16">
              <layer name="floor" width="2" height="1">
                <properties><property name="note">two
            lines</property></properties>
                <data encoding="csv">3,4</data>
              </layer>
            </map>
            """);

        var floor = TiledMapParser.ParseXMLDataOnly(doc, null!).GetLayer("floor");

        // The pixel (17, 3) is in column 1, which holds 4, so the two-line property text did not
        // shift the tile data.
        Assert.Equal(4, floor.GetTile(new Vector2(17, 3), 16, 16));
    }

    [Fact]
    public void FractionalPolygonPointsLoad()
    {
        var doc = new XmlDocument();
        doc.LoadXml("""
            <map width="1" height="1" tilewidth="16" tileheight="16">
              <objectgroup name="terrain">
                <object id="1" name="ridge" x="0" y="0"><polygon points="0,0 10.5,0 10.5,4.25"/></object>
              </objectgroup>
            </map>
            """);

        var map = TiledMapParser.ParseXMLDataOnly(doc, null!);

        var ridge = Assert.IsType<TiledPolygon>(Assert.IsType<ObjectGroup>(map.GetLayer("terrain")).Objects[0]);
        // The third point reads back with both of its fractional coordinates.
        Assert.Equal(new Vector2(10.5f, 4.25f), ridge.Points[2]);
    }
}
