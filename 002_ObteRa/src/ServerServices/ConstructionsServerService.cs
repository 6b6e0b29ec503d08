using ObteRa.EventBus;
using ObteRa.MessageModels.Constructions;
using ObteRa.Server;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Data;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players build (constructions placed from an item, construction sites and the work on
/// them) and what they are told of it.
/// </summary>
public static class ConstructionsServerService
{
    public static void Send_RemoveConstructionSite(Guid id)
    {
        BaseServer.Instance.SendHostMessage("construction-sites-remove-construction-site", new RemoveConstructionSiteMessage { Id = id }, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// A player places the construction of an item it holds; it is told how many it has left.
    /// </summary>
    [EventBus("get-place-construction")]
    public static void OnReceive_GetPlaceConstruction(GetPlaceConstructionRequest request, EventBusArgs args)
    {
        if (PlayerServerService.GetPlayerInfoFromPeer(args.Peer) is var (player, _) && ConstructionsServerManager.TryPlaceConstruction(request, player) is { } left)
        {
            BaseServer.Instance.SendGetResponseMessage(args, new GetPlaceConstructionResponse { StackCountRemaining = left });
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }

    /// <summary>
    /// The terminal's construct: the construction is made at once where asked, for nothing.
    /// </summary>
    [EventBus("create-construction-cheat")]
    public static void OnReceive_CreateConstructionCheat(CreateConstructionCheatMessage message)
    {
        if (ServerGameState.Config.CheatsEnabled && ConstructionDataBase.GetConstructionOrNull(message.ConstructionId) is { } construction
            && ServerRunState.OutsideWorld is { } outside)
        {
            var tile = (message.WorldPosition / FarmGame.WORLD_TILE_SIZE).ToPoint();
            ConstructionsServerManager.TrySpawnConstruction(construction, new Rectangle(tile, construction.ConstructionSpaceInfo.GetMainArea.TileBounds.Size),
                Guid.NewGuid(), outside.Id, null, message.TownId);
        }
    }

    /// <summary>
    /// A player marked out a construction site (it shows it already); the others are told.
    /// </summary>
    [EventBus("construction-sites-create")]
    public static void OnReceive_CreateConstructionSite(CreateConstructionSiteMessage message)
    {
        if (ConstructionSitesSController.CreateConstructionSite(message) != null)
        {
            BaseServer.Instance.SendHostMessage("construction-sites-create", message, SyncStrategy.SkipCurrentPeer());
        }
    }

    [EventBus("construction-sites-remove-construction-site")]
    public static void OnReceive_RemoveConstructionSite(RemoveConstructionSiteMessage message)
    {
        if (ConstructionSitesSController.RemoveConstructionSite(message.Id))
        {
            BaseServer.Instance.SendHostMessage("construction-sites-remove-construction-site", message, SyncStrategy.SkipCurrentPeer());
        }
    }

    /// <summary>
    /// A player starts constructing the site: it is told the progress the site holds, and hears of
    /// the others' progress on it until it stops.
    /// </summary>
    [EventBus("start-construct-action-in-progress")]
    public static void OnReceive_StartConstructActionInProgress(StartConstructActionInProgressMessage message, EventBusArgs args)
    {
        if (!ServerGameState.ConstructionSites.TryGetValue(message.ConstructionSiteId, out var site))
        {
            return;
        }

        ServerRunState.ConstructionSitesPlayers.TryAdd(site.Id, []);
        ServerRunState.ConstructionSitesPlayers[site.Id].Add(args.Peer);
        BaseServer.Instance.SendHostMessageToPeer("update-construct-action-in-progress",
            new UpdateConstructActionInProgressMessage { ConstructionSiteId = site.Id, Progress = site.StoredProgress }, args.Peer);
    }

    /// <summary>
    /// A player's hit adds to the site's progress; the others constructing it are told, and the
    /// site is built once its progress is whole.
    /// </summary>
    [EventBus("construct-action-in-progress-do-progress")]
    public static void OnReceive_ConstructActionInProgressDoProgress(ConstructActionInProgressDoProgressMessage message, EventBusArgs args)
    {
        if (!ServerGameState.ConstructionSites.TryGetValue(message.ConstructionSiteId, out var site))
        {
            return;
        }

        site.StoredProgress += message.Progress;
        foreach (var peer in ServerRunState.ConstructionSitesPlayers.GetValueOrDefault(site.Id) ?? [])
        {
            if (peer != args.Peer)
            {
                BaseServer.Instance.SendHostMessageToPeer("update-construct-action-in-progress",
                    new UpdateConstructActionInProgressMessage { ConstructionSiteId = site.Id, Progress = site.StoredProgress }, peer);
            }
        }

        ConstructionsServerManager.TryBuildConstructionSite(site);
    }

    [EventBus("stop-construct-action-in-progress")]
    public static void OnReceive_StopConstructActionInProgress(StopConstructActionInProgressMessage message, EventBusArgs args)
    {
        ServerRunState.ConstructionSitesPlayers.GetValueOrDefault(message.ConstructionSiteId)?.Remove(args.Peer);
    }

    [EventBus("build-construction-site-building")]
    public static void OnReceive_BuildConstructionSite(BuildConstructionSiteMessage message)
    {
        if (ServerGameState.ConstructionSites.TryGetValue(message.ConstructionSiteId, out var site))
        {
            ConstructionsServerManager.TryBuildConstructionSite(site);
        }
    }
}
