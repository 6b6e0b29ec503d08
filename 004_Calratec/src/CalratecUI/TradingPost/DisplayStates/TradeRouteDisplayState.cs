/*
 * Flattens one client trade route into plain fields for display: town names looked up through
 * GameState, the unit amount, status, timers, and two maps of send and receive amounts keyed by
 * item or resource id. A null route yields an object with Enabled false and every other field at
 * its default, including null dictionaries.
 */
using ObteRa.SimulationModels;
using Calratec.CandideUI.TradingPost.Components;
using Calratec.GameModels;
using Calratec.GameModels.Models.TradeRoutes;
using System;
using System.Collections.Generic;

namespace Calratec.CalratecUI.TradingPost.DisplayStates
{
    public class TradeRouteDisplayState
    {
        public bool Enabled;
        public string SourceTownName;
        public string DestinationTownName;
        public Dictionary<string, ItemTradeRouteUserAmount> SendAmounts;
        public Dictionary<string, ItemTradeRouteUserAmount> ReceiveAmounts;
        public int UnitAmount;
        public TradeRouteStatus CurrentStatus;
        public TradeRouteCancelStatus CancelStatus;
        public float Timer;
        public float CalculatedRouteTime;
        public Guid TradeRouteId;

        public TradeRouteDisplayState(ClientTradeRoute tradeRoute)
        {
            if (tradeRoute == null)
            {
                Enabled = false;
                return;
            }

            Enabled = true;
            
            // The result of TryGetTown is ignored; a town missing from game state leaves its name
            // null through the null-conditional access.
            GameState.TryGetTown(tradeRoute.HomeTownId, out var homeTown);
            SourceTownName = homeTown?.Model.GetLocalizedName();
            
            GameState.TryGetTown(tradeRoute.DestinationTownId, out var destinationTown);
            DestinationTownName = destinationTown?.Model.GetLocalizedName();
            
            if (tradeRoute.IsRepeating)
            {
                throw new NotImplementedException("AAAAAAAAAAAAAAAAAAAAAAAAAAA");
            }
            else
            {
                UnitAmount = tradeRoute.UnitAmount;
            }

            // Items and resources share one dictionary per direction, keyed by id. Resources are
            // written after items, so a resource whose id matches an item, or any repeated id,
            // overwrites the earlier entry.
            SendAmounts = new Dictionary<string, ItemTradeRouteUserAmount>();
            foreach (var sendItemAmount in tradeRoute.SendItemRatios)
            {
                SendAmounts[sendItemAmount.ItemId] = new ItemTradeRouteUserAmount()
                {
                    Amount = sendItemAmount.Amount,
                    DataId = sendItemAmount.ItemId,
                    Type = ItemType.Item
                };
            }
            
            foreach (var sendResourceAmount in tradeRoute.SendResourceRatios)
            {
                SendAmounts[sendResourceAmount.ResourceId] = new ItemTradeRouteUserAmount()
                {
                    Amount = sendResourceAmount.Amount,
                    DataId = sendResourceAmount.ResourceId,
                    Type = ItemType.Resource
                };
            }
            
            // Receive amounts follow the same rules as send amounts; Type tells items from
            // resources.
            ReceiveAmounts = new Dictionary<string, ItemTradeRouteUserAmount>();
            foreach (var receiveItemAmount in tradeRoute.ReceiveItemRatios)
            {
                ReceiveAmounts[receiveItemAmount.ItemId] = new ItemTradeRouteUserAmount()
                {
                    Amount = receiveItemAmount.Amount,
                    DataId = receiveItemAmount.ItemId,
                    Type = ItemType.Item
                };
            }
            
            foreach (var receiveResourceAmount in tradeRoute.ReceiveResourceRatios)
            {
                ReceiveAmounts[receiveResourceAmount.ResourceId] = new ItemTradeRouteUserAmount()
                {
                    Amount = receiveResourceAmount.Amount,
                    DataId = receiveResourceAmount.ResourceId,
                    Type = ItemType.Resource
                };
            }
            
            // Status, cancel status and both timings are copied once at construction. The object
            // is a snapshot and does not follow later changes to the route.
            CurrentStatus = tradeRoute.Status;
            CancelStatus = tradeRoute.CancelStatus;
            Timer = tradeRoute.Timer;
            CalculatedRouteTime = tradeRoute.CalculatedRouteTime;

            TradeRouteId = tradeRoute.Id;
        }
    }
}
