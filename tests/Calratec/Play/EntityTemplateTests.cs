using System.Runtime.CompilerServices;
using Calratec;
using Calratec.Database.Doodad;
using Calratec.Entities;
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using ObteRa;
using ObteRa.MessageModels.Players;
using Shared;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Player;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class EntityTemplateTests
{
    /// <summary>
    /// The doodad database of the build's Content folder, read as the loading screen reads it (with
    /// the component records that the engine registers), and the server's templates made from it
    /// as the local server's start makes them.
    /// </summary>
    internal static void LoadDoodads()
    {
        if (DoodadDatabaseManager.BaseDoodads.Count > 0)
            return;
        ((CandideEngine)RuntimeHelpers.GetUninitializedObject(typeof(CandideEngine))).ConfigureReflecton(Globals.Reflection);
        ClientEntityControllerLoader.Initialize();
        DoodadDatabaseManager.LoadDoodadDatabase(new ContentManager(new GameServiceContainer(), "Content"), "db/doodads", "doodads");
        DoodadDatabaseManager.AddServerTemplates();
    }

    [Fact]
    public void ThePlayersBodyHasItsCollisionShapeOnTheClientAndOnTheServer()
    {
        LoadDoodads();
        var body = DoodadDatabaseManager.SpawnDoodad(EntityIds.PlayerBaseEntityGuid, new EntitySystem(), false, true)!;
        Assert.True(body.Mask.HasFlags(Component.Collision));
        Assert.Equal(24, Assert.IsType<CollisionCircle>(body.Shape).Height3D);

        using var server = new TestServer();
        using var ann = new TestClient(server);
        var character = TestClient.NewCharacter("Ann");
        Assert.IsType<LoginResponseMessage>(ann.Get("user-login", new LoginModelMessage { Name = "Ann", CharacterInfo = new PlayerLoginModel { Character = character } }));
        var simulated = ServerGameState.Entities[character.EntityId].EntityWrapper!;
        Assert.IsType<CollisionCircle>(simulated.Shape);
    }
}
