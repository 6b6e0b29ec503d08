/*
 * Builds the altar's offering and sacrifice panels and their per-god worship previews. The altar
 * window calls SetState on the offering view, which takes the altar's storage inventory id from
 * the building. It then attaches that inventory from the active-inventory cache or fetches it from
 * the server. Both paths subscribe to inventory changes so the preview refreshes, and OnDismount
 * undoes the subscription and listening. Right-clicks move items between the player inventory and
 * the offering inventory. The two worship displays add up worship per god and list one icon line
 * per god, under a header.
 */
using FontStashSharp.RichText;
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.UserControls;
using Calratec.CandideUI.WorshipUi.Altar;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Gods.Worship;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.Towns;
using ObteRa.Models.Citizen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Data;
using Shared.Models.Gods;
using Shared.Models.Items;
using Shared.Text;
using Calratec.CandideUI.Components.Holder;

namespace Calratec.CandideUI.WorshipUi.Altar2;

public class NewOfferingView : CandidePanel, IAltarContext
{
    public SpriteSheet GetBackground => CandideAltarWindow.AltarOfferingSheet;

    private readonly InventoryControl _playerInventory;
    private readonly InventoryControl _offeringInventory;
    private readonly OfferingsWorshipChangeDisplay _worshipChangeDisplay;
    private readonly CandideIconLabelButton _offerButton;
    /// <summary>
    /// Null until SetState finds a storage inventory on the altar building; OnDismount clears it so
    /// the next SetState after a remount resolves the id and subscribes again.
    /// </summary>
    private Guid? _offeringInventoryId = null;
    private Guid? _altarBuildingId = null;
    /// <summary>
    /// Pending get-and-listen request for the offering inventory; it is removed before a new lookup
    /// and on dismount.
    /// </summary>
    private GetResponseHandler _getInventoryHandle;
    /// <summary>
    /// False while the server request for the offering inventory is outstanding, true once an
    /// inventory has been attached by either path.
    /// </summary>
    private bool FetchInventoryDone;

    public NewOfferingView()
    {
        // Right-clicking here moves an item into the offering inventory, through the handler
        // shared with the offering grid.
        _playerInventory =
            new InventoryControl(false, true)
            {
                OnMouseRightClickFunc = OnPlayerInventoryMouseRightClickFunc,
                Padding = new CandideThickness(6),
                OnMouseSpecialClickFunc = args =>
                    CandideExtendedInteractionsHandler.InventoryItemSpecialHandler.SpecialAction(args.Slot),
                Money_OnMouseSpecialClickFunc = args =>
                    CandideExtendedInteractionsHandler.MoneySpecialInteractionsHandler.SpecialAction(args.Slot),
                Top = 177 * CandideUiSystem.Scale
            };

        // Uses the same right-click handler as the player grid; the handler picks the direction by
        // comparing the clicked inventory's id with _offeringInventoryId.
        _offeringInventory =
            new InventoryControl(false, true)
            {
                ColumnCount = 3,
                OnMouseRightClickFunc = OnPlayerInventoryMouseRightClickFunc,
                Padding = new CandideThickness(6),
                HorizontalAlignment = HorizontalAlignment.Center,
            };

        // The button does nothing until SetState has supplied a building id, and the sound plays
        // only when TryDoOffering returns true.
        _offerButton = new CandideIconLabelButton("offering", IconFlag.Icon, 80)
        {
            StringId = (StringId)"Gods_Offer",
            OnClickAction = () =>
            {
                // Offer inventory items in altar
                if (_altarBuildingId.HasValue && OfferingsManager.TryDoOffering(_altarBuildingId.Value))
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_offering_offer");
                }
            },
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Bottom,
        };
        var offeringPanel =
            new CandidePanel()
            {
                Top = 177 * CandideUiSystem.Scale,
                Left = 266 * CandideUiSystem.Scale,
                Width = 128,
                Height = 138,
            };
        offeringPanel.AddChild(_offeringInventory);
        offeringPanel.AddChild(_offerButton);

        _worshipChangeDisplay =
            new OfferingsWorshipChangeDisplay()
            {
                Left = 468 * CandideUiSystem.Scale,
                Top = 185 * CandideUiSystem.Scale,
                Width = 140,
                Height = 326,
            };

        AddChild(_playerInventory);
        AddChild(offeringPanel);
        AddChild(_worshipChangeDisplay);

