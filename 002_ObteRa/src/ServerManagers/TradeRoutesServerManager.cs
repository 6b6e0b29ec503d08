/*
 * Runs the server side of trade routes, in which a carrier citizen moves goods between two trading
 * posts. TryCreateNewTradeRoute checks both posts and the carrier, has TradeRoutesSController
 * create the route and marks the carrier OnTradeRoute. Update then advances every route each tick
 * by calling the Do_ stage that matches its Status, and each stage sets the next Status when its
 * work succeeds. The stages share the route's Timer, FulfilledUnits and its own inventory and
 * resource storage. Failures and user cancels go through HandleCancellation, which sends the goods
 * to a dump stage or drops them, and every finished or cancelled route ends in Do_Deleting.
 */
using System.Diagnostics.CodeAnalysis;
using DorleZa.Shared.Helpers;
using ObteRa.Exceptions;
using ObteRa.Helpers;
using ObteRa.MessageModels.InternalResourceStorage;
using ObteRa.Models;
using ObteRa.Models.Citizen;
using ObteRa.SimulationModels;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.Toolkit;
using ObteRa.Server.Network;
using Microsoft.Xna.Framework;
using Shared.Messages;
using Shared.Models.Items;
using Shared.Models.TradeRoutes;

namespace ObteRa.ServerManagers;

public static class TradeRoutesServerManager
{
    /// <summary>
    /// Validates a create request and returns a result code with the new route, or a failure code
    /// with null. Building problems give Error, carrier problems give CitizenError and a unit
    /// amount of zero or less gives InvalidArguments. The checks run in that order, so a request
    /// with both a bad post and a bad citizen reports Error. The carrier's status changes only on
    /// Success, so a failed request leaves the citizen free.
    /// </summary>
    public static (TradeRouteResult, TradeRouteSimulationModel?) TryCreateNewTradeRoute(
        TradeRouteArgs args)
    {
        // Check for home and destination buildings exists
        if (!ServerGameState.TryGetBuilding(args.HomeTradingPostId, out var homeTradingPost))
        {
            return (TradeRouteResult.Error, null);
        }
        if (homeTradingPost.InstanceModel.TownId == null)
        {
            ServerWarningHelper.Warning("TryCreateNewTradeRoute: Home trading post doesn't have a town ID");
            return (TradeRouteResult.Error, null);
        }

        if (!ServerGameState.TryGetBuilding(args.DestinationTradingPostId, out var destinationTradingPost))
        {
            return (TradeRouteResult.Error, null);
        }
        // Both posts must have the trading_post building type. The destination is tested first, so
        // when both are wrong the warning names the destination.
        if (destinationTradingPost.InstanceModel.BuildingTypeId != "trading_post")
        {
            ServerWarningHelper.Warning("TryCreateNewTradeRoute: Destination building is not a trading post");
            return (TradeRouteResult.Error, null);
        }
        if (homeTradingPost.InstanceModel.BuildingTypeId != "trading_post")
        {
            ServerWarningHelper.Warning("TryCreateNewTradeRoute: Home building is not a trading post");
            return (TradeRouteResult.Error, null);
        }
        if (destinationTradingPost.InstanceModel.TownId == null)
        {
            ServerWarningHelper.Warning("TryCreateNewTradeRoute: Destination trading post doesn't have a town ID");
            return (TradeRouteResult.Error, null);
        }

        // Check citizen exists and is a carrier and is free to use
        if (!ServerGameState.TryGetCitizen(args.CitizenId, out var citizen))
        {
            return (TradeRouteResult.CitizenError, null);
        }
        if (citizen.CurrentJob != "job:carrier")
        {
            ServerWarningHelper.Warning("TryCreateNewTradeRoute: The given citizen is not set as a carrier.");
            return (TradeRouteResult.CitizenError, null);
        }
        // A citizen already serving a route has a status other than Default, so this check stops
        // one carrier from taking two routes.
        if (citizen.Status != CitizenStatus.Default)
        {
            ServerWarningHelper.Warning("TryCreateNewTradeRoute: The given citizen is not available.");
            return (TradeRouteResult.CitizenError, null);
        }
        // The carrier may live at either end of the route, not only at the home post.
        // VerifyCarrierCitizen applies the same rule on every tick.
        if (citizen.HomeBuildingId != homeTradingPost.InstanceModel.Id
            && citizen.HomeBuildingId != destinationTradingPost.InstanceModel.Id)
        {
            ServerWarningHelper.Warning("TryCreateNewTradeRoute: The given citizen does not have its home to the home trading post nor destination trading post.");
            return (TradeRouteResult.CitizenError, null);
        }

        if (args.SingleRouteUnitAmount <= 0)
        {
            ServerWarningHelper.Warning("TryCreateNewTradeRoute: Invalid UnitAmount");
            return (TradeRouteResult.InvalidArguments, null);
        }
        
        var createdTradeRoute = TradeRoutesSController.TryCreateNewTradeRoute(args.NewId, homeTradingPost.InstanceModel,
            destinationTradingPost.InstanceModel, args.SendItemRatio, args.ReceiveItemRatio, args.SendResourceRatio,
            args.ReceiveResourceRatio, citizen, args.SingleRouteUnitAmount, args.IsRepeating, args.HomeReserveUnitAmount,
            args.DestinationReserveUnitAmount);
        // A null result from the controller is reported as a generic Error, and the citizen's
        // status is left untouched.
        if (createdTradeRoute == null)
        {
            return (TradeRouteResult.Error, null);
        }

        // If there are any players online, register any players with the trade routes manager to receive updates of the trade route
        if (ServerRunState.TradeRoutesPlayerListeners.Count > 0)
        {
            // Only the first entry of the listener map is read. The players held in its value are
            // registered for updates on the new route id.
            var foundPlayersWithListeners = ServerRunState.TradeRoutesPlayerListeners.First().Value;
            ServerState_TradeRoutesPlayerListenersController.RegisterPlayerTradeRoutesListeners(createdTradeRoute.TradeRouteInstance.Id, foundPlayersWithListeners);
        }

        // This status is needed because VerifyCarrierCitizen fails for any other status. Without
        // it, the first stage would cancel the route with ErrorInvalidCitizen.
        CitizenServerManager.SetCitizenStatusAndSendUpdate(citizen.Id, CitizenStatus.OnTradeRoute);
        
        return (TradeRouteResult.Success, createdTradeRoute);
    }

