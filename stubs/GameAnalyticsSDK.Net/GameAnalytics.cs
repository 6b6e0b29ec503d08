// Stand-in for the GameAnalytics .NET SDK, an analytics service that no package registry serves.
// It records nothing and sends nothing anywhere: every call is accepted and dropped, no message
// is ever logged, and there are no remote configs.
namespace GameAnalyticsSDK.Net;

public static class GameAnalytics
{
    public static event EventHandler<string>? OnMessageLogged
    {
        add { }
        remove { }
    }

    public static void SetEnabledManualSessionHandling(bool flag)
    {
    }

    public static void ConfigureBuild(string build)
    {
    }

    public static void ConfigureUserId(string uId)
    {
    }

    public static void ConfigureAvailableCustomDimensions01(string[] customDimensions)
    {
    }

    public static void ConfigureAvailableCustomDimensions02(string[] customDimensions)
    {
    }

    public static void ConfigureAvailableCustomDimensions03(string[] customDimensions)
    {
    }

    public static void Initialize(string gameKey, string gameSecret)
    {
    }

    public static void StartSession()
    {
    }

    public static void EndSession()
    {
    }

    public static void OnQuit()
    {
    }

    public static void AddErrorEvent(EGAErrorSeverity severity, string message)
    {
    }

    public static void AddDesignEvent(string eventId)
    {
    }

    public static void AddDesignEvent(string eventId, double value)
    {
    }

    public static void SetCustomDimension01(string? dimension)
    {
    }

    public static void SetCustomDimension02(string? dimension)
    {
    }

    public static void SetCustomDimension03(string? dimension)
    {
    }

    /// <summary>
    /// Null: no remote config is ever fetched.
    /// </summary>
    public static string? GetRemoteConfigsValueAsString(string key) => null;
}

public enum EGAErrorSeverity
{
    Error,
}