        // Controller navigation
        _playerInventory.OnControllerNavigatedRight = () => _offeringInventory.RequestFocus();
        _offeringInventory.OnControllerNavigatedDown = () => _offerButton.RequestFocus();
        _offeringInventory.OnControllerNavigatedLeft = () => _playerInventory.RequestFocus();
        _offerButton.OnControllerNavigatedUp = () => _offeringInventory.RequestFocus();
        _offerButton.OnControllerNavigatedLeft = () => _playerInventory.RequestFocus();
    }

    /// <summary>
    /// Restarts the offerings dialogue node on each mount; if the local player inventory can't be
    /// found, the control keeps whatever inventory it already had.
    /// </summary>
    protected override void OnMount()
    {
        const string NODE = "altar/offerings/offerings";
        PlayerUi.AltarWindow?.Dialogue.StartDialog(null, NODE);
        if (GameState.TryGetLocalPlayerInventory(out SimpleInventory inventory))
        {
            _playerInventory.Inventory = inventory;
        }

        base.OnMount();
    }

    /// <summary>
    /// Returns true only when the item was moved. A click in the offering grid sends the item to
    /// the player inventory, and a click in the player grid sends it to the offering inventory;
    /// before SetState has resolved an id, destinationId is null and the click is ignored.
    /// </summary>
    private bool OnPlayerInventoryMouseRightClickFunc(InventoryControlOnMouseRightClickArgs args)
    {
        if (args.ItemInstance == null)
            return false;

        var destinationId = args.Inventory.Model.Id == _offeringInventoryId ?
            _playerInventory.Inventory.Model.Id : _offeringInventoryId;

        // If an inventory on the table is clicked
        if (destinationId.HasValue)
        {
            // The offering inventory becomes active only after OfferingInventorySet has found it
            // cached or registered the server response, so a click during the fetch warns and
            // fails.
            if (!GameState.TryGetActiveInventory(destinationId.Value, out var secondaryInventory))
            {
                WarningHelper.Warning(
                    "CandideInventorySlot: Couldn't find secondary inventory in the active inventories");
                return false;
            }

            // Moving items into a loot-only inventory is refused.
            if (secondaryInventory.Model.IsLootOnly)
                return false;

            return SimpleInventoryManager.AddItemFromSourceAction(
                args.Inventory, args.Index, secondaryInventory);
        }

        return false;
    }

    /// <summary>
    /// InventoriesChanged is raised for any inventory, so events for other inventories are dropped
    /// here.
    /// </summary>
    private void OnOfferingInventoryChanged(GameStateActiveInventoriesArgs args)
    {
        if (args.InventoryId != _offeringInventoryId)
            return;

        // Not updated by client (SimpleInventoryManagerClient)
        // Assume update from server
        _offeringInventory.UpdateSlots();
        _worshipChangeDisplay.UpdateInventory(_offeringInventory.Inventory);
    }

    /// <summary>
    /// Unsubscribes first so no late change event touches the grid after it is cleared. The
    /// stop-listening message goes out only if an inventory was attached; a fetch still in flight
    /// is cancelled through the handle instead.
    /// </summary>
    protected override void OnDismount()
    {
        SimpleInventoryController.InventoriesChanged -= OnOfferingInventoryChanged;
        if (_offeringInventory.Inventory != null)
        {
            SimpleInventoryService.SendStopListeningOnSimpleInventory(
                new StopListeningOnSimpleInventoryMessage()
                {
                    InventoryId = _offeringInventory.Inventory.Model.Id
                });
        }
        _offeringInventory.Inventory = null;
        _offeringInventoryId = null;

        _getInventoryHandle?.Remove();
        _getInventoryHandle = null;

        base.OnDismount();
    }

    /// <summary>
    /// Requires _offeringInventoryId to have a value, because .Value is read directly. A cached
    /// active inventory is attached at once; otherwise the inventory is requested from the server
    /// and attached in the response callback.
    /// </summary>
    private void OfferingInventorySet()
    {
        // Drops any earlier request so a stale response cannot overwrite the grid.
        _getInventoryHandle?.Remove();
        if (GameState.ActiveInventories.TryGetValue(_offeringInventoryId.Value, out var activeInventory))
        {
            _offeringInventory.Inventory = activeInventory;
            // In the cached path the worship preview is refreshed here, and again on each
            // InventoriesChanged event for this inventory.
            _worshipChangeDisplay.UpdateInventory(_offeringInventory.Inventory);
            SimpleInventoryController.InventoriesChanged += OnOfferingInventoryChanged;
            FetchInventoryDone = true;
        }
        else
        {
            FetchInventoryDone = false;
            // The response is registered as an active inventory, so later right-click lookups
            // through GameState.TryGetActiveInventory can find it.
            _getInventoryHandle = SimpleInventoryService.GetAndListenOnSimpleInventory(
                new GetSimpleInventoryMessage()
                {
                    InventoryId = _offeringInventoryId.Value,
                },
                response =>
                {
                    _offeringInventory.Inventory =
                        SimpleInventoryController.SyncRegisterActiveInventory(response.Model);

                    _worshipChangeDisplay.UpdateInventory(_offeringInventory.Inventory);

                    SimpleInventoryController.InventoriesChanged += OnOfferingInventoryChanged;

                    FetchInventoryDone = true;
                },
                OnError);
        }
    }

    /// <summary>
    /// The error code is not used; the offering grid stays empty and the preview is not updated.
    /// </summary>
    private void OnError(byte errorCode)
    {
        WarningHelper.Warning("NewOfferingView: Failed getting offering inventory");
    }

    /// <summary>
    /// The building id is refreshed on every call, but the inventory is resolved only while no id
    /// is held, so subscription happens once per mount. If the building has no storage inventory,
    /// the lookup is tried again on the next call.
    /// </summary>
    public void SetState(AltarState altarState)
    {
        _altarBuildingId = altarState.BuildingId;
        if (!_offeringInventoryId.HasValue)
        {
            _offeringInventoryId = GameState.Buildings[altarState.BuildingId].Model.StorageInventoryId;

            if (_offeringInventoryId.HasValue)
            {
                OfferingInventorySet();
            }
        }

        if (altarState.InventoriesHasChanged)
        {
            // The altar interior inventory don't get realtime updates
            _playerInventory.UpdateSlots();
        }
    }

    /// <summary>
    /// Chooses which god reacts in the dialogue: the entry with the largest DeltaExperience, with
    /// values within 0.01 of the current best settled by a coin flip. Example {ceres: 3, mars:
    /// 2.995}: ceres beats the initial -1, then mars is not greater but differs by 0.005, so mars
    /// replaces ceres half of the time.
    /// </summary>
    public void WorshipManagerOnGodProgressionChanged(GodProgressionChangedArgs args)
    {
        const string NODE = "altar/offerings/offerings";
        PlayerUi.AltarWindow?.Dialogue.StartDialog(null, NODE);

        // An empty delta set means nothing shifted worship, so the neutral node is shown and the
        // choice is skipped.
        if (args.DeltaWorship.Count == 0)
        {
            PlayerUi.AltarWindow?.Dialogue.ForceEnterNode("NoReaction");
            return;
        }

        float maxDelta = -1f;
        string godId = "";
        foreach (var keyValuePair in args.DeltaWorship)
        {
            if (keyValuePair.Value.DeltaExperience > maxDelta ||
                (Math.Abs(keyValuePair.Value.DeltaExperience - maxDelta) < 0.01f && RandomHelper.NextBool(Globals.Random)))
            {
                maxDelta = keyValuePair.Value.DeltaExperience;
                godId = keyValuePair.Key;
            }
        }

        // A god counts as explored once its progression level is above zero; minerva uses the same
        // node either way.
        bool godExplored = GameState.GodProgression[godId].Level > 0;
        var nodeName = godId switch
        {
            "minerva" => "MinervaReaction_1",
            "ceres" => godExplored ? "CeresReaction_1" : "Unexplored_CeresReaction_1",
            "diana" => godExplored ? "DianaReaction_1" : "Unexplored_DianaReaction_1",
            "mars" => godExplored ? "MarsReaction_1" : "Unexplored_MarsReaction_1",
            "mercury" => godExplored ? "MercuryReaction_1" : "Unexplored_MercuryReaction_1",
            "venus" => godExplored ? "VenusReaction_1" : "Unexplored_VenusReaction_1",
            "vulcan" => godExplored ? "VulcanReaction_1" : "Unexplored_VulcanReaction_1",
            _ => throw new NotImplementedException($"Unknown god ID {godId}"),
        };
        PlayerUi.AltarWindow?.Dialogue.ForceEnterNode(nodeName);
    }
}

