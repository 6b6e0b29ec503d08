using Calratec.GameModels;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using ObteRa.MessageModels.Players;
using ObteRa.Server;
using Shared;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.ObteRa;

namespace Tests.Calratec.Play;

/// <summary>
/// The game's own client (NetworkManager, over LiteNetLib) joined to the TestServer as the local
/// player with a new character of that name; a TestClient of the same server plays another player.
/// </summary>
public sealed class PlayClient : IDisposable
{
    public readonly LoginResponseMessage Login;

    public PlayClient(TestServer server, string name, params ItemInstanceModel[] carried)
    {
        // Joined as the test asks, not by the menu's connect steps (they start the game scene).
        ConnectService.State.Config = server.Config;
        var client = new LiteNetLibClientManager();
        client.StartClient(server.Config, new ClientConfiguration { Address = "127.0.0.1", Port = server.Config.Port });
        Pump(() => client.Server != null, client.UpdateClient);
        (NetworkManager.ClientManager, NetworkManager.Lib, NetworkManager.ClientActive) = (client, NetworkLib.LiteNetLib, true);
        LoginResponseMessage? login = null;
        NetworkManager.Get<LoginResponseMessage>("user-login", new LoginModelMessage
        {
            Name = name,
            CharacterInfo = new PlayerLoginModel { Character = TestClient.NewCharacter(name), Inventory = [.. carried, .. new ItemInstanceModel[SharedGlobals.DefaultInventorySize - carried.Length]] },
        }, response => login = response, 5);
        Pump(() => login != null);
        Login = login!;
        GameState.LocalPlayerId = GameState.LocalPlayer.Id = Login.PlayerId;
        GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = Character, IsLocalPlayer = true };
    }

    /// <summary>
    /// Another player, joined to the same server with a new character.
    /// </summary>
    public static TestClient JoinOther(TestServer server)
    {
        var other = new TestClient(server);
        other.LogIn();
        return other;
    }

    public PlayerCharacterModel Character => Login.FullGameState.Players.Single(player => player.PlayerId == Login.PlayerId).Model.Character;

    /// <summary>
    /// Runs the client's network until done (five seconds at most).
    /// </summary>
    public static void Pump(Func<bool> done, Action? update = null)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            (update ?? (() => NetworkManager.Update(TimeSpan.FromMilliseconds(10))))();
            Thread.Sleep(10);
        }

        Assert.True(done());
    }

    /// <summary>
    /// Leaves no request waiting for the next test's client.
    /// </summary>
    public void Dispose()
    {
        NetworkManager.StopClient();
        NetworkManager.ResponseHandlers.Clear();
    }
}
