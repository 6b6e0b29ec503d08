/*
 * Checks crop removal from construction mode across a server and two clients, and how a watered
 * tile's timestamp is packed. The first test swaps the client's world grids for empty 64 by 64
 * arrays and restores them in finally. It plants wheat through CropManager on a farmland tile,
 * then places the remove-crop service and checks that the server, both clients and the tile have
 * all dropped the crop. The second test builds FarmlandStatusModel from fixed times and checks the
 * encoded Timestamp.
 */
using Calratec.Data;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Database;
using ObteRa.MessageModels.Crops;
using ObteRa.Models;
using Shared.Models;
using Shared.Models.Items;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

/// <summary>
/// Runs in the shared-data collection, so tests that change the same static state do not run
/// alongside it.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class CropClearingTests
{
    [Fact]
    public void ConstructionModesCropRemovalClearsAPlantedCropOnBothSides()
    {
        using var server = new TestServer();
        // Ann starts with this seed stack, which TryPlaceCrop is given below.
        var seed = new ItemInstanceModel("seed:wheat") { Id = Guid.NewGuid(), StackCount = 2 };
        using var ann = new PlayClient(server, "Ann", seed);
        using var bob = PlayClient.JoinOther(server);
        // Keeps the client's world arrays so that the finally block can put them back.
        var world = (GameState.WorldTiles, GameState.BiomeIds, GameState.TileHeights);
        (GameState.WorldTiles, GameState.BiomeIds, GameState.TileHeights) = (new WorldTile[64, 64], new string[64, 64], new sbyte[64, 64]);
        try
        {
            // Construction mode lists the service beside the other removals.
            Assert.Contains("service:remove_crop", ann.Login.FullGameState.ConstructionRecipes);
            // The tile is offset by (2, 3) from the spawn tile and is made farmland on the
            // server's thread before planting.
            Point tile = ServerGameState.SpawnTile + new Point(2, 3);
            TestServer.OnServer(() => ServerGameState.WorldTiles[tile.X, tile.Y] = new WorldTile { Ground = WorldTile.GroundType.Farmland });
            // The crop's display, which the client's data gives it from its sprites at loading.
            var wheat = CropDataBase.GetCropOrNull("crop:wheat")!;
            CropDisplayDataBase.Add([new CropDisplayData { Id = wheat.DisplayId, Stages = [new CropDisplayStage { Animation = new FrameAnimation([0]) }] }]);
            // Plants the wheat from the client, and Bob's spawn-crop message shows that the server
            // accepted and broadcast it.
            CropManager.TryPlaceCrop(wheat, tile, seed);
            bob.WaitForMessage<SpawnCropMessage>("spawn-crop");

            // The request is sent and the crop cleared before the dust rises, whose particles ask
            // for the game's graphics.
            Assert.IsType<TypeInitializationException>(Record.Exception(() => new PlacingConstruction("service:remove_crop").Place(tile, null, null!)));
            // The removal is seen everywhere: Bob's message names the tile, neither crop table
            // holds it, and the client tile has no structure left.
            Assert.Equal(tile, bob.WaitForMessage<RemoveCropMessage>("remove-crop").TilePosition);
            Assert.DoesNotContain(tile, ServerGameState.Crops.Keys);
            Assert.DoesNotContain(tile, GameState.Crops.Keys);
            Assert.Equal(WorldTile.StructureType.None, GameState.WorldTiles[tile.X, tile.Y].Structure);
        }
        finally
        {
            (GameState.WorldTiles, GameState.BiomeIds, GameState.TileHeights) = world;
        }
    }

    [Fact]
    public void AWateredTilesTimestampHoldsTheSecondsIntoTheDayLateInTheEveningToo()
    {
        // day 10 (2 of 4) at 20:00:01, the seconds into the day with the low two bits cleared
        Assert.Equal(72000u | 2, new FarmlandStatusModel(DateTime.MinValue.AddDays(10).AddSeconds(72001)).Timestamp);
        // At 3601 s into the day, clearing the low two bits gives 3600 and adding 2 gives 3602,
        // the same packing as 72001 to 72002 above.
        Assert.Equal(3600u | 2, new FarmlandStatusModel(DateTime.MinValue.AddDays(10).AddSeconds(3601)).Timestamp);
    }
}