/// <summary>
/// Previews how much worship each god would get from the items currently in the offering inventory.
/// </summary>
public class OfferingsWorshipChangeDisplay : CandidePanel
{
    /// <summary>
    /// Set when an item has never been offered before, so its worship is hidden and a placeholder
    /// label is shown instead.
    /// </summary>
    private bool _hasUnknownItem = false;

    private readonly CandideVerticalStackPanel _verticalStackPanel =
        new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ColumnsProportions = { Proportion.Fill }
        };

    /// <summary>
    /// One entry per god, filled once in the constructor and reset to zero on every update, so the
    /// keys stay the same.
    /// </summary>
    private readonly Dictionary<string, float> _godWorship = new();

    public OfferingsWorshipChangeDisplay()
    {
        foreach (GodData god in GodsDataBase.GetAllGods())
        {
            _godWorship[god.Id] = 0f;
        }

        CandideVerticalScrollViewer scrollView = new();
        scrollView.SetChild(_verticalStackPanel);
        AddChild(scrollView);
    }

    /// <summary>
    /// Rebuilds the list from scratch: a null inventory leaves it empty. Each known item adds
    /// Worship.Value × StackCount to its god, so a stack of 4 at 2.5 adds 10, while "*all*" adds
    /// the same amount to every god.
    /// </summary>
    public void UpdateInventory(SimpleInventory inventory)
    {
        _hasUnknownItem = false;

        foreach ((var godId, _) in _godWorship)
        {
            _godWorship[godId] = 0f;
        }

        _verticalStackPanel.ClearChildren();

        if (inventory == null)
            return;

        foreach (ItemInstanceModel itemInstance in inventory.Model.InventorySlots)
        {
            if (itemInstance == null)
                continue;

            // Items whose base id isn't among the player's offered-item amounts show no value and
            // only mark the unknown flag.
            if (!PlayerGameState.WorshipOfferedItemAmounts.ContainsKey(itemInstance.BaseDataId))
            {
                _hasUnknownItem = true;
                continue;
            }

            float itemWorship = itemInstance.Data.Worship.Value * itemInstance.StackCount;
            if (itemWorship == 0f)
                continue;

            string godId = itemInstance.Data.Worship.AssociatedGodId;
            if (string.IsNullOrEmpty(godId))
                continue;

            if (godId == "*all*")
            {
                foreach ((var gId, _) in _godWorship)
                {
                    _godWorship[gId] += itemWorship;
                }
            }
            else if (_godWorship.ContainsKey(godId))
            {
                _godWorship[godId] += itemWorship;
            }
            else
            {
                WarningHelper.Warning("Unknown associated god ID " + godId);
            }
        }

        // Gods with zero total are skipped; the "0.#" format shows 10 as "+ 10" and 12.5 as "+
        // 12.5".
        foreach ((var godId, var worship) in _godWorship)
        {
            if (worship == 0)
                continue;

            GodData god = GodsDataBase.GetGodOrMissing(godId);

            _verticalStackPanel.AddChild(new CandideIconLabel(IconFlag.Display)
            {
                Text = $"+ {worship:0.#}",
                Icon = god.IconId,
                Padding = new CandideThickness(4),
                CandideIcon = {Scale = new Vector2(1.0f/3)}
            });
        }

        if (_hasUnknownItem)
        {
            _verticalStackPanel.AddChild(new CandideTextLabel()
            {
                StringId = LocalizationIds.GODS_UNDISCOVERED,
                Padding = new CandideThickness(8, 6),
                TextAlign = TextHorizontalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch
            });
        }

        // The header is added only when at least one god line exists: with only unknown items
        // there is exactly one child, the placeholder, so no header appears. putFirst puts it
        // above the lines.
        if (_verticalStackPanel.ChildrenCount > 0 &&
            (_verticalStackPanel.ChildrenCount != 1 || !_hasUnknownItem))
        {
            _verticalStackPanel.AddChild(new CandideTextLabel()
            {
                StringId = LocalizationIds.GODS_WORSHIP,
                TextStyle = CandideTextStyle.MainBold,
                TextAlign = TextHorizontalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            }, putFirst: true);
        }
    }
}

