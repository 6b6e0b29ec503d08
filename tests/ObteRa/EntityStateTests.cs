/*
 * Sets up an outside world and its chunked grid directly in the static server state, then follows
 * one entity through EntitySController. Spawning files it in the global entities, in its world and
 * in the chunk under it, moving it shifts it between chunks, and removing it clears all three.
 */
using Tests.Shared;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Models;
using ObteRa.Models.Worlds;
using ObteRa.ServerControllers;
using Shared.Entity;

namespace Tests.ObteRa;

/// <summary>
/// Tests in this xUnit collection do not run in parallel with each other, which matters because
/// each test overwrites the same static state.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class EntityStateTests
{
    [Fact]
    public void AnOutsideEntityIsKeptInTheChunkItStandsOnUntilItIsRemoved()
    {
        var outside = new WorldModel { Id = Guid.NewGuid(), Type = WorldModel.WorldType.Outside };
        ServerGameState.Worlds = new() { [outside.Id] = outside };
        ServerGameState.Entities = new();
        ServerRunState.OutsideWorld = outside;
        // The test relies on these sizes placing (100, 100) in chunk (0, 0) and (1000, 1000) in
        // chunk (1, 1).
        ServerRunState.ServerChunkedWorld = new ServerChunkedWorld(new Point(64, 64), new Point(32, 32), new Point(42, 36), new Point(16, 16)) { WorldId = outside.Id };
        ServerWorldChunk First() => ServerRunState.ServerChunkedWorld.GetWorldChunk(new Point(0, 0));
        ServerWorldChunk Last() => ServerRunState.ServerChunkedWorld.GetWorldChunk(new Point(1, 1));

        var id = Guid.NewGuid();
        var entity = EntitySController.SpawnEntity(new SpawnEntityArgs { Id = id, BaseId = Guid.NewGuid(), WorldId = outside.Id, Position = new Vector3(100, 100, 0) });
        Assert.NotNull(entity);
        // A second spawn with an id already in use, and a spawn into an unknown world, both return
        // null.
        Assert.Null(EntitySController.SpawnEntity(new SpawnEntityArgs { Id = id, WorldId = outside.Id }));
        Assert.Null(EntitySController.SpawnEntity(new SpawnEntityArgs { Id = Guid.NewGuid(), WorldId = Guid.NewGuid() }));
        Assert.Same(entity, outside.Entities[id]);
        Assert.Contains(entity, First().Entities);

        EntitySController.MoveEntity(entity, new Vector3(1000, 1000, 0));
        Assert.DoesNotContain(entity, First().Entities);
        Assert.Contains(entity, Last().Entities);

        Assert.True(EntitySController.RemoveEntity(id, new EntityRemoveInfo { RemoveType = EntityRemoveType.Removed }));
        Assert.False(ServerGameState.Entities.ContainsKey(id));
        Assert.Empty(outside.Entities);
        Assert.DoesNotContain(entity, Last().Entities);
    }
}
