/*
 * Thin static wrapper over the GameAnalytics SDK. Every method marked Conditional("RELEASE") is
 * omitted at call sites built without the RELEASE symbol, so in those builds nothing is
 * configured, initialized or sent. GetConfig and IsConfigLoaded lack the attribute and run in
 * every build. Two flags guard the order of calls: _initialized, set by Initialize, gates
 * GetConfig and OnQuit, and _sessionStarted pairs StartSession with EndSession so that extra calls
 * do nothing. The nested classes hold the allowed values of the three custom dimensions.
 */
using System.Diagnostics;
using GameAnalyticsSDK.Net;
using Shared.Steam;

namespace Shared.Analytics;

public static class AnalyticsManager
{
    private const string TrackingConditional = "RELEASE";

    private static bool _sessionStarted;
    private static bool _initialized;
    public static bool DisableErrorReporting;
    
    [Conditional(TrackingConditional)] 
    public static void Configure(string version)
    {
        // Subscribes a handler that discards every logged message.
        GameAnalytics.OnMessageLogged += (_, _) => { };
        // Sessions are then driven by StartSession and EndSession below.
        GameAnalytics.SetEnabledManualSessionHandling(true);
        GameAnalytics.ConfigureBuild(version);

        GameAnalytics.ConfigureUserId(SteamManager.UserSteamId.ToString());

        // Each dimension gets its full list of values: biome groups from Dimension1, player-count
        // buckets from Dimension2 and tiers from Dimension3. AnalyticsHandler.GetBiomeKey returns
        // only values from the first list.
        GameAnalytics.ConfigureAvailableCustomDimensions01(new[]
        {
            Dimension1.Plains, Dimension1.Beach, Dimension1.Desert, Dimension1.Forest, Dimension1.DeepForest,
            Dimension1.Ghosttown, Dimension1.Interior, Dimension1.Lake, Dimension1.Mountains,
            Dimension1.VolcanicTendril, Dimension1.Volcanic, Dimension1.Ocean, Dimension1.River,
            Dimension1.TestBiome, Dimension1.Null, Dimension1.Other
        });
        GameAnalytics.ConfigureAvailableCustomDimensions02(new[]
        {
            Dimension2.Players0, Dimension2.Players1, Dimension2.Players2, Dimension2.Players3,
            Dimension2.Players4, Dimension2.Players5, Dimension2.Players6, Dimension2.Players7,
            Dimension2.Players8, Dimension2.Players9, Dimension2.Players10, Dimension2.Players11,
            Dimension2.Players12, Dimension2.Players13, Dimension2.Players14, Dimension2.Players15,
            Dimension2.Players16Plus
        });
        GameAnalytics.ConfigureAvailableCustomDimensions03(new[]
        {
            Dimension3.Tier0, Dimension3.Tier1, Dimension3.Tier2, Dimension3.Tier3, Dimension3.Tier4,
            Dimension3.Tier5, Dimension3.Tier6, Dimension3.Tier7, Dimension3.Tier8
        });
    }
    
    [Conditional(TrackingConditional)] 
    public static void Initialize()
    {
        GameAnalytics.Initialize("YOUR_GAME_KEY", "YOUR_SECRET_KEY");
        // Set only after the SDK call returns; if Initialize never runs, GetConfig keeps returning
        // null and OnQuit does nothing.
        _initialized = true;
    }

    
    [Conditional(TrackingConditional)]
    public static void StartSession()
    {
        // Guards against starting twice; only EndSession clears the flag.
        if (_sessionStarted)
            return;
        
        _sessionStarted = true;
        GameAnalytics.StartSession();
    }

    [Conditional(TrackingConditional)]
    public static void EndSession()
    {
        if (!_sessionStarted)
            return;
        
        _sessionStarted = false;

        GameAnalytics.EndSession();
    }

    [Conditional(TrackingConditional)]
    public static void OnQuit()
    {
        if (!_initialized)
            return;
        
        // Blocks the calling thread for 10.5 seconds before the SDK's quit call.
        Thread.Sleep(10500);
        GameAnalytics.OnQuit();
    }
    
