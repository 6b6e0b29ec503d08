/*
 * Checks one material storage pit against two loose resource entities lying near it. Shared server
 * state is replaced with a single building whose internal storage already holds wood. That
 * building and a child world of the outside world are marked as the ones being updated. The pit
 * and the resources are built in the outside world's entity system. Each pit update handles at
 * most one resource entity, so the stone is kept from being picked until the wood has gone.
 */
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities;
using ObteRa.Entities.ControllerSets.MaterialStorage;
using ObteRa.Models;
using ObteRa.Models.Worlds;
using ObteRa.SimulationModels;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Construction;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class MaterialStoragePitTests
{
    [Fact]
    public void APitDepositsAResourceItsStorageTakesAndThrowsOutOneItDoesNot()
    {
        var outsideId = Guid.NewGuid();
        // Storage starts with 1 wood, so the 2 wood deposited below make 3.
        var storage = new InternalResourceStorageModel { Id = Guid.NewGuid(), ResourceAmounts = { ["resource:wood"] = 1 } };
        ServerGameState.InternalResourceStorages = new() { [storage.Id] = storage };
        var building = new BuildingSimulationModel { InstanceModel = { Id = Guid.NewGuid(), ResourceStorageId = storage.Id } };
        ServerGameState.Buildings = new() { [building.InstanceModel.Id] = building };
        ServerGameState.Entities = new();
        ServerTempState.CurrentlyUpdatingBuilding = building;
        // The updating world's parent is the outside world, whose entity system holds the pit and
        // the resources.
        ServerTempState.CurrentlyUpdatingWorldModel = new WorldModel { Id = Guid.NewGuid(), ParentWorldId = outsideId };
        EntitySystem system = ServerEntitySystemManager.GetOrCreateSystems(outsideId).System;
        EntityWrapper Resource(string resourceId, float x)
        {
            EntityWrapper entity = system.NewEntityWrapper()!;
            entity.Id = Guid.NewGuid();
            entity.SetFlag(Component.Collision | Component.Carriable);
            entity.Shape = new CollisionRectangle(8, 8);
            entity.Carriable = true;
            entity.Position = new Vector3(x, 16, 0);
            // Each resource entity carries 2 of its single material.
            entity.ConstructionMaterials = new ConstructionMaterialsAggregate { MaterialAmounts = new() { [resourceId] = 2 } };
            ServerGameState.Entities[entity.Id] = new ServerEntityModel { Id = entity.Id, WorldId = outsideId, EntityWrapper = entity };
            return entity;
        }

        EntityWrapper wood = Resource("resource:wood", 20);
        EntityWrapper stone = Resource("resource:stone", 60);
        var pit = new ServerMaterialStoragePitController();
        pit.AttachEntity(system.NewEntityWrapper()!, new Parameters(new Dictionary<string, string> { ["type"] = "Storage" }));
        pit.EntityInitialize();
        // A frame delta of one full check time makes every Update below run a check.
        pit.Entity.Fdt = ServerMaterialStoragePitController.CheckTime;
        system.Initialize();
        var step = new GameTime();

        // One resource entity a check: the stone is not carriable yet, so the wood goes first.
        stone.RemoveFlag(Component.Carriable);
        pit.Update(step);
        Assert.Equal(3, storage.GetResourceAmount("resource:wood"));
        Assert.False(ServerGameState.Entities.ContainsKey(wood.Id));

        // Once carriable, the stone is checked. The storage holds no stone, so the pit throws the
        // entity out to a height of 16, keeps it in the world and stores nothing.
        stone.SetFlag(Component.Carriable);
        pit.Update(step);
        Assert.Equal(16, stone.PositionZ);
        Assert.True(ServerGameState.Entities.ContainsKey(stone.Id));
        Assert.False(storage.ResourceAmounts.ContainsKey("resource:stone"));
    }
}
