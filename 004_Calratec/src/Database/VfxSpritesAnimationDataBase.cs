/*
 * Stores sprite-based VFX animation models by id, with a fallback model for unknown ids. A
 * duplicate id triggers a warning and the later entry replaces the earlier one.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.VFX;

namespace Calratec.Database;

public static class VfxSpritesAnimationDataBase
{
    public static readonly Dictionary<string, VfxSpritesAnimationModel> AnimationDataMap = new();

    public static readonly VfxSpritesAnimationModel MissingData = new VfxSpritesAnimationModel()
    {
        Id = "error:id_not_found"
    };

    public static void AddVfxSpriteAnimations(List<VfxSpritesAnimationModel> animations)
    {
        foreach (var animation in animations)
        {
            // The null-forgiving operator only silences nullability analysis; a null entry in the
            // list would still throw here.
            var id = animation!.Id;
            if (AnimationDataMap.ContainsKey(id))
            {
                WarningHelper.Warning($"Detected duplicate animation id '{id}'.");
            }

            AnimationDataMap[id] = animation;
        }
    }

    public static VfxSpritesAnimationModel GetVfxSpritesAnimation(string id)
    {
        // There is no null guard, so a null id throws from TryGetValue instead of returning the
        // fallback.
        if (!AnimationDataMap.TryGetValue(id, out var animation)) return MissingData;
        return animation;
    }

    public static VfxSpritesAnimationModel? GetVfxSpritesAnimationOrNull(string id)
    {
        if (!AnimationDataMap.TryGetValue(id, out var animation)) return null;
        return animation;
    }

    public static List<VfxSpritesAnimationModel> GetAllVfxSpritesAnimations()
    {
        var list = new List<VfxSpritesAnimationModel>();
        // Copies the values into a new list, so callers can change the list without touching the
        // map.
        foreach (var item in AnimationDataMap)
        {
            list.Add(item.Value);
        }
        return list;
    }
}
