/*
 * Holds ambience track data in a static map keyed by id. AddAmbienceTracks fills the map, and two
 * lookups read it that differ only in what they return on a miss.
 */
using DorleZa.Shared.Helpers;
using Calratec.Data;

namespace Calratec.Database;

public static class AmbienceTracksDataBase
{
	public static readonly Dictionary<string, AmbienceTrackData> AmbienceTracksDataMap = new();
	/// <summary>
	/// GetAmbienceTrack returns this for a null or unknown id, so that method never returns null.
	/// </summary>
	public static readonly AmbienceTrackData MissingData = new()
	{
		Id = "error",
		EventName = "event:/biomes/error_ambience",
	};

	/// <summary>
	/// A repeated id replaces the earlier entry without warning, so the last one in the list wins.
	/// </summary>
	public static void AddAmbienceTracks(List<AmbienceTrackData> infos)
	{
		foreach (AmbienceTrackData info in infos)
		{
			AmbienceTracksDataMap[info.Id] = info;
		}
	}

	public static AmbienceTrackData GetAmbienceTrack(string? id)
	{
		if (id == null)
		{
			return MissingData;
		}
		if (AmbienceTracksDataMap.TryGetValue(id, out AmbienceTrackData? helmetTraitDisplayInfo))
		{
			return helmetTraitDisplayInfo;
		}
		return MissingData;
	}

	public static AmbienceTrackData? GetAmbienceTrackOrNull(string? id)
	{
		if (id == null)
		{
			return null;
		}
		if (AmbienceTracksDataMap.TryGetValue(id, out AmbienceTrackData? helmetTraitDisplayInfo))
		{
			return helmetTraitDisplayInfo;
		}
		return null;
	}

	/// <summary>
	/// Returns the dictionary's live key collection, so adding tracks while a caller enumerates it
	/// makes the enumeration throw.
	/// </summary>
	public static IEnumerable<string> GetAllAmbienceTrackIds()
	{
		return AmbienceTracksDataMap.Keys;
	}
}
