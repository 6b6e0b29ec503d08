/*
 * Collects gameplay analytics and hands them to AnalyticsManager. Immediate and first-only events
 * are sent at once, after SetDimensions has had a chance to set the custom dimensions, while
 * aggregate events are summed in memory per key. StartSession wipes all state and seeds first-seen
 * keys and character totals from its arguments; EndSession clears the dimensions and sends every
 * session total, then every character total. Disabled turns Log, StartSession and EndSession into
 * no-ops, but Clear still runs.
 */
using Shared.Models.Items;
using Shared.Steam;

namespace Shared.Analytics;

public class AnalyticsHandler
{
    public readonly HashSet<string> FirstsTracker = new HashSet<string>();
    public readonly Dictionary<string, double> CharacterAggregatedStats = new Dictionary<string, double>();
    public readonly Dictionary<string, double> SessionAggregatedStats = new Dictionary<string, double>();
    public bool Disabled;
    public Action SetDimensions;

    public void Log(string key, LogType type) => Log(key, 0, type);

    public void Log(string key) => Log(key, LogType.Immediate);

    /// <summary>
    /// A value logged at once, such as the play time at which a quest was completed.
    /// </summary>
    public void Log(string key, double value) => Log(key, value, LogType.Immediate);
    /// <summary>
    /// Aggregates use initialValue only for a key's first entry: Log("k", 5, CharacterAggregate,
    /// 10) stores 15, and a second Log("k", 5, CharacterAggregate) makes it 20. The overloads
    /// without a value log 0, which for an aggregate only creates the key.
    /// </summary>
    public void Log(string key, double value, LogType type, float initialValue = 0)
    {
        if (Disabled)
            return;

        switch (type)
        {
            case LogType.Immediate:
                SetDimensions?.Invoke();
                // In builds without RELEASE the send is dropped inside AnalyticsManager, but
                // FirstsTracker and the totals here still update.
                AnalyticsManager.AddDesignEvent(key, value);
                break;
            case LogType.FirstOnly:
                // HashSet.Add returns false for a key already seen, whether in this session or
                // passed to StartSession, so the event goes out at most once until the tracker is
                // cleared.
                if (!FirstsTracker.Add(key))
                    break;
                
                SetDimensions?.Invoke();
                AnalyticsManager.AddDesignEvent(key, value);
                break;
            case LogType.CharacterAggregate:
                if (!CharacterAggregatedStats.TryGetValue(key, out var charValue))
                    charValue = initialValue;
                
                CharacterAggregatedStats[key] = charValue + value;
                break;
            case LogType.SessionAggregate:
                if (!SessionAggregatedStats.TryGetValue(key, out var sessionValue))
                    sessionValue = initialValue;
                
                SessionAggregatedStats[key] = sessionValue + value;
                break;
        }
    }

    /// <summary>
    /// Session totals start empty; only character totals and first-seen keys carry over from the
    /// arguments, and either argument may be null.
    /// </summary>
    public void StartSession(HashSet<string> previousFirsts, Dictionary<string, double> previousAggregates)
    {
        if (Disabled)
            return;
        
        Clear();
        
        if (previousFirsts != null)
            FirstsTracker.UnionWith(previousFirsts);

        if (previousAggregates != null)
        {
            foreach (var (key, value) in previousAggregates)
            {
                CharacterAggregatedStats[key] = value;
            }
        }
    }

    public void EndSession()
    {
        if (Disabled)
            return;

        AnalyticsManager.ClearDimensions();

        // The dictionaries are not emptied here, so a second EndSession without StartSession or
        // Clear in between sends the same totals again.
        foreach (var (key, value) in SessionAggregatedStats)
        {
            AnalyticsManager.AddDesignEvent(key, value);
        }
        
        foreach (var (key, value) in CharacterAggregatedStats)
        {
            AnalyticsManager.AddDesignEvent(key, value);
        }
    }

    public void Clear()
    {
        FirstsTracker.Clear();
        SessionAggregatedStats.Clear();
        CharacterAggregatedStats.Clear();
        AnalyticsManager.ClearDimensions();
    }

