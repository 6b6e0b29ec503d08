/*
 * Runs an in-process test server with two play clients and checks tile changes end to end. The
 * first test casts the placing spell of a farmland stack from Ann's bag and then sends two
 * one-tile fills. It checks that both fills reach Ann's client, the server's tile grid and Bob's
 * client, and that each spends one item. The second test marks a tile as road on both the server's
 * grid and the client's own grid. It then checks that the road removal construction refuses a
 * neighbouring tile and turns the road back to grass. Each test swaps shared static state and puts
 * it back in a finally block.
 */
using System.Runtime.CompilerServices;
using Calratec;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Services;
using Calratec.PlayerMode.Construction;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Spell;
using Shared.Helpers;
using Shared.Data;
using Shared.Entity;
using Shared.Models;
using Shared.Models.Items;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

/// <summary>
/// xUnit runs the tests of one collection one after another, which keeps the static swaps in these
/// tests from overlapping.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class TilePlacingTests
{
    [Fact]
    public void GroundTilesPlacedFromTheBagShowOnThePlacersClientAndTheOthersAndSpendOneItemEach()
    {
        // Five in the stack, so two placings leave the 3 asserted at the end.
        var farmland = new ItemInstanceModel("tile:farmland:ground") { Id = Guid.NewGuid(), StackCount = 5 };
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann", farmland);
        // Bob joins the same server only to watch what it broadcasts.
        using var bob = PlayClient.JoinOther(server);
        // What the server tells the placer's client of tiles (its receiver fills them, and draws them
        // with the game's graphics).
        var told = new List<WorldTilesFillRectangleMessage>();
        // The engine is made without running its constructor, and its event bus field is set by
        // reflection, so the test can route messages without starting the game.
        var engine = (CandideEngine)RuntimeHelpers.GetUninitializedObject(typeof(CandideEngine));
        typeof(CandideEngine).GetField(nameof(CandideEngine.NetworkEventBusManager))!.SetValue(engine, new EventBusManager());
        // Every fill sent to Ann's client under this message name is recorded in told, in arrival
        // order.
        engine.NetworkEventBusManager.SubscribeUnsubscribable<WorldTilesFillRectangleMessage>("worldtiles-fill-rectangle", told.Add);
        (Globals.Game, ConnectService.State.Step) = (engine, ConnectionStep.Playing);
        try
        {
            // Its use, as ItemInstanceManager.TryUseItem casts it (the cast starts the placing), then
            // a placing on each of two tiles, as PlacingState.ActionPlace sends it.
            var spell = SpellDataBase.GetSpellOrNull(farmland.Data.Usable!.SpellId)!;
            // The cast carries Ann's position, world and entity id, and ItemInstanceId ties it to
            // the farmland stack, whose count the last assert reads.
            SpellService.SendCastPlayerSpell(new PlayerCastSpellMessage
            {
                CastSpellArgs = SpellManager.CreateSpellArgs(spell, null)!,
                CastingContext = new SpellCastingArgs
                {
                    Position = ann.Character.Position, Direction = 0, CastingEntityId = ann.Character.EntityId, ItemInstanceId = farmland.Id,
                    OverrideSpellTypeArgs = farmland.Data.Usable.SpellTypeArgs, WorldId = ann.Character.WorldId,
                },
            });
            // Tiles 30 and 31 on row 30 are neighbours, each filled as its own 1 by 1 rectangle,
            // so there are two placings.
            foreach (int x in new[] { 30, 31 })
            {
                WorldTileService.SendFillRectangle(new Rectangle(x, 30, 1, 1), WorldTile.GroundType.Farmland, null);
            }

            // Pumps the client until both fills have been recorded.
            PlayClient.Pump(() => told.Count == 2);
            // The fills come back in the order they were sent, each naming its tile's x and the
            // farmland ground.
            Assert.Equal([(30, WorldTile.GroundType.Farmland), (31, WorldTile.GroundType.Farmland)], told.Select(fill => (fill.TileBounds.X, fill.Ground!.Value)));
            // The server's grid is indexed [x, y], so [31, 30] is the second tile placed.
            Assert.Equal(WorldTile.GroundType.Farmland, ServerGameState.WorldTiles[31, 30].Ground);
            // The filter skips Bob's fill for tile 30 and waits for the one for tile 31.
            Assert.Equal(31, bob.WaitForMessage<WorldTilesFillRectangleMessage>("worldtiles-fill-rectangle", fill => fill.TileBounds.X == 31).TileBounds.X);
            // 5 - 2 = 3 items left on the server's copy of the stack.
            Assert.Equal(3, ServerGameState.ItemInstances[farmland.Id].StackCount);
        }
        finally
        {
            (Globals.Game, ConnectService.State.Step) = (null, default);
        }
    }

    [Fact]
    public void ConstructionModesRoadRemovalTurnsARoadTileBackToGroundOnBothSidesAndRefusesAnyOtherTile()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // Keeps the client's three grids and replaces them with blank 64 by 64 arrays. The road
        // point indexes these arrays too, so it has to fall inside them.
        var world = (GameState.WorldTiles, GameState.BiomeIds, GameState.TileHeights);
        (GameState.WorldTiles, GameState.BiomeIds, GameState.TileHeights) = (new WorldTile[64, 64], new string[64, 64], new sbyte[64, 64]);
        try
        {
            // The removal recipe has to be among the construction recipes Ann received at login.
            Assert.Contains("service:remove_road", ann.Login.FullGameState.ConstructionRecipes);
            Point road = ServerGameState.SpawnTile + new Point(2, 3);
            // Sets the road on the server's grid through TestServer.OnServer.
            TestServer.OnServer(() => ServerGameState.WorldTiles[road.X, road.Y].Ground = WorldTile.GroundType.DirtRoad);
            // The client's grid gets the same road, so the client-side check sees one there.
            GameState.WorldTiles[road.X, road.Y].Ground = WorldTile.GroundType.DirtRoad;
            var removal = new PlacingConstruction("service:remove_road");
            // The tile one to the right has no road on the blank grid, so Place returns false.
            Assert.False(removal.Place(road + new Point(1, 0), null, null!));
            Assert.True(removal.Place(road, null, null!));
            // Bob is told of the fill at exactly the road's tile.
            Assert.Equal(road, bob.WaitForMessage<WorldTilesFillRectangleMessage>("worldtiles-fill-rectangle").TileBounds.Location);
            // Removing the road leaves grass on the server.
            Assert.Equal(WorldTile.GroundType.Grass, ServerGameState.WorldTiles[road.X, road.Y].Ground);
        }
        finally
        {
            (GameState.WorldTiles, GameState.BiomeIds, GameState.TileHeights) = world;
        }
    }
}
