using Calratec.Entities.PlayerState;
using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Combat;
using Shared.Models.Player;

namespace ObteRa.ServerServices;

/// <summary>
/// What a player does, as its client shows it already: passed on to the other players that have
/// its place loaded (not back to it), and kept as its action state for the players that load it
/// later. Each action's message is (player id, action type, its arguments).
/// </summary>
public static class PlayerActionServerService
{
    [EventBus("player-action")]
    public static void OnReceive_PlayerAction((int, int ActionType) action)
    {
        if (Act(action.ActionType))
        {
            Relay("player-action", action);
        }
    }

    [EventBus("player-action-int")]
    public static void OnReceive_PlayerActionInt((int, int ActionType, int Int) action)
    {
        if (Act(action.ActionType, action.Int))
        {
            Relay("player-action-int", action);
        }
    }

    [EventBus("player-action-float")]
    public static void OnReceive_PlayerActionFloat((int, int ActionType, float Float) action)
    {
        if (Act(action.ActionType, floatArg1: action.Float))
        {
            Relay("player-action-float", action);
        }
    }

    [EventBus("player-action-int-float")]
    public static void OnReceive_PlayerActionIntFloat((int, int ActionType, int Int, float Float) action)
    {
        if (Act(action.ActionType, action.Int, action.Float))
        {
            Relay("player-action-int-float", action);
        }
    }

    [EventBus("player-action-int-float-float")]
    public static void OnReceive_PlayerActionIntFloatFloat((int, int ActionType, int Int, float Float1, float Float2) action)
    {
        if (Act(action.ActionType, action.Int, action.Float1, action.Float2))
        {
            Relay("player-action-int-float-float", action);
        }
    }

    [EventBus("player-action-float-float-float")]
    public static void OnReceive_PlayerActionFloatFloatFloat((int, int ActionType, float Float1, float Float2, float Float3) action)
    {
        if (Act(action.ActionType, null, action.Float1, action.Float2, action.Float3))
        {
            Relay("player-action-float-float-float", action);
        }
    }

    [EventBus("player-action-int-float-vector3")]
    public static void OnReceive_PlayerActionIntFloatVector3((int, int ActionType, int Int, float Float, Vector3 Vector3) action)
    {
        if (Act(action.ActionType, action.Int, action.Float, vector3Arg: action.Vector3))
        {
            Relay("player-action-int-float-vector3", action);
        }
    }

    [EventBus("player-action-placing")]
    public static void OnReceive_PlayerActionPlacing((int, int ActionType, PlacingStateParametersMessage Placing) action)
    {
        if (Act(action.ActionType, placingArg: action.Placing))
        {
            Relay("player-action-placing", action);
        }
    }

    /// <summary>
    /// The player threw what it held (or what it aims at): the target flies from the start.
    /// </summary>
    [EventBus("player-throw")]
    public static void OnReceive_PlayerThrow(PlayerThrowMessage message)
    {
        if (PlayerEntity() is not { } player || !ServerGameState.Entities.TryGetValue(message.TargetEntityId, out var target) || !Act(message.ActionId))
        {
            return;
        }

        EntityServerManager.ThrowSnapshot(player, target, message.ThrowStartPosition, message.Velocity, message.CastSpellArgs!, message.KillWhenThrownHit, SyncStrategy.NoSync());
        Relay("player-throw", new PlayerThrewEntityMessage
        {
            NewState = ServerGlobals.CurrentPlayerCharacter.ActionState, ThrownEntityId = target.Id, ThrowStartPosition = message.ThrowStartPosition,
            ThrowVelocity = message.Velocity, KillWhenLand = message.KillWhenThrownHit, CastSpellArgs = message.CastSpellArgs,
        });
    }

    /// <summary>
    /// The player let go of what it held, put down where told.
    /// </summary>
    [EventBus("player-player-detach")]
    public static void OnReceive_PlayerDetach(PlayerDetachActionMessage message)
    {
        if (PlayerEntity() is not { } player || !Act(message.ActionId))
        {
            return;
        }

        EntityServerManager.Detach(player, message.DetachPosition, SyncStrategy.NoSync());
        Relay("player-player-detach", new PlayerDetachedEntityMessage { NewState = ServerGlobals.CurrentPlayerCharacter.ActionState, DetachedPosition = message.DetachPosition });
    }

    [EventBus("player-sitting")]
    public static void OnReceive_PlayerSitting(PlayerSittingActionMessage message)
    {
        if (Act(message.ActionId, guidArg: message.CarrierId))
        {
            Relay("player-sitting", new PlayerSatActionMessage
            {
                NewState = ServerGlobals.CurrentPlayerCharacter.ActionState, CarrierId = message.CarrierId, PositionBeforeSitting = message.PositionBeforeSitting,
            });
        }
    }

