/*
 * Stores VFX spac animation entries by id and resolves them, falling back to a fixed error
 * animation. A duplicate id triggers a warning and the later entry wins.
 */
using System.Collections.Generic;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Calratec.Data;

namespace Calratec.Database;

public static class VfxSpacAnimationDataBase
{
    public static readonly Dictionary<string, VfxSpacAnimationData> AnimationDataMap = new();

    /// <summary>
    /// Points at an existing spac animation with a zero tint color; returned for blank or unknown
    /// ids.
    /// </summary>
    public static readonly VfxSpacAnimationData MissingData = new()
    {
        Id = "error:id_not_found",
        SpacId = "combat/vfx_attack1",
        AnimationName = "variant1",
        SpacRenderingArgs = new SpacRenderingArgs()
        {
            TintColor = Vector4.Zero,
        }
    };

    public static void AddVfxSpacAnimations(List<VfxSpacAnimationData> animations)
    {
        foreach (var animation in animations)
        {
            var id = animation.Id;
            if (AnimationDataMap.ContainsKey(id))
            {
                WarningHelper.Warning($"Detected duplicate spac animation id '{id}'.");
            }

            AnimationDataMap[id] = animation;
        }
    }

    public static VfxSpacAnimationData GetAnimation(string id)
    {
        // Null, empty and whitespace ids are treated as not found before the lookup.
        if (string.IsNullOrWhiteSpace(id)) return MissingData;

        if (!AnimationDataMap.TryGetValue(id, out var animation)) return MissingData;

        return animation;
    }

    /// <summary>
    /// Follows the same rules as GetAnimation, but returns null instead of the fallback.
    /// </summary>
    public static VfxSpacAnimationData? GetAnimationOrNull(string? id)
    {
        if (string.IsNullOrWhiteSpace(id)) return null;

        if (!AnimationDataMap.TryGetValue(id, out var animation)) return null;

        return animation;
    }
}
