/*
 * Sends the local player's combat, movement, carrying and interaction actions over the network,
 * and applies other players' actions when they arrive. Each Send method packs the local player id,
 * a PlayerCharacterActionType value cast to int and an action-specific payload into a tuple or
 * message object. It sends that under a message name as ReliableSequenced. The EventBus handlers
 * below listen on the same names, drop anything GetAndValidatePlayer rejects, and pass the action
 * type and payload to that player's Controller. For a given name, the tuple shape built by the
 * sender must match the tuple type the handler declares, so the name suffix lists the payload
 * types in order.
 */
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Models;
using Calratec.Entities.PlayerState;
using Calratec.Entities.PlayerState.PlayerStates;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Shared.ActionInProgress;
using System;
using System.Diagnostics.CodeAnalysis;
using ActionType = Calratec.Entities.PlayerState.PlayerCharacterActionType;

namespace Calratec.GameModels.Services;

/// <summary>
/// Keeps no per-player state of its own and reads everything from GameState. GameState.LocalPlayer
/// must be set before any handler runs, since every validation dereferences it.
/// </summary>
public static class PlayerActionService {
    public static bool DebugPlayerSendActionsAndState = false;

    /// <summary>
    /// Returns true when the caller should ignore the message, so the sense is inverted. It returns
    /// true for the local player's own id (player is null) and for an id missing from
    /// GameState.PlayerCharacters. It also returns true for a player whose Entity or Controller is
    /// still null, and the last three cases log a warning. Only a false result guarantees that
    /// player, its Entity and its Controller are all non-null, which is what lets callers write
    /// Controller! afterwards.
    /// </summary>
    static bool GetAndValidatePlayer(int playerId, [NotNullWhen(false)] out ClientPlayerCharacter? player) {
        // Messages carrying the local player's id are dropped, so these handlers only ever drive
        // remote characters.
        if (playerId == GameState.LocalPlayer.Id) {
            player = null;
            return true;
        }

        if (!GameState.PlayerCharacters.TryGetValue(playerId, out player)) {
            DorleZa.Shared.Helpers.WarningHelper.Warning($"Player {playerId} did action, but we don't know about them");
            return true;
        } if (player.Entity == null) {
            DorleZa.Shared.Helpers.WarningHelper.Warning($"Player {playerId} did action, but we don't have them loaded in");
            return true;
        } if (player.Controller == null) {
            DorleZa.Shared.Helpers.WarningHelper.Warning($"Player {playerId} did action, but we have never loaded them");
            return true;
        }

        return false;
    }

