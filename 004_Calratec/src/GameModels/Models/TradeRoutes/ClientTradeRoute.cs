/*
 * Holds the client's copy of one trade route. The constructor copies identity, endpoints, citizen,
 * repeat flag, ratios and UnitAmount from the route instance once, and these stay readonly. Timer,
 * status, associated storage ids, cancel status, fulfilled units and route time are refreshed from
 * either a full simulation model or an update message. IsCancellable reads the repeat flag and the
 * status to decide whether the route counts as cancellable.
 */
using System;
using ObteRa.SimulationModels;
using Shared.Models.Items;

namespace Calratec.GameModels.Models.TradeRoutes;

public class ClientTradeRoute
{
    public readonly Guid Id;

    public readonly Guid HomeTownId;
    public readonly Guid HomeTradingPostId;
    public readonly Guid DestinationTownId;
    public readonly Guid DestinationTradingPostId;

    public readonly Guid CitizenId;

    public readonly bool IsRepeating;

    /// <summary>
    /// These arrays are stored by reference from the route instance, not copied.
    /// </summary>
    public readonly ItemAmount[] SendItemRatios;
    public readonly ItemAmount[] ReceiveItemRatios;

    public readonly ResourceAmount[] SendResourceRatios;
    public readonly ResourceAmount[] ReceiveResourceRatios;

    public readonly int UnitAmount;

    public float Timer;

    public float CalculatedRouteTime;

    public TradeRouteStatus Status;

    public Guid? AssociatedInventoryId;
    public Guid? AssociatedResourceStorageId;

    public TradeRouteCancelStatus CancelStatus;

    public int FulfilledUnits;

    public ClientTradeRoute(TradeRouteSimulationModel model)
    {
        Id = model.TradeRouteInstance.Id;
        HomeTownId = model.TradeRouteInstance.HomeTownId;
        HomeTradingPostId = model.TradeRouteInstance.HomeTradingPostId;
        DestinationTownId = model.TradeRouteInstance.DestinationTownId;
        DestinationTradingPostId = model.TradeRouteInstance.DestinationTradingPostId;
        CitizenId = model.TradeRouteInstance.CitizenId;
        IsRepeating = model.TradeRouteInstance.IsRepeating;

        SendItemRatios = model.TradeRouteInstance.SendItemRatios;
        ReceiveItemRatios = model.TradeRouteInstance.ReceiveItemRatios;

        SendResourceRatios = model.TradeRouteInstance.SendResourceRatios;
        ReceiveResourceRatios = model.TradeRouteInstance.ReceiveResourceRatios;

        UnitAmount = model.TradeRouteInstance.UnitAmount;

        // Fills the mutable fields through the same path that later refreshes use.
        UpdateFromModel(model);
    }

    /// <summary>
    /// UpdateFromModel and UpdateFromMessage set the same seven fields, so a new mutable field has
    /// to be added to both.
    /// </summary>
    public void UpdateFromModel(TradeRouteSimulationModel model)
    {
        Timer = model.Timer;

        Status = model.Status;

        AssociatedInventoryId = model.AssociatedInventoryId;
        AssociatedResourceStorageId = model.AssociatedResourceStorageId;

        CancelStatus = model.CancelStatus;

        FulfilledUnits = model.FulfilledUnits;

        CalculatedRouteTime = model.CalculatedRouteTime;
    }

    public void UpdateFromMessage(ObteRa.MessageModels.TradeRoutes.UpdateTradeRouteMessage msg)
    {
        Timer = msg.Timer;

        Status = msg.Status;

        AssociatedInventoryId = msg.AssociatedInventoryId;
        AssociatedResourceStorageId = msg.AssociatedResourceStorageId;

        CancelStatus = msg.CancelStatus;

        FulfilledUnits = msg.FulfilledUnits;
        CalculatedRouteTime = msg.CalculatedRouteTime;
    }

    /// <summary>
    /// Returns false for a repeating route in AwaitingInventory, AwaitingGoingHome or
    /// AwaitingReceivingInventory. Every other status, and every non-repeating route, returns true.
    /// </summary>
    public bool IsCancellable()
    {
        if (IsRepeating)
        {
            switch (Status)
            {
                case TradeRouteStatus.AwaitingInventory:
                case TradeRouteStatus.AwaitingGoingHome:
                case TradeRouteStatus.AwaitingReceivingInventory:
                    return false;
            }
        }
        return true;
    }
}
