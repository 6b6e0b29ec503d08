/*
 * Client networking contract: start with two configurations, update, send typed byte messages,
 * stop, and read a ping that may be null.
 */
using ObteRa.Server;

namespace Calratec.Multiplayer.Network;

public interface IClientManager
{
    void SendMessage(byte[] message, int position, byte type);
    void StartClient(MultiplayerConfiguration config, ClientConfiguration clientConfig);
    void StopClient();
    void UpdateClient();
    float? GetPingMilliseconds();
}
