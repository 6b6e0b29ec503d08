/*
 * Holds directional offset sets keyed by id and replaces them wholesale on each load.
 */
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;

namespace ObteRa.Database;

public static class DirectionalOffsetsDataBase
{
    public static readonly Dictionary<string, DirectionalOffsetData> Data = new();

    public static void AddData(List<DirectionalOffsetData> datas)
    {
        // Clearing first makes each call replace the whole set instead of adding to it. Within one
        // call, a duplicate id keeps its first entry and warns.
        Data.Clear();
        
        foreach (var directionalOffsetData in datas)
        {
            if (!Data.TryAdd(directionalOffsetData.Id, directionalOffsetData))
            {
                ServerWarningHelper.Warning($"DirectionalOffsets id {directionalOffsetData.Id} was added to database several times.");
            }
        }
    }

    public static bool TryGetDirectionalOffsetData(string? id, [MaybeNullWhen(false)] out DirectionalOffsetData data)
    {
        if (id == null)
        {
            data = null;
            return false;
        }

        return Data.TryGetValue(id, out data);
    }
}
