using Tests.Shared;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.Entities.ControllerSets.PuzzleMechanics;
using ObteRa.Models.Worlds;
using ObteRa.ServerManagers;
using Shared.Entity;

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
            lever.Update(new Microsoft.Xna.Framework.GameTime());
            Assert.Equal(ServerLeverController.States.Off, lever.State);
        }
        finally
        {
            ServerGameState.Worlds.Remove(world.Id);
            ServerGameState.WorldFlags.Remove(flag);
        }
    }
}
