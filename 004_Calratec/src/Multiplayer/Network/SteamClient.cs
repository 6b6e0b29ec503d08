using System.Net;
using Riptide.Transports;
using Riptide.Transports.Udp;
using Steamworks;

namespace ObteRa.Server.RiptideSteam;

/// <summary>
/// The client's transport when the game goes through Steam, the counterpart of the server's
/// SteamServer: as there, the datagrams themselves go over UDP, to the host's address. Offline and
/// on the host's own machine (localHost set) that is the local SteamServer's port.
/// </summary>
public class SteamClient : IClient
{
    private readonly UdpClient _udp = new();

    public SteamClient(bool offline, SteamServer? localHost)
    {
        Offline = offline;
        LocalHost = localHost;
    }

    public bool Offline { get; }

    public SteamServer? LocalHost { get; }

    /// <summary>
    /// A host given by its Steam id (id:port, as Steam's clients find a host) is the signed-in
    /// user's own on this machine: the Steam stand-in knows no other user and has no relay.
    /// </summary>
    public bool Connect(string hostAddress, out EndPoint? remoteEndPoint, out string? connectError)
    {
        int colon = hostAddress.LastIndexOf(':');
        if (colon > 0 && ulong.TryParse(hostAddress[..colon], out ulong steamId) && steamId == SteamUser.GetSteamID().m_SteamID)
        {
            hostAddress = IPAddress.Loopback + hostAddress[colon..];
        }

        return _udp.Connect(hostAddress, out remoteEndPoint, out connectError);
    }

    public void Send(byte[] datagram, int length) => _udp.Send(datagram, length);

    public int Receive(byte[] buffer) => _udp.Receive(buffer);

    public void Disconnect() => _udp.Disconnect();
}