    /// <summary>
    /// The name suffix lists the payload after the player id and action type, here (int variant,
    /// float direction). That shape matches the (int, int, int, float) tuple of
    /// OnReceive_PlayerActionIntFloat.
    /// </summary>
    public static void SendAttack(SwordAttackVariant variant, float controllerActionDirection) {
        NetworkManager.SendMessage("player-action-int-float",
            (GameState.LocalPlayerId, (int)ActionType.SwordAttack, (int)variant, controllerActionDirection),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Shares the int-float-float shape with the spear-shield and spear-slash sends. Only the
    /// action type in the second slot tells the receiver which attack this is.
    /// </summary>
    public static void SendSledgehammerAttack(SledgehammerAttackVariant variant, float direction, float range) {
        NetworkManager.SendMessage("player-action-int-float-float",
            (GameState.LocalPlayerId, (int)ActionType.SledgehammerAttack, (int)variant, direction, range),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Sent as ShieldAttackSpear, with a TwoHandedPierceAttackVariant as its int payload.
    /// </summary>
    public static void SendSpearShieldAttack(TwoHandedPierceAttackVariant variant, float direction, float range) {
        NetworkManager.SendMessage("player-action-int-float-float",
            (GameState.LocalPlayerId, (int)ActionType.ShieldAttackSpear, (int)variant, direction, range),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Has no variant, so it uses the three-float name. That name is handled by the overload taking
    /// (int, int, float, float, float), not by the int-float-float handler that shares its method
    /// name.
    /// </summary>
    public static void SendDaggerAttack(float direction, float range, float attackSpeed) {
        NetworkManager.SendMessage("player-action-float-float-float",
            (GameState.LocalPlayerId, (int)ActionType.DaggerAttack, direction, range, attackSpeed),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendUnarmedAttack(UnarmedAttackVariant variant, float controllerActionDirection) {
        NetworkManager.SendMessage("player-action-int-float",
            (GameState.LocalPlayerId, (int)ActionType.UnarmedAttack, (int)variant, controllerActionDirection),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Direction-only actions share "player-action-float" with SendBowSecondaryAttack, and the
    /// receiver tells them apart by action type.
    /// </summary>
    public static void SendSledgehammerSecondary(float controllerActionDirection) {
        NetworkManager.SendMessage("player-action-float",
            (GameState.LocalPlayerId, (int)ActionType.SledgehammerSecondary, controllerActionDirection),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendBowSecondaryAttack(float direction) {
        NetworkManager.SendMessage("player-action-float",
            (GameState.LocalPlayerId, (int)ActionType.BowSecondary, direction),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendBowShoot(BowAttackVariant shootType, float direction) {
        NetworkManager.SendMessage("player-action-int-float",
            (GameState.LocalPlayerId, (int)ActionType.BowShoot, (int)shootType, direction),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Unlike the one-way sends, this asks the server whether the local player may grab-lift
    /// targetId, and it returns the handler from NetworkManager.Get. onResponse must be non-null,
    /// because onResponse.Invoke is turned into a delegate right here and a null reference throws
    /// at once. onError may be null. The error value is discarded, so the caller only learns that
    /// the request failed.
    /// </summary>
    public static GetResponseHandler SendRequestLifting(Guid targetId, Shared.Combat.EntityAttachPriority attachPriority, Action<GetPlayerAttachResponse> onResponse, Action onError) {
        return NetworkManager.Get<GetPlayerAttachResponse>(
            "player-get-player-attach-request",
            new GetPlayerAttachRequest() {
                ActionId = (int)ActionType.Grab_Lift,
                AttachPriority = attachPriority,
                TargetEntityId = targetId,
            },
            onResponse.Invoke,
            1f,
            onError: (error) => { onError?.Invoke(); },
            true
            );
    }

    /// <summary>
    /// actionId comes from the caller rather than from PlayerCharacterActionType, and the message
    /// holds no player id. A null detachPosition is sent as null.
    /// </summary>
    public static void SendDetachAction(Vector3? detachPosition, int actionId) {
        NetworkManager.SendMessage("player-player-detach",
            new PlayerDetachActionMessage {
                ActionId = actionId,
                DetachPosition = detachPosition,
            },
            ObteRa.PacketType.ReliableSequenced); }

    /// <summary>
    /// Actions without a payload use the two-item (player id, action type) tuple on
    /// "player-action".
    /// </summary>
    public static void SendCarrying() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.Carry),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendStopLifting() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.StopLifting),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// A spear slash travels as the Achilles_Strike action type with a TwoHandedSlashAttackVariant.
    /// </summary>
    public static void SendSpearSlashAttack(TwoHandedSlashAttackVariant variant, float direction, float range) {
        NetworkManager.SendMessage("player-action-int-float-float",
            (GameState.LocalPlayerId, (int)ActionType.Achilles_Strike, (int)variant, direction, range),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// time goes first, ahead of direction and range. The three floats reach
    /// ReceivePlayerActionFloatFloatFloat by position, so reordering them here changes their
    /// meaning there.
    /// </summary>
    public static void SendSpearSpecialAttack(float time, float direction, float range) {
        NetworkManager.SendMessage("player-action-float-float-float",
            (GameState.LocalPlayerId, (int)ActionType.AchillesSpecialSpin, time, direction, range),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Thrust and holding thrust differ only in action type, and both carry just the variant.
    /// </summary>
    public static void SendSpearThrustAttack(TwoHandedPierceAttackVariant variant) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.AchillesThrust, (int)variant),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendSpearHoldingThrustAttack(TwoHandedPierceAttackVariant variant) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.AchillesHoldingThrust, (int)variant),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// The four dash sends share this (int direction, float time, Vector3 velocity) payload and
    /// differ only in action type.
    /// </summary>
    public static void SendShieldDash(int intDirection, float dashTime, Vector3 dashVelocity) {
        NetworkManager.SendMessage("player-action-int-float-vector3",
            (GameState.LocalPlayerId, (int)ActionType.ShieldDash, intDirection, dashTime, dashVelocity),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendShieldDashSpear(int intDirection, float dashTime, Vector3 dashVelocity) {
        NetworkManager.SendMessage("player-action-int-float-vector3",
            (GameState.LocalPlayerId, (int)ActionType.ShieldDashSpear, intDirection, dashTime, dashVelocity),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendSpearDash(int intDirection, float dashTime, Vector3 dashVelocity) {
        NetworkManager.SendMessage("player-action-int-float-vector3",
            (GameState.LocalPlayerId, (int)ActionType.SpearDashAttack, intDirection, dashTime, dashVelocity),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendDodge(int intDirection, float dashTime, Vector3 dashVelocity) {
        NetworkManager.SendMessage("player-action-int-float-vector3",
            (GameState.LocalPlayerId, (int)ActionType.DodgeDash, intDirection, dashTime, dashVelocity),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendSpearHolding() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.AchillesHolding),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendSpearHoldingStop() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.AchillesHoldingStop),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// The caller builds the whole PlayerThrowMessage. Incoming messages on the same name are read
    /// as PlayerThrewEntityMessage instead.
    /// </summary>
    public static void SendThrowing(PlayerThrowMessage msg) {
        NetworkManager.SendMessage("player-throw",
            msg, ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Here the direction is an int, unlike the float directions that the attack sends carry.
    /// </summary>
    public static void SendSledgehammerChargeUp(int direction) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.Sledgehammer_Charge, direction),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// The payload is the spelltome index followed by the direction. SendUseSpelltome sends the
    /// index alone.
    /// </summary>
    public static void SendChargeSpelltome(int index, float direction) {
        NetworkManager.SendMessage("player-action-int-float",
            (GameState.LocalPlayerId, (int)ActionType.Charge_Spelltome, index, direction),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendBowChargeUp(int direction) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.Bow_Charge, direction),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// The MovementKeysStatus value travels as an int in the payload slot.
    /// </summary>
    public static void SendMovementKeysPressed(MovementKeysStatus movementKeysStatus) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.MovementKeysActive, (int)movementKeysStatus),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendMovementKeysReleased() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.MovementKeys_Released),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendFireHandCrossbow() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.CrossbowUse),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendJavelinChargeUp(int direction) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.ChargeJavelin, direction),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendThrowJavelin() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.ThrowJavelin),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendIdle() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.Idle),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Reduces the local PlacingStateParameters to ids. Construction, CropData and PlacingItem (or
    /// its Data) may each be null, and the null-conditional chains then send null for that field
    /// instead of throwing. Example: placing a crop with no construction gives ConstructionId null
    /// and CropId set to the crop's id.
    /// </summary>
    public static void SendPlacing(PlacingStateParameters parameters) {
        NetworkManager.SendMessage("player-action-placing", (
            GameState.LocalPlayerId,
            (int)ActionType.Placing,
            new PlacingStateParametersMessage {
                Structure = parameters.Structure,
                ConstructionId = parameters.Construction?.Id,
                CropId = parameters.CropData?.Id,
                PlacingItemIconId = parameters.PlacingItem?.Data?.Icon
            }
            ),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// The stop status goes out as an int in the payload slot, even though the parameter is named
    /// damaged.
    /// </summary>
    public static void SendActionInProgressStop(ActionInProgressStopStatus damaged) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.ActionInProgressStop, (int)damaged),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendActionInProgressPerform(ActionInProgressAnimation type) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.ActionInProgressPerform, (int)type),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Start, Perform and Stop all use the int payload name, and the receiver separates them by
    /// action type.
    /// </summary>
    public static void SendActionInProgressStart(ActionInProgressAnimation actionType) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.ActionInProgressStart, (int)actionType),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendUseSpelltome(int index) {
        NetworkManager.SendMessage("player-action-int",
            (GameState.LocalPlayerId, (int)ActionType.Use_Spelltome, index),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendHoldingShield() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.Shield_Holding),
            ObteRa.PacketType.ReliableSequenced);
    }

    public static void SendHoldingShieldSpear() {
        NetworkManager.SendMessage("player-action",
            (GameState.LocalPlayerId, (int)ActionType.ShieldSpear_Holding),
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// chairEntityId becomes CarrierId. Receivers of "player-sitting" attach the sitter to that
    /// entity and detach anything the sitter was carrying at PositionBeforeSitting.
    /// </summary>
    public static void SendSitting(Guid chairEntityId, Vector3? positionBeforeSitting) {
        NetworkManager.SendMessage("player-sitting", new PlayerSittingActionMessage {
                ActionId = (int)ActionType.Sit,
            PositionBeforeSitting = positionBeforeSitting,
            CarrierId = chairEntityId,
        },
            ObteRa.PacketType.ReliableSequenced);
    }

    /// <summary>
    /// Puts the building, resource, amount and new entity id into one request together with the
    /// Grab_Lift action. The callback rules match SendRequestLifting: onResponse must be non-null,
    /// and onError may be null. Here, though, the result of Get is not returned, and the final
    /// argument is false instead of true.
    /// </summary>
    public static void SendGetPlayerDepleteResourceStorageEndpointAndGrabLifting(Guid newEntityId, Guid buildingId, string resourceId, int amount, Action<GetDepleteResourceStorageEndpointResponse> onResponse, Action onError) {
        NetworkManager.Get<GetDepleteResourceStorageEndpointResponse>(
            "player-try-grab-lifting-deplete-resource-storage-endpoint",
            new GetPlayerDepleteResourceStorageEndpointAndActionRequest {
                BuildingId = buildingId,
                ResourceId = resourceId,
                Amount = amount,
                NewEntityId = newEntityId,
                ActionId = (int)ActionType.Grab_Lift,
            },
            onResponse.Invoke,
            1f,
            onError: (error) => { onError?.Invoke(); },
            false
        );
    }

    [EventBus("player-action-state")]
    public static void OnReceive_PlayerActionGeneral(PlayerCharacterActionState state) {
        // A full action-state update goes straight to the controller once the player passes
        // validation.
        if (GetAndValidatePlayer(state.PlayerId, out var player)) {
            return;
        }

        player.Controller!.ReceivePlayerAction(state);
    }



    /// <summary>
    /// Attaches the announced entity to the sending player before applying the new state. If the
    /// attached entity isn't known locally, the whole message is dropped, state update included.
    /// </summary>
    [EventBus("player-attached-entity")]
    public static void OnReceive_PlayerAttachedEntityAndAction(PlayerAttachedEntityMessage msg) {
        if (GetAndValidatePlayer(msg.NewState.PlayerId, out var player)) {
            return;
        }

        if (!GameState.TryGetEntity(msg.AttachedEntityId, out var attachedEntity)) {
            return;
        }

        var ourWrapper = player.Entity;
        // The attach is skipped when the local PlayerController has a pending attach request whose
        // carried target is this same entity. In that case only the state update below runs.
        if (ourWrapper != null
            && !(Globals.Game.PlayerController._attachRequest != null && Globals.Game.PlayerController._carriedAttachTargetId == msg.AttachedEntityId)) {
            Shared.Entity.SharedEntitySystemController.TryAttach(ourWrapper, attachedEntity, true);
        }

        player.Controller!.ReceivePlayerAction(msg.NewState);
    }

    /// <summary>
    /// Needs no entity lookup. Whatever the player's entity holds is detached at DetachedPosition,
    /// then the state is applied.
    /// </summary>
    [EventBus("player-player-detach")]
    public static void OnReceive_PlayerDetachAction(PlayerDetachedEntityMessage msg) {
        if (GetAndValidatePlayer(msg.NewState.PlayerId, out var player)) {
            return;
        }

        var ourWrapper = player.Entity;
        if (ourWrapper != null) {
            Shared.Entity.SharedEntitySystemController.Detach(ourWrapper, msg.DetachedPosition);
        }

        player.Controller!.ReceivePlayerAction(msg.NewState);
    }

    #region PlayerAction

    /// <summary>
    /// Each tuple handler reads Item1 as the player id and Item2 as the action type, then passes
    /// the remaining items unchanged to the matching Receive method.
    /// </summary>
    [EventBus("player-action-placing")]
    static void OnReceive_PlayerActionPlacing((int, int, PlacingStateParametersMessage) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionPlacing(arg1.Item2, arg1.Item3);
    }

    [EventBus("player-action-guid-vector3")]
    static void OnReceive_PlayerActionGuidVector3((int, int, Guid, Vector3) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionGuidVector3(arg1.Item2, arg1.Item3, arg1.Item4);
    }

    [EventBus("player-action-int-float")]
    static void OnReceive_PlayerActionIntFloat((int, int, int, float) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionIntFloat(arg1.Item2, arg1.Item3, arg1.Item4);
    }

    [EventBus("player-action-float")]
    static void OnReceive_PlayerActionFloat((int, int, float) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionFloat(arg1.Item2, arg1.Item3);
    }

    [EventBus("player-action-float-float")]
    static void OnReceive_PlayerActionFloatFloat((int, int, float, float) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionFloatFloat(arg1.Item2, arg1.Item3, arg1.Item4);
    }

    [EventBus("player-action-int-float-float")]
    static void OnReceive_PlayerActionIntFloatFloat((int, int, int, float, float) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionIntFloatFloat(arg1.Item2, arg1.Item3, arg1.Item4, arg1.Item5);
    }

    /// <summary>
    /// Reuses the int-float-float handler's method name but takes three floats. The EventBus name
    /// pairs it with SendDaggerAttack and SendSpearSpecialAttack.
    /// </summary>
    [EventBus("player-action-float-float-float")]
    static void OnReceive_PlayerActionIntFloatFloat((int, int, float, float, float) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionFloatFloatFloat(arg1.Item2, arg1.Item3, arg1.Item4, arg1.Item5);
    }

    [EventBus("player-action-int-float-vector3")]
    static void OnReceive_PlayerActionIntFloatVector3((int, int, int, float, Vector3) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionIntFloatVector3(arg1.Item2, arg1.Item3, arg1.Item4, arg1.Item5);
    }

    [EventBus("player-action-int-guid")]
    static void OnReceive_PlayerActionIntGuid((int, int, int, Guid) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionIntGuid(arg1.Item2, arg1.Item3, arg1.Item4);
    }

    [EventBus("player-action-guid")]
    static void OnReceive_PlayerActionGuid((int, int, Guid) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionGuid(arg1.Item2, arg1.Item3);
    }

    [EventBus("player-action-int")]
    static void OnReceive_PlayerActionInt((int, int, int) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerActionInt(arg1.Item2, arg1.Item3);
    }

    [EventBus("player-action")]
    static void OnReceive_PlayerAction((int, int) arg1, EventBusArgs arg2) {
        if (GetAndValidatePlayer(arg1.Item1, out var player)) return;
        player.Controller!.ReceivePlayerAction(arg1.Item2);
    }

    /// <summary>
    /// The thrown entity must be known locally, or the message is dropped, state included. The
    /// throw is replayed with the player's own entity and its Id as the thrower. It uses the start
    /// position, velocity, spell arguments and KillWhenLand flag from the message.
    /// </summary>
    [EventBus("player-throw")]
    static void OnReceive_PlayerThrowAction(PlayerThrewEntityMessage msg, EventBusArgs arg2) {
        if (GetAndValidatePlayer(msg.NewState.PlayerId, out var player)) return;
        if (!GameState.TryGetEntity(msg.ThrownEntityId, out var thrownEntity)) {
            return;
        }

        var ourWrapper = player.Entity;
        if (ourWrapper != null) {
            Shared.Entity.SharedEntitySystemController.Throw(ourWrapper, ourWrapper.Id, thrownEntity, msg.ThrowStartPosition, msg.ThrowVelocity, msg.CastSpellArgs, msg.KillWhenLand);
        }

        player.Controller!.ReceivePlayerAction(msg.NewState);
    }

    /// <summary>
    /// Unlike the other handlers, a missing player entity here also skips the state update, and so
    /// does an unknown carrier.
    /// </summary>
    [EventBus("player-sitting")]
    static void OnReceive_PlayerSatAction(PlayerSatActionMessage msg, EventBusArgs arg2) {
        if (GetAndValidatePlayer(msg.NewState.PlayerId, out var player)) {
            return;
        }

        if (!GameState.TryGetEntity(msg.CarrierId, out var carrierEntity)) {
            return;
        }

        var ourWrapper = player.Entity;
        if (ourWrapper == null) {
            return;
        }

        // Anything the player is carrying is detached at PositionBeforeSitting before the player
        // itself is attached.
        if (ourWrapper.CarriedEntity != null) {
            GameModels.Managers.EntityManager.Detach(ourWrapper, msg.PositionBeforeSitting);
        }

        // The carrier is the first argument and the player's entity the second. This is the
        // reverse of the attached-entity handler, where the player's entity comes first.
        Shared.Entity.SharedEntitySystemController.TryAttach(carrierEntity, ourWrapper, true);

        player.Controller!.ReceivePlayerAction(msg.NewState);
    }

    #endregion

}
