/*
 * Stores crop display data by id. A later entry with the same id silently overwrites the earlier
 * one, and lookups return null for null or unknown ids.
 */
using Calratec.Data;

namespace Calratec.Database;

public static class CropDisplayDataBase
{
	public static readonly Dictionary<string, CropDisplayData> DisplayDataMap = new();

	public static void Add(List<CropDisplayData> dataList)
	{
		foreach (CropDisplayData data in dataList)
		{
			DisplayDataMap[data.Id] = data;
		}
	}

	public static CropDisplayData? GetCropDisplayDataOrNull(string? id)
	{
		if (id == null)
		{
			return null;
		}

		if (DisplayDataMap.TryGetValue(id, out CropDisplayData? result))
		{
			return result;
		}
		return null;
	}
}
