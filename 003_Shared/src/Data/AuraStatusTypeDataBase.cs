/*
 * Registers aura status types by Id and returns null for a null or unknown id. Before each insert,
 * AddData sets the display name to a text key made from the id plus SuffixName, so id "x" gives
 * "x*aura_status:name". A duplicate id keeps the first entry and logs a warning.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Shared.Models;
using Shared.Models.AuraStatusType;
using Shared.Text;

namespace Shared.Data;

public static class AuraStatusTypeDataBase
{
    public const string SuffixName = "*aura_status:name";
    
    public static readonly Dictionary<string, AuraStatusType> DataMap = [];

    public static void AddData(List<AuraStatusType> auraStatusTypes)
    {
        foreach (var auraStatusType in auraStatusTypes)
        {
            // The name is set before the duplicate check, so a rejected duplicate still gets a
            // display name even though it never enters DataMap.
            auraStatusType.DisplayName = (StringId)(auraStatusType.Id + SuffixName);
            if (!DataMap.TryAdd(auraStatusType.Id, auraStatusType))
            {
                WarningHelper.Warning($"Duplicate data for aura status type '{auraStatusType.Id}' found when loading database.");
            }
        }
    }

    public static AuraStatusType GetAuraStatusTypeOrNull(string id)
    {
        if (id is not null && DataMap.TryGetValue(id, out var auraStatusType))
            return auraStatusType;
        return null;
    }
}
