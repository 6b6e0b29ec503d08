/*
 * A confirmation window for upgrading a building or a decoration. It shows the current and the
 * upgraded construction side by side, then the material cost, then an upgrade button whose Enabled
 * state follows the requirements control's RequirementsMetChanged event. Callers fill it through
 * SetState, which stores the selection and the carpenter building id and updates the views. A
 * click sends the upgrade request through the matching service, and a response closes the window
 * if it is still visible. OnDismount clears the requirement inputs.
 */
using Calratec.CandideUI.BuildingUpgradeUi;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.UserControls;
using static Calratec.GameModels.GameState;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Buildings;
using Shared.Models.Construction;
using Shared.Text;
using System;

namespace Calratec.CandideUI.Windows
{

    public class UpgradeBuildingWindow : CalratecExtendedWindow
    {
        /// <summary>
        /// The title and cost labels both use this width with centered text.
        /// </summary>
        private const int WindowWidth = 220;

        private readonly ResourceRequirementsControl _control;
        private readonly CandideIconLabelButton _upgradeBtn;
        private readonly CandideTextLabel _upgradeText;
        private readonly UpgradeDisplayView _baseDisplayView;
        private readonly UpgradeDisplayView _upgradeDisplayView;

        /// <summary>
        /// SetState stores this field and the carpenter id below, and the click handler reads them.
        /// If either one is missing, a click does nothing.
        /// </summary>
        private SelectedConstructionDisplayData? _selectedConstructionDisplayData;

        private Guid? _highestLevelledCarpenterBuildingId;

