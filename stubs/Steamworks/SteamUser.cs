// Stand-in for the Steam client API (Steamworks): the signed-in user, friends, apps and stats.
// The signed-in user is the local user of this machine; the friends list is empty; the overlay writes
// the page it would show to standard error.
namespace Steamworks;

public static class SteamUser
{
    /// <summary>
    /// The same id on every start for the same machine user: a 64-bit FNV-1a hash of the name.
    /// </summary>
    public static CSteamID GetSteamID()
    {
        ulong hash = 14695981039346656037UL;
        foreach (char c in SteamFriends.GetPersonaName())
        {
            hash = (hash ^ c) * 1099511628211UL;
        }

        return new CSteamID(hash == 0 ? 1 : hash);
    }
}

public static class SteamFriends
{
    public static string GetPersonaName() => Environment.UserName;

    /// <summary>
    /// Accepted; no friend is there to see it.
    /// </summary>
    public static bool SetRichPresence(string pchKey, string pchValue) => true;

    public static string GetFriendRichPresence(CSteamID steamIDFriend, string pchKey) => string.Empty;

    public static int GetFriendCount(EFriendFlags iFriendFlags) => 0;

    /// <summary>
    /// Every index is out of range of the empty list, so the id is the invalid one, 0.
    /// </summary>
    public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags) => default;

    public static bool GetFriendGamePlayed(CSteamID steamIDFriend, out FriendGameInfo_t pFriendGameInfo)
    {
        pFriendGameInfo = default;
        return false;
    }

    public static string GetFriendPersonaName(CSteamID steamIDFriend) => string.Empty;

    /// <summary>
    /// 0 means the user has no avatar.
    /// </summary>
    public static int GetMediumFriendAvatar(CSteamID steamIDFriend) => 0;

    /// <summary>
    /// There is no overlay to open the page in: the address it would show goes to standard error.
    /// </summary>
    public static void ActivateGameOverlayToWebPage(string pchURL)
    {
        Console.Error.WriteLine($"Steam overlay: {pchURL}");
    }
}

public static class SteamApps
{
    /// <summary>
    /// The game is never launched through a Steam join link here, so the command line is empty.
    /// </summary>
    public static int GetLaunchCommandLine(out string pszCommandLine, int cubCommandLine)
    {
        pszCommandLine = string.Empty;
        return 0;
    }
}

public static class SteamUserStats
{
    /// <summary>
    /// Accepted: no stats server is there to keep it.
    /// </summary>
    public static bool SetStat(string pchName, int nData) => true;
}

public struct CSteamID
{
    public ulong m_SteamID;

    public CSteamID(ulong steamId)
    {
        m_SteamID = steamId;
    }

    public override string ToString() => m_SteamID.ToString();
}

public readonly record struct CGameID(ulong m_GameID);

public struct FriendGameInfo_t
{
    public CGameID m_gameID;
}

public enum EFriendFlags
{
    k_EFriendFlagImmediate,
}
