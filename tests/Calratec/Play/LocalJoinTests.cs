/*
 * Drives a real client against a test server over Riptide, either plain UDP or through Steam, and
 * checks the version answer and the full game state that comes with the login. The client is
 * pumped until it has a server, then set as NetworkManager's client so the request helpers go
 * through it. The finally block takes it out again. A second test checks that a failed local host
 * start leaves nothing started, so the start can be tried again.
 */
using Calratec.Multiplayer.Network;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.MessageModels.Players;
using ObteRa.Server;
using ObteRa.Server.RiptideSteam;
using Steamworks;
using Shared;
using Shared.Models.Items;
using Shared.Models.Player;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class LocalJoinTests
{
    // A host through Steam is found by its user's Steam id, which the Steam stand-in's one user
    // has on this machine.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheClientJoinsTheLocalServerOverRiptideAndReadsTheLongFullGameStateAfterTheShortVersionAnswer(bool bySteamId)
    {
        using var server = new TestServer(lib: bySteamId ? NetworkLib.RiptideSteam : NetworkLib.Riptide);
        // The transport has to match the server's library: a Steam client for RiptideSteam, a UDP
        // client otherwise. The address in the next line follows the same choice.
        var client = new RiptideClientManager(bySteamId ? new SteamClient(false, null) : new Riptide.Transports.Udp.UdpClient());
        client.StartClient(server.Config, new ClientConfiguration { Address = bySteamId ? SteamUser.GetSteamID().ToString() : "127.0.0.1", Port = server.Config.Port });
        try
        {
            // Pump runs client.UpdateClient until the client holds a server connection, and only
            // then is it set as the active client for the requests below.
            PlayClient.Pump(() => client.Server != null, client.UpdateClient);
            (NetworkManager.ClientManager, NetworkManager.Lib, NetworkManager.ClientActive) = (client, NetworkLib.Riptide, true);

            CheckVersionResponse? version = null;
            LoginResponseMessage? login = null;
            // The login goes out only after the version answer has arrived.
            NetworkManager.Get<CheckVersionResponse>("check-version", new CheckVersionRequest { Version = GameplayGlobals.Version }, response => version = response, 5);
            PlayClient.Pump(() => version != null);
            NetworkManager.Get<LoginResponseMessage>("user-login", new LoginModelMessage
            {
                Name = "Ann",
                ViewArea = new Point(42, 36),
                CharacterInfo = new PlayerLoginModel
                {
                    Character = TestClient.NewCharacter("Ann"),
                    Inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize],
                },
            }, response => login = response, 5);
            PlayClient.Pump(() => login != null);

            Assert.True(version!.Compatible);
            // The login's own player must appear exactly once among the full state's players,
            // carrying the name that was sent.
            Assert.Equal("Ann", Assert.Single(login!.FullGameState.Players, p => p.PlayerId == login.PlayerId).Model.Character.Name);
            Assert.Contains(login.FullGameState.OutsideWorldId, login.FullGameState.Worlds.Keys);
        }
        finally
        {
            // The shared NetworkManager is cleared before the client stops, so it holds no client
            // once this test ends.
            NetworkManager.ClientActive = false;
            NetworkManager.ClientManager = null!;
            client.StopClient();
        }
    }

    // A world whose save cannot be read ends its start with nothing started, so the host can try
    // again (the menu waits for the start to end before going back).
    [Fact]
    public void AWorldWhoseSaveFailsToLoadCanBeHostedAgain()
    {
        // A fresh temp path with no save at it, so the load always fails.
        var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // Two rounds are run, so the second start shows that the first failure did not block
        // another attempt.
        for (var i = 0; i < 2; i++)
        {
            LocalHostServerManager.StartServer(new GameDescription(), missing, new MultiplayerConfiguration());
            // This waits until the start ends; the action is empty because there is no client to
            // update.
            PlayClient.Pump(() => !LocalHostServerManager.ServerStarting, () => { });
            Assert.False(LocalHostServerManager.StartedServer);
        }
    }
}
