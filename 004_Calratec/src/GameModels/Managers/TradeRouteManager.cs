/*
 * Draws ImGui debug listings of trade routes, one from the client's GameState.ActiveTradeRoutes
 * and one from ServerGameState.TradeRoutes, and sends trade route cancellation requests. The
 * listings only read state. The cancel method checks the client's copy of the route and, if every
 * check passes, sends a CancelTradeRouteMessage through TradeRoutesService without changing any
 * local state.
 */
using Calratec.GameModels.Models.TradeRoutes;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using ObteRa;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.SimulationModels;
using Microsoft.Xna.Framework;
using System;

namespace Calratec.GameModels.Managers
{
    public static class TradeRouteManager
    {
        /// <summary>
        /// Prints one block per active client route, with its id, status, cancel status, timer and
        /// linked inventory and storage ids, and ends each block with an ImGui separator. Like all
        /// ImGui drawing calls, it must run while an ImGui frame is being built.
        /// </summary>
        public static void CreateImGui()
        {
            ImGuiNET.ImGui.Text("TradeRoutes (Client)");
            ImGuiNET.ImGui.Text("");

            foreach (var (tradeRouteId, tradeRoute) in GameState.ActiveTradeRoutes)
            {
                ImGuiNET.ImGui.Text(tradeRouteId.ToString());
                ImGuiNET.ImGui.Text($"Status: {tradeRoute.Status}");
                ImGuiNET.ImGui.Text($"CancelStatus: {tradeRoute.CancelStatus}");
                ImGuiNET.ImGui.Text($"Timer: {tradeRoute.Timer}");
                ImGuiNET.ImGui.Text($"Inventory: {tradeRoute.AssociatedInventoryId}");
                ImGuiNET.ImGui.Text($"Storage: {tradeRoute.AssociatedResourceStorageId}");
                ImGuiNET.ImGui.Separator();
            }

            ImGuiNET.ImGui.Text("");
        }

        public static void CreateImGuiServer()
        {
            ImGuiNET.ImGui.Text("TradeRoutes (Server)");
            ImGuiNET.ImGui.Text("");
            ImGuiNET.ImGui.Separator();

            foreach (var (tradeRouteId, tradeRoute) in ServerGameState.TradeRoutes)
            {
                ImGuiNET.ImGui.Text("");
                // Looks up the route's home and destination trading posts, towns and citizen so
                // the block can print a home-to-destination diagram of town names and construction
                // ids, followed by the citizen and the route state.
                ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.HomeTradingPostId, out BuildingSimulationModel mainTradingPost);
                ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.DestinationTradingPostId, out BuildingSimulationModel destTradeingPost);
                ServerGameState.TryGetTown(tradeRoute.TradeRouteInstance.HomeTownId, out var mainTown);
                ServerGameState.TryGetTown(tradeRoute.TradeRouteInstance.DestinationTownId, out var destTown);
                ServerGameState.TryGetCitizen(tradeRoute.TradeRouteInstance.CitizenId, out var citizen);

                ImGuiNET.ImGui.Text(tradeRouteId.ToString());
                ImGuiNET.ImGui.Text("["+mainTown.Model.GetLocalizedName()+"] " + mainTradingPost.InstanceModel.ConstructionId);
                ImGuiNET.ImGui.Text("    |");
                ImGuiNET.ImGui.Text("[" + destTown.Model.GetLocalizedName() + "] " + destTradeingPost.InstanceModel.ConstructionId);
                ImGuiNET.ImGui.Text("");
                ImGuiNET.ImGui.Text($"Citizen: {citizen.Name} {citizen.Status} {citizen.Id}");
                ImGuiNET.ImGui.Text($"Status: {tradeRoute.Status}");
                ImGuiNET.ImGui.Text($"CancelStatus: {tradeRoute.CancelStatus}");
                ImGuiNET.ImGui.Text($"Timer: {tradeRoute.Timer}");
                ImGuiNET.ImGui.Text($"Inventory: {tradeRoute.AssociatedInventoryId}");
                ImGuiNET.ImGui.Text($"Storage:   {tradeRoute.AssociatedResourceStorageId}");
                ImGuiNET.ImGui.Text("");
                ImGuiNET.ImGui.Separator();
            }

            ImGuiNET.ImGui.Text("");
        }

        /// <summary>
        /// A true result means only that the request was sent, not that the route is cancelled. The
        /// checks run in order, and false covers an unknown id, a route whose CancelStatus is
        /// already set (this case also logs a warning) and a route whose IsCancellable check fails.
        /// </summary>
        public static bool TryCancelActiveTradeRoute(Guid tradeRouteId)
        {
            if (!GameState.TryGetActiveTradeRoute(tradeRouteId, out ClientTradeRoute tradeRoute))
            {
                return false;
            }

            if (tradeRoute.CancelStatus != TradeRouteCancelStatus.None)
            {
                WarningHelper.Warning($"{nameof(TradeRouteManager)}: Trade route {tradeRouteId} is already cancelled.");
                return false;
            }

            if (!tradeRoute.IsCancellable())
            {
                return false;
            }

            TradeRoutesService.Send_CancelTradeRoute(new CancelTradeRouteMessage
            {
                TradeRouteId = tradeRouteId
            });

            return true;
        }
    }
}
