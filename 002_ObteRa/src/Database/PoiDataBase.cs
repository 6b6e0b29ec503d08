/*
 * Registry of point-of-interest data keyed by id, with a Try lookup.
 */
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using ObteRa.Models;

namespace ObteRa.Database;

public class PoiDataBase
{
    public static readonly Dictionary<string, PoiData> Data = new();

    public static void AddPoiData(IEnumerable<PoiData> pointOfInterests)
    {
        foreach (var pointOfInterest in pointOfInterests)
        {
            // Unlike most registries here, a duplicate id goes to the exception helper rather than
            // a warning.
            if (!Data.TryAdd(pointOfInterest.Id, pointOfInterest))
            {
                ExceptionHelper.ThrowInvalidOperationException("Point of Interest id " + pointOfInterest.Id + " was added to database several times.");
            }
        }
    }

    /// <summary>
    /// A null id returns false with a null result instead of reaching the dictionary.
    /// </summary>
    public static bool TryGetPoiData(string? id, [MaybeNullWhen(false)] out PoiData poiData)
    {
        if (id == null)
        {
            poiData = null;
            return false;
        }

        return Data.TryGetValue(id, out poiData);
    }
}
