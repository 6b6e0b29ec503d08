using Calratec.World;
using Shared.Models;
using Tests.Shared;

namespace Tests.Calratec.World;

[Collection(SharedDataCollection.Name)]
public class TileCollisionTests
{
    [Fact]
    public void BlockingStructuresStandAsColumnsFromTheirDepthToTheirHeight()
    {
        // A cliff rises 32 from the ground; water reaches 42 down and walls off 64 above it.
        Assert.Equal((0f, 32f), TileCollisionGenerator.ColumnOf(new WorldTile { Structure = WorldTile.StructureType.PlainsCliff }, 0));
        Assert.Equal((-42f, 106f), TileCollisionGenerator.ColumnOf(new WorldTile { Structure = WorldTile.StructureType.Water }, 0));
        // Crops and bare ground do not collide.
        Assert.Equal(0f, TileCollisionGenerator.ColumnOf(new WorldTile { Structure = WorldTile.StructureType.Crop }, 0).Height);
        Assert.Equal(0f, TileCollisionGenerator.ColumnOf(new WorldTile(), 5).Height);
    }
}
