using System.Diagnostics;

namespace DorleZa.Shared.Helpers;

/// <summary>
/// Warnings raised by the shared game rules and the server. Each one is written to the debug
/// output and, when set, handed to SecretCallback (the client shows them on screen).
/// </summary>
public static class ServerWarningHelper
{
    public static Action<string>? SecretCallback;

    public static void Warning(string message)
    {
        Debug.WriteLine("SERVER WARNING: " + message);
        SecretCallback?.Invoke(message);
    }
}
