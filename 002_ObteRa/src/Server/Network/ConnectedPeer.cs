namespace ObteRa.Server.Network;

/// <summary>
/// A client connected to the server, known by the id its transport gave it.
/// </summary>
public class ConnectedPeer(int id)
{
    public int Id { get; } = id;

    public override string ToString() => $"Peer {Id}";
}
