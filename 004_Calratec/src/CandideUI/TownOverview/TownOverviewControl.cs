/*
 * Builds a three-column town overview: a left column with the town name, citizen-slot and defence
 * stats and a scrollable citizen list, a map in the middle, and a citizen details panel on the
 * right. The owner pushes fresh TownOverviewDisplayData through OnTownsChanged, which rebuilds the
 * list and stats and then forwards the same data to the map. Each frame, Update works out which
 * citizen is hovered from slot hovers and the current drag. The HoveredCitizen setter redraws the
 * details panel whenever that value changes. Buttons open modals to rename the town or to send a
 * citizen to another town, and both send their request through TownsService.
 */
using System;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.TownOverview.Components;
using Calratec.CandideUI.TownOverview.DisplayData;
using Calratec.CandideUI.UserControls;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using static Calratec.Input.PlayerControllerKeyBinds;
using Calratec.Toolkit;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Data.Citizens;
using ObteRa.MessageModels.Towns;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Helpers;
using Shared.Text;

namespace Calratec.CandideUI.TownOverview;

public class TownOverviewControl : CandideVerticalStackPanel
{
    /// <summary>
    /// Wraps the map so that it can hold focus; its callback hands focus back to the citizen list.
    /// </summary>
    private readonly DraggableMapFocusable _draggableFocusable;
    private readonly TownOverviewMap _map;
    private readonly CandideVerticalStackPanel _citizenDetailsPanel;

    /// <summary>
    /// Null only until the constructor assigns it through Town; the Town getter relies on that with
    /// the null-forgiving operator.
    /// </summary>
    private TownOverviewDisplayData? _displayData;

    private readonly CandideIconLabel _statsCitizenSlots;
    private readonly CandideIconLabel _statsTownDefence;
    private readonly CandideIconLabel _townDisplay;

    private readonly CandideIconButton _renameBtn;

    /// <summary>
    /// Cleared at the start of every Update, so it holds a citizen only if something sets it again
    /// during that frame's base.Update.
    /// </summary>
    public Guid? SlotHoveredCitizenId;
    /// <summary>
    /// Mirrors the citizen carried by the current drag, or null when no citizen is being dragged;
    /// refreshed every Update.
    /// </summary>
    public Guid? DraggedCitizenId;
    /// <summary>
    /// Set when a citizen is chosen with a controller; the details panel falls back to it whenever
    /// nothing is hovered.
    /// </summary>
    public Guid? LockedHoveredCitizen;

    private Guid? _hoveredCitizen;
    /// <summary>
    /// Setting the same id again does nothing, so the details panel is rebuilt only when the
    /// hovered citizen really changes.
    /// </summary>
    public Guid? HoveredCitizen
    {
        get => _hoveredCitizen;
        set
        {
            if (_hoveredCitizen == value) return;
            _hoveredCitizen = value;
            OnHoveredCitizenChanged();
        }
    }

    /// <summary>
    /// Holds the send-to-town modal so its buttons and OnDismount can close it; the rename modal is
    /// not stored here.
    /// </summary>
    private CandideModalWindow? _modal;


    /// <summary>
    /// Hides a base member of the same name. The guard compares references, so assigning the same
    /// instance does not call OnTownChanged again.
    /// </summary>
    public new TownOverviewDisplayData Town
    {
        get => _displayData!;
        set
        {
            if (value == _displayData) return;

            _displayData = value;
            OnTownChanged();
        }
    }

    /// <summary>
    /// Three columns: the fixed-width left list and the right details panel size to content, and
    /// the map fills the space between them.
    /// </summary>
    private readonly CandideGrid _grid = new()
    {
        ColumnsProportions = { Proportion.Auto, Proportion.Fill, Proportion.Auto },
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch,
        DefaultRowProportion = Proportion.Fill,
    };