    /// <summary>
    /// Matching is exact on the id string. Ids without a case, such as Swamp, Flat or the volcanic
    /// tendril desert and volcano variants, map to Other, and null maps to Null.
    /// </summary>
    public static string GetBiomeKey(string biomeId)
    {
        return biomeId switch
        {
            BiomeIds.Plains or BiomeIds.DryPlains or BiomeIds.ForestLight or BiomeIds.Road => AnalyticsManager.Dimension1.Plains,
            BiomeIds.Beach => AnalyticsManager.Dimension1.Beach,
            BiomeIds.Desert or BiomeIds.DesertEdge => AnalyticsManager.Dimension1.Desert,
            BiomeIds.Forest or BiomeIds.ForestAutumn => AnalyticsManager.Dimension1.Forest,
            BiomeIds.ForestDeep => AnalyticsManager.Dimension1.DeepForest,
            BiomeIds.GhostTown or BiomeIds.GhostTownCenter => AnalyticsManager.Dimension1.Ghosttown,
            BiomeIds.Interior => AnalyticsManager.Dimension1.Interior,
            BiomeIds.LakeSmall or BiomeIds.Lake or BiomeIds.LakeIsland => AnalyticsManager.Dimension1.Lake,
            BiomeIds.Mountains => AnalyticsManager.Dimension1.Mountains,
            BiomeIds.VolcanicTendril => AnalyticsManager.Dimension1.VolcanicTendril,
            BiomeIds.VolcanicEdge or BiomeIds.Volcanic or BiomeIds.VolcanicCenter => AnalyticsManager.Dimension1.Volcanic,
            BiomeIds.Ocean => AnalyticsManager.Dimension1.Ocean,
            BiomeIds.River => AnalyticsManager.Dimension1.River,
            BiomeIds.Test => AnalyticsManager.Dimension1.TestBiome,
            null => AnalyticsManager.Dimension1.Null,
            _ => AnalyticsManager.Dimension1.Other,
        };
    }

    /// <summary>
    /// Arrow maps to ammo and SpellTome to spell; any value without a case falls back to the enum
    /// member's name.
    /// </summary>
    public static string GetWeaponKey(WeaponTypeEnum weaponType)
    {
        return weaponType switch
        {
            WeaponTypeEnum.Undefined => "undefined",
            WeaponTypeEnum.Sword => "sword",
            WeaponTypeEnum.Spear => "spear",
            WeaponTypeEnum.Crossbow => "crossbow",
            WeaponTypeEnum.Shield => "shield",
            WeaponTypeEnum.Arrow => "ammo",
            WeaponTypeEnum.SpellTome => "spell",
            WeaponTypeEnum.Dagger => "dagger",
            WeaponTypeEnum.Sledgehammer => "sledge_hammer",
            WeaponTypeEnum.Bow => "bow",
            WeaponTypeEnum.Unarmed => "unarmed",
            WeaponTypeEnum.GrapplingHook => "grappling_hook",
            WeaponTypeEnum.Javelin => "javelin",
            WeaponTypeEnum.Quiver => "javelin",
            _ => weaponType.ToString(),
        };
    }

    /// <summary>
    /// Turns colon-separated ids into dotted keys, e.g. biome:plains becomes biome.plains.
    /// </summary>
    public static string ToIdString(string id) => id.Replace(':', '.');
        
    /// <summary>
    /// Aliases share their target's value, so Log treats Total or Sum exactly as CharacterAggregate
    /// and SumDistinct as FirstOnly; ToString on such a value may return either name.
    /// </summary>
    public enum LogType
    {
        Immediate,
        CharacterAggregate,
        SessionAggregate,
        FirstOnly,
        /// <summary>
        /// A milestone (a quest completed) is logged once.
        /// </summary>
        MilestoneReached = FirstOnly,
        // The same values under the names that the client uses.
        Count = CharacterAggregate,
        Total = CharacterAggregate,
        TotalTime = CharacterAggregate,
        Incremental = CharacterAggregate,
        Sum = CharacterAggregate,
        SumDistinct = FirstOnly,
        MetricTypeDMGameplay = Immediate
    }
}
