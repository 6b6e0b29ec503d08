/*
 * Keeps character display data in a static map keyed by Id.
 */
using Calratec.Data;
using DorleZa.Shared.Helpers;

namespace Calratec.Database;

public static class CharacterDisplayDataBase
{
	public static readonly Dictionary<string, CharacterDisplayData> DisplayDataMap = new();

	public static void AddCharacterDisplayData(List<CharacterDisplayData> displayDatas)
	{
		foreach (CharacterDisplayData displayData in displayDatas)
		{
			string id = displayData.Id;
			// A duplicate id logs a warning but still replaces the earlier entry, so the last one
			// added wins.
			if (DisplayDataMap.ContainsKey(id))
			{
				WarningHelper.Warning($"Detected duplicate display data id '{id}'.");
			}
			DisplayDataMap[id] = displayData;
		}
	}

	/// <summary>
	/// Null and unknown ids both return null, and there is no fallback object.
	/// </summary>
	public static CharacterDisplayData? GetDisplayDataOrNull(string? id)
	{
		if (id == null)
		{
			return null;
		}
		if (DisplayDataMap.TryGetValue(id, out CharacterDisplayData data))
		{
			return data;
		}
		return null;
	}
}
