using ObteRa.MessageModels.Constructions;
using ObteRa.Models;
using Shared.Data;

namespace ObteRa.ServerControllers;

/// <summary>
/// The game state's construction sites in the outside world, and who is constructing them. Nothing
/// is sent to the players from here.
/// </summary>
public static class ConstructionSitesSController
{
    /// <summary>
    /// Keeps the new site, in place of those it overlaps (as the clients do). Null when its
    /// construction is unknown or its id is taken.
    /// </summary>
    public static ConstructionSiteModel? CreateConstructionSite(CreateConstructionSiteMessage message)
    {
        if (ConstructionDataBase.GetConstructionOrNull(message.ConstructionId) is null || ServerRunState.OutsideWorld is not { } outside
            || ServerGameState.ConstructionSites.ContainsKey(message.NewId))
        {
            return null;
        }

        var site = new ConstructionSiteModel
        {
            Id = message.NewId,
            TileBounds = new Rectangle(message.TilePosition, new Point(message.TileWidth, message.TileHeight)),
            ConstructionId = message.ConstructionId,
            WorldId = outside.Id,
            TownId = message.TownId,
        };
        foreach (var overlapped in ServerGameState.ConstructionSites.Values.Where(other => other.TileBounds.Intersects(site.TileBounds)).ToList())
        {
            RemoveConstructionSite(overlapped.Id);
        }

        ServerGameState.ConstructionSites[site.Id] = site;
        return site;
    }

    public static bool RemoveConstructionSite(Guid id)
    {
        ServerRunState.ConstructionSitesPlayers.Remove(id);
        return ServerGameState.ConstructionSites.Remove(id);
    }
}
