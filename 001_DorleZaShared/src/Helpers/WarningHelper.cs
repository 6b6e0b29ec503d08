namespace DorleZa.Shared.Helpers;

/// <summary>
/// Reports a problem that the program survives: written to the error output, and handed to
/// SecretCallback when one is set (the client shows them on screen in developer mode).
/// </summary>
public static class WarningHelper
{
    public static Action<string>? SecretCallback;

    public static void Warning(string message)
    {
        Console.Error.WriteLine("Warning: " + message);
        SecretCallback?.Invoke(message);
    }
}