/// <summary>
/// Shows the selected citizen's tooltip details and a sacrifice button that passes that citizen's
/// id and name to OnSacrifice.
/// </summary>
public class SacrificeCitizenView : CandidePanel
{
    public Action<Guid, string> OnSacrifice;

    private readonly CandideIconLabelButton _sacrificeBtn;
    private readonly CandideVerticalStackPanel _stackPanel =
        new CandideVerticalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill,
        };

    /// <summary>
    /// Both stay at their empty values while no citizen is selected, and the button is hidden in
    /// that state.
    /// </summary>
    private string _citizenName = string.Empty;
    private Guid _citizenId = Guid.Empty;

    public SacrificeCitizenView()
    {
        _sacrificeBtn = new CandideIconLabelButton("skull", IconFlag.Icon, 80)
        {
            StringId = LocalizationIds.GODS_SACRIFICE,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Top,
            Visible = false,
            OnClickAction = () =>
            {
                OnSacrifice?.Invoke(_citizenId, _citizenName);
            },
            OnClickedSoundEvent = "event:/interface/offering/ui_worship_accept_quest",
            Margin = new CandideThickness(0, -3, 10, 0)
        };

        var scrollView = new CandideVerticalScrollViewer();
        scrollView.SetChild(_stackPanel);

        AddChild(scrollView);
        AddChild(_sacrificeBtn);
    }

    /// <summary>
    /// Passing null clears the details, hides the button and resets the id and name; otherwise the
    /// stack is refilled with the citizen tooltip elements.
    /// </summary>
    public void UpdateCitizenData(CitizenTownOverviewData citizen)
    {
        _stackPanel.ClearChildren();

        if (citizen == null)
        {
            _sacrificeBtn.Visible = false;
            _citizenName = string.Empty;
            _citizenId = Guid.Empty;
            return;
        }
        _sacrificeBtn.Visible = true;
        _citizenName = citizen.Name.GetTranslation();
        _citizenId = citizen.Id;

        foreach (var candideUiElement in Tooltip.CandideTooltipHelper.BuildCitizenTooltipContent(citizen))
        {
            _stackPanel.AddChild(candideUiElement);
        }
    }
}

