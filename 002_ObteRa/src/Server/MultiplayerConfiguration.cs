/*
 * Describes how a server listens for and admits players, and builds new configurations from one
 * private static default.
 */
using System;

namespace ObteRa.Server;

public class MultiplayerConfiguration
{
    /// <summary>
    /// Fields left out here keep their type defaults, so HostingInClient and Offline start false
    /// and Password starts null.
    /// </summary>
    private static readonly MultiplayerConfiguration Default = new()
    {
        ConnectionKey = "Romestead",
        MaxPlayers = 128,
        Port = 8050,
        TimeOut = TimeSpan.FromSeconds(45),
        NetworkLib = NetworkLib.Riptide,
    };

    public ushort Port;
    public ushort MaxPlayers;
    public TimeSpan TimeOut;
    public bool HostingInClient;
    public bool Offline;
    public string ConnectionKey;
    public string Password;

    public NetworkLib NetworkLib;

    public static MultiplayerConfiguration GetDefaultConfig()
    {
        // Each field is copied into a new object, so a caller can change the result without
        // altering Default.
        return new()
        {
            HostingInClient = Default.HostingInClient,
            Offline = Default.Offline,
            ConnectionKey = Default.ConnectionKey,
            MaxPlayers = Default.MaxPlayers,
            TimeOut = Default.TimeOut,
            NetworkLib = Default.NetworkLib,
            Password = Default.Password,
            Port = Default.Port,
        };
    }
}
