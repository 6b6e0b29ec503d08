using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels.Raids;
using ObteRa.ServerManagers;
using Shared.Combat.Spells.Parameters;

namespace ObteRa.ServerServices;

/// <summary>
/// The raids the players declare on their towns with a war declaration, and, with cheats on, the
/// raids the terminal starts, brings and ends.
/// </summary>
public static class RaidsServerService
{
    /// <summary>
    /// The player spends one of its war declarations: the raid it names starts on the town nearest
    /// the player.
    /// </summary>
    [EventBus("use-war-declaration")]
    public static void OnReceive_UseWarDeclaration(UseWarDeclarationMessage message)
    {
        if (ServerGlobals.CurrentPlayerCharacter is { } player && ServerGameState.ItemInstances.TryGetValue(message.ItemInstanceId, out var item)
            && item.Data.Usable?.SpellTypeArgs is StartRaidSpellArgs args && SimpleInventoryServerManager.CanExpendItem(item, player.Character.CharacterInventoryModel.InventoryId)
            && TownsServerManager.GetClosestTown(player.Character.Position.ToVector2()) is { } town && RaidsServerManager.TryStartRaid(args.RaidId, town.Model.Id, true) != null)
        {
            SimpleInventoryServerManager.TryExpendOneItem(item, player.Character.CharacterInventoryModel.InventoryId);
        }
    }

    [EventBus("cheat-spawn-raid")]
    public static void OnReceive_CheatSpawnRaid(SpawnRaidCheatMessage message)
    {
        if (ServerGameState.Config.CheatsEnabled)
        {
            RaidsServerManager.TryStartRaid(message.RaidDataId, message.TargetTownId, false);
        }
    }

    [EventBus("cheat-arrive-raid")]
    public static void OnReceive_CheatArriveRaid(ArriveRaidCheatMessage message)
    {
        if (ServerGameState.Config.CheatsEnabled && RaidsServerManager.GetRaidOnTown(message.TargetTownId) is { } raid)
        {
            RaidsServerManager.Arrive(raid);
        }
    }

    [EventBus("cheat-beat-raid")]
    public static void OnReceive_CheatBeatRaid(BeatRaidCheatMessage message)
    {
        if (ServerGameState.Config.CheatsEnabled && RaidsServerManager.GetRaidOnTown(message.TargetTownId) is { } raid)
        {
            RaidsServerManager.End(raid, RaidMessageIds.Beaten);
        }
    }

    [EventBus("cheat-fail-raid")]
    public static void OnReceive_CheatFailRaid(FailRaidCheatMessage message)
    {
        if (ServerGameState.Config.CheatsEnabled && RaidsServerManager.GetRaidOnTown(message.TargetTownId) is { } raid)
        {
            RaidsServerManager.End(raid, RaidMessageIds.Failed);
        }
    }
}
