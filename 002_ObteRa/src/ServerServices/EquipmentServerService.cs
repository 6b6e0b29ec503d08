/*
 * Handles a client's weapon-switch event by applying the message's inventory actions to the
 * sending peer's player inventory, then notifying other peers that the current player switched
 * weapons.
 */
using ObteRa.EventBus;
using ObteRa.InventoryActions;
using ObteRa.MessageModels.Equipment;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Riptide;
namespace ObteRa.ServerServices;

public static class EquipmentServerService
{
    [EventBus("equipment-switch-weapons")]
    public static void OnReceive_SwitchWeapons(SwitchWeaponsMessage msg, EventBusArgs args)
    {
        ServerSimpleInventoryManager_Player.Player_InventoryApplyManyDelta(msg.Actions,args.Peer);
        // SkipCurrentPeer leaves the sender out, since it already made this change.
        PlayerServerService.Send_PlayerSwitchedWeapons(new PlayerSwitchedWeaponsMessage
        {
            PlayerId = ServerGlobals.CurrentPlayer.Id,
        },SyncStrategy.SkipCurrentPeer());
    }
}
