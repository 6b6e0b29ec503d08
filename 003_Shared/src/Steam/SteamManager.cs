/*
 * A static wrapper that starts the Steam client API through Steamworks.NET, pumps its callbacks
 * and shuts it down. Init runs two version checks that only warn, then asks Steam to restart the
 * game if needed. On any failure it raises OnNeedsToExit and leaves Initialized false. Update,
 * UpdateGameServer and OnShutdown each check the flags first, so calling them before Init or after
 * a failed Init does nothing to the client API.
 */
using System;
using System.Text;
using DorleZa.Shared.Helpers;
using Shared.Analytics;
using Steamworks;

namespace Shared.Steam;

public static class SteamManager
{
    public static bool Initialized;
    public static bool GameServerInitialized;
    public static CSteamID UserSteamId;
    public static event Action? OnNeedsToExit;

    public static void Init()
    {
        if (!Steamworks.Packsize.Test())
        {
            WarningHelper.Warning("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform."
            );
        }

        if (!Steamworks.DllCheck.Test())
        {
            WarningHelper.Warning("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version."
            );
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
            // Steam client and also launches the game again.
            if (Steamworks.SteamAPI.RestartAppIfNecessary(new AppId_t(1805320)))
            {
                // Handlers must be attached before Init runs; returning here skips SteamAPI.Init,
                // so the flag stays false.
                OnNeedsToExit?.Invoke();
                return;
            }

            if (!Steamworks.SteamAPI.Init())
            {
                WarningHelper.Warning("Failed to initialize Steamworks API");
                OnNeedsToExit?.Invoke();
                return;
            }

            DebugHelper.PrintAndConsole("Initialized Steamworks API");
            Initialized = true;
        }
        catch (DllNotFoundException e)
        { // We catch this exception here, as it will be the first occurrence of it.
            WarningHelper.Warning($"[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n{e}");
            OnNeedsToExit?.Invoke();
            return;
        }

        // Reached only after a successful SteamAPI.Init, since every failing branch above returns.
        UserSteamId = Steamworks.SteamUser.GetSteamID();
    }

    private static void SteamApiDebugTextHook(int nSeverity, StringBuilder pchDebugText)
    {
        WarningHelper.Warning(pchDebugText.ToString());
    }

    public static void OnShutdown()
    {
        if (!Initialized)
        {
            return;
        }

        // The flag is cleared before shutdown, so Update stops pumping callbacks and a second
        // OnShutdown returns at once.
        Initialized = false;
        Steamworks.SteamAPI.Shutdown();
    }

    public static void Update()
    {
        if (!Initialized)
        {
            return;
        }

        // Run Steam client callbacks
        Steamworks.SteamAPI.RunCallbacks();
    }

    public static void UpdateGameServer()
    {
        // Client callbacks run whenever the client API is up, even when no game server has been
        // started.
        if (Initialized)
        {
            Steamworks.SteamAPI.RunCallbacks();
        }

        if (!GameServerInitialized)
        {
            return;
        }

        Steamworks.GameServer.RunCallbacks();
    }
}
