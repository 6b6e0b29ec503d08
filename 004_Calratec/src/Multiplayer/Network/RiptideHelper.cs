using System.Diagnostics;
using Riptide;

namespace Calratec.Multiplayer.Network;

/// <summary>
/// The client's settings for the Riptide library.
/// </summary>
public static class RiptideHelper
{
    /// <summary>
    /// The most bytes a received message's payload can hold, so one buffer of this size reads
    /// any message.
    /// </summary>
    public static int MaxMessageSize => Message.MaxPayloadSize;

    /// <summary>
    /// Sends what the library reports about its connections to the debug output.
    /// </summary>
    public static void InitializeRiptideLogger()
    {
        RiptideLogger.Initialize(message => Debug.WriteLine(message), true);
    }
}