/// <summary>
/// Previews the worship each god would get from sacrificing a citizen, based on a base amount plus
/// job experience.
/// </summary>
public class SacrificesWorshipChangeDisplay : CandidePanel
{
    private readonly CandideVerticalStackPanel _verticalStackPanel =
        new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            ColumnsProportions = { Proportion.Fill }
        };

    private readonly Dictionary<string, float> _godWorship = new();

    public SacrificesWorshipChangeDisplay()
    {
        foreach (GodData god in GodsDataBase.GetAllGods())
        {
            _godWorship[god.Id] = 0f;
        }

        CandideVerticalScrollViewer scrollView = new();
        scrollView.SetChild(_verticalStackPanel);
        AddChild(scrollView);
    }

    /// <summary>
    /// Every god except minerva starts at the configured base sacrifice worship. Each job above
    /// level 1 then adds WorshipPerLevel × (Level − 1) to its god. Example: base 5, a mars job at
    /// level 4 with 2 per level gives mars 5 + 6 = 11. "*all*" jobs add to every god, minerva
    /// included.
    /// </summary>
    public void UpdateCitizen(CitizenTownOverviewData citizen)
    {
        foreach ((var godId, _) in _godWorship)
        {
            _godWorship[godId] = 0f;
        }

        _verticalStackPanel.ClearChildren();

        if (citizen == null)
            return;

        // By default, all have base worship (except Minerva)
        foreach ((string godId, _) in _godWorship)
        {
            if (godId == "minerva")
                continue;

            _godWorship[godId] = GameState.Config.BaseCitizenSacrificeWorship;
        }

        foreach ((var jobId, JobProgress jobProgress) in citizen.JobExperience)
        {
            // Level 1 would add zero, since Level − 1 is 0.
            if (jobProgress.Level == 1)
                continue;

            // Unknown job ids are warned about and skipped, so one bad entry doesn't stop the
            // preview.
            var jobData = JobDataBase.GetJobOrNull(jobId);
            if (jobData == null)
            {
                WarningHelper.Warning("Couldn't find job with ID " + jobId);
                continue;
            }

            int jobWorship = jobData.WorshipPerLevel * (jobProgress.Level - 1);
            if (jobWorship == 0)
                continue;

            string godId = jobData.AssociatedGodId;
            if (string.IsNullOrEmpty(godId))
                continue;

            if (godId == "*all*")
            {
                foreach ((var gId, _) in _godWorship)
                {
                    _godWorship[gId] += jobWorship;
                }
            }
            else if (_godWorship.ContainsKey(godId))
            {
                _godWorship[godId] += jobWorship;
            }
            else
            {
                WarningHelper.Warning("Unknown associated god ID " + godId);
            }
        }

        foreach ((var godId, var worship) in _godWorship)
        {
            if (worship == 0)
                continue;

            GodData god = GodsDataBase.GetGodOrMissing(godId);

            _verticalStackPanel.AddChild(new CandideIconLabel(IconFlag.Display)
            {
                Text = $"+ {worship:0.#}",
                Icon = god.IconId,
                Padding = new CandideThickness(4),
                CandideIcon = {Scale = new Vector2(1.0f/3)}
            });
        }

        // Unlike the offerings preview there is no placeholder label, so any child present is a
        // god line and the header always goes on top.
        if (_verticalStackPanel.ChildrenCount > 0)
        {
            _verticalStackPanel.AddChild(new CandideTextLabel()
            {
                StringId = LocalizationIds.GODS_WORSHIP,
                TextStyle = CandideTextStyle.MainBold,
                TextAlign = TextHorizontalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            }, putFirst: true);
        }
    }
}
