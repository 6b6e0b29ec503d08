/*
 * Registry of crop definitions keyed by crop id, with a lookup that returns null.
 */
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;

namespace ObteRa.Database;

public class CropDataBase
{
    public static readonly Dictionary<string, CropData> CropDataMap = new();

    public static void AddCrops(List<CropData> cropList)
    {
        foreach (var cropData in cropList)
        {
            var cropId = cropData.Id;

            if (CropDataMap.ContainsKey(cropId))
            {
                ServerWarningHelper.Warning($"Detected duplicate crop id '{cropId}'.");
            }

            // A duplicate id warns and then replaces the earlier crop, so the last one added wins.
            CropDataMap[cropId] = cropData;
        }
    }

    public static CropData? GetCropOrNull(string? id)
    {
        return id is not null && CropDataMap.TryGetValue(id, out var cropData) ? cropData : null;
    }
}
