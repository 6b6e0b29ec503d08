/*
 * Drives server puzzle controllers on entities of a bare EntitySystem registered under a world in
 * ServerGameState. One test covers a world-flag lever that sets and follows a global flag. The
 * others cover a path-memory puzzle whose board bounds, random paths and active-platform mask are
 * checked. Tests that add worlds or flags to ServerGameState remove them in finally blocks,
 * because that state outlives each test.
 */
using Tests.Shared;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities.ControllerSets.PuzzleMechanics;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using Shared;
using Shared.Entity;
using Shared.Entity.Components;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class WorldFlagTests
{
    [Fact]
    public void PullingAWorldFlagLeverSetsItsFlagForTheWorldAndTheLeverFollowsTheFlagBack()
    {
        const string flag = "flag:test:gate";
        var world = new WorldModel { Id = Guid.NewGuid() };
        ServerGameState.Worlds[world.Id] = world;
        var system = new EntitySystem(2) { WorldId = world.Id };
        var lever = new ServerGateSwitchWorldFlagLeverController();
        // The lever reads which flag to drive from its world_flag parameter.
        lever.AttachEntity(system.NewEntityWrapper()!, new Parameters(new Dictionary<string, string> { ["world_flag"] = flag }));
        try
        {
            lever.EntityInitialize();
            Assert.Equal(ServerLeverController.States.Off, lever.State);

            lever.OnInteract(system.NewEntityWrapper()!);
            Assert.Equal(1, ServerGameState.WorldFlags[flag].IntValue1);
            Assert.Equal(ServerLeverController.States.RetractedOn, lever.State);

            // The flag set back elsewhere turns the lever off again.
            WorldFlagsServerManager.SetFlagValue(flag, 0);
            // Update runs before the check so the lever can compare its state with the flag value
            // set just above.
            lever.Update(new Microsoft.Xna.Framework.GameTime());
            Assert.Equal(ServerLeverController.States.Off, lever.State);
        }
        finally
        {
            ServerGameState.Worlds.Remove(world.Id);
            ServerGameState.WorldFlags.Remove(flag);
        }
    }

    [Fact]
    public void APathMemoryPuzzleWiderThanItIsHighLaysEveryPathOnItsBoard()
    {
        var puzzle = new ServerPathMemoryPuzzleController();
        // On an 8 by 3 board, every cell of a ten-step path must lie in columns 0 to 7 and rows 0
        // to 2.
        puzzle.AttachEntity(new EntitySystem(1).NewEntityWrapper()!, new Parameters(new Dictionary<string, string> { ["tile_width"] = "8", ["tile_height"] = "3" }));
        puzzle.EntityInitialize();

        // Each path starts on a random edge, so a few are drawn.
        for (int i = 0; i < 20; i++)
        {
            Assert.All(puzzle.GenerateSolution(10), cell => Assert.True(cell.X is >= 0 and < 8 && cell.Y is >= 0 and < 3, cell.ToString()));
        }
    }

    [Fact]
    public void AStepOnAPathMemoryPuzzlesPlatformPastTheThirtySecondLightsItsOwnBitOfTheActiveMask()
    {
        var world = new WorldModel { Id = Guid.NewGuid() };
        ServerGameState.Worlds[world.Id] = world;
        var system = new EntitySystem(2) { WorldId = world.Id };
        var puzzle = new ServerPathMemoryPuzzleController();
        puzzle.AttachEntity(system.NewEntityWrapper()!, new Parameters(new Dictionary<string, string>()));
        try
        {
            // The default 6x6 board at the origin; the path starts at platform 32, column 2 of
            // the last row, whose tile is centred on (36, 90).
            puzzle.EntityInitialize();
            puzzle.WorldLoad();
            // Platform 32 is 5 * 6 + 2 on the 6-wide board, which is row 5, column 2. Its index is
            // past 31, so its bit needs the 64-bit mask.
            puzzle.Solution = [puzzle.Board[32], puzzle.Board[33]];
            puzzle.State = ServerPathMemoryPuzzleController.States.PuzzleActive;
            EntityWrapper player = system.NewEntityWrapper()!;
            player.SetFlag(Component.Collision);
            player.BaseGuid = EntityIds.PlayerBaseEntityGuid;
            player.Shape = new CollisionCircle(6);
            // The player is a collision circle of radius 6 on the tile's centre, marked with the
            // player base id, so the puzzle's update finds it standing on platform 32.
            player.Position = new Vector3(36, 90, 0);
            system.Initialize();

            puzzle.Update(new GameTime());

            // The mask is kept as a decimal string in parameter a; only bit 32 is set, so it reads
            // 1L << 32 = 4294967296.
            Assert.Equal((1L << 32).ToString(), puzzle.Parameters.Dictionary["a"]);
        }
        finally
        {
            ServerGameState.Worlds.Remove(world.Id);
        }
    }
}
