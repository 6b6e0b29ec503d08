/*
 * Keeps the trading post screen's shared display state in one static instance and keeps it in step
 * with game-state controllers and server requests. Activate must run before State is read: it
 * clears the state, subscribes to trade route, town and building-removal events, builds the town
 * list and then starts trade route listening. Deactivate undoes these steps. Handlers and public
 * setters rewrite one part of the state and then raise the matching StateUpdated_ event, so a
 * window can redraw only that part. Two request handles track the live trade route and citizen
 * listeners so they can be removed when the selection is cleared, before a new request, or on
 * shutdown.
 */
using Calratec.CandideUI.TradingPost.Components;
using Calratec.CalratecUI.TradingPost.DisplayStates;
using Calratec.CandideUI.TradingPost.DisplayStates;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.TradeRoutes;
using ObteRa.SimulationModels;
using Calratec.Toolkit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calratec.CalratecUI.TradingPost.Contexts
{
    public static class TradingPostContext
    {
        /// <summary>
        /// Every event is raised with a null sender and EventArgs.Empty; listeners read State to
        /// learn what changed.
        /// </summary>
        public static event EventHandler StateUpdated_SelectedTown;
        public static event EventHandler StateUpdated_TownList;
        public static event EventHandler StateUpdated_Error;
        public static event EventHandler StateUpdated_EditTradeRoute;
        public static event EventHandler StateUpdated_TradeRoutes;
        public static event EventHandler StateUpdated_ToggleCreateNewTradeRoute;
        
        private static readonly TradingPostDisplayState _state = new TradingPostDisplayState();
        public static TradingPostDisplayState State
        {
            get
            {
                // Reading State before Activate or after Deactivate throws. Internal methods also
                // go through State, so they all need an active context, except
                // SetToggleCreateNewTradeRoute, which writes _state directly.
                if (_isActivated)
                    return _state;

                throw new IxbelioDevelopmentException("Activate it before using TradingPostContext");
            }
        }

        private static bool _isActivated;
        private static GetResponseHandler _getTradeRoutesHandle;
        private static GetResponseHandler _getCitizensHandle;

        public static void Activate()
        {
            // The flag is set first because State.Clear goes through the State getter, which would
            // throw otherwise.
            _isActivated = true;
            State.Clear();

            TradeRoutesController.TradeRoutesChanged += OnTradeRoutesChanged;
            TownsController.TownsChanged += OnTownsChanged;
            BuildingsController.BuildingRemoved += OnBuildingRemoved;

            // The town list is built before trade routes are requested because
            // UpdateActiveTradeRoutes returns early with a warning when the list is empty.
            UpdateTownList();
            UpdateActiveTradeRoutes();
        }

        public static void Deactivate()
        {
            // Controller handlers are removed first so that no controller event reaches State
            // while it is torn down.
            TradeRoutesController.TradeRoutesChanged -= OnTradeRoutesChanged;
            TownsController.TownsChanged -= OnTownsChanged;
            BuildingsController.BuildingRemoved -= OnBuildingRemoved;
            
            // ResetGetters reads EditTradeRouteData, so it must run before State.Clear and before
            // the flag is dropped.
            ResetGetters();
            
            State.Clear();
            _isActivated = false;
        }

        private static void OnBuildingRemoved(object sender, BuildingRemovedArgs e)
        {
            // When the removed building is the selected town's trading post, the selection is
            // cleared, which also stops trade route listening. The town list is rebuilt in either
            // case, so that town's TradingPostBuildingId becomes null.
            if (State.SelectedTownDisplayData != null &&
                State.SelectedTownDisplayData.TradingPostBuildingId == e.RemovedBuildingId)
            {
                SetSelectedTown(null, Guid.Empty);
            }
            
            UpdateTownList();
        }

        private static void OnTownsChanged(GameStateTownChangedArgs _)
        {
            UpdateTownList();
        }

        private static void OnTradeRoutesChanged(GameStateActiveTradeRoutesChangedArgs args)
        {
            // A null TradeRoute marks a deletion, so its id is dropped from the selected town's
            // route set. Otherwise the id is added only when the selected town is the route's home
            // or destination; the HashSet makes repeated adds of one id harmless.
            if (args.TradeRoute is null)
            {
                State.SelectedTownDisplayData?.TownTradeRoutes.Remove(args.TradeRouteId);
            }
            else if (State.SelectedTownDisplayData != null)
            {
                if (args.TradeRoute.HomeTownId == State.SelectedTownDisplayData.TownId ||
                    args.TradeRoute.DestinationTownId == State.SelectedTownDisplayData.TownId)
                {
                    State.SelectedTownDisplayData?.TownTradeRoutes.Add(args.TradeRouteId);
                }
            }

            // TradeRoutes listeners are notified even when no town is selected.
            StateUpdated_TradeRoutes?.Invoke(null, EventArgs.Empty);
        }

        private static void UpdateTownList()
        {
            // Rebuilds every entry from GameState.Towns. A town's max citizens is the sum of
            // citizen slot counts over the buildings GameState can resolve; for example, buildings
            // with 2, 3 and 0 slots give 5.
            State.TownListDisplayData.Clear();
            
            foreach (var (id, town) in GameState.Towns)
            {
                int maxCitizens = 0;
                Guid? tradingPostId = null;

                // Get max amount of citizens from all buildings in the town
                foreach (var buildingId in town.Model.BuildingIds)
                {
                    if (!GameState.TryGetBuilding(buildingId, out Building building)) continue;
                    maxCitizens += building.CitizenSlots.Count;

                    // If a town has several trading_post buildings, the last one enumerated is
                    // kept; if it has none, the id stays null.
                    if (building.Model.BuildingTypeId == "trading_post")
                        tradingPostId = building.Model.Id;
                }
                
                State.TownListDisplayData[id] = new TownListDisplayData(town, maxCitizens, town.Model.CitizenIds.Count, tradingPostId);
            }

            // If removed the selected town
            if (State.SelectedTownDisplayData != null && !State.TownListDisplayData.ContainsKey(State.SelectedTownDisplayData.TownId))
            {
                SetSelectedTown(null, Guid.Empty);
            }
            
            StateUpdated_TownList?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Opens, refreshes or closes the trade route editor, and always switches off the
        /// create-route toggle first. If any argument is null, either town is unknown, or a trading
        /// post id is not among its town's buildings or cannot be resolved, then citizen listening
        /// for the old editor stops, the editor data is cleared and listeners are told. Passing all
        /// nulls is how the editor gets closed.
        /// </summary>
        public static void SetEditTradeRouteData(ClientTownModel homeTown, Guid? homeTownTradingPostId, ClientTownModel destinationTown, Guid? destinationTownTradingPostId, bool isNew)
        {
            State.ToggledCreatingNewTradeRoute = false;
            StateUpdated_ToggleCreateNewTradeRoute?.Invoke(null, EventArgs.Empty);
            
            if (homeTown is null || homeTownTradingPostId is null || destinationTown is null || destinationTownTradingPostId is null || 
                !GameState.Towns.ContainsKey(homeTown.Model.Id) || !GameState.Towns.ContainsKey(destinationTown.Model.Id) ||
                !homeTown.Model.BuildingIds.Contains(homeTownTradingPostId.Value) || !GameState.TryGetBuilding(homeTownTradingPostId.Value, out var homeTradingPost) ||
                !destinationTown.Model.BuildingIds.Contains(destinationTownTradingPostId.Value) || !GameState.TryGetBuilding(destinationTownTradingPostId.Value, out var destinationTradingPost))
            {
                if (State.EditTradeRouteData?.CitizenIds is {Count: > 0})
                {
                    CitizenService.SendStopListeningToCitizens(new StopListeningToCitizensMessage
                    {
                        Citizens = State.EditTradeRouteData.Value.CitizenIds.ToArray()
                    });
                }

                State.EditTradeRouteData = null;
                StateUpdated_EditTradeRoute?.Invoke(null, EventArgs.Empty);
                return;
            }

            // A valid edit requires the home town to be the selected town; otherwise a development
            // exception is thrown.
            if (State.SelectedTownDisplayData?.TownId != homeTown.Model.Id)
            {
                throw new IxbelioDevelopmentException(nameof(SetEditTradeRouteData) + ": SelectedTownDisplayData town ID is not equal to the hometown ID");
            }

            // Carrier citizen ids of both towns are requested in a single call.
            var allCitizenIdsForTowns = GameStateHelper.GetAllCarrierCitizenIdsForTowns(new[]
            {
                destinationTown.Model.Id, homeTown.Model.Id
            });
            
            // The previous citizen handle is removed so that only one citizen callback is live.
            // EditTradeRouteData is written only in the callbacks, so it keeps its old value until
            // the response arrives.
            _getCitizensHandle?.Remove();
            _getCitizensHandle = null;
            _getCitizensHandle = CitizenService.GetAndListenToCitizens(new GetAndListenToCitizensRequest
                {
                    Citizens = allCitizenIdsForTowns.ToArray()
                },
                response =>
                {
                    // The ids returned by the controller become CitizenIds, which ResetGetters and
                    // the invalid-input path later use to stop citizen listening.
                    var citizenIds = CitizenController.SyncRegisterOrUpdateActiveCitizens(response.CitizenResponses);
                    State.EditTradeRouteData = new TradeRouteEditingData
                    {
                        DestinationTownId = destinationTown.Model.Id,
                        DestinationTownTradingPostId = destinationTradingPost.Model.Id,
                        DestinationTownName = destinationTown.Model.GetLocalizedName(),
                        HomeTownId = homeTown.Model.Id,
                        HomeTownTradingPostId = homeTradingPost.Model.Id,
                        HomeTownName = homeTown.Model.GetLocalizedName(),
                        CitizenIds = citizenIds,
                        IsNewTradeRoute = isNew
                    };
                    
                    StateUpdated_EditTradeRoute?.Invoke(null, EventArgs.Empty);
                },
                (_) =>
                {
                    // On failure the editor data is cleared, so the window exits its modal.
                    State.EditTradeRouteData = null;
                    StateUpdated_EditTradeRoute?.Invoke(null, EventArgs.Empty);
                },
                3);
        }

        /// <summary>
        /// Selecting null, or a town unknown to GameState, clears the selection, drops the trade
        /// route handle and tells the server to stop trade route listening. A known town must be in
        /// the town list, and its recorded trading post must equal tradingPostId; otherwise Error
        /// is set, which closes the window. Re-selecting the current town does nothing unless
        /// forceUpdate is true.
        /// </summary>
        public static void SetSelectedTown(Guid? selectedTown, Guid tradingPostId, bool forceUpdate = false)
        {
            if (selectedTown is null || !GameState.TryGetTown(selectedTown.Value, out var town))
            {
                _getTradeRoutesHandle?.Remove();
                _getTradeRoutesHandle = null;
                
                State.SelectedTownDisplayData = null;
                TradeRoutesService.Send_StopListeningOnTradeRoutes();
                StateUpdated_SelectedTown?.Invoke(null, EventArgs.Empty);
                return;
            }

            if (!State.TownListDisplayData.ContainsKey(town.Model.Id))
            {
                State.Error = true;
                StateUpdated_Error?.Invoke(null, EventArgs.Empty);
                return;
            }

            if (State.TownListDisplayData[town.Model.Id].TradingPostBuildingId != tradingPostId)
            {
                State.Error = true;
                StateUpdated_Error?.Invoke(null, EventArgs.Empty);
                return;
            }

            if (State.SelectedTownDisplayData?.TownId == selectedTown.Value && !forceUpdate)
            {
                return;
            }
            
            // Trade route listening stopped by clearing the selection starts again here.
            if (_getTradeRoutesHandle is null)
                UpdateActiveTradeRoutes();

            // A new object replaces the old selection and is filled with the ids of active routes
            // that start or end at this town; OnTradeRoutesChanged keeps that set current
            // afterwards.
            State.SelectedTownDisplayData = new SelectedTownDisplayData(town, tradingPostId);

            foreach (var (id, tradeRoute) in GameState.ActiveTradeRoutes)
            {
                if (tradeRoute.HomeTownId != town.Model.Id && tradeRoute.DestinationTownId != town.Model.Id)
                    continue;
                
                State.SelectedTownDisplayData.TownTradeRoutes.Add(id);
            }
            
            StateUpdated_SelectedTown?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Removes both handles and stops server-side trade route and citizen listening. It leaves
        /// EditTradeRouteData in place; Deactivate clears it afterwards through State.Clear.
        /// </summary>
        private static void ResetGetters()
        {
            _getTradeRoutesHandle?.Remove();
            _getTradeRoutesHandle = null;
            
            _getCitizensHandle?.Remove();
            _getCitizensHandle = null;
            
            TradeRoutesService.Send_StopListeningOnTradeRoutes();

            if (State.EditTradeRouteData?.CitizenIds is {Count: > 0})
            {
                CitizenService.SendStopListeningToCitizens(new StopListeningToCitizensMessage
                {
                    Citizens = State.EditTradeRouteData.Value.CitizenIds.ToArray()
                });
            }
        }

        public static void SetToggleCreateNewTradeRoute(bool b)
        {
            // Writes _state directly, so this works even while the context is inactive.
            _state.ToggledCreatingNewTradeRoute = b;
            StateUpdated_ToggleCreateNewTradeRoute?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Starts the trade route listener and stores its handle; SetSelectedTown checks that
        /// handle to decide whether listening must restart. The request carries ResetListener and
        /// the TownId of the first town list entry. A response registers the routes with the
        /// controller and then notifies TradeRoutes listeners. A failure sets Error, which closes
        /// the window.
        /// </summary>
        private static void UpdateActiveTradeRoutes()
        {
            if (State.TownListDisplayData.Count == 0)
            {
                WarningHelper.Warning("TradingPostContext: Town list count was null");
                return;
            }

            _getTradeRoutesHandle = TradeRoutesService.GetAndListenOnTradeRoutesForTown(new GetAndListenOnTradeRoutesForTownRequest
                {
                    ResetListener = true,
                    TownId = State.TownListDisplayData.First().Value.TownId
                },
                response =>
                {
                    TradeRoutesController.RegisterActiveTradeRoutes(response.TradeRoutes);
                    StateUpdated_TradeRoutes?.Invoke(null, EventArgs.Empty);
                },
                (_) =>
                {
                    WarningHelper.Warning("Failed to fetch trade routes");
                    State.Error = true;
                    StateUpdated_Error?.Invoke(null, EventArgs.Empty);
                }, 3);
        }
    }
}
