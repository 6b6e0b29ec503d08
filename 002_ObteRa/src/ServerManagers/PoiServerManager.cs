using ObteRa.Models;
using ObteRa.World.Generation;
using RectangleF = DorleZa.Shared.Models.RectangleF;

namespace ObteRa.ServerManagers;

/// <summary>
/// Places of interest put into the outside world: each size of them takes a square area, and a
/// place of interest is stamped into the middle of the area it is given.
/// </summary>
public static class PoiServerManager
{
    /// <summary>
    /// The side, in tiles, of the square area that a place of interest of this size takes.
    /// </summary>
    public static int GetAreaForSize(PoiSize size) => size switch
    {
        PoiSize.Tiny => 16,
        PoiSize.Small => 32,
        PoiSize.Medium => 48,
        PoiSize.Large => 64,
        _ => 96,
    };

    /// <summary>
    /// Stamps the poi's map into the middle of the area (in tiles). A flippable poi is mirrored at
    /// random unless overrideFlippable says whether to. The difficulty is the area's; the map's
    /// entities keep their own settings.
    /// </summary>
    public static void SpawnPoi(PoiData poiData, RectangleF area, float difficulty, Random random, bool? overrideFlippable = null)
    {
        if (poiData.Map == null)
        {
            return;
        }

        bool flipped = overrideFlippable ?? (poiData.Flippable && random.Next(2) == 0);
        var map = PointOfInterestInserter.LoadTiledMap(poiData.Map);
        var topLeft = new Point((int)(area.Center.X - map.HorizontalTiles / 2f), (int)(area.Center.Y - map.VerticalTiles / 2f));
        PointOfInterestInserter.LoadInWorldAt(poiData.Map, topLeft, flipped);
    }
}
