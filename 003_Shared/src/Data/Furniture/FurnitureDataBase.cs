/*
 * Holds global static lookups for furniture definitions: by id, and from a world entity back to
 * its furniture id. AddData fills the id map and, for each entry, either the whole-entity map or
 * the entity-and-frame map, depending on AllFramesOfThisEntityAreThisFurniture. Lookups only see
 * what AddData has added since the last Clear.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Shared.Data.Furniture;

public static class FurnitureDataBase
{
    public static readonly Dictionary<string, FurnitureData> DataMap = [];
    
    /// <summary>
    /// Used for entries whose frames are not all this furniture: each listed frame of a base entity
    /// maps to one furniture id.
    /// </summary>
    private static readonly Dictionary<(Guid entityBaseId, int frame), string> EntityFrameToFurnitureIdMap = [];
    private static readonly Dictionary<Guid, string> EntityBaseIdToFurnitureIdMap = [];
    
    public const string SuffixName = "*furniture:name";
    public const string SuffixDescription = "*furniture:description";
    
    public static void AddData(List<FurnitureData> list)
    {
        foreach (var furnitureData in list)
        {
            var id = furnitureData.Id;
            furnitureData.DisplayNameKey = furnitureData.Id + SuffixName;
            // A description key is rewritten only when one is already present; a null key stays
            // null.
            if (furnitureData.DescriptionKey != null)
                furnitureData.DescriptionKey = furnitureData.Id + SuffixDescription;
            
            // On a duplicate id the first definition stays stored, and the reverse maps below also
            // keep the first id seen for each key.
            DataMap.TryAdd(id, furnitureData);

            if (furnitureData.AllFramesOfThisEntityAreThisFurniture)
            {
                foreach (var r in furnitureData.Rotations)
                {
                    foreach (var (entityBaseId, _, _, _) in r)
                    {
                        if (!EntityBaseIdToFurnitureIdMap.TryGetValue(entityBaseId, out _))
                            EntityBaseIdToFurnitureIdMap[entityBaseId] = id;
                    }
                }
            }
            else
            {
                foreach (var r in furnitureData.Rotations)
                {
                    foreach (var (entityBaseId, _, frameGroup, _) in r)
                    {
                        foreach (var t in frameGroup)
                        {
                            foreach (var s in t)
                            {
                                if (!EntityFrameToFurnitureIdMap.TryGetValue((entityBaseId, s), out _))
                                    EntityFrameToFurnitureIdMap[(entityBaseId, s)] = id;
                            }
                        }
                    }
                }
            }
        }
    }
    
    public static void Clear()
    {
        DataMap.Clear();
        EntityFrameToFurnitureIdMap.Clear();
        EntityBaseIdToFurnitureIdMap.Clear();
    }

    public static FurnitureData? GetOrNull(string? id)
    {
        if (id is not null && DataMap.TryGetValue(id, out var data))
            return data;
        return null;
    }

    public static bool TryGetFurnitureIdFromEntity(Guid baseId, int? frame, [NotNullWhen(true)] out string? furnitureId)
    {
        // The whole-entity map is checked before the frame mappings, and a null frame is looked up
        // as frame 0.
        if (EntityBaseIdToFurnitureIdMap.TryGetValue(baseId, out furnitureId))
            return true;
        
        if (EntityFrameToFurnitureIdMap.TryGetValue((baseId, frame ?? 0), out furnitureId))
            return true;
        
        return false;
    }

    /// <summary>
    /// Returns the first rotation, style and frame-group indices where baseId lists currentFrame.
    /// For example, if Rotations[1][0] has this base id with groups [[3,4],[5]] and the frame is 5,
    /// the result is (1, 0, 1).
    /// </summary>
    public static (int rotation, int style, int frameOrder) GetFurnitureSettingsForEntity(FurnitureData furnitureData, Guid baseId, int currentFrame)
    {
        for (int r = 0; r < furnitureData.Rotations.Length; r++)
        {
            var rotation = furnitureData.Rotations[r];
            for (int s = 0; s < rotation.Length; s++)
            {
                var style = rotation[s];
                if (style.Item1 != baseId)
                    continue;

                for (int f = 0; f < style.Item3.Length; f++)
                {
                    var frameOrder = style.Item3[f];
                    foreach (var innerFrame in frameOrder)
                    {
                        if (innerFrame == currentFrame)
                        {
                            return (r, s, f);
                        }
                    }
                }
            }
        }
        
        // A miss returns (0, 0, 0), the same value as a match at the first position.
        return (0, 0, 0);
    }
};
