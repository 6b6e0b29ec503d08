/*
 * Tests the construction flow against a test server. A placeable item held by the player is used
 * to place an entity, every entity-type construction is spawned directly, and a site is built from
 * a client's progress messages. A hand-built game state checks that a site is built only when its
 * progress and the resources on it suffice. Most tests talk to the server by message name through
 * a TestClient and then read the static ServerGameState tables to check the result. The last test
 * starts no server and replaces those tables itself. Membership in the shared-data xUnit
 * collection keeps these tests from running in parallel with the rest of that collection.
 */
using Calratec.GameModels.Managers;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities;
using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.Spell;
using ObteRa.Models;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using ObteRa.World;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class ConstructionTests
{
    /// <summary>
    /// Blank maps under the names, as the maps the server reads from the content.
    /// </summary>
    internal static void BlankMaps(params string[] names)
    {
        foreach (string name in names)
        {
            // WorldData is static and written through its indexer, so world data already loaded
            // under the same name is overwritten for every later reader in the process.
            ServerWorldDataManager.WorldData[name] = new ServerWorldData(new DorleZa.Shared.Models.World(name, name, null!));
        }
    }

    [Fact]
    public void ThePlayerPlacesTheWorkbenchItHoldsTheOthersAreToldAndTheSpentItemIsNotPlacedAgain()
    {
        Calratec.Play.EntityTemplateTests.LoadDoodads();
        // Both are disposed when the test ends; the client is tied to this server for every Send,
        // Get and WaitForMessage below.
        using var server = new TestServer();
        using var client = new TestClient(server);
        // A stack of exactly one, so this placement spends the item: the reply reports 0 left and
        // the second request below finds nothing to place.
        var workbench = new ItemInstanceModel("placeable:workbench") { Id = Guid.NewGuid(), StackCount = 1 };
        // LogIn puts the workbench in the character's inventory and returns the character's
        // position, entity id and world id, which the cast and the checks use.
        var ann = client.LogIn(workbench);
        // The client picks the new entity's id itself; the placed entity is later expected under
        // exactly this id, two tiles right of the spawn tile.
        var request = new GetPlaceConstructionRequest { ItemInstanceId = workbench.Id, TilePosition = ServerGameState.SpawnTile + new Point(2, 0), EntityId = Guid.NewGuid() };
        // Using it casts its spell (which starts the client's placing) before the placing's request.
        var spell = SpellDataBase.GetSpellOrNull(workbench.Data.Usable!.SpellId)!;
        // The cast names the workbench's instance and uses the spell and spell type arguments from
        // the item's usable data, so the server ties this cast to this item.
        client.Send("spells-cast-spell", new PlayerCastSpellMessage
        {
            CastSpellArgs = SpellManager.CreateSpellArgs(spell, null)!,
            CastingContext = new SpellCastingArgs { Position = ann.Position, Direction = 0, CastingEntityId = ann.EntityId, ItemInstanceId = workbench.Id, OverrideSpellTypeArgs = workbench.Data.Usable.SpellTypeArgs, WorldId = ann.WorldId },
        });

        // Get sends and waits for the reply. The placement succeeds with a
        // GetPlaceConstructionResponse showing the stack used up.
        Assert.Equal(0, Assert.IsType<GetPlaceConstructionResponse>(client.Get("get-place-construction", request)).StackCountRemaining);
        // The placement is also broadcast, and this client receives the spawn message carrying the
        // entity as placed.
        ServerEntityModel placed = client.WaitForMessage<ConstructionSpawnEntityMessage>("construction-spawn-entity").Model;
        Assert.Equal((request.EntityId, EntityIds.WorkbenchGuid), (placed.Id, placed.BaseId));
        // The placing character's entity id is stored as a string parameter on the entity.
        Assert.Equal(ann.EntityId.ToString(), placed.Parameters!["owner_character_id"]);
        // The position is one tile right of the target tile's left edge and half a tile below its
        // top edge. For tile (10, 5) that is x = 11 × TileSize and y = 5.5 × TileSize, with z at
        // 0.
        Assert.Equal(new Vector3((request.TilePosition.X + 1) * SharedGlobals.TileSize, (request.TilePosition.Y + 0.5f) * SharedGlobals.TileSize, 0), placed.Position);
        // The player uses it: it is an interactable entity.
        Assert.True(ServerGameState.Entities[placed.Id].EntityWrapper!.Mask.HasFlags(Component.Interactable));
        // Only the entity id changes, so a refusal can come only from the spent item.
        request.EntityId = Guid.NewGuid();
        // A refused placement replies with the byte 1 rather than a response object.
        Assert.Equal((byte)1, client.Get("get-place-construction", request));
    }

    [Fact]
    public void EachConstructionOfAnEntityPlacesAnEntityThatStandsInTheWorld()
    {
        Calratec.Play.EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        using var client = new TestClient(server);
        var ann = client.LogIn();
        var standing = new List<string>();
        var chestOpens = false;
        // The spawning runs inside TestServer.OnServer, and the lists it fills are asserted only
        // after it returns.
        TestServer.OnServer(() =>
        {
            // The tile starts 30 left of and 4 below the spawn tile and moves 4 right before each
            // spawn. The first construction goes at -26, the next at -22, and so on, so footprints
            // up to 4 tiles wide do not overlap.
            var tile = ServerGameState.SpawnTile + new Point(-30, 4);
            foreach (ConstructionModel construction in ConstructionDataBase.DataMap.Values.Where(construction => construction.Type == ConstructionType.Entity))
            {
                var id = Guid.NewGuid();
                tile.X += 4;
                // The rectangle takes its size from the construction's main area. A construction
                // counts as standing only when the spawn succeeds and the new entity has a
                // wrapper.
                if (ConstructionsServerManager.TrySpawnConstruction(construction, new Rectangle(tile, construction.ConstructionSpaceInfo.GetMainArea.TileBounds.Size), id, ann.WorldId, null, null)
                    && ServerGameState.Entities[id].EntityWrapper is { } entity)
                {
                    // Ids are added in the same order the filter below enumerates, so the final
                    // Equal checks both that every entity construction stands and the order.
                    standing.Add(construction.Id);
                    // The player opens the chest: it is an interactable entity.
                    chestOpens |= construction.Id == "placeable_chest:0" && entity.Mask.HasFlags(Component.Interactable);
                }
            }
        });

        Assert.Equal(ConstructionDataBase.DataMap.Values.Where(construction => construction.Type == ConstructionType.Entity).Select(construction => construction.Id), standing);
        Assert.Contains("cauldron:0", standing);
        Assert.True(chestOpens);
    }

    [Fact]
    public void AJoiningPlayerMayBuildTheConstructionsItMarksASiteForWhoseProgressIsToldAndOnceWholeItsBuildingIsMade()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        // Logs in by hand instead of through LogIn, because the full login response is needed for
        // its construction recipe list. The inventory is empty but of the default size.
        var login = Assert.IsType<LoginResponseMessage>(client.Get("user-login", new LoginModelMessage
        {
            Name = "Ann",
            CharacterInfo = new PlayerLoginModel { Character = TestClient.NewCharacter("Ann"), Inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize] },
        }));
        Assert.Contains("material_storage:0", login.FullGameState.ConstructionRecipes);
        // Construction mode lists the watermill, the wall and the gate once: their facings and
        // pieces are placed through them.
        Assert.Subset(login.FullGameState.ConstructionRecipes, new HashSet<string> { "watermill:0", "wall_wood", "gate_wood" });
        // Variant ids, which start with "watermill:0:", "wall_wood_" or "gate_wood_", must be
        // absent from the list sent at login.
        Assert.DoesNotContain(login.FullGameState.ConstructionRecipes, id => id.StartsWith("watermill:0:") || id.StartsWith("wall_wood_") || id.StartsWith("gate_wood_"));
        var message = new CreateConstructionSiteMessage
        {
            ConstructionId = "material_storage:0", NewId = Guid.NewGuid(), TilePosition = ServerGameState.SpawnTile + new Point(3, 3), TileWidth = 3, TileHeight = 3, TownId = null,
        };

        // Send does not wait for a reply. The start message relies on the server handling messages
        // in the order they were sent, so that the site exists by then.
        client.Send("construction-sites-create", message);
        client.Send("start-construct-action-in-progress", new StartConstructActionInProgressMessage { ConstructionSiteId = message.NewId });
        // Starting work on a fresh site reports a progress of 0.
        Assert.Equal(0, client.WaitForMessage<UpdateConstructActionInProgressMessage>("update-construct-action-in-progress").Progress);
        Assert.Equal(new Rectangle(message.TilePosition, new Point(3, 3)), ServerGameState.ConstructionSites[message.NewId].TileBounds);
        // Progress is sent in two steps, 60 and then 30, and the building is awaited only after
        // both.
        client.Send("construct-action-in-progress-do-progress", new ConstructActionInProgressDoProgressMessage { ConstructionSiteId = message.NewId, Progress = 60 });
        client.Send("construct-action-in-progress-do-progress", new ConstructActionInProgressDoProgressMessage { ConstructionSiteId = message.NewId, Progress = 30 });

        var spawned = client.WaitForMessage<BuildingSpawnedMessage>("buildings-new-building-spawned");
        // The building's data id is "building:" followed by the construction id; its type id drops
        // the ":0".
        Assert.Equal((message.NewId, "building:material_storage:0", "material_storage"), (spawned.ConstructionSiteId, spawned.BuildingInstance.BuildingDataId, spawned.BuildingInstance.BuildingTypeId));
        Assert.Equal(spawned.BuildingInstance.Id, spawned.ExteriorWorldModel.BuildingId);
        // The new building's resource storage is registered in the server's internal storage
        // table.
        Assert.Contains(spawned.BuildingInstance.ResourceStorageId!.Value, ServerGameState.InternalResourceStorages.Keys);
        // Once built, the site's removal is broadcast and it leaves the site table.
        Assert.Equal(message.NewId, client.WaitForMessage<RemoveConstructionSiteMessage>("construction-sites-remove-construction-site").Id);
        Assert.DoesNotContain(message.NewId, ServerGameState.ConstructionSites.Keys);
    }

    [Fact]
    public void ASiteIsBuiltOnlyWhenItsProgressIsWholeAndTheResourcesOnItPayItsCostWhichTheyAreTakenFor()
    {
        // No server is started: the static worlds, entities and sites are replaced outright. The
        // outside world is also set as the run state's outside world.
        var outside = new WorldModel { Id = Guid.NewGuid(), Type = WorldModel.WorldType.Outside };
        ServerGameState.Worlds = new() { [outside.Id] = outside };
        ServerGameState.Entities = new();
        ServerRunState.OutsideWorld = outside;
        // A 1×1 site on tile (2, 2) whose stored progress is set to 49 or 50 by each step below.
        var site = new ConstructionSiteModel { Id = Guid.NewGuid(), ConstructionId = "target_dummy", TileBounds = new Rectangle(2, 2, 1, 1), WorldId = outside.Id, StoredProgress = 49 };
        ServerGameState.ConstructionSites = new() { [site.Id] = site };
        // Makes an entity in the outside world carrying one unit of the given material, registered
        // in both the global and the world's entity tables. X is tileX × TileSize + 8, so tileX 2
        // lies over the site's column and tileX 5 lies three tiles to its right. Y is 40 for all
        // resources.
        ServerEntityModel Resource(string resourceId, int tileX)
        {
            EntityWrapper entity = ServerEntitySystemManager.GetOrCreateSystems(outside.Id).System.NewEntityWrapper()!;
            entity.ConstructionMaterials = new ConstructionMaterialsAggregate { MaterialAmounts = new() { [resourceId] = 1 } };
            var model = new ServerEntityModel { Id = Guid.NewGuid(), WorldId = outside.Id, Position = new Vector3(tileX * SharedGlobals.TileSize + 8, 40, 0), EntityWrapper = entity };
            ServerGameState.Entities[model.Id] = outside.Entities[model.Id] = model;
            return model;
        }

        ServerEntityModel stone = Resource("resource:stone", 2), lumberAside = Resource("resource:lumber", 5);
        site.StoredProgress = 50;
        // At 50 progress, stone on the site and lumber only beside it do not pay the cost, so
        // nothing is built.
        Assert.False(ConstructionsServerManager.TryBuildConstructionSite(site));
        ServerEntityModel lumber = Resource("resource:lumber", 2);
        site.StoredProgress = 49;
        // With lumber now on the site, 49 progress is too little. Neither refusal consumed
        // anything, so all three resources remain.
        Assert.False(ConstructionsServerManager.TryBuildConstructionSite(site));
        Assert.Equal(3, ServerGameState.Entities.Count);

        site.StoredProgress = 50;
        // Both conditions hold: 50 progress, and stone and lumber on the site.
        Assert.True(ConstructionsServerManager.TryBuildConstructionSite(site));
        Assert.DoesNotContain(lumber.Id, ServerGameState.Entities.Keys);
        // Only the lumber on the site is taken. The stone on the same tile and the lumber aside
        // both stay.
        Assert.Contains(stone.Id, ServerGameState.Entities.Keys);
        Assert.Contains(lumberAside.Id, ServerGameState.Entities.Keys);
        // The resources carry no base id, so this entity is one the build made.
        Assert.Single(ServerGameState.Entities.Values, entity => entity.BaseId == Guid.Parse("88242e93-8ea1-4805-8b7d-a05253d89f22"));
        Assert.Empty(ServerGameState.ConstructionSites);
    }
}
