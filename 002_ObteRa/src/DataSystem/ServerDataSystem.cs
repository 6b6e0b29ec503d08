/*
 * Creates the shared CandideReflection instance and configures tuple-based extra-data types for
 * WorldDoodad and World.
 */
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;

namespace ObteRa.DataSystem;

public static class ServerDataSystem
{
    /// <summary>
    /// Null until Setup runs, so Setup must be called before anything reads it.
    /// </summary>
    public static CandideReflection Reflection = null!;

    public static void Setup()
    {
        Reflection = new CandideReflection();

        Reflection.Configure<WorldDoodad>()
            .SetExtraDataType<(string value, string key, Guid, string type, string damage, string radius)>();

        Reflection.Configure<DorleZa.Shared.Models.World>()
            .SetExtraDataType<List<(string value, string key)>>();
    }
}
