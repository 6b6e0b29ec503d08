using System.Xml;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using ObteRa.World.Generation;
using Shared.Models;
using Tests.Shared;
using static Shared.Models.WorldTile;

namespace Tests.Calratec.Game;

[Collection(SharedDataCollection.Name)]
public class PointOfInterestTests
{
    // A 3 by 1 map: sand, no ground, dirt.
    private const string Map = """
        <map width="3" height="1" tilewidth="16" tileheight="16">
          <tileset firstgid="1" name="world_tile_ground" tilewidth="16" tileheight="16" tilecount="64"/>
          <layer name="ground" width="3" height="1"><data encoding="csv">2,0,3</data></layer>
        </map>
        """;

    [Fact]
    public void AMapIsStampedIntoTheWorldMirroredWhenFlippedAndKeepsTheWorldWhereItHasNoGround()
    {
        var doc = new XmlDocument();
        doc.LoadXml(Map);
        TiledMap map = TiledMapParser.ParseXMLDataOnly(doc, null!);
        var tiles = new WorldTile[4, 2];
        tiles[2, 1].Ground = GroundType.Stone;
        var heights = new sbyte[4, 2];

        // Put flipped with its left edge at x 1: dirt, then the empty cell, then sand.
        var changed = PointOfInterestInserter.PlaceTilesBasedOnTileMapShared(new Point(1, 1), true, map, "test", false, true, tiles, heights);

        Assert.Equal((true, true), changed);
        Assert.Equal(GroundType.Dirt, tiles[1, 1].Ground);
        Assert.Equal(GroundType.Stone, tiles[2, 1].Ground);
        Assert.Equal(GroundType.Sand, tiles[3, 1].Ground);
        Assert.Equal(GroundType.Grass, tiles[0, 1].Ground);
        Assert.Equal((false, false), PointOfInterestInserter.PlaceTilesBasedOnTileMapShared(new Point(1, 1), true, map, "test", false, true, tiles, heights));

        // At x 2 the empty cell keeps the world's grass and the last column falls outside the world.
        PointOfInterestInserter.PlaceTilesBasedOnTileMapShared(new Point(2, 0), false, map, "test", false, true, tiles, heights);
        Assert.Equal(GroundType.Sand, tiles[2, 0].Ground);
        Assert.Equal(GroundType.Grass, tiles[3, 0].Ground);
    }
}
