using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.Entities;
using ObteRa.MessageModels.Raids;
using ObteRa.Models.Quests.EventModels;
using ObteRa.Server;
using ObteRa.ServerServices;
using ObteRa.ServerSystems;
using ObteRa.SyncStrategies;
using Shared.Data;
using Shared.Models.Raids;
using static Shared.Models.Raids.RaidInstanceModel;

namespace ObteRa.ServerManagers;

/// <summary>
/// The raids on the towns: each prepares, approaches the town from the edge of its bounds and
/// attacks, its raiders spawned from its spawn table as it arrives; killing them all beats it,
/// lasting out its attack fails the town. The players are told of each stage.
/// </summary>
public static class RaidsServerManager
{
    /// <summary>
    /// How long (in seconds) a raid prepares, approaches and attacks: stand-ins, since the raids'
    /// data names no times.
    /// </summary>
    public const float PreparingTime = 0, ApproachingTime = 60, AttackingTime = 300;

    /// <summary>
    /// A raid of the kind on the town starts (preparing), from a point on the edge of the town's
    /// bounds; everyone is told. Null when the kind or the town is unknown.
    /// </summary>
    public static RaidInstanceModel? TryStartRaid(string raidDataId, Guid townId, bool startedByWarDeclaration)
    {
        if (RaidDataBase.GetRaidOrNull(raidDataId) == null || !ServerGameState.TryGetTown(townId, out var town))
        {
            return null;
        }

        Rectangle bounds = town.Model.TileBounds;
        float angle = ServerGlobals.Random.NextSingle() * MathF.Tau;
        var raid = new RaidInstanceModel
        {
            Id = Guid.NewGuid(),
            TargetTownId = townId,
            RaidDataId = raidDataId,
            PreparingTime = PreparingTime,
            ApproachingTime = ApproachingTime,
            AttackingTime = AttackingTime,
            StartPosition = (bounds.Center.ToVector2() + new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * bounds.Width / 2f) * FarmGame.WORLD_TILE_SIZE,
            StartedByWarDeclaration = startedByWarDeclaration,
        };
        ServerGameState.Raids[raid.Id] = raid;
        BaseServer.Instance.SendHostMessage("new-raid", new NewRaidMessage { RaidInstanceModel = raid }, SyncStrategy.SendToAll);
        return raid;
    }

    /// <summary>
    /// Where the raid's raiders make for: the middle of its town. Null when there is no such raid.
    /// </summary>
    public static Vector2? GetTargetPosition(Guid? raidId)
    {
        return raidId is { } id && ServerGameState.Raids.TryGetValue(id, out var raid) && ServerGameState.TryGetTown(raid.TargetTownId, out var town)
            ? town.Model.TileBounds.Center.ToVector2() * FarmGame.WORLD_TILE_SIZE
            : null;
    }

    public static RaidInstanceModel? GetRaidOnTown(Guid townId)
    {
        return ServerGameState.Raids.Values.FirstOrDefault(raid => raid.TargetTownId == townId);
    }

    /// <summary>
    /// Each update the raids' stages run on: a raid done preparing approaches, one done approaching
    /// arrives, one that lasted out its attack fails.
    /// </summary>
    public static void Update(float seconds)
    {
        foreach (var raid in ServerGameState.Raids.Values.ToArray())
        {
            raid.Timer += seconds;
            if (raid.State == RaidState.Preparing && raid.Timer >= raid.PreparingTime)
            {
                SetState(raid, RaidState.Approaching, RaidMessageIds.Approaching);
            }
            else if (raid.State == RaidState.Approaching && raid.Timer >= raid.ApproachingTime)
            {
                Arrive(raid);
            }
            else if (raid.State == RaidState.Attacking && raid.Timer >= raid.AttackingTime)
            {
                End(raid, RaidMessageIds.Failed);
            }
        }
    }

    /// <summary>
    /// The raid attacks: its raiders come, as many picks of its spawn table as its size (give or
    /// take its variance) at its start, and it is beaten once the progress weights of those
    /// killed reach theirs together.
    /// </summary>
    public static void Arrive(RaidInstanceModel raid)
    {
        var data = RaidDataBase.GetRaidOrNull(raid.RaidDataId);
        var spawned = new List<ServerEntityModel>();
        if (data != null && SpawnTableDataBase.GetSpawnTableOrNull(data.SpawnTableId) is { } table && ServerRunState.OutsideWorld is { } outside)
        {
            int size = (int)MathF.Round(data.RaidSize * (1 + data.RaidSizeVariance * (ServerGlobals.Random.NextSingle() * 2 - 1)));
            for (int i = 0; i < size; i++)
            {
                EntitySpawnServerSystem.SpawnFromTable(table, new Vector3(raid.StartPosition, 0), outside.Id, spawned, raid.Id);
            }
        }

        raid.RequiredProgress = spawned.Sum(entity => data!.EntityProgressWeights.GetValueOrDefault(entity.BaseId));
        raid.CurrentProgress = 0;
        SetState(raid, RaidState.Attacking, RaidMessageIds.Arrived);
    }

    /// <summary>
    /// A killed raider of an attacking raid (an entity its data weighs) is its progress; the raid
    /// is beaten once the progress is whole.
    /// </summary>
    public static void OnEntityKilled(Guid entityBaseId)
    {
        foreach (var raid in ServerGameState.Raids.Values.Where(raid => raid.State == RaidState.Attacking).ToArray())
        {
            float weight = RaidDataBase.GetRaidOrNull(raid.RaidDataId)?.EntityProgressWeights.GetValueOrDefault(entityBaseId) ?? 0;
            if (weight <= 0)
            {
                continue;
            }

            raid.CurrentProgress += weight;
            if (raid.CurrentProgress >= raid.RequiredProgress)
            {
                End(raid, RaidMessageIds.Beaten);
            }
            else
            {
                Send_UpdateRaid(raid, RaidMessageIds.None);
            }
        }
    }

    /// <summary>
    /// The raid is over, beaten (a quest event) or failed; everyone is told, and gets its town's
    /// raid report.
    /// </summary>
    public static void End(RaidInstanceModel raid, byte message)
    {
        if (!ServerGameState.Raids.Remove(raid.Id))
        {
            return;
        }

        BaseServer.Instance.SendHostMessage("remove-raid", new RemoveRaidMessage { RaidId = raid.Id, Message = message }, SyncStrategy.SendToAll);
        TownReportsServerManager.SendRaidReport(raid, message == RaidMessageIds.Beaten);
        if (message == RaidMessageIds.Beaten)
        {
            OnRaidVictoryEvent.Send(raid.RaidDataId);
        }
    }

    private static void SetState(RaidInstanceModel raid, RaidState state, byte message)
    {
        (raid.State, raid.Timer) = (state, 0);
        Send_UpdateRaid(raid, message);
    }

    private static void Send_UpdateRaid(RaidInstanceModel raid, byte message)
    {
        BaseServer.Instance.SendHostMessage("update-raid", new UpdateRaidMessage { RaidId = raid.Id, Message = message, Progress = raid.CurrentProgress, RaidState = (byte)raid.State },
            SyncStrategy.SendToAll);
    }
}
