namespace Calratec.Multiplayer.Network;

public class ClientConfiguration
{
    public string Address; //ipv4 string
    public int Port;
}
