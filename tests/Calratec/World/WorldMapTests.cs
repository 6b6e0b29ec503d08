using Calratec.World;
using Microsoft.Xna.Framework;

namespace Tests.Calratec.World;

public class WorldMapTests
{
    /// <summary>
    /// A world narrower than one 1024-tile part (the test server's 64 tiles) has no map part: the
    /// map's update around the player looked up part 0 all the same and threw.
    /// </summary>
    [Fact]
    public void TheMapOfAWorldSmallerThanOnePartUpdatesAroundThePlayer()
    {
        var world = new ChunkedWorld(new Point(64, 64), new Point(32, 32), new Point(42, 36), new Point(16, 16));

        new WorldMap(world, Guid.Empty).UpdateTilesAroundPosition(new Vector2(320, 320), 20);
    }

    /// <summary>
    /// The fog over that world's map, painted whole at its first update, looked up part 0 too.
    /// </summary>
    [Fact]
    public void TheFogOfAWorldSmallerThanOnePartIsPaintedAtItsFirstUpdate()
    {
        var world = new ChunkedWorld(new Point(64, 64), new Point(32, 32), new Point(42, 36), new Point(16, 16));

        new FogOfWarWorldMap(world).Update(new Vector2(320, 320), 20);
    }
}
