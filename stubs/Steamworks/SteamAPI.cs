// Stand-in for the Steam client API (Steamworks), a sign-in platform that no package registry
// serves. There is no Steam client here: Init signs in the local user of this machine, and the
// overlay, friends, Steam Input and callbacks report that nothing of theirs is present.
namespace Steamworks;

public static class SteamAPI
{
    /// <summary>
    /// Never asks for a restart: no Steam client is there to relaunch the game through.
    /// </summary>
    public static bool RestartAppIfNecessary(AppId_t unOwnAppID) => false;

    public static bool Init()
    {
        CallbackDispatcher.IsInitialized = true;
        return true;
    }

    public static void Shutdown()
    {
        CallbackDispatcher.IsInitialized = false;
    }

    /// <summary>
    /// Nothing posts client callbacks here, so there is nothing to run.
    /// </summary>
    public static void RunCallbacks()
    {
    }
}

public static class GameServer
{
    public static void RunCallbacks()
    {
    }
}

public static class CallbackDispatcher
{
    /// <summary>
    /// True between SteamAPI.Init and SteamAPI.Shutdown.
    /// </summary>
    public static bool IsInitialized { get; internal set; }
}

/// <summary>
/// The native library and these types are one build, so both checks pass.
/// </summary>
public static class Packsize
{
    public static bool Test() => true;
}

public static class DllCheck
{
    public static bool Test() => true;
}

/// <summary>
/// A callback of type T. The stand-in has no overlay, friends or stats server, so none of the
/// callback types below is ever posted and no handler is ever called.
/// </summary>
public sealed class Callback<T> where T : struct
{
    private Callback()
    {
    }

    public static Callback<T> Create(Action<T> handler) => new();
}

public struct GameRichPresenceJoinRequested_t
{
    public string m_rgchConnect;
}

public struct GamepadTextInputDismissed_t
{
    public bool m_bSubmitted;
    public uint m_unSubmittedText;
}

public struct UserStatsReceived_t
{
}

/// <summary>
/// The game's app id, which nothing here reads: no Steam client is there to relaunch the game.
/// </summary>
public readonly struct AppId_t
{
    public AppId_t(uint unOwnAppID)
    {
    }
}
