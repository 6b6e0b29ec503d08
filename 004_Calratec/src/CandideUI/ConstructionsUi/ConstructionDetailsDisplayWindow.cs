/*
 * Shows the details of one selected building or decoration in construction mode and lets the
 * player demolish it or start an upgrade. The constructor builds a fixed vertical layout once, and
 * SetState refills it from the current selection, rebuilding the citizen slots, the appeal bar,
 * and the biome and proximity grid, and deciding how the upgrade button looks. SetState also
 * stores the selection and whether a town exists. The demolish and upgrade click handlers later
 * read those stored values, so SetState must run before either button can act on anything.
 */
using System.Text;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CalratecUI.Helpers;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using Calratec.Graphics;
using Calratec.PlayerMode.Construction;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Database;
using ObteRa.Toolkit;
using Shared;
using Shared.Data;
using Shared.Data.DataModels;
using Shared.Constants;
using Shared.Helpers;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Models.Stats;
using Shared.Text;
using Point = Microsoft.Xna.Framework.Point;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

namespace Calratec.CandideUI.ConstructionsUi
{
    /// <summary>
    /// Details window for the current construction selection. Its content is rebuilt by each
    /// SetState call rather than bound to live data.
    /// </summary>
    public class ConstructionDetailsDisplayWindow : CalratecExtendedWindow
    {
        /// <summary>
        /// Builder for the proximity text, reused across SetState calls and cleared before each
        /// use.
        /// </summary>
        private readonly StringBuilder _sb = new StringBuilder();
        
        private readonly CandidePanel _panel;
        
        private readonly CandideTextLabel _namePanel;
        private readonly CandideTextLabel _description;
        private readonly CandideTextLabel _citizenSlotsText;
        private readonly CandideVerticalStackPanel _slotsStackPanel;
        
        private readonly CandideIconLabel _appealText;
        private readonly CandideVerticalStackPanel _buildingAppealPanel;

        private readonly CandideGrid _buildingGridExtras;

        private readonly CandideIconButton _demolishBtn;
        private readonly TooltipLabelButton _upgradeBtn;

        /// <summary>
        /// Set by SetState from whether town data was passed. Upgrade_OnClickAction checks it and
        /// does nothing without a town.
        /// </summary>
        private bool _hasTown;
        /// <summary>
        /// Last selection passed to SetState, kept so the click handlers can act on it. While null,
        /// both handlers return early.
        /// </summary>
        private SelectedConstructionDisplayData? _selectedConstructionDisplayData;
        
        public ConstructionDetailsDisplayWindow() : base(WindowGraphics.Standard)
        {
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
            
            // The fixed 260-pixel width lets the description and proximity labels wrap inside it.
            _panel = new CandidePanel
            {
                Padding = new CandideThickness(12),
                Width = 260,
            };
            var layout = new CandideVerticalStackPanel
            {
                DefaultColumnProportion = Proportion.Fill,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                ControllerUseDefaultNavigation = true,
            };

            // The first column fills the spare width, which the upgrade button takes. The second
            // column sizes to the demolish icon button, placed there through GridColumn = 1.
            var buttonsGrid = new CandideGrid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new CandideThickness(0, 15, 0, 6),
                ColumnsProportions = { Proportion.Fill, Proportion.Auto },
            };
            
            _namePanel = new CandideTextLabel
            {
                Margin = new CandideThickness(0, 0, 0, 6),
                TextStyle = CandideTextStyle.MainBold,
            };
            
            // Hidden until SetState finds a description on the selected model.
            _description = new CandideTextLabel
            {
                Visible = false,
                Wrap = true,
            };
            
            // The slot header, slot list, appeal header, extras grid and upgrade button all start
            // hidden. SetState turns them on only when the selection has matching data.
            _citizenSlotsText = new CandideTextLabel
            {
                TextStyle = CandideTextStyle.MainBold,
                StringId = "Buildings_CitizenSlots",
                Margin = new CandideThickness(0, 12, 0, 3),
                Visible = false,
            };
            _slotsStackPanel = new CandideVerticalStackPanel
            {
                Visible = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                DefaultColumnProportion = Proportion.Fill,
            };
            
