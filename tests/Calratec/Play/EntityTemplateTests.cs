/*
 * Checks the entities built from the doodad database: their client doodads, their server
 * templates, and how they behave when run. LoadDoodads reads the database once per process, and
 * each test that needs the database calls it first; the other tests build a small EntitySystem of
 * their own. Client-side tests step GameState.EntitySystem frame by frame, with a server world
 * handler in place of terrain, and restore the handler afterwards. Server-side tests log a
 * TestClient into a TestServer, send requests, and then either wait for broadcasts or poll the
 * server's state through OnServer.
 */
using System.Runtime.CompilerServices;
using Calratec;
using Calratec.Database.Doodad;
using Calratec.Entities;
using Calratec.Entities.Bridge;
using Calratec.Entities.Controllers;
using Calratec.Entities.Controllers.Legacy;
using Calratec.Entities.PlayerState;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Models;
using DorleZa.Shared;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ObteRa;
using ObteRa.Entities;
using ObteRa.Entities.ControllerSets.GoKart;
using ObteRa.Database;
using ObteRa.Models;
using ObteRa.Models.SpawnSystem;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.World.Generation;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.WorldItems;
using ObteRa.ServerServices;
using ObteRa.World;
using Shared;
using Shared.Combat;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Interfaces.Entity;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class EntityTemplateTests
{
    /// <summary>
    /// The doodad database of the build's Content folder, read as the loading screen reads it (with
    /// the component records that the engine registers), and the server's templates made from it
    /// as the local server's start makes them. With no graphics device for the client's
    /// controllers' sprites, the client's templates are made without controllers.
    /// </summary>
    internal static void LoadDoodads()
    {
        // Once the doodads are loaded, later calls return at once, so the database and the server
        // templates are never built twice.
        if (DoodadDatabaseManager.BaseDoodads.Count > 0)
            return;
        ((CandideEngine)RuntimeHelpers.GetUninitializedObject(typeof(CandideEngine))).ConfigureReflecton(Globals.Reflection);
        // The controller map is emptied only for the load, so the client templates get no
        // controllers, and is restored right after.
        var controllers = ClientEntityControllerLoader.ControllerMap;
        ClientEntityControllerLoader.ControllerMap = [];
        DoodadDatabaseManager.LoadDoodadDatabase(new ContentManager(new GameServiceContainer(), "Content"), "db/doodads", "doodads");
        ClientEntityControllerLoader.ControllerMap = controllers;
        // The server templates are made from the doodads just loaded, so this step must come after
        // the load.
        DoodadDatabaseManager.AddServerTemplates();
    }

    [Fact]
    public void ThePlayersBodyHasItsCollisionShapeOnTheClientAndOnTheServer()
    {
        LoadDoodads();
        // The body is spawned from the client doodad into a fresh system, apart from the game's
        // own.
        var body = DoodadDatabaseManager.SpawnDoodad(EntityIds.PlayerBaseEntityGuid, new EntitySystem(), false, true)!;
        Assert.True(body.Mask.HasFlags(Component.Collision));
        Assert.Equal(24, Assert.IsType<CollisionCircle>(body.Shape).Height3D);

        // Logging in makes the server build Ann's body from its own template, whose shape is
        // checked next.
        using var server = new TestServer();
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        Assert.IsType<CollisionCircle>(ServerGameState.Entities[character.EntityId].EntityWrapper!.Shape);
        // A player's body, as the controllers tell it (the client's shield drains its energy).
        Assert.True(ServerGameState.Entities[character.EntityId].EntityWrapper!.Mask.HasFlags(Component.Player));
    }

    [Fact]
    public void TheWarTableIsTheCraftingStationOfTheWarDeclarations()
    {
        LoadDoodads();
        // The construction entry names the spawned doodad by an id string, which is parsed into
        // the Guid that SpawnDoodad takes.
        var table = DoodadDatabaseManager.SpawnDoodad(Guid.Parse(ConstructionDataBase.GetConstructionOrMissing("construction:wartable").SpawnedId), new EntitySystem(), false, true)!;
        Assert.True(table.Mask.HasFlags(Component.CraftingStation));
        // A new game's recipes, as the table's crafting window lists them.
        GameState.SetupNewGameState();
        // The recipe lookup needs a local player character, and Assert.Equal compares the four war
        // declarations in this order.
        GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = TestClient.NewCharacter("Ann"), IsLocalPlayer = true };
        Assert.Equal(["wardeclaration:satyr:desert", "wardeclaration:satyr:forest", "wardeclaration:potmen", "wardeclaration:rats"],
            ItemRecipeManager.GetLocalPlayerRecipesForStation(table.CraftingStationFlags).Select(recipe => recipe.CraftedItemId));
    }

    /// <summary>
    /// Drives the body it is given to the right, as the player's input does.
    /// </summary>
    private sealed class DrivenController : PlayerAnimationController
    {
        /// <summary>
        /// Does nothing on initialisation, so the body is moved by Update alone.
        /// </summary>
        public override void EntityInitialize()
        {
        }

        /// <summary>
        /// The body accelerates along +X each frame, so how far it moves depends only on the entity
        /// system's movement.
        /// </summary>
        public override void Update(GameTime gameTime) => Entity.Accelerate(Vector2.UnitX);
    }

    [Fact]
    public void ThePlayersBodyRunsItsControllerAndMovesWhereItIsDriven()
    {
        LoadDoodads();
        // The player entity is made with the test controller in place of the player's own.
        var body = PlayerManager.CreatePlayerEntity(new ClientPlayerCharacter { Character = TestClient.NewCharacter("Ann"), IsLocalPlayer = true }, new DrivenController())!;
        // On flat ground, with no terrain loaded.
        var world = GameState.EntitySystem.WorldHandler;
        // The server bridge gives the entity system a world with no terrain, and the previous
        // handler is put back after the frames.
        GameState.EntitySystem.WorldHandler = new ServerWorldHandlerBridge(GameState.EntitySystem);
        // Thirty frames of 1/60 s each make half a second of game time.
        for (int frame = 0; frame < 30; frame++)
        {
            GameState.EntitySystem.UpdateAll(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60f)));
        }

        GameState.EntitySystem.WorldHandler = world;
        body.Delete(new EntityRemoveInfo { RemoveType = EntityRemoveType.Removed });
        // An X between 16 and 160 after half a second shows the body moved right, without fixing
        // an exact speed.
        Assert.InRange(body.Position.X, 16, 160);
    }

    [Fact]
    public void ALumberBesideThePlayersBodyIsGrabbedCarriedWhereTheBodyGoesAndThrown()
    {
        LoadDoodads();
        var body = PlayerManager.CreatePlayerEntity(new ClientPlayerCharacter { Character = TestClient.NewCharacter("Ann"), IsLocalPlayer = true }, new DrivenController())!;
        Assert.True(body.Mask.HasFlags(Component.Player));
        // The lumber is spawned 10 units right of the body and registered, so lookups by its id
        // find it.
        var lumber = DoodadDatabaseManager.SpawnDoodad(EntityIds.LumberResourceEntityGuid, GameState.EntitySystem, false)!;
        lumber.Id = Guid.NewGuid();
        lumber.Position = body.Position + new Vector3(10, 0, 0);
        EntityManager.SyncRegister(lumber.Id, lumber);
        var world = GameState.EntitySystem.WorldHandler;
        GameState.EntitySystem.WorldHandler = new ServerWorldHandlerBridge(GameState.EntitySystem);
        void Update(int frames)
        {
            for (int frame = 0; frame < frames; frame++)
                GameState.EntitySystem.UpdateAll(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60f)));
        }

        try
        {
            Update(1);
            // After one frame, the proximity grab with a reach of 16 finds the lumber 10 units
            // away.
            Assert.Same(lumber, GrabActionHelper.TryPlayerGrabActionProximity(body, 16));
            Assert.True(SharedEntitySystemController.TryAttach(body, lumber));
            Update(20);
            // After 20 driven frames, the attached lumber has the same X as the body that carries
            // it.
            Assert.Equal(body.Position.X, lumber.Position.X);

            // Thrown from above the body, it flies on.
            Assert.True(EntityManager.TryThrow(body, lumber, body.Position + new Vector3(0, 0, 24), new Vector3(0, 200, 100), false));
            Update(10);
            // Ten frames are a sixth of a second, and by then the lumber must be more than 16
            // units past the body along Y, the direction of the throw.
            Assert.True(lumber.Position.Y > body.Position.Y + 16);
        }
        finally
        {
            GameState.EntitySystem.WorldHandler = world;
            lumber.Delete(new EntityRemoveInfo { RemoveType = EntityRemoveType.Removed });
            body.Delete(new EntityRemoveInfo { RemoveType = EntityRemoveType.Removed });
        }
    }

    [Fact]
    public void ACarrierWhoseLoadIsRemovedHasFreeHandsAgain()
    {
        // A bare system with room for three entities and the empty bridge, which needs no doodads
        // and no game state.
        var system = new EntitySystem(3) { Bridge = EmptyEntitySystemBridge.Instance };
        EntityWrapper NewEntity(Component flags)
        {
            EntityWrapper entity = system.NewEntityWrapper()!;
            entity.Id = Guid.NewGuid();
            entity.SetFlag(flags);
            // Each entity is entered in EntityIdMap, so the system can find it by its id.
            system.EntityIdMap[entity.Id] = entity;
            return entity;
        }

        EntityWrapper carrier = NewEntity(Component.Carrier), log = NewEntity(Component.Movable), nextLog = NewEntity(Component.Movable);
        Assert.True(SharedEntitySystemController.TryAttach(carrier, log));
        // Killing the carried log must clear the carrier's CarriedId, or the next attach would
        // find the carrier's hands full.
        log.Delete(new EntityRemoveInfo { RemoveType = EntityRemoveType.Killed });

        Assert.Null(carrier.CarriedId);
        Assert.True(SharedEntitySystemController.TryAttach(carrier, nextLog));
    }

    [Fact]
    public void AnOutsideEntityIsSimulatedOnlyWhileAPlayerHasItsChunkLoaded()
    {
        LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        // far is tile (800, 800) in world units, far from where the character starts.
        Vector3 home = character.Position, far = new Vector3(800, 800, 0) * SharedGlobals.TileSize;
        // The server is given a chunked world for the character's world, so which entities are
        // simulated follows the players' positions.
        TestServer.OnServer(() => ServerRunState.ServerChunkedWorld = new ServerChunkedWorld(new Point(1024, 1024), new Point(32, 32), new Point(42, 36), new Point(16, 16)) { WorldId = character.WorldId });
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.TreeEntityGuid, Position = far, WorldId = character.WorldId });
        ServerEntityModel? tree = null;
        // The test polls up to 200 server updates for the spawned tree, which it finds by its
        // exact position.
        for (int update = 0; update < 200 && tree == null; update++)
        {
            TestServer.OnServer(() => tree = ServerGameState.Entities.Values.SingleOrDefault(model => model.Position == far));
        }

        // Spawned away from every player, the tree has a model but no simulated wrapper.
        Assert.Null(tree!.EntityWrapper);

        // The player goes there; the tree is simulated, or not, once the server has heard of it.
        void PlayerGoes(Vector3 to, bool simulated)
        {
            // The move is reported as the client's update reports it, and the wait polls up to 200
            // server updates for the wrapper to appear or vanish.
            ann.Send("player-update", new PlayerUpdateMessage { Position = to, Health = 50 });
            bool done = false;
            for (int update = 0; update < 200 && !done; update++)
            {
                TestServer.OnServer(() => done = (tree.EntityWrapper != null) == simulated);
            }

            Assert.True(done);
        }

        PlayerGoes(far, true);
        PlayerGoes(home, false);
        // Unloading drops the wrapper but keeps the tree's model on the server.
        Assert.True(ServerGameState.Entities.ContainsKey(tree.Id));
    }

    [Fact]
    public void ATreeSpawnedFromTheTerminalIsAnEntityOnBothSidesAndHitDownFallsToItsStumpWhereItsLumberIsChoppedIntoPlanks()
    {
        LoadDoodads();
        // The terminal's spawn names the added entities.
        Assert.Equal(EntityIds.TreeEntityGuid, DoodadDatabaseManager.Names["tree"]);
        string[] added = ["bush", "big_bush", "stone", "lumber", "rat", "loot_chest_minor", "go_kart", "workbench", "citizen", "wild_citizen", "snake", "placeable_chest", "minervas_owl"];
        // Every added name must be a key of Names, which may hold other names as well.
        Assert.Subset(DoodadDatabaseManager.Names.Keys.ToHashSet(), added.ToHashSet());

        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        // Away from the player's body, which would push it.
        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.TreeEntityGuid, Position = character.Position + new Vector3(64, 0, 0), WorldId = character.WorldId });
        var tree = ann.WaitForMessage<ServerEntityModel>("spawn-entity");
        // A doodad built without controllers shows that the tree's gatherable part can be damaged.
        Assert.True(DoodadDatabaseManager.SpawnDoodad(tree.BaseId, new EntitySystem(), ignoreControllers: true)!.Gatherable!.Damageable);
        // The server's tree has 10 health, so the hit of 10 below brings it to zero.
        Assert.Equal(10, ServerGameState.Entities[tree.Id].EntityWrapper!.MaxHealth);
        // A weapon's knockback leaves it where it stood.
        TestServer.OnServer(() => SharedCombatHandler.ApplyKnockback(ServerGameState.Entities[tree.Id].EntityWrapper!, new Vector3(300, 0, 0), 0.25f));
        // Thirty empty server steps give the knockback time to act before the position is
        // compared.
        Assert.All(Enumerable.Range(0, 30), _ => TestServer.OnServer(() => { }));
        Assert.Equal(tree.Position, ServerGameState.Entities[tree.Id].EntityWrapper!.Position);

        // The hit moves toward -X, so the lumber below appears 16 units to the tree's left, at its
        // position minus (16, 0, 0).
        ann.Send("entity-deal-damage", new DealDamageMessage
        {
            VictimId = tree.Id, Damage = 10, BeforeHealth = 10, NewHealth = 0, HitVelocity = new Vector3(-1, 0, 0),
            HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = 10 }, Resisted = new DamageTypesArray() },
        });
        // It falls the way the hit went (TreeController's Damaged) and is kept as its stump (Walking).
        var fell = ann.WaitForMessage<UpdateEntityStateMessage>("update-entity-state");
        Assert.Equal((tree.Id, EntityState.Damaged), (fell.EntityId, fell.State));
        var lumber = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.Id != tree.Id);
        Assert.Equal((EntityIds.LumberResourceEntityGuid, tree.Position - new Vector3(16, 0, 0)), (lumber.BaseId, lumber.Position));
        // The Walking state and a health of 10 show that the tree entity stays on as the stump, at
        // full health.
        Assert.Equal((EntityState.Walking, 10f), (ServerGameState.Entities[tree.Id].ControllerState!.Value, ServerGameState.Entities[tree.Id].Health));
        // One unit of lumber resource is what the lumber counts as in construction materials.
        Assert.Equal(1, ServerGameState.Entities[lumber.Id].EntityWrapper!.ConstructionMaterials.GetAmountForResource("resource:lumber"));
        // Put on the stump, the lumber is held there (Standing, named by "eos"); chopped on it
        // (TreeController.ChopWood's request) it gives four planks.
        TestServer.OnServer(() => ServerGameState.Entities[lumber.Id].EntityWrapper!.Position = tree.Position + new Vector3(0, 0, 4));
        var held = ann.WaitForMessage<UpdateEntityParametersMessage>("update-entity-parameters");
        Assert.Equal((EntityState.Standing, lumber.Id.ToString()), (held.State, held.Parameters["eos"]));
        // Four plank world items at the stump's position, with no velocity, as the chop request
        // asks for them.
        ann.Send("entity-die-and-spawn-world-items", new EntityDieAndSpawnWorldItemsMessage
        {
            EntityId = lumber.Id, WorldId = character.WorldId,
            Args = [.. Enumerable.Repeat(new NewWorldItemInstanceModel { ItemId = "material:wood_plank", Amount = 1, Position = tree.Position, Velocity = default }, 4)],
        });
        Assert.All(Enumerable.Range(0, 4), _ => Assert.Equal("material:wood_plank", ann.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item").WorldItemModel.DataId));

        // Each added entity is spawned on the server, with its server controller where it names one.
        foreach (var name in added)
        {
            ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = DoodadDatabaseManager.Names[name], Position = character.Position, WorldId = character.WorldId });
            // The filter skips the earlier lumber, because "lumber" is among the added names and
            // that entity has the same base id.
            var spawned = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == DoodadDatabaseManager.Names[name] && model.Id != lumber.Id);
            Assert.NotNull(ServerGameState.Entities[spawned.Id].EntityWrapper);
        }

        // The go-kart's server template carries its own server controller.
        Assert.IsType<ServerGoKartController>(ServerGameState.Entities.Values.Single(model => model.BaseId == DoodadDatabaseManager.Names["go_kart"]).EntityWrapper!.Controller);
    }

    [Fact]
    public void ALumberNamedOnAStumpInPlaceOfAnotherIsHeldThereAndLetGoWhenLiftedOff()
    {
        LoadDoodads();
        var system = GameState.EntitySystem;
        // A fresh client-side system replaces the shared one, and a texture made without its
        // constructor becomes the default, as there is no graphics device; the finally block
        // restores both.
        GameState.EntitySystem = new EntitySystem(8) { Bridge = ClientEntitySystemBridge.Instance };
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        EntityWrapper Spawn(Guid baseId)
        {
            var entity = DoodadDatabaseManager.SpawnDoodad(baseId, GameState.EntitySystem, ignoreControllers: true)!;
            entity.Id = Guid.NewGuid();
            EntityManager.SyncRegister(entity.Id, entity);
            return entity;
        }
        var stump = Spawn(EntityIds.TreeEntityGuid);
        var (first, second, carrier) = (Spawn(EntityIds.LumberResourceEntityGuid), Spawn(EntityIds.LumberResourceEntityGuid), Spawn(EntityIds.PlayerBaseEntityGuid));
        try
        {
            // The stump was spawned without controllers, so the controller flag and a
            // TreeController are added by hand.
            stump.MaskRef.SetFlag(Component.Controller);
            stump.Controller = new TreeController();
            stump.Controller.AttachEntity(stump, new Parameters());
            foreach (var lumber in new[] { first, second })
                lumber.MaskRef.SetFlag(Component.EditModeAllowMove);
            // The server names the first lumber on the stump, then the second in its place.
            EntityService.OnReceive_UpdateEntityParameters(new UpdateEntityParametersMessage { EntityId = stump.Id, Parameters = new() { ["eos"] = first.Id.ToString() }, State = EntityState.Standing });
            // The second message replaces the first: the first lumber is let go, and only the
            // second is held immovable.
            EntityService.OnReceive_UpdateEntityParameters(new UpdateEntityParametersMessage { EntityId = stump.Id, Parameters = new() { ["eos"] = second.Id.ToString() }, State = EntityState.Standing });
            Assert.Equal((EntityState.Standing, false, true), (stump.Controller.State, first.Immovable, second.Immovable));

            // Lifted off, the second lumber is let go and the stump is empty again.
            Assert.True(SharedEntitySystemController.TryAttach(carrier, second));
            // One controller update finds the second lumber carried, lets it go and empties the
            // stump.
            stump.Controller.Update(new GameTime());
            Assert.Equal((EntityState.Walking, false), (stump.Controller.State, second.Immovable));
        }
        finally
        {
            // The four ids are cleared from GameState.Entities, the shared system is restored, and
            // the default texture is left unset.
            foreach (var entity in new[] { stump, first, second, carrier })
                GameState.Entities.Remove(entity.Id);
            (GameState.EntitySystem, Content.DefaultTexture) = (system, null);
        }
    }

    [Fact]
    public void ALootChestSpawnedFromTheTerminalHoldsWhatItsBiomesChestDropTableGives()
    {
        LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new TestClient(server);
        var character = ann.LogIn();
        // The tile under the character becomes plains, and dividing the position by TileSize gives
        // that tile's index, so the chest draws from the plains table.
        TestServer.OnServer(() => ServerGameState.BiomeIds[(int)character.Position.X / SharedGlobals.TileSize, (int)character.Position.Y / SharedGlobals.TileSize] = BiomeIds.Plains);

        ann.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.LootChestMinor, Position = character.Position, WorldId = character.WorldId });

        var chest = ann.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.LootChestMinor);
        // plains:minor always gives a minor health potion.
        Assert.Contains(ServerGameState.Inventories[Guid.Parse(chest.Parameters!["inventory_id"])].InventorySlots, item => item?.BaseDataId == "potion:health:minor:0");
    }

    [Fact]
    public void EveryCreatureOfTheCreatureListAndOfTheRaidsTablesHasItsDoodadAndItsServerTemplate()
    {
        LoadDoodads();
        // Recursively gathers a spawn's own base id followed by those of every entry in its
        // sub-tables; a spawn without sub-tables yields only its own id.
        IEnumerable<Guid> Creatures(SpawnModel spawn) => spawn.SubSpawnTables?.SelectMany(table => table.spawns).SelectMany(entry => Creatures(entry.spawn)).Prepend(spawn.EntityBaseId) ?? [spawn.EntityBaseId];
        // Every raid's spawn table is looked up, and the creatures of its entries are gathered,
        // nested ones included.
        var raids = RaidDataBase.DataMap.Values.SelectMany(raid => SpawnTableDataBase.GetSpawnTableOrNull(raid.SpawnTableId)!.Spawns).SelectMany(entry => Creatures(entry.spawn));
        // Empty ids and Medusa are left out of the check.
        Assert.All(EntityIds.AllCreatureGuids.Concat(raids).Where(id => id != Guid.Empty && id != EntityIds.Medusa), id =>
        {
            Assert.True(DoodadDatabaseManager.EntitySystems.ContainsKey(id), $"no doodad {id}");
            Assert.True(ServerEntityDataManager.EntitySystems.ContainsKey(id), $"no template {id}");
        });
    }

    [Fact]
    public void TheEntitiesThatANewWorldPlacesHaveTheirDoodadOnTheClientAndTheirTemplateOnTheServer()
    {
        LoadDoodads();
        // The desert's and the volcanic biome's own entities; the forest's places of interest, whose
        // maps place dungeon entrances.
        foreach (var biome in new[] { BiomeIds.Desert, BiomeIds.Volcanic, BiomeIds.Forest })
        {
            var manager = new WorldGenerationManager();
            // A 64-by-64 world is generated for the biome and finished at once, and the entities
            // it places are then read from ServerGameState.Entities.
            manager.StartGenerating(WorldGenerationManager.CreateGameConfig(new Point(64, 64), false, true, false, 0, biome), null!);
            manager.FinishGenerating();

            Assert.All(ServerGameState.Entities.Values, entity =>
            {
                Assert.True(DoodadDatabaseManager.EntitySystems.ContainsKey(entity.BaseId), $"{biome}: no doodad {entity.BaseId}");
                Assert.True(ServerEntityDataManager.EntitySystems.ContainsKey(entity.BaseId), $"{biome}: no template {entity.BaseId}");
            });
        }

        // The forest, generated last, places dungeon entrances, and First takes any one of them.
        var entrance = ServerGameState.Entities.Values.First(entity => entity.BaseId == EntityIds.DungeonEntrance);
        // The entrance template's first wrapper must carry the server's dungeon entrance
        // controller.
        Assert.IsType<global::ObteRa.Entities.ControllerSets.DungeonEntrance.ServerDungeonEntranceController>(ServerEntityDataManager.EntitySystems[entrance.BaseId].GetWrapper(0)!.Controller);
    }
}
