using ObteRa.EventBus;
using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.Decorations;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;

namespace ObteRa.ServerServices;

/// <summary>
/// What the players ask of decorations, and what they are told of them.
/// </summary>
public static class DecorationsServerService
{
    public static void Send_DecorationSpawned(DecorationSpawnedMessage message)
    {
        BaseServer.Instance.SendHostMessage("decoration-spawned", message, SyncStrategy.SendToAll);
    }

    public static void Send_RemoveDecoration(RemoveDecorationMessage message)
    {
        BaseServer.Instance.SendHostMessage("decoration-removed", message, SyncStrategy.SendToAll);
    }

    public static void Send_DecorationUpgraded(DecorationUpgradedMessage message)
    {
        BaseServer.Instance.SendHostMessage("decoration-upgraded", message, SyncStrategy.SendToAll);
    }

    [EventBus("decorations-remove-decoration")]
    public static void OnReceive_RemoveDecoration(RemoveDecorationMessage message)
    {
        DecorationsServerManager.RemoveDecoration(message.DecorationId);
    }

    /// <summary>
    /// A player upgrades a decoration, paid from the town of the building named as the source.
    /// </summary>
    [EventBus("try-upgrade-decoration")]
    public static void OnReceive_TryUpgradeDecoration(TryUpgradeDecorationRequest request, EventBusArgs args)
    {
        if (DecorationsServerManager.TryUpgradeDecoration(request.DecorationId, request.ConstructionId, true, request.ResourcesSourceId))
        {
            BaseServer.Instance.SendGetResponseMessage(args, new TryUpgradeBuildingResponse());
        }
        else
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
        }
    }
}