            _appealText = new CandideIconLabel(IconFlag.Ui, true)
            {
                Label =
                {
                    TextStyle = CandideTextStyle.MainBold,
                },
                Icon = "building_appeal",
                StringId = "Buildings_BuildingAppeal",
                Margin = new CandideThickness(0, 12, 0, 3),
                Visible = false,
            };
            _buildingAppealPanel = new CandideVerticalStackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                DefaultColumnProportion = Proportion.Fill,
            };

            // Two auto-height rows: headings go in row 0 and values in row 1. The biome sits in
            // column 0 and the proximity text in column 1.
            _buildingGridExtras = new CandideGrid
            {
                RowsProportions = { Proportion.Auto, Proportion.Auto },
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new CandideThickness(0, 12, 0, 0),
                Visible = false

            };
            
            _upgradeBtn = new TooltipLabelButton(120)
            {
                Text = StringDefinitions.GetString("Constructions_Upgrade"),
                Padding = new CandideThickness(0, 8, 0, 9),
                OnClickAction = Upgrade_OnClickAction,
                Visible = false,
                Enabled = false,
                GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
            };
            
            // The demolish button is always visible. Its handler decides whether demolition is
            // allowed and asks for confirmation first.
            _demolishBtn = new CandideIconButton("remove_building", IconFlag.HotKeyCircle)
            {
                GridColumn = 1,
                GetTooltipContent = () => new[]
                {
                    new CandideTextLabel
                    {
                        StringId = "Constructions_Demolish"
                    }
                },
                Padding = new CandideThickness(2, 2, 3, 3),
                OnClickAction = Demolish_OnClickAction,
            };
            
            buttonsGrid.AddChild(_upgradeBtn);
            buttonsGrid.AddChild(_demolishBtn);

            // The order of these AddChild calls is the top-to-bottom order on screen, with the
            // buttons last.
            layout.AddChild(_namePanel);
            layout.AddChild(_description);
            layout.AddChild(_citizenSlotsText);
            layout.AddChild(_slotsStackPanel);
            layout.AddChild(_appealText);
            layout.AddChild(_buildingAppealPanel);
            layout.AddChild(_buildingGridExtras);
            layout.AddChild(buttonsGrid);
            _panel.AddChild(layout);
            
