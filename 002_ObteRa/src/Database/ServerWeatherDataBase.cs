/*
 * Holds weather data by Id, filled by AddWeatherData and read by TryGetWeatherData, which returns
 * false with a null out value for a null or unknown id.
 */
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;

namespace ObteRa.Database;

public static class ServerWeatherDataBase
{
    public static readonly Dictionary<string, ServerWeatherData> Data = new();
    
    public static void AddWeatherData(IEnumerable<ServerWeatherData> datas)
    {
        foreach (var data in datas)
        {
            // TryAdd keeps the first entry for an Id. Later duplicates only report a warning and
            // are dropped.
            if(!Data.TryAdd(data.Id, data))
            {
                ServerWarningHelper.Warning($"Weather id {data.Id} was added to database several times.");
            }
        }
    }
    
    public static bool TryGetWeatherData(string? id, [MaybeNullWhen(false)] out ServerWeatherData data)
    {
        if (id == null)
        {
            data = null;
            return false;
        }
        
        return Data.TryGetValue(id, out data);
    }
}
