/*
 * Builds the altar's option menu: toggle buttons for offerings, quests, blessings and sacrifices,
 * plus a teleport button. Toggling an option on pushes the shared AltarState into that option's
 * view and raises ContextChanged with the view, so the owner can show it. While mounted, the menu
 * listens to manager events. Each handler records the change args in AltarState, sets that
 * change's flag, calls SetState on the affected view, then clears the flag. Teleport opens a modal
 * listing every town's upgraded altars and sends a teleport message for the chosen one.
 */
using System.Numerics;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.JobUiNew.Components;
using Calratec.CandideUI.WorshipUi.Altar;
using Calratec.CandideUI.WorshipUi.Altar2;
using Calratec.CalratecUI.WorshipUi.Altar2;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.Multiplayer.Services;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Quests;
using Shared.Text;
using ObteRa.MessageModels.Players;
using Shared.Helpers;

namespace Calratec.CandideUI.WorshipUi;

public class AltarMainMenu : CandidePanel
{
    public readonly NewOfferingView Offerings = new()
        { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

    private readonly AltarSacrificeView _sacrifices;
    /// <summary>
    /// Shared state handed to the sub-views; its change flags are true only during the SetState
    /// call inside each event handler below.
    /// </summary>
    public AltarState AltarState;
    private readonly CandideToggleIconLabelButton _optionQuests;
    private readonly CandideToggleIconLabelButton _optionBlessings;
    private readonly TooltipGridIconLabelButton _optionTeleport;
    private readonly CandideListView _listView;
    public readonly CandideToggleIconLabelButton OptionOfferings;
    /// <summary>
    /// Raised with the view that should become the visible content when an option is toggled on.
    /// </summary>
    public event EventHandler<CandideUiElement>? ContextChanged;

    private readonly AltarQuestsView _altarQuests = new()
        { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

    private readonly BlessingsList _blessings = new()
        { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

    private readonly OrdinanceList _ordinances = new()
        { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

    /// <summary>
    /// Holds the open teleport modal so the destination and cancel buttons can close it.
    /// </summary>
    private CandideModalWindow? _modal;

    public AltarMainMenu(Guid buildingId, ClientTownModel town)
    {
        // Set first because UpdateTeleportBtn, later in this constructor, looks the building up by
        // this id.
        AltarState.BuildingId = buildingId;

        _sacrifices = new AltarSacrificeView(town)
            { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

        Height = 193;
        Padding = new CandideThickness(8, 0, 6, 0);
        // The width is the 134-pixel column minus the horizontal padding: 134 - 8 - 6 = 120.
        Width = 134 - Padding.Left - Padding.Right;

        _listView = new CandideListView
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Center,
            ControllerAutoSelectHovered = false,
        };

        // Icon size shared by every option button.
        const int size = 90;

        // Add the buttons to the list
        OptionOfferings = new CandideToggleIconLabelButton("offering", IconFlag.None, size)
        {
            Text = StringDefinitions.GetString("Gods_Offerings"),
            OnClickedSoundEvent = "event:/interface/offering/ui_worship_accept_quest",
            OnToggledOnAction = () =>
            {
                Offerings.SetState(AltarState);
                ContextChanged?.Invoke(this, Offerings);
            },
        };

        _optionQuests = new CandideToggleIconLabelButton("scroll:red", IconFlag.None, size)
            {
                Margin = new CandideThickness(0, 6, 0, 0), Text = StringDefinitions.GetString("Gods_Quests"),
                OnClickedSoundEvent = "event:/interface/offering/ui_worship_accept_quest", OnToggledOnAction = () =>
                {
                    _altarQuests.SetState(AltarState);
                    ContextChanged?.Invoke(this, _altarQuests);
                }
            };

        // Marks the quests button when any active world quest is ready to grade; one match is
        // enough, so the loop stops there.
        foreach (var (_, questInstance) in GameState.ActiveWorldQuests)
            if (questInstance.State == QuestState.ReadyToGrade)
            {
                _optionQuests.ExtraIcon = "ui:exclamation";
                break;
            }

        // Disabled while no blessings are unlocked; the blessings-changed handler re-evaluates
        // this.
        _optionBlessings = new CandideToggleIconLabelButton("blessing", IconFlag.None, size)
        {
            Margin = new CandideThickness(0, 6, 0, 0),
            Text = StringDefinitions.GetString("Gods_Blessings"),
            OnClickedSoundEvent = "event:/interface/offering/ui_worship_accept_quest",
            OnToggledOnAction = () =>
            {
                _blessings.SetState(AltarState);
                ContextChanged?.Invoke(this, _blessings);
            },
            Enabled = GameState.UnlockedBlessings.Count > 0
        };

        var optionSacrifice = new CandideToggleIconLabelButton("skull", IconFlag.None, size)
        {
            Margin = new CandideThickness(0, 6, 0, 0),
            Text = StringDefinitions.GetString("Gods_Sacrifices"),
            OnClickedSoundEvent = "event:/interface/offering/ui_worship_accept_quest",
            OnToggledOnAction = () =>
            {
                _sacrifices.SetState(AltarState);
                ContextChanged?.Invoke(this, _sacrifices);
            }
        };

        // Teleport acts on click instead of toggling, and it goes into the list with AddNonItem,
        // not AddItem.
        _optionTeleport = new TooltipGridIconLabelButton("void", IconFlag.None, size)
        {
            Margin = new CandideThickness(0, 6, 0, 0),
            Text = StringDefinitions.GetString("Gods_Teleport"),
            OnClickAction = TeleportButton_OnClick,
            OnClickedSoundEvent = "event:/interface/offering/ui_worship_accept_quest",
            TextLabel =
            {
                TextAlign = TextHorizontalAlignment.Left,
                Margin = new CandideThickness(2, 1, 0, 0)
            }
        };

        // Runs once the button exists and BuildingId is set, to give it its enabled state and
        // tooltip.
        UpdateTeleportBtn();

        _listView.AddItem(OptionOfferings);
        _listView.AddItem(_optionQuests);
        _listView.AddItem(_optionBlessings);
        _listView.AddItem(optionSacrifice);

        _listView.AddNonItem(_optionTeleport);

        AddChild(_listView);
    }

    /// <summary>
    /// Enables teleport only when the altar-teleport world flag is set and this altar's
    /// construction has UpgradeLevel 1 or more. Without the flag, the tooltip says teleport is
    /// locked, provided the unlock entry exists. With the flag but no upgrade, the tooltip names
    /// the upgraded altar construction as the requirement. Example: flag set and level 0 gives a
    /// disabled button with the upgrade tooltip; level 2 enables it.
    /// </summary>
    public void UpdateTeleportBtn()
    {
        var hasMaj = false;
        // A failed lookup leaves building null, and a null id is passed on; hasMaj becomes true
        // only if a construction comes back with UpgradeLevel of at least 1.
        GameState.TryGetBuilding(AltarState.BuildingId, out var building);
        var majestyConstruction = ConstructionDataBase.GetConstructionOrNull(building?.Model.ConstructionId);
        if (majestyConstruction != null)
            if (majestyConstruction.UpgradeLevel >= 1)
                hasMaj = true;

        // The flag is checked first, so the locked tooltip wins when both conditions fail.
        if (!WorldFlagsHelper.HasFlag(GameState.WorldFlags, "worship_flag:altar_teleport"))
        {
            _optionTeleport.Enabled = false;
            if (WorshipUnlocksDataBase.GetWorshipUnlockOrNull("mercury_unlock:altar_teleport") != null)
                _optionTeleport.GetTooltipContent = () => new[]
                {
                    new CandideTextLabel
                    {
                        Wrap = true,
                        StringId = "Gods_Teleport_Locked"
                    }
                };
        }
        else if (!hasMaj)
        {
            _optionTeleport.Enabled = false;
            var upgrade = ConstructionDataBase.GetConstructionOrNull("altar:1");
            if (upgrade != null)
                _optionTeleport.GetTooltipContent = () => new[]
                {
                    new CandideTextLabel
                    {
                        Wrap = true,
                        Text = StringDefinitions.GetFormatString("Buildings_Proximity_Building",
                            upgrade.Name.GetTranslation())
                    }
                };
        }
        else
        {
            _optionTeleport.Enabled = true;
        }
    }

    protected override void OnMount()
    {
        base.OnMount();

        // Each subscription here has a matching removal in OnDismount, so the static manager
        // events reach this menu only while it is mounted.
        WorshipManager.GodProgressionChanged += WorshipManagerOnGodProgressionChanged;
        OfferingsManager.CurrentOfferingsChanged += OfferingsManagerOnCurrentOfferingsChanged;
        SimpleInventoryController.InventoriesChanged += OnInventoriesChanged;
        BlessingsManager.AvailableBlessingsChanged += BlessingsManagerOnAvailableBlessingsChanged;
        OrdinanceManager.AvailableOrdinancesChanged += OrdinanceManagerOnAvailableOrdinancesChanged;
        QuestsManager.WorldQuestsChanged += QuestsManagerOnWorldQuestsChanged;
    }

    private void QuestsManagerOnWorldQuestsChanged(GameStateWorldQuestsChangedArgs args)
    {
        AltarState.QuestsHasChanged = true;
        AltarState.QuestsArgs = args;
        // The icon is cleared first, then set again if any quest is still ready to grade.
        _optionQuests.ExtraIcon = null;
        foreach (var (_, questInstance) in GameState.ActiveWorldQuests)
            if (questInstance.State == QuestState.ReadyToGrade)
            {
                _optionQuests.ExtraIcon = "ui:exclamation";
                break;
            }

        // The quests view refreshes on this call, and the flag is then cleared so later SetState
        // calls, such as from toggling the option, don't refresh again.
        _altarQuests.SetState(AltarState);
        AltarState.QuestsHasChanged = false;
    }

    private void WorshipManagerOnGodProgressionChanged(GodProgressionChangedArgs args)
    {
        // Forwards only while the offerings view is attached to a desktop.
        if (Offerings.Desktop != null) Offerings.WorshipManagerOnGodProgressionChanged(args);
    }

    protected override void OnDismount()
    {
        base.OnDismount();

        WorshipManager.GodProgressionChanged -= WorshipManagerOnGodProgressionChanged;
        OfferingsManager.CurrentOfferingsChanged -= OfferingsManagerOnCurrentOfferingsChanged;
        SimpleInventoryController.InventoriesChanged -= OnInventoriesChanged;
        BlessingsManager.AvailableBlessingsChanged -= BlessingsManagerOnAvailableBlessingsChanged;
        OrdinanceManager.AvailableOrdinancesChanged -= OrdinanceManagerOnAvailableOrdinancesChanged;
        QuestsManager.WorldQuestsChanged -= QuestsManagerOnWorldQuestsChanged;
    }

    private void OrdinanceManagerOnAvailableOrdinancesChanged(AvailableOrdinancesChangedArgs args)
    {
        AltarState.OrdinancesHasChanged = true;
        AltarState.OrdinancesArgs = args;
        // Same pattern as the other handlers: the flag is set, SetState lets the ordinance list
        // rebuild, and the flag is cleared.
        _ordinances.SetState(AltarState);
        AltarState.OrdinancesHasChanged = false;
    }

    private void BlessingsManagerOnAvailableBlessingsChanged(AvailableBlessingsChangedArgs args)
    {
        AltarState.BlessingsHasChanged = true;
        AltarState.BlessingsArgs = args;
        _blessings.SetState(AltarState);
        AltarState.BlessingsHasChanged = false;
        // Re-checked after the list update so the button follows the unlocked count; a count of 0
        // disables it.
        _optionBlessings.Enabled = GameState.UnlockedBlessings.Count > 0;
    }

    private void OnInventoriesChanged(GameStateActiveInventoriesArgs args)
    {
        AltarState.InventoriesHasChanged = true;
        AltarState.InventoriesArgs = args;
        // Inventory and offering changes both go to the offerings view, each under its own flag.
        Offerings.SetState(AltarState);
        AltarState.InventoriesHasChanged = false;
    }

    private void OfferingsManagerOnCurrentOfferingsChanged(CurrentOfferingsChangedArgs args)
    {
        AltarState.OfferingsHasChanged = true;
        AltarState.CurrentOfferingsArgs = args;
        Offerings.SetState(AltarState);
        AltarState.OfferingsHasChanged = false;
    }

    public void ResetSelection()
    {
        // Clears the highlighted option in the menu list.
        _listView.SelectedItem = null;
    }

    /// <summary>
    /// Builds a modal that lists, under each town's name, the altar buildings whose construction
    /// has UpgradeLevel 1 or more. This altar appears as a "you are here" button with no click
    /// action, and every other entry teleports on click. The modal is kept in _modal so the
    /// buttons' closures can close it.
    /// </summary>
    private void TeleportButton_OnClick()
    {
        // A desktop is needed to host the modal.
        if (Desktop == null)
            return;

        // Captured so each destination can be compared with the altar in use.
        var buildingId = AltarState.BuildingId;
        var content = new CandideVerticalStackPanel();
        const int size = 120;

        content.AddChild(new CandideTextLabel
        {
            StringId = "Gods_Teleport_Title",
            TextAlign = TextHorizontalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch
        });
        content.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(0, 6)
        });

        // The destination list scrolls once it grows past 300 pixels.
        var scrollViewer = new CandideVerticalScrollViewer
        {
            MaxHeight = 300,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        var scrollablePanel = new CandideVerticalStackPanel
        {
            DefaultColumnProportion = Proportion.Fill, HorizontalAlignment = HorizontalAlignment.Stretch
        };
        scrollViewer.SetChild(scrollablePanel);
        content.AddChild(scrollViewer);

        foreach (var (_, town) in GameState.Towns)
        {
            var hasMaj = false;
            var townVerticalPanel = new CandideVerticalStackPanel
            {
                DefaultColumnProportion = Proportion.Fill,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            foreach (var townBuildingId in town.Model.BuildingIds)
            {
                // Unknown building ids and buildings that aren't altars are skipped.
                if (!GameState.TryGetBuilding(townBuildingId, out var building)) continue;
                if (building.Model.BuildingTypeId != "altar") continue;
                var construction = ConstructionDataBase.GetConstructionOrMissing(building.Model.ConstructionId);
                if (construction.UpgradeLevel >= 1)
                {
                    hasMaj = true;
                    if (townBuildingId == buildingId)
                    {
                        townVerticalPanel.AddChild(new CandideGridIconLabelButton("altar", IconFlag.None, size)
                        {
                            Text = StringDefinitions.GetString("Gods_Teleport_YouAreHere"),
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Padding = new CandideThickness(2, 2, 6, 4),
                            TextLabel =
                            {
                                TextAlign = TextHorizontalAlignment.Left,
                                Margin = new CandideThickness(4, 0, 0, -2)
                            },
                            Margin = new CandideThickness(6, 0, 0, 0),
                        });
                    }
                    else
                    {
                        townVerticalPanel.AddChild(new CandideGridIconLabelButton("altar", IconFlag.None, size)
                        {
                            Text = construction.Name.GetTranslation(),
                            Padding = new CandideThickness(2, 2, 6, 4),
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            TextLabel =
                            {
                                TextAlign = TextHorizontalAlignment.Left,
                                Margin = new CandideThickness(4, 0, 0, -2)
                            },
                            Margin = new CandideThickness(6, 0, 0, 0),
                            OnClickAction = () =>
                            {
                                // The closure runs only after ShowCustomModal has assigned _modal;
                                // if it is null, a warning is logged and no teleport is sent.
                                if (_modal == null)
                                {
                                    WarningHelper.Warning(
                                        $"{nameof(TeleportButton_OnClick)}: Current active modal is set to null");
                                    return;
                                }

                                SoundPlayer.PlayEventOneShot("event:/interface/altar/ui_altar_teleport", 1, 1);

                                // Any carried entity is detached from the player before the
                                // teleport is sent.
                                if (Globals.Game.Player.CarriedId != null)
                                {
                                        Calratec.GameModels.Managers.EntityManager.Detach(Globals.Game.Player);
                                }
                                
                                // The teleport targets the chosen building id, and the modal
                                // closes right after the message is sent.
                                PlayerService.SendTeleport(
                                    new TeleportMessage { TargetBuildingId = townBuildingId });
                                _modal.Close();
                            }
                        });
                    }
                }
            }

            // The town heading and its altars are added only if at least one upgraded altar was
            // found; for example, a town whose altars are all level 0 is left out.
            if (hasMaj)
            {
                scrollablePanel.AddChild(new CandideTextLabel
                    { Text = town.Model.GetLocalizedName(), Margin = new CandideThickness(0, 6, 0, 2) });
                scrollablePanel.AddChild(townVerticalPanel);
            }
        }

        content.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Padding = new CandideThickness(0, 12, 0, 6)
        });

        var cancelButton = new CandideLabelButton(60)
        {
            StringId = "Ui_Cancel",
            Padding = new CandideThickness(6),
            HorizontalAlignment = HorizontalAlignment.Center,
            OnClickAction = () => { _modal?.Close(); }
        };
        content.AddChild(cancelButton);


        // Assigned after every closure is built; they read _modal at click time, not when they are
        // created.
        _modal = CandideModalWindow.ShowCustomModal(Desktop, content);
        // Focus starts on the Cancel button.
        cancelButton.RequestFocus();
    }
}