    [Conditional(TrackingConditional)]
    public static void TrackError(string errorMessage)
    {
        // Everything is dropped while DisableErrorReporting is set, as are null, empty and
        // whitespace-only messages.
        if (DisableErrorReporting)
            return;
        
        if (string.IsNullOrWhiteSpace(errorMessage))
            return;
        
        GameAnalytics.AddErrorEvent(EGAErrorSeverity.Error, errorMessage);
    }
    
    /// <summary>
    /// The overload without a value sends a plain design event; AnalyticsHandler uses only the
    /// overload that takes a value.
    /// </summary>
    [Conditional(TrackingConditional)]
    public static void AddDesignEvent(string key) => GameAnalytics.AddDesignEvent(key);
    
    [Conditional(TrackingConditional)]
    public static void AddDesignEvent(string key, double value) => GameAnalytics.AddDesignEvent(key, value);

    public static bool IsConfigLoaded()
    {
        return true; 
    }

    /// <summary>
    /// Not conditional, so it runs in every build; without RELEASE the Initialize call is dropped,
    /// _initialized stays false and this returns null.
    /// </summary>
    public static string GetConfig(string key)
    {
        if (!_initialized)
            return null;
            
        return GameAnalytics.GetRemoteConfigsValueAsString(key);
    }

    [Conditional(TrackingConditional)] 
    public static void SetDimension1(string value) => GameAnalytics.SetCustomDimension01(value);
    [Conditional(TrackingConditional)] 
    public static void SetDimension2(string value) => GameAnalytics.SetCustomDimension02(value);
    [Conditional(TrackingConditional)] 
    public static void SetDimension3(string value) => GameAnalytics.SetCustomDimension03(value);
    [Conditional(TrackingConditional)] 
    public static void ClearDimensions()
    {
        GameAnalytics.SetCustomDimension01(null);
        GameAnalytics.SetCustomDimension02(null);
        GameAnalytics.SetCustomDimension03(null);
    }

    /// <summary>
    /// Biome groups; several biome ids share one value, see AnalyticsHandler.GetBiomeKey.
    /// </summary>
    public static class Dimension1
    {
        public const string Plains = "plains";
        public const string Beach = "beach";
        public const string Desert = "desert";
        public const string Forest = "forest";
        public const string DeepForest = "forest-deep";
        public const string Ghosttown = "ghosttown";
        public const string Interior = "interior";
        public const string Lake = "lake";
        public const string Mountains = "mountains";
        public const string VolcanicTendril = "volcanic-tendril";
        public const string Volcanic = "volcanic";
        public const string Ocean = "ocean";
        public const string River = "river";
        public const string TestBiome = "test-biome";
        public const string Null = "null";
        public const string Other = "other";
    }
    
    /// <summary>
    /// Player-count buckets: one value for each count from 0 to 15, and a single value for 16 or
    /// more.
    /// </summary>
    public static class Dimension2
    {
        public const string Players0 = "0players";
        public const string Players1 = "1players";
        public const string Players2 = "2players";
        public const string Players3 = "3players";
        public const string Players4 = "4players";
        public const string Players5 = "5players";
        public const string Players6 = "6players";
        public const string Players7 = "7players";
        public const string Players8 = "8players";
        public const string Players9 = "9players";
        public const string Players10 = "10players";
        public const string Players11 = "11players";
        public const string Players12 = "12players";
        public const string Players13 = "13players";
        public const string Players14 = "14players";
        public const string Players15 = "15players";
        public const string Players16Plus = "16+players";
    }
    /// <summary>
    /// Nine values, tier0 through tier8, in the order given to Configure.
    /// </summary>
    public static class Dimension3
    {
        public const string Tier0 = "tier0";
        public const string Tier1 = "tier1";
        public const string Tier2 = "tier2";
        public const string Tier3 = "tier3";
        public const string Tier4 = "tier4";
        public const string Tier5 = "tier5";
        public const string Tier6 = "tier6";
        public const string Tier7 = "tier7";
        public const string Tier8 = "tier8";
    }
    
}
