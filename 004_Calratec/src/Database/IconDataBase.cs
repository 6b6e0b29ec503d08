/*
 * Holds icon definitions by id and hands out the matching icon, a shared placeholder, or null.
 * AddIcons warns on blank and duplicate ids but still stores the entry, so the last duplicate
 * wins.
 */
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using System.Collections.Generic;
using static DorleZa.Shared.Graphics.Icon;

namespace Calratec.Database
{
    public static class IconDataBase
    {
        public static readonly Dictionary<string, IconData> IconDataMap = new();

        /// <summary>
        /// Placeholder whose variations are the fallback icons from Icon; GetIconOrMissing returns
        /// it for null or unknown ids.
        /// </summary>
        public static readonly IconData MissingIconData = new()
        {
            Id = "missing-icon",
            Variations = FallBackIcons,
        };

        public static void AddIcons(IEnumerable<IconData> newIcons)
        {
            foreach (var icon in newIcons)
            {
                var id = icon.Id;
                // A blank id only triggers a warning. A null id would then throw at ContainsKey,
                // because Dictionary rejects null keys.
                if (string.IsNullOrWhiteSpace(id))
                {
                    WarningHelper.Warning($"Detected empty icon id '{id}'.");
                }

                if(IconDataMap.ContainsKey(id))
                {
                    WarningHelper.Warning($"Detected duplicate icon id '{id}'.");
                }
                IconDataMap[id] = icon;
            }
        }

        public static IconData GetIconOrMissing(string? id)
        {
            if (id is null) return MissingIconData;
            if(IconDataMap.TryGetValue(id, out var data)) return data;
            return MissingIconData;
        }

        /// <summary>
        /// Same lookup as GetIconOrMissing, but returns null so the caller can detect that the icon
        /// is absent.
        /// </summary>
        public static IconData? GetIconOrNull(string? id)
        {
            if (id is null) return null;
            if (IconDataMap.TryGetValue(id, out var data)) return data;
            return null;
        }
    }
}