    /// <summary>
    /// The player lifts the target, as it shows it already: it fails when another holds it with a
    /// higher priority (the answer names that holder) or the target is unknown.
    /// </summary>
    [EventBus("player-get-player-attach-request")]
    public static void OnReceive_GetPlayerAttach(GetPlayerAttachRequest request, EventBusArgs args)
    {
        if (PlayerEntity() is not { } player || !ServerGameState.Entities.TryGetValue(request.TargetEntityId, out var target)
            || !EntityServerManager.TryAttach(player, target, request.AttachPriority, SyncStrategy.NoSync()))
        {
            BaseServer.Instance.SendGetResponseMessage(args, new GetPlayerAttachResponse
            {
                Fail = true, ActualCarrier = ServerGameState.Entities.GetValueOrDefault(request.TargetEntityId)?.CarrierEntityId,
            });
            return;
        }

        BaseServer.Instance.SendGetResponseMessage(args, new GetPlayerAttachResponse());
        Lifted(target, request.ActionId);
    }

    /// <summary>
    /// The player takes an amount of a resource from a building's storage, as the resource's
    /// container entity (under the id the client gave it), and lifts it: it is told what is left
    /// there.
    /// </summary>
    [EventBus("player-try-grab-lifting-deplete-resource-storage-endpoint")]
    public static void OnReceive_GrabLiftFromResourceStorage(GetPlayerDepleteResourceStorageEndpointAndActionRequest request, EventBusArgs args)
    {
        if (PlayerEntity() is not { } player || !ServerGameState.TryGetBuilding(request.BuildingId, out var building)
            || BuildingsServerManager.TryDepleteOutputResourceStorage(new DepleteOutputResourceStorageArgs
            {
                Building = building, ResourceId = request.ResourceId, Amount = request.Amount,
                SpawnEntityArgs = new DepleteResourceStorageSpawnEntityArgs { NewEntityId = request.NewEntityId, Position = player.Position, WorldId = player.WorldId },
            }) is not { } left)
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
            return;
        }

        if (ServerGameState.Entities.TryGetValue(request.NewEntityId, out var lifted) && EntityServerManager.TryAttach(player, lifted, EntityAttachPriority.Default, SyncStrategy.NoSync()))
        {
            Lifted(lifted, request.ActionId);
        }

        BaseServer.Instance.SendGetResponseMessage(args, new GetDepleteResourceStorageEndpointResponse { StackCountRemaining = left });
    }

    /// <summary>
    /// A client that loads a player asks what it does now.
    /// </summary>
    [EventBus("request-player-action")]
    public static void OnReceive_RequestPlayerAction(int playerId, EventBusArgs args)
    {
        if (PlayerServerService.GetPlayerInfoFromJoinedPlayerId(playerId) is var (player, _))
        {
            player.ActionState.PlayerId = playerId;
            BaseServer.Instance.SendHostMessageToPeer("player-action-state", player.ActionState, args.Peer);
        }
    }

    /// <summary>
    /// The player lifts the entity, as the other players are told.
    /// </summary>
    private static void Lifted(ServerEntityModel entity, int actionId)
    {
        Act(actionId, guidArg: entity.Id);
        Relay("player-attached-entity", new PlayerAttachedEntityMessage { NewState = ServerGlobals.CurrentPlayerCharacter.ActionState, AttachedEntityId = entity.Id });
    }

    /// <summary>
    /// Takes the action into the sender's action state: its type and the arguments it carries (the
    /// others keep their last values); pressed or released movement keys are held as its movement
    /// state. False when the sender has no character in the game.
    /// </summary>
    private static bool Act(int actionType, int? intArg = null, float? floatArg1 = null, float? floatArg2 = null, float? floatArg3 = null,
        Vector3? vector3Arg = null, PlacingStateParametersMessage? placingArg = null, Guid? guidArg = null)
    {
        if (ServerGlobals.CurrentPlayerCharacter is not { } player)
        {
            return false;
        }

        PlayerCharacterActionState state = player.ActionState;
        state.PlayerId = player.PlayerId;
        state.ActionType = actionType;
        state.IntArg1 = intArg ?? state.IntArg1;
        state.FloatArg1 = floatArg1 ?? state.FloatArg1;
        state.FloatArg2 = floatArg2 ?? state.FloatArg2;
        state.FloatArg3 = floatArg3 ?? state.FloatArg3;
        state.Vector3Arg1 = vector3Arg ?? state.Vector3Arg1;
        state.PlacingArg1 = placingArg ?? state.PlacingArg1;
        state.GuidArg1 = guidArg ?? state.GuidArg1;
        if (actionType is (int)PlayerCharacterActionType.MovementKeysPressed or (int)PlayerCharacterActionType.MovementKeysReleased)
        {
            state.MovementState = new PlayerCharacterMovementState
            {
                MovementKeysDown = actionType == (int)PlayerCharacterActionType.MovementKeysPressed, KeysStatus = state.IntArg1,
            };
        }

        return true;
    }

    /// <summary>
    /// The entity of the sender's character.
    /// </summary>
    private static ServerEntityModel? PlayerEntity()
    {
        return ServerGlobals.CurrentPlayerCharacter is { } player ? ServerGameState.Entities.GetValueOrDefault(player.Character.EntityId) : null;
    }

    /// <summary>
    /// To the other players that have the sender's place loaded.
    /// </summary>
    private static void Relay(string key, object message)
    {
        PlayerCharacterModel character = ServerGlobals.CurrentPlayerCharacter.Character;
        BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks(key, message, character.Position.ToVector2(), SyncStrategy.SkipCurrentPeer(), character.WorldId);
    }
}