    /// <summary>
    /// Each update every route's timer runs on and the stage of its status is run; the players that
    /// listen to it hear of a changed status or load.
    /// </summary>
    public static void Update(TimeSpan elapsed)
    {
        // The values are copied to an array first, so a stage that takes a route out of
        // ServerGameState.TradeRoutes does not disturb the loop.
        foreach (var tradeRoute in ServerGameState.TradeRoutes.Values.ToArray())
        {
            // Status and FulfilledUnits are saved before the stage runs, so a change in either can
            // be detected afterwards.
            var (status, units) = (tradeRoute.Status, tradeRoute.FulfilledUnits);
            // The timer grows before the stage runs. Waiting stages reset it to 0 on each try, and
            // only the travelling stages compare it with CalculatedRouteTime.
            tradeRoute.Timer += (float)elapsed.TotalSeconds;
            // Deleting and any status not listed fall to Do_Deleting, which throws unless the
            // status really is Deleting.
            Action<TradeRouteSimulationModel> stage = tradeRoute.Status switch
            {
                TradeRouteStatus.Initializing => Do_Initialize,
                TradeRouteStatus.WaitingToLoadAtHome => Do_WaitingToLoadAtHome,
                TradeRouteStatus.TravellingToDestination => Do_TravellingToDestination,
                TradeRouteStatus.WaitingToUnloadAtDestination => Do_WaitingToUnloadAtDestination,
                TradeRouteStatus.WaitingToLoadAtDestination => Do_WaitingToLoadAtDestination,
                TradeRouteStatus.TravellingToHome => Do_TravellingToHome,
                TradeRouteStatus.WaitingToUnloadAtHome => Do_WaitingToUnloadAtHome,
                TradeRouteStatus.Cancelled_DumpEverythingAtHome => Do_CancelledDumpEverythingAtHome,
                TradeRouteStatus.Cancelled_DumpEverythingAtDestination => Do_CancelledDumpEverythingAtDestination,
                _ => Do_Deleting,
            };
            stage(tradeRoute);
            // A route that is no longer in the game state after its stage is skipped. A route
            // whose status and unit count did not change sends nothing.
            if (ServerGameState.TradeRoutes.ContainsKey(tradeRoute.TradeRouteInstance.Id) && (tradeRoute.Status != status || tradeRoute.FulfilledUnits != units))
            {
                TradeRoutesServerService.Send_TradeRouteChanged(tradeRoute);
            }
        }
    }