        public UpgradeBuildingWindow() : base(WindowGraphics.Standard)
        {
            var panel = new CandideVerticalStackPanel { Padding = new CandideThickness(12) };

            _upgradeText = new CandideTextLabel
            {
                TextStyle = CandideTextStyle.Title,
                Width = WindowWidth,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                Margin = new CandideThickness(0, 12, 0, 24)
            };
            panel.AddChild(_upgradeText);

            // Three columns: the current view, the arrow and the upgraded view. The middle column
            // sizes itself to the arrow.
            var gridDisplays = new CandideGrid
            {
                ColumnsProportions = { Proportion.GridDefault, Proportion.Auto, Proportion.GridDefault },
                Padding = new CandideThickness(0, 12)
            };

            _baseDisplayView = new UpgradeDisplayView { GridColumn = 0 };
            gridDisplays.AddChild(_baseDisplayView);

            gridDisplays.AddChild(new CandideIcon(IconFlag.UI)
            {
                VerticalAlignment = VerticalAlignment.Center,
                Icon = "arrow:right",
                GridColumn = 1,
                HorizontalAlignment = HorizontalAlignment.Center
            });

            _upgradeDisplayView = new UpgradeDisplayView { GridColumn = 2 };
            gridDisplays.AddChild(_upgradeDisplayView);

            panel.AddChild(gridDisplays);

            panel.AddChild(
            new CandideTextLabel
            {
                StringId = (StringId)"Constructions_Cost",
                TextStyle = CandideTextStyle.Title,
                Width = WindowWidth,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                Margin = new CandideThickness(0, 12, 0, 12)
            });

            _control = new ResourceRequirementsControl { HorizontalAlignment = HorizontalAlignment.Center };
            panel.AddChild(_control);

            var buttonsRow = new CandideGrid { HorizontalAlignment = HorizontalAlignment.Center, Margin = new CandideThickness(0, 24, 0, 0) };
            // Starts disabled. In this window, only RequirementsMetChanged and a click change its
            // Enabled state.
            _upgradeBtn = new CandideIconLabelButton("ui:yes", width: 100)
            {
                ButtonStyle = CandideButtonStyle.Green,
                StringId = (StringId)"Constructions_Upgrade",
                Enabled = false,
                HorizontalAlignment = HorizontalAlignment.Center,
                Padding = new CandideThickness(9, 6),
                Margin = new CandideThickness(0, 0, 6, 0),
                OnClickAction = Upgrade_OnClickAction
            };
            // Cancel calls the window's exit button action, so it closes the window the same way
            // the exit button does.
            var backButton = new CandideLabelButton(100)
            {
                StringId = (StringId)"Ui_Cancel",
                OnClickAction = () => ExitButton.OnClickAction?.Invoke(),
                GridColumn = 1,
                Padding = new CandideThickness(9, 6),
                Margin = new CandideThickness(6, 0, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Center
            };
            buttonsRow.AddChild(_upgradeBtn);
            buttonsRow.AddChild(backButton);
            panel.AddChild(buttonsRow);

            SetChild(panel);

            // Each time the control reports whether the requirements are met, the upgrade button's
            // Enabled state is set to match.
            _control.RequirementsMetChanged += (met =>
            {
                _upgradeBtn.Enabled = met;
            });
        }

        public void SetState(ConstructionMaterialsAggregate availableResources, SelectedConstructionDisplayData? selectedConstructionDisplayData, Guid? highestLevelledCarpenterBuildingId)
        {
            // The selection and carpenter id are stored before the null checks. An early
            // warning-and-return therefore still replaces them, while the views keep their
            // previous contents.
            _selectedConstructionDisplayData = selectedConstructionDisplayData;
            _highestLevelledCarpenterBuildingId = highestLevelledCarpenterBuildingId;
            if (selectedConstructionDisplayData == null)
            {
                WarningHelper.Warning("UpgradeBuildingWindow: Selected construction was null");
                return;
            }

            var upgradeModel = selectedConstructionDisplayData.Value.AvailableUpgrade;
            if (upgradeModel == null)
            {
                WarningHelper.Warning("UpgradeBuildingWindow: Upgrade was null");
                return;
            }
            ConstructionModel? model = selectedConstructionDisplayData.Value.ConstructionModel;

            _baseDisplayView.Update(model);
            _upgradeDisplayView.Update(upgradeModel);

            // The title is the localized format string filled with the current model's translated
            // name, then converted to upper case.
            _upgradeText.Text = string.Format(StringDefinitions.GetString("Constructions_UpgradeBuilding"), model.Name.GetTranslation()).ToUpper();
            // These two setters feed the requirements control; its RequirementsMetChanged event is
            // what enables the upgrade button.
            _control.ResourceRequirement = upgradeModel.ConstructionMaterialsRequirement;
            _control.AvailableResources = availableResources;
        }

        /// <summary>
        /// Sends a request only when all of these hold: a selection exists, it has a building model
        /// or a decoration, a carpenter building id is known, and an upgrade model exists. If any
        /// of them is missing, the method returns silently.
        /// </summary>
        private void Upgrade_OnClickAction()
        {
            if (_selectedConstructionDisplayData == null)
            {
                return;
            }

            var selectedConstructionDisplayData = _selectedConstructionDisplayData.Value;

            var buildingInstanceModel = selectedConstructionDisplayData.Building?.Model;
            Decoration? decoration = selectedConstructionDisplayData.Decoration;

            if (buildingInstanceModel == null && decoration == null)
            {
                return;
            }

            if (_highestLevelledCarpenterBuildingId == null)
            {
                return;
            }

            var highestLevelledCarpenterBuildingId = (Guid)_highestLevelledCarpenterBuildingId;

            ConstructionModel? upgradeModel = selectedConstructionDisplayData.AvailableUpgrade;

            if (upgradeModel == null)
            {
                return;
            }

            // The button is disabled before the request is sent, so further clicks send nothing
            // while it stays disabled.
            _upgradeBtn.Enabled = false;

            // A building takes precedence. The decoration request is sent only when the selection
            // has no building model.
            if (buildingInstanceModel != null)
            {
                BuildingsService.Send_TryUpgradeBuilding(
                           buildingInstanceModel.Id,
                           upgradeModel.Id,
                           highestLevelledCarpenterBuildingId,
                           TryUpgrade_OnResponse,
                           TryUpgrade_OnError);
            }
            else if (decoration != null)
            {
                DecorationsService.Send_TryUpgradeDecoration(
                                      decoration.Model.Id,
                                      upgradeModel.Id,
                                      highestLevelledCarpenterBuildingId,
                                      TryUpgrade_OnResponse,
                                      TryUpgrade_OnError);
            }
        }

        private void TryUpgrade_OnError(byte obj)
        {
        }

        /// <summary>
        /// Closes the window through the exit button action, but only if it is still visible when
        /// the response arrives.
        /// </summary>
        private void TryUpgrade_OnResponse(TryUpgradeBuildingResponse obj)
        {

            if (Visible)
            {
                ExitButton.OnClickAction?.Invoke();
            }
        }

        protected override void OnMount()
        {
            base.OnMount();
            // Each time the window is mounted, focus moves to the upgrade button.
            _upgradeBtn.RequestFocus();
        }

        protected override void OnDismount()
        {
            base.OnDismount();
            // Cleared so that a later showing does not start with the previous requirement and
            // resources.
            _control.ResourceRequirement = null;
            _control.AvailableResources = null;
        }
    }
}
