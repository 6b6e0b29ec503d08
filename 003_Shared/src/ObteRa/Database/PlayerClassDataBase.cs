/*
 * Keeps a shared registry of player class models keyed by id, stamping each with a display-name
 * string id, and returns null for unknown or null ids.
 */
using System.Collections.Generic;
using Shared.Data.DataModels;
using Shared.Text;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public static class PlayerClassDataBase {
    public static readonly Dictionary<string, PlayerClassModel> DataMap = [];

    public const string SuffixName = "*player_class:name";

    public static void AddPlayerClass(List<PlayerClassModel> playerClassList) {
        foreach (var enemyType in playerClassList) {
            var id = enemyType.Id;
            // For id "mage" this gives "mage*player_class:name".
            enemyType.DisplayName = (StringId)(enemyType.Id + SuffixName);
            // A duplicate id keeps the first model and only logs a warning.
            if (!DataMap.TryAdd(id, enemyType))
                ServerWarningHelper.Warning($"Detected duplicate player class id '{id}'.");
        }
    }

    public static PlayerClassModel? GetPlayerClassOrNull(string id) {
        if (id is not null && DataMap.TryGetValue(id, out var model))
            return model;
        return null;
    }
}
