/*
 * Tests two puzzle mechanics that rely on shared server game state: a lever bound to a world flag,
 * and a path-memory puzzle board. The lever test first registers a world in ServerGameState. It
 * then attaches the lever to an entity of a system tied to that world and runs it through
 * initialize, interact and update. Along the way it checks that the flag and the lever state
 * follow each other in both directions. The world and flag it adds are removed in finally, so no
 * other test in the shared collection sees them.
 */
using Tests.Shared;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.Entities.ControllerSets.PuzzleMechanics;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using Shared.Entity;

namespace Tests.ObteRa;

/// <summary>
/// Belongs to the shared data collection, so xUnit won't run it in parallel with other tests that
/// touch the same static game state.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class WorldFlagTests
{
    [Fact]
    public void PullingAWorldFlagLeverSetsItsFlagForTheWorldAndTheLeverFollowsTheFlagBack()
    {
        const string flag = "flag:test:gate";
        var world = new WorldModel { Id = Guid.NewGuid() };
        // Registered so that the entity system's WorldId refers to a known world; removed again in
        // finally.
        ServerGameState.Worlds[world.Id] = world;
        var system = new EntitySystem(2) { WorldId = world.Id };
        var lever = new ServerGateSwitchWorldFlagLeverController();
        lever.AttachEntity(system.NewEntityWrapper()!, new Parameters(new Dictionary<string, string> { ["world_flag"] = flag }));
        try
        {
            lever.EntityInitialize();
            Assert.Equal(ServerLeverController.States.Off, lever.State);

            // A second wrapper from the same system acts as the entity that interacts.
            lever.OnInteract(system.NewEntityWrapper()!);
            Assert.Equal(1, ServerGameState.WorldFlags[flag].IntValue1);
            Assert.Equal(ServerLeverController.States.RetractedOn, lever.State);

            // The flag set back elsewhere turns the lever off again.
            WorldFlagsServerManager.SetFlagValue(flag, 0);
            // The lever state is checked after one Update tick, which gives the lever a chance to
            // read the changed flag.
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
        // The board is 8 tiles wide and 3 high, so a path that mixed up the X and Y bounds would
        // leave it.
        puzzle.AttachEntity(new EntitySystem(1).NewEntityWrapper()!, new Parameters(new Dictionary<string, string> { ["tile_width"] = "8", ["tile_height"] = "3" }));
        puzzle.EntityInitialize();

        // Each path starts on a random edge, so a few are drawn.
        for (int i = 0; i < 20; i++)
        {
            // Every cell of a 10-step solution must lie in 0..7 by 0..2; the cell's text becomes
            // the failure message.
            Assert.All(puzzle.GenerateSolution(10), cell => Assert.True(cell.X is >= 0 and < 8 && cell.Y is >= 0 and < 3, cell.ToString()));
        }
    }
}