            SetChild(_panel);

        }

        /// <summary>
        /// Refreshes every section from the given selection. Each dynamic panel is cleared and
        /// refilled, so repeated calls do not stack content. The town, carpenter building id and
        /// resources only affect the upgrade button state and its tooltip.
        /// </summary>
        public void SetState(SelectedConstructionDisplayData? selectedConstructionDisplayData, TownDisplayData? townDisplayData, Guid? stateHighestLevelledCarpenterBuildingId, ConstructionMaterialsAggregate availableResources)
        {
            _selectedConstructionDisplayData = selectedConstructionDisplayData;
            _hasTown = townDisplayData != null;
            // With no selection, the stored state is reset, but the widgets keep whatever the
            // previous call showed.
            if (_selectedConstructionDisplayData == null)
            {
                return;
            }
            
            var selected = _selectedConstructionDisplayData.Value;
            
            _namePanel.Text = selected.ConstructionModel.Name.GetTranslation();

            if (selected.ConstructionModel.Description != null)
            {
                _description.Text = selected.ConstructionModel.Description.Value.GetTranslation();
                _description.Visible = true;
            }
            else
            {
                _description.Visible = false;
            }

            // Cleared even when the new selection has no slots, so slots from an earlier building
            // never linger.
            _slotsStackPanel.ClearChildren();
            var citizenSlots = selected.Building?.CitizenSlots;
            // A decoration, a building without slots, or an empty slot list all hide the slot
            // header and panel together.
            if (citizenSlots != null && citizenSlots.Count > 0)
            {
                _citizenSlotsText.Visible = true;
                _slotsStackPanel.Visible = true;
                // Adds one 27-pixel row per slot, in list order. Empty slots show a centered empty
                // label, and occupied slots show the citizen.
                foreach (var c in selected.Building.CitizenSlots)
                {
                    var holder = new CandideHolderBase
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Height = 27,
                        GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left
                    };
                    
                    if (c.Citizen == null)
                    {
                        holder.SetChild(new CandideTextLabel
                        {
                            StringId = "Ui_Empty",
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                            Padding = new CandideThickness(0, 0, 0, 1)
                        });
                    }
                    else
                    {
                        var citizenName = c.Citizen.Name;

                        // Matches only when CurrentJobLevel has a value whose job id is not the
                        // unemployed id. A citizen with no job level, or an unemployed one, shows
                        // just the translated name.
                        if (c.Citizen.CurrentJobLevel is { Item1: not JobIds.UnemployedId })
                        {
                            var job = JobDataBase.GetJobOrMissing(c.Citizen.CurrentJobLevel.Value.Item1);
                            var level = c.Citizen.CurrentJobLevel.Value.Item2;
                            // The format string receives the translated name, the level as text,
                            // and the job name chosen by the citizen's gender. Level 3 passes "3",
                            // for example.
                            var text = StringDefinitions.GetFormatString("Citizens_NameAndCurrentJobLevel",c.Citizen.Name.GetTranslation(), level.ToString(), job.GetName(c.Citizen.Appearance.IsMale));

                            holder.SetChild(new CandideIconLabel(IconFlag.Ui)
                            {
                                Text = text,
                                Icon = "ui:citizen",
                                Margin = new CandideThickness(0, 1, 0, 2),
                                HorizontalAlignment = HorizontalAlignment.Center,
                            });
                        }
                        else
                        {
                            holder.SetChild(new CandideIconLabel(IconFlag.Ui)
                            {
                                Text = citizenName.GetTranslation(),
                                Icon = "ui:citizen",
                                Margin = new CandideThickness(0, 1, 0, 2),
                                HorizontalAlignment = HorizontalAlignment.Center,
                            });
                        }
                    }
                    
                    _slotsStackPanel.AddChild(holder);

                    // Each slot row gets the same tooltip, built from the town core string and
                    // icon, whether the slot is empty or occupied.
                    holder.GetTooltipContent = () =>
                    {

                        return new[]
                        {
                            new CandideIconLabel(IconFlag.Ui)
                            {
                                StringId = "Constructions_TownCore_Tooltip",
                                Icon = "town_core"
                            }
                        };
                    };
                }
            }
            else
            {
                _citizenSlotsText.Visible = false;
                _slotsStackPanel.Visible = false;
            }
            
            // The appeal section shows only when the building has a calculated appeal and the
            // helper returns a maximum appeal for its building data, scaled by the world's
            // max-appeal modifier stat.
            _buildingAppealPanel.ClearChildren();
            if (selected.Building?.Model.CalculatedAppeal is { } calculatedAppeal &&
                BuildingAppealHelper.GetMaxAppealForBuilding(selected.Building.Model.BuildingDataId, GameState.GetWorldStat(WorldStatId.WorldStats_MaxBuildingAppealModifier)) is {}  maxAppeal)
            {
                _buildingAppealPanel.Visible = true;

                _appealText.Visible = true;

                var length = GameState.Config.BuildAppealHappinessStepCurve.Length;
                // The bar width is 3 times maxAppeal divided by the third curve entry, because
                // Lerp(0, 3, t) equals 3t and is not clamped. For example, maxAppeal 10 with
                // curve[2] 20 gives 1.5, so the width is 150. With 40 and 20 it gives 6, so the
                // width is 600. A curve shorter than three entries, or a non-positive third entry,
                // leaves the width null.
                float? barWidth = length > 2 && GameState.Config.BuildAppealHappinessStepCurve[2] > 0 ? MathHelper.Lerp(0, 3, maxAppeal / GameState.Config.BuildAppealHappinessStepCurve[2]) : null;

                // A null barWidth makes the cast width null. Otherwise the fractional part is
                // dropped, so 1.234 becomes 123.
                var appealBar = new CandideHolderBase
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Width = (int?)(barWidth * 100),
                    GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
                    GetTooltipContent = () =>
                    {
                        // The happiness effect is computed each time the tooltip opens, from the
                        // appeal captured when SetState ran. The tooltip does not follow later
                        // appeal changes until SetState runs again.
                        var happinessEffect = BuildingAppealHelper.CalculateHappinessFromAppeal(calculatedAppeal, GameState.Config.BuildAppealHappinessStepCurve, GameState.Config.BuildingAppealHappinessStepValue);

                        var parts = new List<CandideUiElement>
                        {
                            new CandideTextLabel
                            {
                                TextColor = StyleHelper.TextYellowColor,
                                Text = StringDefinitions.GetString("Buildings_BuildingAppeal").ToUpperInvariant()
                            },
                            new CandideTextLabel
                            {
                                StringId = "Buildings_BuildingAppeal_Tooltip",
                                Wrap = true,
                                Margin = new CandideThickness(0, 6),
                            }
                        };

                        // When appeal gives no happiness change, the tooltip holds only the title
                        // and the explanation text.
                        if (happinessEffect != 0.0f)
                        {
                            var statDescription = EntityStatsDataBase.GetStatOrMissing(StatId.Citizen_Happiness);
                            var sb = new StringBuilder();
                            // The stat modification text is wrapped between these markers before
                            // TextToUiElementsHelper parses the combined string into UI elements.
                            sb.Append("$S");
                            StatDescriptionText.GetStatModificationText(statDescription, new StatModificationData
                            {
                                Additive = happinessEffect,
                            }, sb);
                            sb.Append("$r");
                            parts.Add(TextToUiElementsHelper.ParseString(sb.ToString()));
                        }
                        
                        return parts
                            ;
                    },
                };

                var appealPanel = new CandidePanel
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                };
                // The fill fraction is appeal over maximum, for example 4 out of 10 gives 0.4. The
                // label on top uses the "#0.#" format, so 4 shows as "4", 7.5 as "7.5" and 12.34
                // as "12.3".
                appealPanel.AddChild(new CandideHorizontalProgressBar
                {
                    Progress = calculatedAppeal / maxAppeal,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                });
                appealPanel.AddChild(new CandideTextLabel
                {
                    TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = $"{calculatedAppeal:#0.#}/{maxAppeal:#0.#}"
                });
                appealBar.SetChild(appealPanel);

                _buildingAppealPanel.AddChild(appealBar);
            }
            else
            {
                _buildingAppealPanel.Visible = false;
                _appealText.Visible = false;
            }
            
            // Biome and proximity apply only to buildings, so a decoration hides the whole grid.
            _buildingGridExtras.ClearChildren();
            
            if (selected.Building != null)
            {
                _buildingGridExtras.Visible = true;
                
                _buildingGridExtras.AddChild(new CandideTextLabel { StringId = "Buildings_Biome", TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center});

                // The biome icon and its tooltip name both come from the category the building
                // model records.
                var biomeData = BiomeCategoryDataBase.GetBiomeCategoryOrMissing(selected.Building.Model.BiomeCategory);
                var biomeElement = new CandideHolderBase
                {
                    Margin = new CandideThickness(0, 6, 0, 0),
                    Padding = new CandideThickness(2, 2, 2, 3),
                    GridRow = 1,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
                    GetTooltipContent = () => new[]
                    {
                        new CandideTextLabel
                        {
                            Text = StringDefinitions.GetFormatString("Buildings_BuildingBiome", biomeData.Name.GetTranslation())
                        }
                    },
                };
                biomeElement.SetChild(new CandideIcon(IconFlag.Ui)
                {
                    Icon = biomeData.IconId,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                });
                var buildingData = BuildingDataBase.GetBuildingOrMissing(selected.Building.Model.BuildingDataId);

                _buildingGridExtras.AddChild(biomeElement);

                // Entity proximity text is written first and tile proximity text second. A newline
                // is added only when both exist.
                _sb.Clear();
                // Entity proximity counts are measured from the building's center. Tile proximity
                // counts use the corner location of its tile bounds together with the construction
                // model.
                var location = TileBoundsHelper.GetCenteredPositionFromTileBounds(selected.Building.Model.TileBounds);
                var entProx = buildingData.EntityProximityFunctionality;
                if (entProx != null) SelectedConstructionEntityProximityFunctionality.GetTooltipString(_sb, entProx.Value, SelectedConstructionEntityProximityFunctionality.GetCount(entProx.Value, location));
                var tileProx = buildingData.TileProximityFunctionality;
                if (tileProx != null)
                {
                    if (_sb.Length > 0) _sb.Append('\n');
                    SelectedConstructionTileProximityFunctionality.GetTooltipString(_sb, tileProx.Value, SelectedConstructionTileProximityFunctionality.GetCount(tileProx.Value, selected.Building.Model.TileBounds.Location, selected.ConstructionModel));
                }

                // The proximity heading and text go into column 1 only when some text was
                // produced. Otherwise the grid shows just the biome column.
                if (_sb.Length > 0)
                {
                    _buildingGridExtras.AddChild(new CandideTextLabel { StringId = "Buildings_Proximity", GridColumn = 1, HorizontalAlignment = HorizontalAlignment.Center});
                    _buildingGridExtras.AddChild(new CandideTextLabel { Margin = new CandideThickness(0, 6, 0, 0), Text = _sb.ToString(), Wrap = true, GridColumn = 1, GridRow = 1,  TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center});
                }
                
            }
            else
            {
                _buildingGridExtras.Visible = false;
            }

            // The button is clickable only when an upgrade is available and the town, the
            // highest-level carpenter building and the resources are all present. A missing one
            // falls through to the disabled case, as long as a possible upgrade exists.
            if (selected is { AvailableUpgrade: not null } && townDisplayData != null && stateHighestLevelledCarpenterBuildingId != null && availableResources != null)
            {
                _upgradeBtn.Visible = true;
                _upgradeBtn.Enabled = true;
            }
            else if (selected.PossibleUpgrade != null)
            {

                // Shown but disabled, so the tooltip below can explain which requirement is
                // missing.
                _upgradeBtn.Visible = true;
                _upgradeBtn.Enabled = false;

                // The tooltip is rebuilt each time it opens and can list several reasons at once.
                // The possible upgrade's id must be in the unlocked construction recipes, a
                // carpenter building must exist, and town data and resources must both be present.
                _upgradeBtn.GetTooltipContent = () =>
                {
                    var elements = new List<CandideUiElement>();
                    
                    if (!GameState.ConstructionRecipes.Contains(selected.PossibleUpgrade.Id))
                    {
                        elements.Add(new CandideTextLabel
                        {
                            Wrap = true,
                            StringId = "Constructions_Upgrade_MissingUnlock",
                            Margin = new CandideThickness(0, 4)
                        });
                    }

                    if (stateHighestLevelledCarpenterBuildingId == null)
                    {
                        var buildingType = BuildingTypeDataBase.GetBuildingTypeOrMissing(BuildingTypeIds.Carpenter);
                        elements.Add(new CandideTextLabel
                        {
                            Wrap = true,
                            Text = StringDefinitions.GetFormatString("Constructions_Upgrade_MissingBuilding", buildingType.Name.GetTranslation()),
                            Margin = new CandideThickness(0, 4)
                        });
                    }

                    // Missing town data and missing resources produce the same message, naming the
                    // material storage building type.
                    if (townDisplayData == null || availableResources == null)
                    {
                        var buildingType = BuildingTypeDataBase.GetBuildingTypeOrMissing(BuildingTypeIds.MaterialStorage);
                        elements.Add(new CandideTextLabel
                        {
                            Wrap = true,
                            Text = StringDefinitions.GetFormatString("Constructions_Upgrade_MissingBuilding", buildingType.Name.GetTranslation()),
                            Margin = new CandideThickness(0, 4)
                        });
                    }
                    
                    return elements;
                };
            }
            else
            {
                // With neither an available nor a possible upgrade, the button is hidden and
                // disabled.
                _upgradeBtn.Visible = false;
                _upgradeBtn.Enabled = false;

            }
  
        }
        
        /// <summary>
        /// Starts demolition of the stored selection after a confirmation modal. A town core is
        /// refused while its town still holds other buildings.
        /// </summary>
        private void Demolish_OnClickAction()
        {
            // Does nothing while any modal is already open on the construction desktop, which
            // keeps a second confirmation from stacking on top.
            if (CandideModalWindow.ModalAlreadyExists(ConstructionModeManager.Instance.CandideDesktop)) return;
            
            if (_selectedConstructionDisplayData == null)
            {
                return;
            }

            var constructionType = _selectedConstructionDisplayData.Value.ConstructionType;
            var constructionModel = _selectedConstructionDisplayData.Value.ConstructionModel;
            
            // The selection's construction type decides which model is read and which manager
            // removes it. Any type other than Building or Decoration throws.
            switch (constructionType)
            {
                case ConstructionType.Building:
                {
                    var building = _selectedConstructionDisplayData.Value.Building;
                    // A Building-typed selection without building data is treated as a development
                    // error and throws.
                    if (building == null)
                    {
                        throw new IxbelioDevelopmentException("_building was null");
                    }
                    else
                    {
                        // A town core's town is looked up by its TownId.
                        if (building.Model.BuildingTypeId == BuildingTypeIds.TownCore)
                        {
                            if (building.Model.TownId != null && GameState.TryGetTown(building.Model.TownId.Value, out var townModel))
                            {
                                // A BuildingIds count above 1 means the town has other buildings
                                // besides its core, so demolition is refused with an error modal.
                                // A count of exactly 1 allows it.
                                if (townModel.Model.BuildingIds.Count > 1)
                                {
                                    CandideModalWindow.ShowErrorModal(ConstructionModeManager.Instance.CandideDesktop, StringDefinitions.GetString("Constructions_DemolishTownCoreError"));
                                    return;
                                }
                            }
                            else
                            {
                                // When the town id is missing or no town is found, only a warning
                                // is logged, and demolition of the core continues to the
                                // confirmation.
                                WarningHelper.Warning("Trying to remove TownCore but we couldn't find a town associated for it");
                            }
                        }
                        // Controller UI input is re-enabled before the confirmation modal opens.
                        // Cancelling leaves it enabled, while confirming sets the flag back to
                        // true.
                        ControllerUiInputSystem.DisableUiTemporarily = false;
                        CandideModalWindow.ShowConfirmationModal(ConstructionModeManager.Instance.CandideDesktop, StringDefinitions.GetFormatString("Constructions_DemolishConfirmation", constructionModel.Name.GetTranslation()),
                            Confirm, () =>
                            {
                                ControllerUiInputSystem.DisableUiTemporarily = false;
                            });

                        // Local function passed as the confirm callback. It captures this
                        // building, so it removes the building that was selected when the click
                        // happened, even if SetState runs again before the player confirms.
                        void Confirm()
                        {
                            // The return value of TryRemoveBuilding is ignored. The flag is set
                            // and the window closes whether or not removal succeeded.
                            BuildingsManager.TryRemoveBuilding(building.Model.Id);
                            ControllerUiInputSystem.DisableUiTemporarily = true;
                            Close();
                        }
                    }

                    break;
                }
                case ConstructionType.Decoration:
                {
                    var decoration = _selectedConstructionDisplayData.Value.Decoration;
                    if (decoration == null)
                    {
                        throw new IxbelioDevelopmentException("_decoration was null");
                    }
                    else
                    {
                        ControllerUiInputSystem.DisableUiTemporarily = false;
                        // Same confirmation flow as for buildings, except that cancelling here
                        // sets DisableUiTemporarily to true.
                        CandideModalWindow.ShowConfirmationModal(ConstructionModeManager.Instance.CandideDesktop, StringDefinitions.GetFormatString("Constructions_DemolishConfirmation", constructionModel.Name.GetTranslation()),
                            Confirm, () =>
                            {
                                ControllerUiInputSystem.DisableUiTemporarily = true;
                            });

                        void Confirm()
                        {
                            DecorationsManager.TryRemoveDecoration(decoration.Model.Id);
                            ControllerUiInputSystem.DisableUiTemporarily = true;
                            Close();
                        }
                    }

                    break;
                }
                // Thrown for any construction type other than Building or Decoration.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Opens the upgrade window through the construction desktop. It returns without effect
        /// when the window has no desktop, no selection has been stored, or the last SetState had
        /// no town.
        /// </summary>
        private void Upgrade_OnClickAction()
        {
            if (Desktop == null) return;
            if (_selectedConstructionDisplayData == null)
            {
                return;
            }
            if (!_hasTown)
            {
                return;
            }

            // Only a ConstructionDesktop can open the upgrade window. Any other desktop type makes
            // the click do nothing.
            if (Desktop is ConstructionDesktop desktop)
            {
                desktop.OpenUpgradeBuildingWindow();
            }
        }
        
        /// <summary>
        /// After the base class handles showing the window, focus moves to the upgrade button.
        /// </summary>
        protected override void OnWindowShown()
        {
            base.OnWindowShown();
            _upgradeBtn.RequestFocus();
        }
    }
}
