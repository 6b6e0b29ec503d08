/*
 * Opens a single modal dialog on a LogisticsDesktop for creating or editing a logistics connection
 * from one building to another. The static _modal field is the shared state: while it holds a
 * window, both entry points refuse to open another one, and the window's Closed handler clears it
 * again. Each entry point first checks that the buildings exist and that the source has an Output
 * and the destination an Input. It then builds the dialog from a title label and a
 * LogisticsRouteUserControl. Confirming, cancelling or deleting in that control closes the modal,
 * and confirming or deleting first sends the matching LogisticsService message.
 */
using System;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Logistics;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Logistics;
using Calratec.CandideUI.Windows;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.PlayerMode.Logistics;
using Calratec.Toolkit;
using ImGuiNET;
using Shared.Data;
using Shared.Models.Construction;

namespace Calratec.GameModels.Managers
{
    public static class LogisticsManager
    {
        private static Guid? _selectedSourceGuid;
        private static Guid? _selectedDestinationGuid;
        private static int _editInt1;
        private static CandideModalWindow _modal;
        
        public static bool TryCreateNewConnection(CandideDesktop desktop, Guid sourceBuildingId, Guid destinationBuildingId, Action onClose)
        {
            // Any other desktop type is a programming error, so it throws instead of returning
            // false.
            if(!(desktop is LogisticsDesktop logisticsDesktop))
                throw new IxbelioDevelopmentException("Expecting only to receive logistics desktop");
            // Only one logistics modal may be open at a time; a second request is refused until
            // the Closed handler resets this field.
            if(_modal != null) return false;
            
            // Both buildings must exist in the client GameState, otherwise no dialog opens.
            if(!GameState.TryGetBuilding(sourceBuildingId, out var sourceBuilding)) return false;
            if(!GameState.TryGetBuilding(destinationBuildingId, out var destinationBuilding)) return false;
            var sourceData = BuildingDataBase.GetBuildingOrMissing(sourceBuilding.Model.BuildingDataId);
            var destinationData = BuildingDataBase.GetBuildingOrMissing(destinationBuilding.Model.BuildingDataId);
            // A route needs a source that produces (Output) and a destination that accepts
            // (Input); the construction data below is only fetched once these checks pass.
            if(!sourceData.Output.HasValue) return false;
            if(!destinationData.Input.HasValue) return false;

            var sourceConstructionData = ConstructionDataBase.GetConstructionOrMissing(sourceBuilding.Model.ConstructionId);
            var destinationConstructionData = ConstructionDataBase.GetConstructionOrMissing(destinationBuilding.Model.ConstructionId);
            
            // The builder lambda fills the modal's stack panel, and its modal parameter is used by
            // the callbacks to close the window.
            _modal = CandideModalWindow.ShowCustomModal(logisticsDesktop, true, (modal, stackPanel) =>
            {
                var titleText = new CandideTextLabel()
                {
                    TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    StringId = "Logistics_CreateConnection",
                    Margin = new(0,0,0,9)
                };
                stackPanel.AddChild(titleText,false);
                // The first callback receives the config chosen in the control, sends a create
                // request for this source and destination pair, and closes the modal; the second
                // callback only closes it.
                var logisticsControl = new LogisticsRouteUserControl(sourceConstructionData, sourceBuilding.Model,
                    destinationConstructionData, destinationBuilding.Model, (config) =>
                    {
                        LogisticsService.Send_LogisticsCreateConnection(new LogisticsCreateConnectionMessage()
                        {
                            DestinationId = destinationBuildingId,
                            SourceId = sourceBuildingId,
                            Config = config,
                        });
                        // Closing raises Closed, whose handler below clears _modal and runs
                        // onClose.
                        modal.Close();
                    }, () => modal.Close());
                stackPanel.AddChild(logisticsControl,false);
            });
            // The handler is attached after ShowCustomModal returns, so _modal is already set when
            // any later close clears it.
            _modal.Closed += (_, _) =>
            {
                _modal = null;
                onClose?.Invoke();
            };
            return true;
        }
        public static void CreateImGui()
        {
        }
        /// <summary>
        /// Works like TryCreateNewConnection, but starts from an existing connection id. Its
        /// buttons send update or remove messages keyed by that id.
        /// </summary>
        public static bool TryEditConnection(CandideDesktop desktop, Guid connectionId, Action onClose)
        {
            if(!(desktop is LogisticsDesktop logisticsDesktop))
                throw new IxbelioDevelopmentException("Expecting only to receive logistics desktop");
            if(_modal != null) return false;
            
            // The source and destination are read from the stored connection rather than passed
            // in, so a stale connection id returns false.
            if(!GameState.TryGetLogisticsConnection(connectionId, out var connection)) return false;
            if(!GameState.TryGetBuilding(connection.SourceBuildingId, out var sourceBuilding)) return false;
            if(!GameState.TryGetBuilding(connection.DestinationBuildingId, out var destinationBuilding)) return false;
            var sourceData = BuildingDataBase.GetBuildingOrMissing(sourceBuilding.Model.BuildingDataId);
            var destinationData = BuildingDataBase.GetBuildingOrMissing(destinationBuilding.Model.BuildingDataId);
            if(!sourceData.Output.HasValue) return false;
            if(!destinationData.Input.HasValue) return false;

            var sourceConstructionData = ConstructionDataBase.GetConstructionOrMissing(sourceBuilding.Model.ConstructionId);
            var destinationConstructionData = ConstructionDataBase.GetConstructionOrMissing(destinationBuilding.Model.ConstructionId);
            
            // This flag is set before the edit modal is shown; this method does not reset it.
            ControllerUiInputSystem.DisableUiTemporarily = true;
            _modal = CandideModalWindow.ShowCustomModal(logisticsDesktop, true, (modal, stackPanel) =>
            {
                var titleText = new CandideTextLabel()
                {
                    TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    StringId = "Logistics_EditConnection",
                    Margin = new(0,0,0,9)
                };
                stackPanel.AddChild(titleText,false);
                var logisticsControl = new LogisticsRouteUserControl(sourceConstructionData, sourceBuilding.Model,
                    destinationConstructionData, destinationBuilding.Model, (config) =>
                    {
                        // Updates only carry the connection id and the new config; source and
                        // destination stay as stored.
                        LogisticsService.Send_LogisticsUpdateConnection(new LogisticsUpdateConnectionMessage()
                        {
                            ConnectionId = connectionId,
                            Config = config,
                        });
                        modal.Close();
                    }, () => modal.Close());
                // Pre-fills the control with the connection's current config so the user edits it
                // instead of starting over.
                logisticsControl.SetExistingConfig(connection.Config);
                // Adds a delete action that requests removal of this connection and then closes
                // the modal.
                logisticsControl.SetOnDelete(() =>
                {
                    LogisticsService.Send_LogisticsRemoveConnection(connectionId);
                    modal.Close();
                });
                stackPanel.AddChild(logisticsControl,false);
            });
            _modal.Closed += (_, _) =>
            {
                _modal = null;
                onClose?.Invoke();
            };
            return true;
        }

        private static string _editText1 = string.Empty;
    }
}
