using ObteRa.MessageModels.Favour;
using ObteRa.Models.Player;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared.Data;

namespace ObteRa.ServerManagers;

/// <summary>
/// The favours a character unlocks with its favour points. A favour can be unlocked once, for a
/// point, when it is on the first row of the favour grid or follows a favour the character has.
/// Unlearning them all gives their points back.
/// </summary>
public static class FavourServerManager
{
    public static bool TryUnlockFavour(Guid characterId, string favourId, SyncStrategy syncStrategy)
    {
        if (!ServerRunState.LoggedInPlayerCharacters.TryGetValue(characterId, out var player) || !FavourDataBase.TryGetFavour(favourId, out _))
        {
            return false;
        }

        var skills = player.Character.Skills;
        if (skills.Favours.ContainsKey(favourId) || skills.CurrentFavourPoints < 1 || !IsAvailable(favourId, skills.Favours))
        {
            return false;
        }

        player.Character.Skills.Favours[favourId] = 1;
        player.Character.Skills.CurrentFavourPoints -= 1;
        FavourServerService.Send_UpdateFavours(new UpdateFavourMessage
        {
            CharacterId = characterId,
            UpdatedFavours = [(favourId, 1)],
            NewCurrentFavourPoints = player.Character.Skills.CurrentFavourPoints,
        }, syncStrategy);
        return true;
    }

    public static void UnlearnAllFavours(ServerPlayerCharacter player)
    {
        var favours = player.Character.Skills.Favours;
        if (favours.Count == 0)
        {
            return;
        }

        var removed = favours.Keys.ToList();
        player.Character.Skills.CurrentFavourPoints += favours.Values.Sum();
        favours.Clear();
        FavourServerService.Send_RemoveFavours(new RemoveFavoursMessage { CharacterId = player.Character.EntityId, RemovedFavourIds = removed }, SyncStrategy.SendToAll);
        FavourServerService.Send_UpdateFavours(new UpdateFavourMessage
        {
            CharacterId = player.Character.EntityId,
            UpdatedFavours = [],
            NewCurrentFavourPoints = player.Character.Skills.CurrentFavourPoints,
        }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// On the grid's first row, or next to a favour unlocked (itself reached that way).
    /// </summary>
    private static bool IsAvailable(string favourId, Dictionary<string, int> unlocked)
    {
        if (SharedDataSetup.FavourGridFirstRow.Contains(favourId))
        {
            return true;
        }

        var seen = new HashSet<string>();
        var open = new Stack<string>(SharedDataSetup.FavourGridFirstRow.Where(unlocked.ContainsKey));
        while (open.TryPop(out string? id))
        {
            if (!seen.Add(id) || !SharedDataSetup.FavourGrid.TryGetValue(id, out var cell))
            {
                continue;
            }

            foreach (string next in cell.NextUnlockIds ?? [])
            {
                if (next == favourId)
                {
                    return true;
                }

                if (unlocked.ContainsKey(next))
                {
                    open.Push(next);
                }
            }
        }

        return false;
    }
}
