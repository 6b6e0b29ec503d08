using Tests.Shared;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Models.Worlds;
using ObteRa.World.Generation;
using Shared.Models;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class WorldGenerationTests
{
    [Fact]
    public void ANewWorldIsGeneratedTheSameFromItsSeedAndGivesItsGameStateToSave()
    {
        WorldTile[,] Generate(int seed)
        {
            var manager = new WorldGenerationManager();
            manager.StartGenerating(WorldGenerationManager.CreateGameConfig(new Point(64, 64), false, false, false, seed, ""), null!);
            List<(string filePath, object dataObject)> data = manager.FinishGenerating();
            Assert.False(WorldGeneratorContext.WorldGeneratorCrash);
            Assert.Contains(data, file => file.filePath == "game_state");
            return ServerGameState.WorldTiles;
        }

        WorldTile[,] first = Generate(7);
        Assert.Equal(64, first.GetLength(0));
        Assert.Single(ServerGameState.Worlds.Values, world => world.Type == WorldModel.WorldType.Outside);
        Assert.Equal(new Point(32, 32), ServerGameState.SpawnTile);
        Assert.NotEmpty(ServerGameState.Entities);

        WorldTile[,] again = Generate(7);
        Assert.Equal(first.Cast<WorldTile>().Select(tile => (tile.Ground, tile.Structure)), again.Cast<WorldTile>().Select(tile => (tile.Ground, tile.Structure)));
    }
}
