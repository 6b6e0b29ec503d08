/*
 * Stores music group entries by id and looks them up. Duplicate ids overwrite without a warning. A
 * null id returns null, and an unknown id returns the type's default.
 */
using Calratec.Data;
using DorleZa.Shared.Helpers;
using System.Collections.Generic;

namespace Calratec.Database;

public static class MusicGroupDataBase
{
    public static readonly Dictionary<string, MusicGroupData> MusicGroupDataMap = new();

    public static void AddMusicGroupData(List<MusicGroupData> data)
    {
        foreach (var item in data)
        {
            MusicGroupDataMap[item.Id] = item;
        }
    }

    public static MusicGroupData? GetMusicGroupDataOrNull(string? id)
    {
        if (id is null) return null;
        return MusicGroupDataMap.GetValueOrDefault(id);
    }
}