    private readonly CandideVerticalStackPanel _citizenPanel = new()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        DefaultColumnProportion = Proportion.Fill,
        Padding = new CandideThickness(0, 0, CandideVerticalScrollViewer.ScrollbarWidth, 0)
    };

    public TownOverviewControl(TownOverviewDisplayData displayData)
    {
        var left = new CandideGrid()
        {
            GridColumn = 0,
            RowsProportions = { Proportion.Auto, Proportion.Auto, Proportion.Auto, Proportion.Fill },
            DefaultColumnProportion = Proportion.Fill,
            VerticalAlignment = VerticalAlignment.Stretch,
            Width = 260,
        };

        var citizenScrollableList = new CandideVerticalScrollViewer()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 3
        };
        citizenScrollableList.SetChild(_citizenPanel);

        _map = new TownOverviewMap(this);
        // When focus leaves the map, the lambda sends controller focus back to the citizen list.
        _draggableFocusable = new DraggableMapFocusable(_map, () => _citizenPanel.RequestFocus()) { GridColumn = 1 };

        // Starts out rejecting focus; a controller selection in the citizen list enables it, and
        // OnUiClosePressed disables it again.
        _citizenDetailsPanel = new CandideVerticalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill,
            Width = 200,
            Margin = new CandideThickness(0, 16, 0, 0),
            RejectsFocus = true
        };
        var right = new CandidePanel()
        {
            GridColumn = 2,
            Padding = new CandideThickness(9),
            VerticalAlignment = VerticalAlignment.Stretch
        };
        right.AddChild(_citizenDetailsPanel);

        _townDisplay = new CandideIconLabel(IconFlag.Default)
        {
            Margin = new CandideThickness(0, 8, 2, 4),
            HorizontalAlignment = HorizontalAlignment.Center
        };

        var stats = new CandideGrid()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Height = 50,
            GridRow = 1
        };
        _renameBtn = new CandideIconButton("ui:edit")
        {
            OnClickAction = OnClick_RenameTown,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center
        };

        // The 0/0 text and the tooltip set here are placeholders; OnTownsChanged overwrites the
        // text on the first refresh.
        _statsCitizenSlots = new CandideIconLabel(IconFlag.Default)
        {
            Icon = "ui:citizen_slot",
            Width = 60,
            Label =
            {
                Margin = new CandideThickness(0, 0, 6, 0),
            },
            GetTooltipContent = () => [
                new CandideTextLabel() {
                    Text = StringDefinitions.GetString("Town_AvailableAndUnavailableSlots_Tooltip"),
                    Wrap = true
                }
            ],
            GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Text = string.Format(StringDefinitions.GetString("Town_AvailableAndUnavailableSlots"), 0, 0),
        };

        // SetStatsTownDefence replaces this starting text, colour and tooltip on every refresh.
        _statsTownDefence = new CandideIconLabel(IconFlag.Default)
        {
            Icon = "ui:town_defence",
            Width = 60,
            Label =
            {
                Margin = new CandideThickness(0, 0, 6, 0),
            },
            GetTooltipContent = () => [
                new CandideTextLabel()
                {
                    Text = StringDefinitions.GetString("Town_TownDefenceName_Tooltip"),
                    TextColor = StyleHelper.TextYellowColor,
                },
                new CandideTextLabel() {
                    Text = StringDefinitions.GetString("Town_TownDefence_Tooltip"),
                    Wrap = true,
                },
            ],
            GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 1,
            Text = 0.ToString(),
        };
        stats.AddChild(_statsCitizenSlots);
        stats.AddChild(_statsTownDefence);

        var stitle = new CandidePanel()
        {
            Margin = new CandideThickness(0, 8, 2, 4),
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        stitle.AddChild(_townDisplay);

        // Renaming goes through a text input modal, so the edit button is added only when
        // controller input is off.
        if (!CandideUiSystem.ControllerEnabled)
        {
            stitle.AddChild(_renameBtn);
        }

        left.AddChild(stitle);
        left.AddChild(stats);
        left.AddChild(new CandideHorizontalSeparator()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            GridRow = 2
        });

        left.AddChild(citizenScrollableList);


        // Placement comes from each child's GridColumn, not from the order in which they are
        // added.
        _grid.AddChild(right);
        _grid.AddChild(left);
        _grid.AddChild(_draggableFocusable);

        AddChild(_grid);

        // Town must be assigned before OnTownsChanged runs, because that method throws when the
        // stored TownId differs from the incoming one.
        Town = displayData;
        OnTownsChanged(displayData);
    }

    private void OnClick_RenameTown()
    {
        // Returns silently if the control is not on a desktop yet or the town model is still
        // unknown.
        if (Desktop == null) return;
        var townModel = Town?.Town?.Model;
        if (townModel == null) return;

        CandideModalWindow.ShowCustomModal(Desktop, (window, panel) =>
        {
            // Starts with the current localized name, focused, with the cursor placed after the
            // last character; input is capped at 20 characters.
            var nameField = new CandideTextInputBox()
            {
                Text = townModel.GetLocalizedName(),
                Background = Color.Black,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(4, 2),
                Margin = new CandideThickness(0, 4),
                MaxLength = 20
            };
            nameField.Focus();
            nameField.CursorPosition = nameField.Text.Length;

            panel.AddChild(nameField);

            // Only the confirm action is supplied; the other two tuple slots are passed as null.
            return (onConfirm, null!, null!);

            void onConfirm()
            {
                // The name is read when the player confirms, not when the modal opens, so later
                // edits in the field are included.
                var s = nameField.Text;
                TownsService.Send_SetNewTownName(new SetNewTownNameMessage
                {
                    Name = s,
                    TownId = townModel.Id,
                    CharacterId = GameState.LocalPlayer.Character.Character.EntityId
                });
            }
        });
    }

    protected override void OnDismount()
    {
        // Closes an open send-to-town modal so that it does not outlive this control.
        _modal?.Close();
        base.OnDismount();
    }

    private void OnTownChanged()
    {
        var displayData = _displayData!;
    }

    /// <summary>
    /// Rebuilds the whole citizen list and all stats from scratch on each call. Data for a
    /// different town is rejected by throwing, so a control stays tied to a single town.
    /// </summary>
    public void OnTownsChanged(TownOverviewDisplayData displayData)
    {
        if (_displayData?.TownId != displayData.TownId)
            throw new IxbelioDevelopmentException("Not expected to happen");
        _displayData = displayData;

        _townDisplay.Icon = _displayData.Town?.Model.IconId;
        _townDisplay.Text = _displayData.Town?.Model.GetLocalizedName() ?? string.Empty;

        _citizenPanel.ClearChildren();
        // Each entry is a two-column row: the citizen holder fills the row, and an optional
        // send-to-town button sits at the end.
        foreach (var (id, citizen) in _displayData.Citizens)
        {
            var cont = new CandideGrid()
            {
                ColumnsProportions = { Proportion.Fill, Proportion.Auto },
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            // With a controller, activating a citizen locks it as the shown citizen and moves
            // focus into the details panel so that panel can be read.
            var citizenHolder = new TownOverviewCitizenHolder(this, () =>
            {
                if (CandideUiSystem.ControllerEnabled)
                {
                    LockedHoveredCitizen = citizen.Id;
                    _citizenDetailsPanel.RejectsFocus = false;
                    _citizenDetailsPanel.RequestFocus();
                }
            })
            {
                Margin = new CandideThickness(0, 0, 0, 12),
                Citizen = citizen,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                GridColumn = 0,
                GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
            };
            citizenHolder.CitizenPickedUp += OnCitizenPickedUp;

            cont.AddChild(citizenHolder);

            // Moving a citizen needs another town as the target, so the button appears only when
            // more than one town exists.
            if (GameState.Towns.Count > 1)
            {
                cont.AddChild(new CandideIconButton("town_core")
                {
                    GetTooltipContent = () =>
                    [
                        new CandideTextLabel()
                        {
                            StringId = nameof(StringDefinitions.Town_Overview_CitizenSendToAnotherTown),
                        }
                    ],
                    OnClickAction = () => SendToTownButton_OnClick(citizen, _displayData.TownId),
                    GridColumn = 1
                });
            }

            _citizenPanel.AddChild(cont);
        }

        // Empty-town messages, chosen in order: for example, with no citizens in this town, an
        // empty GetOverviewCitizens result and 0 slots, the player gets the general no-citizens
        // line plus tips. If there are overview citizens elsewhere but this town has 0 slots, the
        // no-slots line is shown instead. With 0 citizens and at least one slot, only the general
        // line appears.
        if (_displayData.TotalCitizens == 0)
        {
            _citizenPanel.AddChild(new CandideTextLabel()
            {
                StringId = nameof(StringDefinitions.Town_Overview_NoCitizens),
                Margin = new CandideThickness(0, 12, 0, 0),
                Wrap = true,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                TextAlign = TextHorizontalAlignment.Center
            });
            var citizens = GameState.GetOverviewCitizens();
            if (!citizens.Any() && _displayData.TotalCitizenSlots == 0)
            {
                _citizenPanel.AddChild(new CandideTextLabel()
                {
                    Margin = new CandideThickness(0, 12, 0, 0),
                    StringId = nameof(StringDefinitions.Town_Overview_NoCitizens_Tips),
                    TextAlign = TextHorizontalAlignment.Center,
                    Wrap = true,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                });
            }
            else if (_displayData.TotalCitizenSlots == 0)
            {
                _citizenPanel.AddChild(new CandideTextLabel()
                {
                    Margin = new CandideThickness(0, 12, 0, 0),
                    StringId = nameof(StringDefinitions.Town_Overview_NoCitizenSlots),
                    TextAlign = TextHorizontalAlignment.Center,
                    Wrap = true,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                });
            }
        }
        // Fills the format string with current citizens and total slots, for example 3 and 5.
        _statsCitizenSlots.Text = string.Format(
            StringDefinitions.GetString("Town_AvailableAndUnavailableSlots"),
            _displayData.TotalCitizens.ToString(),
            _displayData.TotalCitizenSlots.ToString());

        SetStatsTownDefence(_statsTownDefence);

        // The map is refreshed last, after the list and stats have been rebuilt.
        _map.OnTownsChanged(_displayData);
    }

    /// <summary>
    /// Colours the defence value and picks its tooltip from two thresholds that depend on unlocked
    /// rewards and the citizen count. For example, with thresholds 10 and 20, a defence of 5 turns
    /// warning-coloured and adds the vulnerable line, 15 stays white with no status line, and 25
    /// turns green and adds the well-defended line.
    /// </summary>
    private void SetStatsTownDefence(CandideIconLabel statsTownDefence)
    {
        var (warningThreshold, sufficientThreshold) = TownDefenceHelper.GetTownDefenceValues(GameState.UnlockedRewards, _displayData?.TotalCitizens ?? 0);
        // A missing town or model counts as a defence of 0, which gives the warning state whenever
        // the warning threshold is above 0.
        var townDefence = _displayData?.Town?.Model.LastCalculatedTotalTownDefence ?? 0;
        statsTownDefence.Text = townDefence.ToString();
        statsTownDefence.TextColor = townDefence < warningThreshold ? StyleHelper.TextWarningColor : townDefence < sufficientThreshold ? StyleHelper.ColorItemWhite : StyleHelper.TextGreenColor;

        if (townDefence < warningThreshold)
        {
            statsTownDefence.GetTooltipContent = () =>
            [
                new CandideTextLabel()
                {
                    Text = StringDefinitions.GetString("Town_TownDefenceName_Tooltip"),
                    TextColor = StyleHelper.TextYellowColor,
                },
                new CandideTextLabel() {
                    Text = StringDefinitions.GetString("Town_TownDefence_Tooltip"),
                    Wrap = true,
                    Margin = new CandideThickness(0, 12)
                },
                new CandideTextLabel() {
                    Text = StringDefinitions.GetString("Town_TownDefense_Status_Vulnerable"),
                    TextColor = StyleHelper.TextWarningColor,
                    Wrap = true,
                },
            ];
        }
        else if (townDefence < sufficientThreshold)
        {
            statsTownDefence.GetTooltipContent = () =>
            [
                new CandideTextLabel()
                {
                    Text = StringDefinitions.GetString("Town_TownDefenceName_Tooltip"),
                    TextColor = StyleHelper.TextYellowColor,
                },
                new CandideTextLabel() {
                    Text = StringDefinitions.GetString("Town_TownDefence_Tooltip"),
                    Wrap = true,
                    Margin = new CandideThickness(0, 12, 0, 0)
                },
            ];
        }
        else
        {
            statsTownDefence.GetTooltipContent = () =>
            [
                new CandideTextLabel()
                {
                    Text = StringDefinitions.GetString("Town_TownDefenceName_Tooltip"),
                    TextColor = StyleHelper.TextYellowColor,
                },
                new CandideTextLabel() {
                    Text = StringDefinitions.GetString("Town_TownDefence_Tooltip"),
                    Wrap = true,
                    Margin = new CandideThickness(0, 12)
                },
                new CandideTextLabel() {
                    Text = StringDefinitions.GetString("Town_TownDefense_Status_WellDefended"),
                    TextColor = StyleHelper.TextGreenColor,
                    Wrap = true,
                },
            ];
        }
    }

    /// <summary>
    /// Moves controller focus to the map when a citizen is picked up; mouse input needs no change
    /// of focus.
    /// </summary>
    private void OnCitizenPickedUp(object? sender, CitizenDraggableHolderContent citizen)
    {
        if (CandideUiSystem.ControllerEnabled)
        {
            _draggableFocusable.SetMapFocus();
        }
    }

    /// <summary>
    /// Opens a modal that lists every town except the source town. Towns where TownsManager finds
    /// no free building and slot are shown disabled with a full warning, and the others send a
    /// switch request when clicked.
    /// </summary>
    private void SendToTownButton_OnClick(CitizenTownOverviewData citizen, Guid sourceTownId)
    {
        if (Desktop == null) return;

        // Copies the id so the click lambdas capture a plain Guid instead of the citizen object.
        var citizenId = citizen.Id;

        var window = new CandideVerticalStackPanel();
        window.AddChild(new CandideTextLabel()
        {
            TextAlign = TextHorizontalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Text = string.Format(StringDefinitions.GetString("Citizens_SendToTown"), citizen.Name.GetTranslation())
        });

        window.AddChild(new CandideHorizontalSeparator()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(0, 6)
        });

        var sv = new CandideVerticalScrollViewer
        {
            MaxHeight = 300
        };
        var scrollPanelPanel = new CandideVerticalStackPanel();

        sv.SetChild(scrollPanelPanel);
        window.AddChild(sv);

        foreach (var (id, town) in GameState.Towns)
        {
            if (town.Model.Id == sourceTownId) continue;

            var available = TownsManager.GetAvailableBuildingAndSlotForOneCitizen(town);

            var button = new CandideButtonBase
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new CandideThickness(6)
            };
            var townHolder = new CandideIconLabel(IconFlag.Default)
            {
                Icon = town.Model.IconId,
                Text = town.Model.GetLocalizedName(),
            };
            var holder = new CandideVerticalStackPanel();
            holder.AddChild(townHolder);
            if (available == null)
            {
                button.Enabled = false;
                holder.AddChild(new CandideTextLabel
                {
                    StringId = nameof(StringDefinitions.Citizens_SendToTown_Full),
                    TextColor = StyleHelper.TextWarningColor
                });
            }
            else
            {
                button.OnClickAction = () =>
                {
                    // _modal is assigned only after all buttons are built, so the click handler
                    // reads it at click time and logs a warning rather than sending a request when
                    // it is null.
                    if (_modal == null)
                    {
                        WarningHelper.Warning("SendToTownButton_OnClick: Current active modal is set to null");
                        return;
                    }

                    TownsService.Send_CitizenSwitchTown(new CitizenSwitchTownMessage
                    {
                        CitizenId = citizenId,
                        TownSourceId = sourceTownId,
                        TownTargetId = town.Model.Id
                    });
                    _modal.Close();
                };
            }
            button.SetChild(holder);

            scrollPanelPanel.AddChild(button);
        }

        window.AddChild(new CandideHorizontalSeparator()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(0, 12, 0, 6)
        });

        var cancelButton = new CandideLabelButton(60)
        {
            StringId = nameof(StringDefinitions.Ui_Cancel),
            Padding = new CandideThickness(6),
            HorizontalAlignment = HorizontalAlignment.Center,
            OnClickAction = () => _modal?.Close()
        };
        window.AddChild(cancelButton);

        _modal = CandideModalWindow.ShowCustomModal(Desktop, window);
        // Default focus goes to Cancel, so a controller press does not move the citizen by
        // accident.
        cancelButton.RequestFocus();
    }

    /// <summary>
    /// Shows the hovered citizen, or the locked citizen when nothing is hovered. The panel is
    /// cleared first, so an unknown id or missing data leaves it empty.
    /// </summary>
    private void OnHoveredCitizenChanged()
    {
        var id = HoveredCitizen;
        if (!id.HasValue && LockedHoveredCitizen != null)
            id = LockedHoveredCitizen.Value;

        _citizenDetailsPanel.ClearChildren();
        if (!id.HasValue || _displayData == null ||
            !_displayData.Citizens.TryGetValue(id.Value, out var citizenData)) { return; }

        var list = CandideTooltipHelper.BuildCitizenTooltipContent(citizenData);
        foreach (var element in list)
        {
            _citizenDetailsPanel.AddChild(element);
        }
    }

    /// <summary>
    /// With a controller, closing while focus is inside the details panel returns focus to the
    /// citizen list instead of closing, and makes the details panel reject focus again.
    /// </summary>
    public override bool OnUiClosePressed()
    {
        if (CandideUiSystem.ControllerEnabled &&
            _citizenDetailsPanel.GetFocusable() == ControllerUiInputSystem.FocusedElement)
        {
            _citizenDetailsPanel.RejectsFocus = true;
            var result = _citizenPanel.RequestFocus();
            return result;
        }
        return base.OnUiClosePressed();
    }

    /// <summary>
    /// Hovering a slot wins over dragging: if both are set, the slot-hovered citizen is shown; when
    /// neither is set, HoveredCitizen becomes null.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        SlotHoveredCitizenId = null;
        base.Update(gameTime);

        if (CandideExtendedInteractionsHandler.DraggedContent is CitizenDraggableHolderContent citizenHolder)
        {
            DraggedCitizenId = citizenHolder.CitizenId;
        }
        else
        {
            DraggedCitizenId = null;
        }

        HoveredCitizen = SlotHoveredCitizenId ?? DraggedCitizenId;
    }
}
