/*
 * Parses spac definitions into Spac objects and stores them under the parsed name. LoadSpacs reads
 * the list from content and passes it to AddSpacs. Lookups either return null or raise an
 * exception through ExceptionHelper.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using System.Collections.Generic;

namespace Calratec.Database
{
    public static class SpacDataBase
    {
        public static readonly Dictionary<string, Spac> SpacMap = new();

        public static void AddSpacs(List<SpacData> spacs)
        {
            foreach (var spacData in spacs)
            {
                var spac = Spac.ParseSpacData(spacData);
                // The key comes from the parsed Spac, not from the raw data, so two entries that
                // parse to the same name collide.
                var id = spac.Name;

                if (SpacMap.ContainsKey(id))
                {
                    WarningHelper.Warning($"Detected duplicate spac id '{id}'.");
                }

                SpacMap[id] = spac;
            }
        }

        public static Spac? GetSpacOrNull(string? id)
        {
            // A null id returns null, matching the nullable parameter.
            if (id is null || !SpacMap.TryGetValue(id, out var spac)) return null;
            return spac;
        }

        public static Spac? GetSpacOrCrash(string? id)
        {
            // Unlike GetSpacOrNull there is no null check, so Dictionary throws on a null key
            // before the helper is reached.
            if (SpacMap.TryGetValue(id, out var spac)) return spac;
            ExceptionHelper.ThrowException($"Could not find spac '{id}'");
            return null;
        }

        public static void LoadSpacs()
        {
            var spacs = Content.Load<List<SpacData>>("db/spacs/spacs");

            // An empty list counts as a failure: it triggers a warning and nothing is added.
            if (spacs is null || spacs.Count ==0)
            {
                WarningHelper.Warning("Failed to load spacs database.");
                return;
            }

            AddSpacs(spacs);
        }
    }
}
