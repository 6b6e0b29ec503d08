/*
 * Checks that WorldHandler.GetDistance measures between an entity outside and one in a building's
 * exterior world. The exterior entity's position is taken relative to the building's tile origin
 * at (500, 517). The expected result of sqrt(128) is the length of an offset of 8 on both x and y.
 */
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using Calratec.World;
using Microsoft.Xna.Framework;
using ObteRa.Models.Worlds;
using ObteRa.Models.Buildings;
using Shared.Entity;
using Tests.Shared;

namespace Tests.Calratec.World;

[Collection(SharedDataCollection.Name)]
public class BuildingExteriorDistanceTests
{
    [Fact]
    public void AnEntityOfABuildingsExteriorIsMeasuredFromTheBuildingsTileOrigin()
    {
        var building = new BuildingInstanceModel { Id = Guid.NewGuid(), TileBounds = new Rectangle(500, 517, 3, 3) };
        GameState.Buildings[building.Id] = new Building(building, []);
        // Registers the world in GameState.Worlds and returns a new entity in a fresh entity
        // system set to that world's id.
        EntityWrapper In(WorldModel world)
        {
            GameState.Worlds[world.Id] = world;
            return new EntitySystem { WorldId = world.Id }.NewEntityWrapper()!;
        }

        var player = In(new WorldModel { Id = Guid.NewGuid(), Type = WorldModel.WorldType.Outside });
        var area = In(new WorldModel { Id = Guid.NewGuid(), Type = WorldModel.WorldType.Exterior, BuildingId = building.Id });
        player.Position = new Vector3(8016, 8288, 0);
        area.Position = new Vector3(24, 24, 0);

        // GetDistance returns a nullable value, and the ! asserts that it has one here.
        Assert.Equal(MathF.Sqrt(128), WorldHandler.GetDistance(player, area)!.Value, 3);
    }
}
