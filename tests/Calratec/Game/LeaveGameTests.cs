using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Multiplayer.Services;
using Tests.Shared;

namespace Tests.Calratec.Game;

// In the shared data collection so that it does not run beside the other tests that fill GameState.
[Collection(SharedDataCollection.Name)]
public class LeaveGameTests
{
    [Fact]
    public void LeavingAGameRemovesEachOfTheClientsEntitiesOnceWithoutDeletingItAgainFromItsRemoval()
    {
        var entity = GameState.EntitySystem.NewEntityWrapper()!;
        var id = Guid.NewGuid();
        entity.Id = id;
        EntityManager.SyncRegister(id, entity);

        EntityManager.SyncDisconnected(DisconnectReason.WeLoggedOut);

        Assert.True(entity.Removed);
        Assert.Empty(GameState.Entities);
        Assert.False(GameState.EntitySystem.EntityIdMap.ContainsKey(id));
    }
}
