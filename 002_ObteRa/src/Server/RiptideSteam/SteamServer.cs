using System.Net;
using Riptide.Transports;
using Riptide.Transports.Udp;
using Steamworks;

namespace ObteRa.Server.RiptideSteam;

/// <summary>
/// The server's transport when the game is hosted through Steam. Its clients find it by the Steam
/// id of the user who listens (the host); the datagrams themselves go over UDP.
/// </summary>
public class SteamServer : IServer
{
    private readonly UdpServer _udp = new();

    /// <summary>
    /// The Steam id of the host, once Steam is signed in and the server listens.
    /// </summary>
    public CSteamID ServerListenerSteamId { get; private set; }

    public bool HasServerListenerSteamId { get; private set; }

    public void Start(ushort port)
    {
        _udp.Start(port);
        if (CallbackDispatcher.IsInitialized)
        {
            ServerListenerSteamId = SteamUser.GetSteamID();
            HasServerListenerSteamId = true;
        }
    }

    public void Send(byte[] datagram, int length, EndPoint toEndPoint) => _udp.Send(datagram, length, toEndPoint);

    public int Receive(byte[] buffer, out EndPoint? fromEndPoint) => _udp.Receive(buffer, out fromEndPoint);

    public void Shutdown()
    {
        _udp.Shutdown();
        HasServerListenerSteamId = false;
    }
}