    /// <summary>
    /// Loads one unit at the home post for each successful request. When FulfilledUnits reaches
    /// UnitAmount, it records both posts' centre positions, works out the travel time and starts
    /// TravellingToDestination. Example with UnitAmount 3: three successful ticks give units 1, 2
    /// and 3, and the third one departs.
    /// </summary>
    public static void Do_WaitingToLoadAtHome(TradeRouteSimulationModel tradeRoute)
    {
        // Each stage checks its own status, so a wrong dispatch throws instead of running the
        // wrong step.
        if (tradeRoute.Status != TradeRouteStatus.WaitingToLoadAtHome)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        // The carrier check comes before the building checks, so a route with both problems is
        // cancelled as ErrorInvalidCitizen.
        if (!VerifyCarrierCitizen(tradeRoute, out var carrierCitizen))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorInvalidCitizen);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.HomeTradingPostId,
                out var homeTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorHomeTradingPost);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.DestinationTradingPostId,
                out var destinationTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorDestinationTradingPost);
            return;
        }
        
        // The route's inventory and resource storage stay null when the route has no id for them
        // or the lookup fails. The logistics call receives those nulls as they are.
        InternalResourceStorageModel? storage = null;
        SharedInventoryModel? inventory = null;
        if (tradeRoute.AssociatedResourceStorageId != null)
        {
            ServerGameState.TryGetInternalResourceStorage(tradeRoute.AssociatedResourceStorageId.Value, out storage);
        }

        if (tradeRoute.AssociatedInventoryId != null)
        {
            ServerGameState.TryGetInventory(tradeRoute.AssociatedInventoryId.Value, out inventory);
        }
        
        // Pulls the send ratios from the home post's input connections into the route's own
        // inventory and storage. False means the goods could not be had this tick.
        if (!LogisticsServerManager_Requesting.Unsafe_TryRequestIngredients(inventory, storage, 
                tradeRoute.TradeRouteInstance.HomeTradingPostId, homeTradingPost.InstanceModel.InputConnectionIds,
                tradeRoute.TradeRouteInstance.SendItemRatios, tradeRoute.TradeRouteInstance.SendResourceRatios, 
                0, true))
        {
            // All is good, just don't do anything because we don't have the items.
            if (tradeRoute.TradeRouteInstance.IsRepeating)
            {
                throw new NotImplementedException();
            }
            
            // Waiting costs nothing: the timer is reset, and the same request is tried again on
            // the next tick with no warning.
            tradeRoute.Timer = 0;
            return;
        }
        
        // FulfilledUnits counts loaded units here and is counted down again at the destination, so
        // it equals UnitAmount when the carrier leaves.
        tradeRoute.FulfilledUnits++;
        if (tradeRoute.FulfilledUnits != tradeRoute.TradeRouteInstance.UnitAmount)
        {
            tradeRoute.Timer = 0;
            return;
        }
        
        // We are all set to go.
        tradeRoute.DestinationWorldLocation =
            TileBoundsHelper.GetCenteredPositionFromTileBounds(destinationTradingPost.InstanceModel.TileBounds);
        // HandleCancellation later uses the HomeWorldLocation recorded here as the drop point when
        // goods are dropped.
        tradeRoute.HomeWorldLocation =
            TileBoundsHelper.GetCenteredPositionFromTileBounds(homeTradingPost.InstanceModel.TileBounds);

        // This travel time, computed once at departure, is what HandleCancellation uses to reverse
        // the timer mid-trip. It depends on both posts, the carrier, the game config and the
        // world's trade route speed stat.
        tradeRoute.CalculatedRouteTime = TradeRoutesHelper.Server_GetRouteTime(
            homeTradingPost.InstanceModel,
            destinationTradingPost.InstanceModel, 
            carrierCitizen, 
            ServerGameState.Config,
            ServerRunState.WorldStats.Get("WorldStats_TradeRouteSpeed"));

        tradeRoute.Timer = 0;
        tradeRoute.Status = TradeRouteStatus.TravellingToDestination;
    }

    /// <summary>
    /// Waits until Timer passes CalculatedRouteTime. It then switches to unloading at the
    /// destination, or to dumping there if the route was cancelled along the way.
    /// </summary>
    public static void Do_TravellingToDestination(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.TravellingToDestination)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        if (!VerifyCarrierCitizen(tradeRoute, out _))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorInvalidCitizen);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.HomeTradingPostId,
                out var homeTradingPost))
        {
            // A missing home post cancels the route only while it has no error cancel yet. A route
            // that an error already redirected keeps travelling instead of being cancelled again.
            if (tradeRoute.CancelStatus is TradeRouteCancelStatus.NotCancelled or TradeRouteCancelStatus.CancelledByUser)
            {
                ERROR(tradeRoute, TradeRouteCancelStatus.ErrorHomeTradingPost);
                return;
            }
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.DestinationTradingPostId,
                out var destinationTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorDestinationTradingPost);
            return;
        }
        
        // The test is strict: with a route time of 20 seconds, the carrier arrives on the first
        // tick where Timer exceeds 20.
        if (tradeRoute.Timer <= tradeRoute.CalculatedRouteTime)
        {
            return;
        }
        
        // Else we are there!
        
        if (tradeRoute.IsCancelled)
        {
            // Once the route is flagged cancelled, arriving leads to dumping the whole load at the
            // destination instead of the normal unload and reload.
            tradeRoute.Timer = 0;
            tradeRoute.Status = TradeRouteStatus.Cancelled_DumpEverythingAtDestination;
            return;
        }
        
        tradeRoute.Timer = 0;
        tradeRoute.Status = TradeRouteStatus.WaitingToUnloadAtDestination;
    }

    /// <summary>
    /// Unloads the send ratios into the destination post's output connections. On failure it
    /// retries on the next tick; on success it moves on to loading the return goods.
    /// </summary>
    public static void Do_WaitingToUnloadAtDestination(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.WaitingToUnloadAtDestination)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        if (!VerifyCarrierCitizen(tradeRoute, out var citizen))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorInvalidCitizen);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.DestinationTradingPostId,
                out var destinationTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorDestinationTradingPost);
            return;
        }
        
        InternalResourceStorageModel? storage = null;
        SharedInventoryModel? inventory = null;
        if (tradeRoute.AssociatedResourceStorageId != null)
        {
            ServerGameState.TryGetInternalResourceStorage(tradeRoute.AssociatedResourceStorageId.Value, out storage);
        }

        if (tradeRoute.AssociatedInventoryId != null)
        {
            ServerGameState.TryGetInventory(tradeRoute.AssociatedInventoryId.Value, out inventory);
        }

        // This call passes false as its final flag, while the dump stages pass true together with
        // the containers' full contents.
        if (!LogisticsServerManager_Repeating.MoveStuffIntoOutputConnectionIds(inventory, storage,
                destinationTradingPost.InstanceModel.OutputConnectionIds,
                tradeRoute.TradeRouteInstance.SendItemRatios, tradeRoute.TradeRouteInstance.SendResourceRatios,
                false))
        {
            // Do nothing, don't spam errors. 
            tradeRoute.Timer = 0;
            return;
        }
        
        tradeRoute.Timer = 0;
        tradeRoute.Status = TradeRouteStatus.WaitingToLoadAtDestination;
    }

    /// <summary>
    /// Loads the receive ratios from the destination's input connections and counts FulfilledUnits
    /// down by one. Each unit alternates between an unload and a load. With UnitAmount 3, units go
    /// from 3 to 2, 2 to 1 and 1 to 0, returning to WaitingToUnloadAtDestination in between, and at
    /// 0 the carrier sets off home.
    /// </summary>
    public static void Do_WaitingToLoadAtDestination(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.WaitingToLoadAtDestination)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        if (!VerifyCarrierCitizen(tradeRoute, out var carrierCitizen))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorInvalidCitizen);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.DestinationTradingPostId,
                out var destinationTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorDestinationTradingPost);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.HomeTradingPostId,
                out var homeTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorHomeTradingPost);
            return;
        }

        InternalResourceStorageModel? storage = null;
        SharedInventoryModel? inventory = null;
        if (tradeRoute.AssociatedResourceStorageId != null)
        {
            ServerGameState.TryGetInternalResourceStorage(tradeRoute.AssociatedResourceStorageId.Value, out storage);
        }

        if (tradeRoute.AssociatedInventoryId != null)
        {
            ServerGameState.TryGetInventory(tradeRoute.AssociatedInventoryId.Value, out inventory);
        }
        
        if (!LogisticsServerManager_Requesting.Unsafe_TryRequestIngredients(inventory, storage, 
                tradeRoute.TradeRouteInstance.DestinationTradingPostId, destinationTradingPost.InstanceModel.InputConnectionIds,
                tradeRoute.TradeRouteInstance.ReceiveItemRatios, tradeRoute.TradeRouteInstance.ReceiveResourceRatios,
                0, true))
        {
            tradeRoute.Timer = 0;
            return;
        }

        // FulfilledUnits arrives here at UnitAmount from the home stage, so the first reload takes
        // it to UnitAmount minus one.
        tradeRoute.FulfilledUnits--;
        if (tradeRoute.FulfilledUnits != 0)
        {
            tradeRoute.Timer = 0;
            // Going back to the unload stage makes sure the next unit is unloaded before a return
            // unit is loaded in its place.
            tradeRoute.Status = TradeRouteStatus.WaitingToUnloadAtDestination;
            return;
        }
        
        // Go straight home
        tradeRoute.CalculatedRouteTime = TradeRoutesHelper.Server_GetRouteTime(
            homeTradingPost.InstanceModel,
            destinationTradingPost.InstanceModel,
            carrierCitizen, 
            ServerGameState.Config,
            ServerRunState.WorldStats.Get("WorldStats_TradeRouteSpeed"));

        // The route time is recomputed just before this, so the return trip uses the current
        // config and speed stat.
        tradeRoute.Timer = 0;
        tradeRoute.Status = TradeRouteStatus.TravellingToHome;
    }

    /// <summary>
    /// Mirrors the outward trip: it waits for Timer to pass CalculatedRouteTime, then unloads at
    /// home, or dumps there when the route is cancelled.
    /// </summary>
    public static void Do_TravellingToHome(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.TravellingToHome)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        if (!VerifyCarrierCitizen(tradeRoute, out _))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorInvalidCitizen);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.HomeTradingPostId,
                out var homeTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorHomeTradingPost);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.DestinationTradingPostId,
                out var _))
        {
            // As on the outward trip, a missing destination cancels only a route with no error
            // cancel yet, so a carrier that an error already sent home is not cancelled again.
            if (tradeRoute.CancelStatus is TradeRouteCancelStatus.NotCancelled or TradeRouteCancelStatus.CancelledByUser)
            {
                ERROR(tradeRoute, TradeRouteCancelStatus.ErrorDestinationTradingPost);
                return;
            }
        }
        
        if (tradeRoute.Timer <= tradeRoute.CalculatedRouteTime)
        {
            return;
        }
        
        // Else we are there!
        
        if (tradeRoute.IsCancelled)
        {
            // Arriving on a cancelled route leads to dumping at home instead of the normal unload.
            tradeRoute.Timer = 0;
            tradeRoute.Status = TradeRouteStatus.Cancelled_DumpEverythingAtHome;
            return;
        }
        
        tradeRoute.Timer = 0;
        tradeRoute.Status = TradeRouteStatus.WaitingToUnloadAtHome;
    }

    /// <summary>
    /// Unloads one unit of receive ratios into the home post's output connections for each success,
    /// counting FulfilledUnits back up from 0. At UnitAmount the route is finished and marked
    /// Deleting.
    /// </summary>
    public static void Do_WaitingToUnloadAtHome(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.WaitingToUnloadAtHome)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        if (!VerifyCarrierCitizen(tradeRoute, out var citizen))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorInvalidCitizen);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.HomeTradingPostId,
                out BuildingSimulationModel? homeTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorHomeTradingPost);
            return;
        }
        
        InternalResourceStorageModel? storage = null;
        SharedInventoryModel? inventory = null;
        if (tradeRoute.AssociatedResourceStorageId != null)
        {
            ServerGameState.TryGetInternalResourceStorage(tradeRoute.AssociatedResourceStorageId.Value, out storage);
        }

        if (tradeRoute.AssociatedInventoryId != null)
        {
            ServerGameState.TryGetInventory(tradeRoute.AssociatedInventoryId.Value, out inventory);
        }

        if (!LogisticsServerManager_Repeating.MoveStuffIntoOutputConnectionIds(inventory, storage,
                homeTradingPost.InstanceModel.OutputConnectionIds,
                tradeRoute.TradeRouteInstance.ReceiveItemRatios, tradeRoute.TradeRouteInstance.ReceiveResourceRatios,
                false))
        {
            // Do nothing, don't spam errors. 
            if (tradeRoute.TradeRouteInstance.IsRepeating)
            {
                throw new NotImplementedException();
            }
            
            tradeRoute.Timer = 0;
            return;
        }

        // After the destination stages FulfilledUnits is 0, so it reaches UnitAmount again after
        // exactly UnitAmount successful unloads.
        tradeRoute.FulfilledUnits++;
        if (tradeRoute.FulfilledUnits != tradeRoute.TradeRouteInstance.UnitAmount)
        {
            tradeRoute.Timer = 0;
            return;
        }
        
        // Else, we are done!
        
        tradeRoute.Timer = 0;
        // Do_Deleting handles this status on the next update and frees the route's containers and
        // carrier.
        tradeRoute.Status = TradeRouteStatus.Deleting;
    }

    /// <summary>
    /// Tears down a finished or cancelled route. It removes the route's inventory and resource
    /// storage, returns the carrier to Default, tells players the route is gone, clears it from the
    /// listener state and last removes the route itself.
    /// </summary>
    public static void Do_Deleting(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.Deleting)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        // Remove the associated Inventory if any
        if (tradeRoute.AssociatedInventoryId != null)
        {
            SimpleInventorySController.RemoveInventory(tradeRoute.AssociatedInventoryId.Value, true);
        }

        // Remove the associated Resource storage if any
        if (tradeRoute.AssociatedResourceStorageId != null)
        {
            InternalResourceStorageSController.RemoveStorage(tradeRoute.AssociatedResourceStorageId.Value);
        }

        // Update the citizen status to default
        if (ServerGameState.TryGetCitizen(tradeRoute.TradeRouteInstance.CitizenId, out var citizen))
        {
            // The carrier is reset only if it is still OnTradeRoute. A citizen whose status was
            // changed elsewhere is left alone, with a warning.
            if (citizen.Status == CitizenStatus.OnTradeRoute)
            {
                CitizenServerManager.SetCitizenStatusAndSendUpdate(tradeRoute.TradeRouteInstance.CitizenId, CitizenStatus.Default);
            }
            else
            {
                ServerWarningHelper.Warning("Do_Deleting: Citizen status was not set to OnTradeRoute at deletion. Skipping citizen update to listeners.");
            }
        }
        
        // Send message of deletion to players.
        {
            TradeRoutesServerService.Send_TradeRouteRemoved(new()
            {
                TradeRouteId = tradeRoute.TradeRouteInstance.Id
            });
            
            // Remove any references of the trade route in the player listener
            {
                ServerState_TradeRoutesPlayerListenersController.RemoveTradeRoute(tradeRoute.TradeRouteInstance.Id);
            }
        }
        
        // Forget the simulation model.
        TradeRoutesSController.RemoveTradeRoute(tradeRoute.TradeRouteInstance.Id);
    }

    /// <summary>
    /// Returns true only when the route's citizen exists, has the carrier job, lives at one of the
    /// route's two posts and is OnTradeRoute. Every active stage calls this on each tick, so a
    /// carrier that changes job, home or status gets its route cancelled with ErrorInvalidCitizen.
    /// </summary>
    public static bool VerifyCarrierCitizen(TradeRouteSimulationModel tradeRoute, [MaybeNullWhen(false)] out CitizenModel citizen)
    {
        if (ServerGameState.TryGetCitizen(tradeRoute.TradeRouteInstance.CitizenId, out citizen)
            && citizen.CurrentJob == "job:carrier" 
            && (citizen.HomeBuildingId == tradeRoute.TradeRouteInstance.HomeTradingPostId
            || citizen.HomeBuildingId == tradeRoute.TradeRouteInstance.DestinationTradingPostId)
            && citizen.Status == CitizenStatus.OnTradeRoute)
        {
            return true;
        }

        // TryGetCitizen may have filled citizen before a later check failed, so it is cleared to
        // keep the MaybeNullWhen(false) contract.
        citizen = null;
        return false;
    }
    
    /// <summary>
    /// Creates the route's transfer containers and then starts loading at home. An inventory is
    /// made only when there are item ratios in either direction, and a resource storage only when
    /// there are resource ratios. A resource-only route therefore has no inventory id, and the
    /// later stages pass null for it.
    /// </summary>
    public static void Do_Initialize(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.Initializing)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        if (!VerifyCarrierCitizen(tradeRoute, out _))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorInvalidCitizen);
            return;
        }

        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.HomeTradingPostId,
                out _))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorHomeTradingPost);
            return;
        }
        
        // Create an associated Inventory if needed
        if (tradeRoute.TradeRouteInstance.SendItemRatios.Length != 0 ||
            tradeRoute.TradeRouteInstance.ReceiveItemRatios.Length != 0)
        {
            Guid newInventoryId = Guid.NewGuid();

            // The inventory is a Transfer inventory of 36 slots with no starting items or money.
            var inventory = SimpleInventorySController.CreateNewInventory(new ()
            {
                InventoryType = InventoryType.Transfer,
                Money = null,
                InventorySize = 36,
                FilteredItemFlags = ItemFlag.NoFlag,
                Items = null,
                NameId = "Object_Storage",
                NewId = newInventoryId,
            }, false);
            
            tradeRoute.AssociatedInventoryId = inventory.Id;
        }
        
        // Create an associated Resource storage if needed
        if (tradeRoute.TradeRouteInstance.SendResourceRatios.Length != 0 ||
            tradeRoute.TradeRouteInstance.ReceiveResourceRatios.Length != 0)
        {
            Guid resourceStorageId = Guid.NewGuid();

            // Each resource named in either direction starts at 0. TryAdd keeps a resource listed
            // in both directions from being added twice: send wood plus receive wood and stone
            // gives wood 0 and stone 0.
            Dictionary<string, int> resourceAmounts = new();
            foreach (var sendResource in tradeRoute.TradeRouteInstance.SendResourceRatios)
            {
                resourceAmounts.TryAdd(sendResource.ResourceId, 0);
            }

            foreach (var receiveResource in tradeRoute.TradeRouteInstance.ReceiveResourceRatios)
            {
                resourceAmounts.TryAdd(receiveResource.ResourceId, 0);
            }
            
            var internalResourceStorage = InternalResourceStorageSController.CreateInternalResourceStorage(new ()
            {
                NewId = resourceStorageId,
                MaximumResourceAmounts = null,
                ResourceAmounts = resourceAmounts
            });
            // A failed storage creation cancels with ErrorInitializing, which only this stage may
            // use. HandleCancellation then sends the route straight to Deleting. Any inventory
            // already created has its id stored, so Do_Deleting removes it.
            if (internalResourceStorage == null)
            {
                ERROR(tradeRoute, TradeRouteCancelStatus.ErrorInitializing);
                return;
            }
            tradeRoute.AssociatedResourceStorageId = internalResourceStorage.Id;
        }

        tradeRoute.Timer = 0;
        tradeRoute.Status = TradeRouteStatus.WaitingToLoadAtHome;
    }

    /// <summary>
    /// Pushes everything left in the route's containers into the home post's output connections. If
    /// anything stays behind, it increments FailCounter and retries on the next tick; otherwise it
    /// resets FailCounter and moves to Deleting.
    /// </summary>
    public static void Do_CancelledDumpEverythingAtHome(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.Cancelled_DumpEverythingAtHome)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }

        // This stage is reached only through a cancel, so running it for a route not flagged
        // cancelled throws.
        if (!tradeRoute.IsCancelled)
        {
            throw new TradeRoutesSimulationException("Do_CancelledDumpEverythingAtHome: Trade route is not cancelled");
        }
        
        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.HomeTradingPostId,
                out BuildingSimulationModel? homeTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorHomeTradingPost);
            return;
        }

        InternalResourceStorageModel? storage = null;
        SharedInventoryModel? inventory = null;
        
        if (tradeRoute.AssociatedResourceStorageId != null)
        {
            ServerGameState.TryGetInternalResourceStorage(tradeRoute.AssociatedResourceStorageId.Value, out storage);
        }

        if (tradeRoute.AssociatedInventoryId != null)
        {
            ServerGameState.TryGetInventory(tradeRoute.AssociatedInventoryId.Value, out inventory);
        }

        // The amounts to move are the containers' whole current contents, not the trade ratios. A
        // missing container gives an empty array.
        ItemAmount[] itemsToTransport = inventory?.ToItemAmountsArray() ?? Array.Empty<ItemAmount>();
        ResourceAmount[] resourceAmountsToTransport = storage?.ToResourceAmountsArray() ?? Array.Empty<ResourceAmount>();
        
        // The return value is ignored; success is judged below by checking whether the containers
        // are now empty.
        LogisticsServerManager_Repeating.MoveStuffIntoOutputConnectionIds(inventory, storage,
            homeTradingPost.InstanceModel.OutputConnectionIds,
            itemsToTransport, resourceAmountsToTransport, 
            true);

        // A null container counts as empty, so a route with no containers finishes at once.
        if (inventory?.IsEmpty() == false || storage?.IsEmpty() == false)
        {
            tradeRoute.Timer = 0;
            tradeRoute.FailCounter++;
            return;
        }
        
        // Else, we are done!
        
        tradeRoute.FailCounter = 0;
        tradeRoute.Timer = 0;
        tradeRoute.Status = TradeRouteStatus.Deleting;
    }

    /// <summary>
    /// Works like the home dump but empties into the destination post's output connections. It is
    /// used when a cancelled carrier ends up at the destination.
    /// </summary>
    public static void Do_CancelledDumpEverythingAtDestination(TradeRouteSimulationModel tradeRoute)
    {
        if (tradeRoute.Status != TradeRouteStatus.Cancelled_DumpEverythingAtDestination)
        {
            throw new Exception("TradeRoute is not set to the right status.");
        }
        
        if (!tradeRoute.IsCancelled)
        {
            throw new TradeRoutesSimulationException("Do_CancelledDumpEverythingAtDestination: Trade route is not cancelled");
        }
        
        if (!ServerGameState.TryGetBuilding(tradeRoute.TradeRouteInstance.DestinationTradingPostId,
                out BuildingSimulationModel? destinationTradingPost))
        {
            ERROR(tradeRoute, TradeRouteCancelStatus.ErrorDestinationTradingPost);
            return;
        }

        InternalResourceStorageModel? storage = null;
        SharedInventoryModel? inventory = null;
        
        if (tradeRoute.AssociatedResourceStorageId != null)
        {
            ServerGameState.TryGetInternalResourceStorage(tradeRoute.AssociatedResourceStorageId.Value, out storage);
        }

        if (tradeRoute.AssociatedInventoryId != null)
        {
            ServerGameState.TryGetInventory(tradeRoute.AssociatedInventoryId.Value, out inventory);
        }
        
        ItemAmount[] itemsToTransport = inventory?.ToItemAmountsArray() ?? Array.Empty<ItemAmount>();
        ResourceAmount[] resourceAmountsToTransport = storage?.ToResourceAmountsArray() ?? Array.Empty<ResourceAmount>();
        
        LogisticsServerManager_Repeating.MoveStuffIntoOutputConnectionIds(inventory, storage,
            destinationTradingPost.InstanceModel.OutputConnectionIds,
            itemsToTransport, resourceAmountsToTransport,
            true);

        if (inventory?.IsEmpty() == false || storage?.IsEmpty() == false)
        {
            tradeRoute.Timer = 0;
            tradeRoute.FailCounter++;
            return;
        }
        
        // Else, we are done!
        
        tradeRoute.Timer = 0;
        tradeRoute.Status = TradeRouteStatus.Deleting;
        tradeRoute.FailCounter = 0;
    }

    /// <summary>
    /// Cancels a route when a player asks. An unknown id is ignored silently. A route that already
    /// has any cancel status is left as it is, with a warning. IsCancellable decides whether the
    /// current stage may be cancelled.
    /// </summary>
    public static void UserCancelTradeRoute(Guid tradeRouteId)
    {
        if (!ServerGameState.TryGetTradeRoute(tradeRouteId, out var tradeRoute))
        {
            return;
        }

        if (tradeRoute.CancelStatus != TradeRouteCancelStatus.NotCancelled)
        {
            ServerWarningHelper.Warning($"{nameof(UserCancelTradeRoute)}: Trade route {tradeRouteId} is already cancelled {tradeRoute.CancelStatus}");
            return;
        }
        
        if (!tradeRoute.IsCancellable())
        {
            ServerWarningHelper.Warning($"{nameof(UserCancelTradeRoute)}: Trade route {tradeRouteId} is not cancellable");
            return;
        }
        
        HandleCancellation(tradeRoute, TradeRouteCancelStatus.CancelledByUser);
    }

    /// <summary>
    /// This is the failure entry point for the stages; it only forwards the error status to
    /// HandleCancellation.
    /// </summary>
    public static void ERROR(TradeRouteSimulationModel tradeRoute, TradeRouteCancelStatus cancelStatus)
    {
        HandleCancellation(tradeRoute, cancelStatus);
    }

    /// <summary>
    /// Where a cancelled carrier ends up: the goods are dropped where it stands, taken back to the
    /// home post, or taken on to the destination.
    /// </summary>
    private enum TradeRouteErrorResolve
    {
        DropAtLocation,
        MoveBackHome,
        MoveToDestination
    }
    
    /// <summary>
    /// Records the cancel status and redirects the route. It picks a resolve from where the carrier
    /// is, adjusts it by the kind of error and falls back on whichever post still exists. It then
    /// sets Status and Timer so the normal travel and dump stages take the goods there. A route
    /// already Deleting is left untouched, and an ERROR call can replace the CancelStatus of a
    /// route already cancelled.
    /// </summary>
    public static void HandleCancellation(TradeRouteSimulationModel tradeRoute, TradeRouteCancelStatus cancelStatus)
    {
        if (cancelStatus == TradeRouteCancelStatus.NotCancelled)
        {
            throw new ArgumentException("Status is set to Not Cancelled");
        }

        if (tradeRoute.Status == TradeRouteStatus.Deleting)
        {
            return;
        }
        
        if (cancelStatus == TradeRouteCancelStatus.ErrorInitializing && tradeRoute.Status != TradeRouteStatus.Initializing)
        {
            throw new ArgumentException("ErrorInitializing should never be thrown outside Initializing");
        }
        
        tradeRoute.CancelStatus = cancelStatus;
        
        // An initializing route has loaded nothing, so it goes straight to Deleting. Because the
        // method returns here, ErrorInitializing never reaches the switches below.
        if (tradeRoute.Status == TradeRouteStatus.Initializing)
        {
            tradeRoute.Timer = 0;
            tradeRoute.Status = TradeRouteStatus.Deleting;
            return;
        }
        
        TradeRouteErrorResolve errorResolve;
        
        // Home-side stages head home. On the destination side, a user cancel still heads home with
        // the goods, while an error heads for the destination. A route already dumping drops its
        // goods.
        switch (tradeRoute.Status)
        {
            case TradeRouteStatus.Initializing:
            case TradeRouteStatus.WaitingToLoadAtHome:
            case TradeRouteStatus.TravellingToDestination:
            case TradeRouteStatus.WaitingToUnloadAtHome:
                errorResolve = TradeRouteErrorResolve.MoveBackHome;
                break;
            case TradeRouteStatus.WaitingToUnloadAtDestination:
            case TradeRouteStatus.WaitingToLoadAtDestination:
            case TradeRouteStatus.TravellingToHome:
            {
                if (cancelStatus == TradeRouteCancelStatus.CancelledByUser)
                {
                    errorResolve = TradeRouteErrorResolve.MoveBackHome;
                }
                else
                {
                    errorResolve = TradeRouteErrorResolve.MoveToDestination;
                }
                break;
            }
            case TradeRouteStatus.Cancelled_DumpEverythingAtHome:
            case TradeRouteStatus.Cancelled_DumpEverythingAtDestination:
                errorResolve = TradeRouteErrorResolve.DropAtLocation;
                break;
            case TradeRouteStatus.Deleting:
            default:
                throw new ArgumentOutOfRangeException();
        }

        switch (cancelStatus)
        {
            // The destination is gone, so a plan to go there becomes going home.
            case TradeRouteCancelStatus.ErrorDestinationTradingPost:
                if (errorResolve == TradeRouteErrorResolve.MoveToDestination)
                {
                    errorResolve = TradeRouteErrorResolve.MoveBackHome;
                }

                goto case TradeRouteCancelStatus.CancelledByUser;
            // Without a valid carrier nothing can move the goods, so they are always dropped.
            case TradeRouteCancelStatus.ErrorInvalidCitizen:
                errorResolve = TradeRouteErrorResolve.DropAtLocation;
                goto case TradeRouteCancelStatus.CancelledByUser;
            // The home post is gone, so a plan to go home becomes going to the destination.
            case TradeRouteCancelStatus.ErrorHomeTradingPost:
                if (errorResolve == TradeRouteErrorResolve.MoveBackHome)
                {
                    errorResolve = TradeRouteErrorResolve.MoveToDestination;
                }

                goto case TradeRouteCancelStatus.CancelledByUser;
            case TradeRouteCancelStatus.CancelledByUser:
            {
                // These two checks fall back on whichever post still exists and drop the goods if
                // neither does. Example: a user cancel while loading at home, after the home post
                // has vanished, starts as MoveBackHome and becomes MoveToDestination if the
                // destination exists.
                if (errorResolve == TradeRouteErrorResolve.MoveBackHome && !ServerGameState.Buildings.ContainsKey(tradeRoute.TradeRouteInstance.HomeTradingPostId))
                {
                    // Do destination first, if found.
                    if (ServerGameState.Buildings.ContainsKey(tradeRoute.TradeRouteInstance.DestinationTradingPostId))
                    {
                        errorResolve = TradeRouteErrorResolve.MoveToDestination;
                    }
                    else
                    {
                        errorResolve = TradeRouteErrorResolve.DropAtLocation;
                    }
                }

                if (errorResolve == TradeRouteErrorResolve.MoveToDestination && !ServerGameState.Buildings.ContainsKey(tradeRoute.TradeRouteInstance.DestinationTradingPostId))
                {
                    // Go home instead, if found.
                    if (ServerGameState.Buildings.ContainsKey(tradeRoute.TradeRouteInstance.HomeTradingPostId))
                    {
                        errorResolve = TradeRouteErrorResolve.MoveBackHome;
                    }
                    else
                    {
                        errorResolve = TradeRouteErrorResolve.DropAtLocation;
                    }
                }
                
                // Do actions
                {
                    if (errorResolve == TradeRouteErrorResolve.MoveBackHome)
                    {
                        // When turning around mid-trip, the way back takes as long as the way
                        // already travelled. With a route time of 30 and Timer 12, Timer becomes
                        // 18, so the trip home ends after 12 more seconds.
                        if (tradeRoute.Status == TradeRouteStatus.TravellingToDestination)
                        {
                            // Reverse timer
                            tradeRoute.Timer = tradeRoute.CalculatedRouteTime - tradeRoute.Timer;
                            tradeRoute.Status = TradeRouteStatus.TravellingToHome;
                        }
                        else if (tradeRoute.Status != TradeRouteStatus.TravellingToHome)
                        {
                            // A carrier waiting at home is already there, so it dumps at once. One
                            // waiting at the destination starts a full trip home with Timer 0.
                            if (tradeRoute.Status is TradeRouteStatus.WaitingToLoadAtHome or TradeRouteStatus.WaitingToUnloadAtHome)
                            {
                                tradeRoute.Timer = 0;
                                tradeRoute.Status = TradeRouteStatus.Cancelled_DumpEverythingAtHome;
                            }
                            else
                            {
                                tradeRoute.Timer = 0;
                                tradeRoute.Status = TradeRouteStatus.TravellingToHome;
                            }
                        }
                    } 
                    else if (errorResolve == TradeRouteErrorResolve.MoveToDestination)
                    {
                        // The same reversal toward the destination applies: route time 30 and
                        // Timer 5 on the way home gives Timer 25, leaving 5 seconds to go back.
                        if (tradeRoute.Status == TradeRouteStatus.TravellingToHome)
                        {
                            // Reverse timer
                            tradeRoute.Timer = tradeRoute.CalculatedRouteTime - tradeRoute.Timer;
                            tradeRoute.Status = TradeRouteStatus.TravellingToDestination;
                        }
                        else if (tradeRoute.Status != TradeRouteStatus.TravellingToDestination)
                        {
                            // A carrier waiting at the destination dumps at once; any other
                            // carrier starts a full trip to the destination with Timer 0.
                            if (tradeRoute.Status is TradeRouteStatus.WaitingToLoadAtDestination or TradeRouteStatus.WaitingToUnloadAtDestination)
                            {
                                tradeRoute.Timer = 0;
                                tradeRoute.Status = TradeRouteStatus.Cancelled_DumpEverythingAtDestination;
                            }
                            else
                            {
                                tradeRoute.Timer = 0;
                                tradeRoute.Status = TradeRouteStatus.TravellingToDestination;
                            }
                        }
                    }
                    else
                    {
                        // Goods are dropped in the outside world at the HomeWorldLocation recorded
                        // at departure, whatever the carrier's stage.
                        Vector3 droppedPosition = tradeRoute.HomeWorldLocation.ToVector3Xy();
                        
                        SharedInventoryModel? inventory = null;
                        InternalResourceStorageModel? storage = null;
                    
                        if (tradeRoute.AssociatedResourceStorageId != null)
                        {
                            ServerGameState.TryGetInternalResourceStorage(tradeRoute.AssociatedResourceStorageId.Value, out storage);
                        }

                        if (tradeRoute.AssociatedInventoryId != null)
                        {
                            ServerGameState.TryGetInventory(tradeRoute.AssociatedInventoryId.Value, out inventory);
                        }

                        // Each container that exists is dropped and deleted, the inventory as loot
                        // and the storage as a resource drop, and then the route goes to Deleting.
                        if (inventory != null)
                        {
                            LootServerManager.DropInventoryAndDelete(inventory, droppedPosition, Vector3.Zero, ServerRunState.OutsideWorld.Id, null);
                        }

                        if (storage != null)
                        {
                            InternalResourceStorageServerManager.DropStorageAndDelete(storage.Id, droppedPosition, ServerRunState.OutsideWorld.Id);
                        }
                        
                        tradeRoute.Timer = 0;
                        tradeRoute.Status = TradeRouteStatus.Deleting;
                    }

                    // This break leaves the switch for every handled cancel status. Only statuses
                    // not listed above reach the default and throw.
                    break;
                }
            }
            default:
                throw new ArgumentOutOfRangeException($"Status was {cancelStatus} which should have already been handled.");
        }
    }
}
