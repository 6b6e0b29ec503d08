/*
 * Stores aura display info by id, rewriting names to derived keys on insert and falling back to a
 * placeholder on lookups.
 */
using Calratec.Data;
using Shared.Text;

namespace Calratec.Database;
public static class AuraDisplayInfoDataBase
{
	public const string SuffixName = "*display_aura:name";

	public static readonly Dictionary<string, AuraDisplayInfo> DataMap = [];
	/// <summary>
	/// This placeholder never passes through AddAuraDisplayInfo, so its Name keeps the literal text
	/// and is not rewritten.
	/// </summary>
	public static readonly AuraDisplayInfo MissingDisplayInfo = new()
	{
		Id = "error",
		IconId = "bjorn",
		Name = "Unknown Aura",
	};

	public static void AddAuraDisplayInfo(List<AuraDisplayInfo> infos)
	{
		foreach (AuraDisplayInfo info in infos)
		{
			// A non-null name is replaced by the id plus SuffixName, for example id "burn" gives
			// "burn*display_aura:name". A null name stays null.
			if (info.Name != null)
			{
				info.Name = info.Id + SuffixName;
			}
			// A duplicate id silently overwrites the earlier entry.
			DataMap[info.Id] = info;
		}
	}

	/// <summary>
	/// Null and unknown ids both return MissingDisplayInfo, never null.
	/// </summary>
	public static AuraDisplayInfo GetDisplayInfoOrMissing(string? id)
	{
		if (id == null)
		{
			return MissingDisplayInfo;
		}
		if (DataMap.TryGetValue(id, out AuraDisplayInfo? helmetTraitDisplayInfo))
		{
			return helmetTraitDisplayInfo;
		}
		return MissingDisplayInfo;
	}

	public static AuraDisplayInfo? GetDisplayInfoOrNull(string? id)
	{
		if (id == null)
		{
			return null;
		}
		if (DataMap.TryGetValue(id, out AuraDisplayInfo? helmetTraitDisplayInfo))
		{
			return helmetTraitDisplayInfo;
		}
		return null;
	}
}
