/*
 * Mirrors the active trade routes the client listens to in GameState.ActiveTradeRoutes, keyed by
 * trade route instance id, and raises TradeRoutesChanged for them. Registering a route raises no
 * event. Removal, updates and newly created routes each raise one, with the route or with null on
 * removal. Removal also unregisters the route's linked inventory and resource storage before the
 * entry is dropped. IgnoreEvents silences every event from this class.
 */
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.ServerServices;
using ObteRa.SimulationModels;
using Calratec.GameModels.Models.TradeRoutes;
using Shared.Models.TradeRoutes;
using System;
using System.Collections.Generic;
using ObteRa.MessageModels.Citizens;
using ObteRa.Models.Citizen;
using Calratec.GameModels.Models.Citizens;

namespace Calratec.GameModels.Controllers;

public static class TradeRoutesController
{
    public delegate void GameStateActiveTradeRoutesChanged(GameStateActiveTradeRoutesChangedArgs args);

    public static event GameStateActiveTradeRoutesChanged TradeRoutesChanged;
    public static bool IgnoreEvents = false;
    public static void InvokeTradeRoutesChanged(Guid tradeRouteId, ClientTradeRoute tradeRoute)
    {
        if(IgnoreEvents) return;
        TradeRoutesChanged?.Invoke(new GameStateActiveTradeRoutesChangedArgs(tradeRouteId, tradeRoute));
    }


    /// <summary>
    /// Clears the entries only; linked inventories and storages are not unregistered, and no event
    /// is raised.
    /// </summary>
    public static void RemoveAllActiveTradeRoutes()
    {
        GameState.ActiveTradeRoutes.Clear();
    }

    public static void RegisterActiveTradeRoutes(List<TradeRouteSimulationModel> responseTradeRoutes)
    {
        //This should be called in particular when changing town!

        foreach (var tradeRoute in responseTradeRoutes)
        {
            RegisterActiveTradeRoute(tradeRoute);
        }
    }
    public static void RegisterActiveTradeRoute(TradeRouteSimulationModel tradeRoute)
    {
        //This should be called in particular when changing town!

        if (!GameState.ActiveTradeRoutes.TryAdd(tradeRoute.TradeRouteInstance.Id, new ClientTradeRoute(tradeRoute)))
        {
            WarningHelper.Warning($"{nameof(RegisterActiveTradeRoute)}: Already added trade route with ID {tradeRoute.TradeRouteInstance.Id}");
            return;
        }
    }

    public static void Sync_TradeRouteRemoved(Guid tradeRouteId)
    {
        // An unknown id is ignored without a warning or an event.
        if(!GameState.ActiveTradeRoutes.TryGetValue(tradeRouteId, out var activeTradeRoute)) return;

        // The linked inventory and storage are released while the route's ids are still readable,
        // before the entry is removed.
        if (activeTradeRoute.AssociatedInventoryId.HasValue)
        {
            SimpleInventoryController.SyncUnregisterActiveInventory(activeTradeRoute.AssociatedInventoryId.Value);
        }
        if (activeTradeRoute.AssociatedResourceStorageId.HasValue)
        {
            InternalResourceStorageController.SyncStorageRemoved(activeTradeRoute.AssociatedResourceStorageId.Value);
        }

        GameState.ActiveTradeRoutes.Remove(tradeRouteId);
        // A null route in the event marks the removal.
        InvokeTradeRoutesChanged(tradeRouteId, null);
    }

    public static void Sync_ActiveTradeRouteChanged(UpdateTradeRouteMessage msg)
    {
        // Updates for routes that are not registered are dropped with a warning instead of
        // creating an entry.
        if (!GameState.ActiveTradeRoutes.ContainsKey(msg.TradeRouteId))
        {
            WarningHelper.Warning($"{nameof(Sync_ActiveTradeRouteChanged)}: Received update for trade route {msg.TradeRouteId} but we don't have it as an Active instance. Server doesn't know we have stopped listening to it.");
            return;
        }

        GameState.ActiveTradeRoutes[msg.TradeRouteId].UpdateFromMessage(msg);

        InvokeTradeRoutesChanged(msg.TradeRouteId, GameState.ActiveTradeRoutes[msg.TradeRouteId]);
    }

    public static void Sync_NewTradeRouteCreatedAndListenerAdded(TradeRouteSimulationModel model)
    {
        RegisterActiveTradeRoute(model);
        // The lookup reads back the stored entry, so if the id was already registered the event
        // carries the earlier route rather than the new model.
        if (GameState.TryGetActiveTradeRoute(model.TradeRouteInstance.Id, out var ctr))
        {
            InvokeTradeRoutesChanged(ctr.Id, ctr);
        }
    }
}

public class GameStateActiveTradeRoutesChangedArgs
{
    public readonly Guid TradeRouteId;
    public readonly ClientTradeRoute TradeRoute;
    public GameStateActiveTradeRoutesChangedArgs(Guid tradeRouteId, ClientTradeRoute tradeRoute)
    {
        TradeRouteId = tradeRouteId;
        TradeRoute = tradeRoute;
    }
}
