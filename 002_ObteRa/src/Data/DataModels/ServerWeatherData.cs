namespace ObteRa.Data.DataModels;

/// <summary>
/// Static definition of a weather type and the rules for when it may occur.
/// </summary>
public class ServerWeatherData
{
    public required string Id;

    // Controls if this weather occurs + requirements
    public string[]? CompatibleWeatherIds;

    public string[]? IncompatibleBiomeIds;
    public string[]? CompatibleBiomeIds;

    public required float SpawnFrequency;
    /// <summary>
    /// Optional override of SpawnFrequency, computed from a set of strings and a time value.
    /// </summary>
    public Func<HashSet<string>, float, float>? BiomeTimeBasedSpawnFrequency;

    // Server Information
    public required (float minDuration, float maxDuration) DurationSpan;

    public required (float min, float max) RadiusScaleSpan;

    // Target Velocity
    public float VelocityScale;

    // Used to create weather controller and effects
    public Func<IServerWeatherController>? GetWeatherController;
}
