/*
 * Receives favour requests from clients and sends favour removals and updates under a
 * caller-chosen sync strategy. An unlock request goes through FavourServerManager.TryUnlockFavour
 * for the current player's character and then answers the requester with either an error or the
 * new state.
 */
using System.Runtime.CompilerServices;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Favour;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Riptide;
using ObteRa.EventBus;

namespace ObteRa.ServerServices;

public static class FavourServerService
{
    [EventBus("unlearn-all-favours")]
    public static void OnReceive_UnlearnAllFavours(string a, EventBusArgs args)
    {
        FavourServerManager.UnlearnAllFavours(ServerGlobals.CurrentPlayerCharacter);
    }

    public static void Send_RemoveFavours(RemoveFavoursMessage msg,SyncStrategy syncStrategy)
    {
        BaseServer.Instance.SendHostMessage("remove-favours",msg,syncStrategy);
    }

    public static void Send_UpdateFavours(UpdateFavourMessage msg,SyncStrategy syncStrategy)
    {
        BaseServer.Instance.SendHostMessage("update-favour",msg,syncStrategy);
    }

    [EventBus("unlock-favour-get")]
    public static void OnReceive_GetUnlockFavour(GetUnlockFavourRequest msg, EventBusArgs args)
    {
        var characterId = ServerGlobals.CurrentPlayerCharacter.Character.EntityId;
        
        // Other peers are synced with SkipCurrentPeer; the requester gets the result through the
        // response instead.
        if(!FavourServerManager.TryUnlockFavour(characterId,msg.FavourId, SyncStrategy.SkipCurrentPeer()))
        {
            // Any failed unlock maps to error code 1 and ends the handler before a response is
            // built.
            BaseServer.Instance.SendGetResponseError(args, 1);
            return;
        }
        
        // The favour value and point total are read after the unlock, so they reflect the updated
        // state.
        BaseServer.Instance.SendGetResponseMessage(args,new GetUnlockFavourResponse()
        {
            UpdatedFavours =  [(msg.FavourId, ServerGlobals.CurrentPlayerCharacter.Character.Skills.Favours[msg.FavourId])],
            CharacterId = characterId,
            NewCurrentFavourPoints = ServerGlobals.CurrentPlayerCharacter.Character.Skills.CurrentFavourPoints,
        }, true);
        
    }
}
