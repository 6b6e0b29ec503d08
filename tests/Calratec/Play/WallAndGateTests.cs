/*
 * Builds a wood wall and a wood gate through construction sites, then takes the wall down with the
 * client's wall removal. Each site is created by a raw network message and completed with one
 * progress message. Bob's client then waits for the entity the server spawns for that site. The
 * client's entity system is replaced by a fresh one holding a local copy of the wall, so
 * TryRemoveWallAtPoint finds the wall on its tile and the server removes only that piece. The
 * replaced entity system is put back in finally.
 */
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using Calratec.PlayerMode.Construction;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels.Entities;
using Shared;
using Shared.Entity;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class WallAndGateTests
{
    [Fact]
    public void TheDefenseTabsWallAndGateAreBuiltAsTheirPiecesAndTheWallRemovalTakesAPieceDown()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        var system = GameState.EntitySystem;
        // The fresh system holds only what this test adds to it.
        GameState.EntitySystem = new EntitySystem(8);
        try
        {
            var built = new List<ServerEntityModel>();
            // The wall goes two tiles right and three down from the spawn tile, and the gate goes
            // on the tile to the wall's right.
            Point wallTile = ServerGameState.SpawnTile + new Point(2, 3);
            foreach (var (id, tile) in new[] { ("wall_wood", wallTile), ("gate_wood", wallTile + new Point(1, 0)) })
            {
                // The site of the piece that placing it selects first, as ConstructionSitesService
                // sends it (its drawing on the client asks for a graphics device), made whole by
                // the player's hits.
                var site = new CreateConstructionSiteMessage { ConstructionId = new PlacingConstruction(id).ConstructionId, NewId = Guid.NewGuid(), TilePosition = tile, TileWidth = 1, TileHeight = 1, TownId = null };
                // Each site covers a single tile and has no town.
                NetworkManager.SendMessage("construction-sites-create", site);
                // In this test, one progress message of 90 completes the site.
                ConstructionSitesService.Send_ConstructActionInProgressDoProgress(new ConstructActionInProgressDoProgressMessage { ConstructionSiteId = site.NewId, Progress = 90 });
                // Matching on the site id keeps the wall's spawn from being taken for the gate's,
                // or the other way round.
                built.Add(bob.WaitForMessage<ConstructionSpawnEntityMessage>("construction-spawn-entity", spawned => spawned.ConstructionSiteId == site.NewId).Model);
            }

            // Placing "wall_wood" and "gate_wood" spawns their horizontal pieces.
            Assert.Equal([EntityIds.WoodWallHorizontal, EntityIds.WoodGateHorizontal], built.Select(piece => piece.BaseId));

            // The client holds the wall where the server made it; the removal finds it on its tile.
            var wall = DoodadDatabaseManager.SpawnDoodad(built[0].BaseId, GameState.EntitySystem, ignoreControllers: true)!;
            (wall.Id, wall.Position) = (built[0].Id, built[0].Position);
            // Initialize runs only after the wall has its id and position.
            GameState.EntitySystem.Initialize();
            Assert.True(EntityManager.TryRemoveWallAtPoint(wallTile));
            // The removal reaches Bob as a remove message for the wall's id.
            Assert.Equal(built[0].Id, bob.WaitForMessage<RemoveEntityMessage>("remove-entity").EntityId);
            Assert.DoesNotContain(built[0].Id, ServerGameState.Entities.Keys);
            // The gate next to it is still on the server.
            Assert.Contains(built[1].Id, ServerGameState.Entities.Keys);
        }
        finally
        {
            GameState.EntitySystem = system;
        }
    }
}
