/*
 * Stores music track entries by id and resolves them, with an error track as the fallback.
 * Duplicate ids overwrite without a warning.
 */
using System.Collections.Generic;
using Calratec.Data;
using DorleZa.Shared.Helpers;

namespace Calratec.Database;

public static class MusicTracksDataBase
{
    public static readonly Dictionary<string, MusicTrackData> MusicTracksDataMap = new();

    /// <summary>
    /// Returned by GetMusicTrack for null or unknown ids so playback always has an event to use.
    /// </summary>
    public static readonly MusicTrackData MissingData = new()
    {
        Id = "error",
        EventName = "event:/music/error_music"
    };

    public static void AddMusicTracks(List<MusicTrackData> infos)
    {
        foreach (var info in infos)
        {
            MusicTracksDataMap[info.Id] = info;
        }
    }

    public static MusicTrackData GetMusicTrack(string? id)
    {
        if (id is null) return MissingData;

        if (MusicTracksDataMap.TryGetValue(id, out var data)) return data;

        return MissingData;
    }

    public static MusicTrackData? GetMusicTrackOrNull(string? id)
    {
        if (id is null) return null;

        if (MusicTracksDataMap.TryGetValue(id, out var data)) return data;

        return null;
    }

    public static IEnumerable<string> GetAllMusicTrackIds()
    {
        // Returns the dictionary's live key view, so later additions show up in it; adding tracks
        // while the view is being enumerated throws.
        return MusicTracksDataMap.Keys;
    }
}
