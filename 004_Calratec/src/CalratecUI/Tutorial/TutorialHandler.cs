/*
 * Drives the in-game tutorial hints in three ways. Update checks conditions that have no event of
 * their own: a grabbable target near the player, and the player's running time. The event-bus
 * callbacks start or finish tutorials when game events fire. AddTutorialItemTooltip adds keybind
 * hints to inventory item tooltips. All three show and finish tutorials through NewTutorialManager
 * and read progress from UserSettings.GameUserSettings.TutorialUserSettings. Update and the
 * tooltip builder return early when the user has switched tutorials off; the callbacks do not
 * check that setting themselves.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.Entities.PlayerState;
using Calratec.Input;
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Data;
using Shared.Models.Items;
using Shared.Text;
using Calratec.CandideUI;
using Calratec.CandideUI.Tutorial;

namespace Calratec.CalratecUI.Tutorial;

public static class TutorialHandler
{
    /// <summary>
    /// True when the user has turned tutorials off, because it is the inverse of the ShowTutorial
    /// setting.
    /// </summary>
    public static bool HideTutorial => !UserSettings.GameUserSettings.TutorialUserSettings.ShowTutorial;

    /// <summary>
    /// Active means not yet recorded as done in the user settings, not that the tutorial is on
    /// screen. A tutorial that was never started also counts as active.
    /// </summary>
    private static bool IsTutorialActive(Tutorials tutorial)
    {
        return !UserSettings.GameUserSettings.TutorialUserSettings.IsTutorialDone(tutorial);
    }

    /// <summary>
    /// Returns at once when tutorials are hidden. Otherwise each check below runs only while its
    /// tutorial is still active, so these checks stop running once settings mark the tutorial done.
    /// </summary>
    public static void Update()
    {
        if (HideTutorial)
            return;

        // The pickup hint is requested only while GrabActionHelper finds something grabbable
        // within 18 units of the player. It is requested again on every call while that stays
        // true.
        if (IsTutorialActive(Tutorials.PickupEntity))
        {
            var pickable = GrabActionHelper.TryPlayerGrabActionProximity(Globals.Game.Player, 18f);
            if (pickable != null)
            {
                // There is no attach target, so the hint's position comes only from the viewport
                // offset. This path uses AddImmediateTutorial with the id passed separately, while
                // every other path in this class uses AddTutorial.
                NewTutorialManager.AddImmediateTutorial(Tutorials.PickupEntity,
                    new TutorialDisplayData
                    {
                        Tutorial = Tutorials.PickupEntity,
                        AttachTarget = null,
                        ViewPortPercentageOffset = new Vector2(0, 0.1f),
                    }
                );
                // Pressing grab while a target is in range finishes the tutorial here. The
                // player-grabbed-something callback finishes it too, so either route completes it.
                if (Keybinds.Grab.Pressed())
                {
                    NewTutorialManager.FinishTutorial(Tutorials.PickupEntity);
                }
            }
        }
        
        if (IsTutorialActive(Tutorials.Dash))
        {
            // Once RunningTimer goes above 5, AddTutorial is called again on every Update until
            // the Dash tutorial is recorded as done. Finishing it is left to the player-dashed
            // callback.
            if (Globals.Game.PlayerController.RunningTimer > 5)
            {
                NewTutorialManager.AddTutorial(new TutorialDisplayData
                    {
                        Tutorial = Tutorials.Dash,
                        AttachTarget = null,
                        ViewPortPercentageOffset = new Vector2(0, 0.1f),
                        PreferCenterWindow = true,
                    }
                );
            }
        }
    }

    #region Callbacks
 
    /// <summary>
    /// These handlers are private and are never called from this class. The EventBus attribute
    /// binds each one to the named event on "client-bus". The string argument carries whatever the
    /// event sends, and most handlers ignore it.
    /// </summary>
    [EventBus("world-item-looted", true, "client-bus")]
    private static void Tutorial_ItemLooted(string itemId)
    {
        // Every looted item requests the inventory tutorial. itemId is not used to filter which
        // loot triggers it.
        NewTutorialManager.AddTutorial(new TutorialDisplayData
        {
            Tutorial = Tutorials.Inventory,
            ViewPortPercentageOffset = new Vector2(0, 0.1f),
            PreferCenterWindow = true,
        });
    }

    [EventBus("player-dashed", true, "client-bus")]
    private static void Tutorial_PlayerDashed(string args)
    {
        NewTutorialManager.FinishTutorial(Tutorials.Dash);
    }

    [EventBus("player-grabbed-something", true, "client-bus")]
    private static void Tutorial_PlayerCharacterGrabbedSomething(string args)
    {
        NewTutorialManager.FinishTutorial(Tutorials.PickupEntity);
    }

    [EventBus("player-character-loaded", true, "client-bus")]
    private static void Tutorial_PlayerCharacterLoaded(string args)
    {
        // Loading a character queues the introduction with input blocked. It then marks
        // FirstSetOfTools and ChopWood as done, so IsTutorialActive reports them inactive from
        // then on.
        NewTutorialManager.AddTutorial(new TutorialDisplayData
        {
            Tutorial = Tutorials.Introduction,
            TutorialWindowBlockInput = true,
        });

        UserSettings.GameUserSettings.TutorialUserSettings.SetTutorialDone(Tutorials.FirstSetOfTools);
        UserSettings.GameUserSettings.TutorialUserSettings.SetTutorialDone(Tutorials.ChopWood);
    }

    [EventBus("ui-inventory-opened", true, "client-bus")]
    private static void Tutorial_InventoryOpened(string args)
    {
    }

    [EventBus("ui-construction-ui-opened", true, "client-bus")]
    private static void Tutorial_ConstructionUiOpened(string args)
    {
        // Opening the construction UI requests its tutorial, with input blocked, every time this
        // event fires. Nothing here checks whether the tutorial is already done.
        NewTutorialManager.AddTutorial(new TutorialDisplayData
        {
            Tutorial = Tutorials.ConstructionUi,
            TutorialWindowBlockInput = true,
        });
    }

    [EventBus("ui-inventory-item-picked-up", true, "client-bus")]
    private static void Tutorial_InventoryItemPickedUp(string args)
    {
        // Each inventory action below finishes its matching tutorial. Once that tutorial is done,
        // AddTutorialItemTooltip stops adding the hint for it.
        NewTutorialManager.FinishTutorial(Tutorials.PickupItem);
    }

    [EventBus("ui-inventory-split-stack-opened", true, "client-bus")]
    private static void Tutorial_SplitStackWindowOpened(string args)
    {
        NewTutorialManager.FinishTutorial(Tutorials.SplitStack);
    }

    [EventBus("ui-inventory-item-quick-use", true, "client-bus")]
    private static void Tutorial_InventoryItemUse(string args)
    {
        NewTutorialManager.FinishTutorial(Tutorials.QuickUseItem);
    }

    [EventBus("ui-inventory-item-quick-equip", true, "client-bus")]
    private static void Tutorial_InventoryItemQuickEquip(string args)
    {
        NewTutorialManager.FinishTutorial(Tutorials.QuickEquipItem);
    }

    [EventBus("client-tree-fell", true, "client-bus")]
    private static void Tutorial_ClientTreeFell(string args)
    {
    }

    [EventBus("furniture-placed", true, "client-bus")]
    private static void Tutorial_FurniturePlaced(string args)
    {
        // Placing furniture shows the furniture-mode tutorial as a notification window, not
        // through AddTutorial.
        NewTutorialManager.NotificationWindowTutorial(Tutorials.FurnitureMode);
    }

    [EventBus("player-built-construction", true, "client-bus")]
    private static void Tutorial_PlayerBuiltConstruction(string constructionId)
    {
        // Construction ids are matched exactly, so each id that is listed maps to one notification
        // tutorial. The three blacksmith levels share SmeltingOres, while the town core, altar,
        // leatherworker and lumber yard match only their ":0" ids.
        switch (constructionId)
        {
            case "bucket:wood":
                NewTutorialManager.NotificationWindowTutorial(Tutorials.Buckets);
                break;
            case "blacksmith:0":
            case "blacksmith:1":
            case "blacksmith:2":
                NewTutorialManager.NotificationWindowTutorial(Tutorials.SmeltingOres);
                break;
            case "town_core:0":
                NewTutorialManager.NotificationWindowTutorial(Tutorials.Town);
                break;
            case "altar:0":
                NewTutorialManager.NotificationWindowTutorial(Tutorials.Altar);
                break;
            case "leatherworker:0":
                NewTutorialManager.NotificationWindowTutorial(Tutorials.CraftingJobs);
                break;
            case "lumber_yard:0":
                NewTutorialManager.NotificationWindowTutorial(Tutorials.GatheringJobs);
                break;
            default:
                // Any other id shows the upgrades tutorial only while it is not done and only for
                // a Production-type construction. The done check comes first, so once the tutorial
                // is done the && skips the database lookup.
                if (
                    !UserSettings.GameUserSettings.TutorialUserSettings.IsTutorialDone(
                        Tutorials.ConstructionUpgradesUi
                    )
                    &&
                    ConstructionDataBase.GetConstructionOrMissing(constructionId).Type
                    == Shared.Models.Construction.ConstructionType.Production
                )
                {
                    NewTutorialManager.NotificationWindowTutorial(Tutorials.ConstructionUpgradesUi);
                }

                break;
        }
    }

    [EventBus("quest-completed", true, "client-bus")]
    private static void Tutorial_QuestCompleted(string questId)
    {
        // Quest ids are matched exactly, and quests that are not listed do nothing. Citizens and
        // BaseTutorialComplete are queued centred, with input blocked.
        switch (questId)
        {
            case "minerva:tier:1":
                NewTutorialManager.NotificationWindowTutorial(Tutorials.WorldTiers);
                break;
            case "create_town_core":
                var context = new TutorialDisplayData
                {
                    Tutorial = Tutorials.Citizens,
                    PreferCenterWindow = true,
                    TutorialWindowBlockInput = true,
                };
                NewTutorialManager.AddTutorial(context);
                break;
            case "interact_with_citizen":
                var contextComplete = new TutorialDisplayData
                {
                    Tutorial = Tutorials.BaseTutorialComplete,
                    PreferCenterWindow = true,
                    TutorialWindowBlockInput = true,
                };
                NewTutorialManager.AddTutorial(contextComplete);
                break;
            case "minerva:tier:3":
                // Only this case removes its tutorial from ExploredTutorialSteps, and it does so
                // before queuing the same tutorial with input blocked.
                UserSettings.GameUserSettings.TutorialUserSettings.ExploredTutorialSteps.Remove(
                    Tutorials.EarlyAccessMainQuestlineComplete
                );
                var contextComplete2 = new TutorialDisplayData
                {
                    Tutorial = Tutorials.EarlyAccessMainQuestlineComplete,
                    TutorialWindowBlockInput = true,
                };
                NewTutorialManager.AddTutorial(contextComplete2);
                break;
        }
    }

    #endregion Callbacks


    /// <summary>
    /// Adds at most one grid of hint rows to elementList. Only the PlayerInventory context adds
    /// anything; the other known contexts return, and unknown values throw.
    /// </summary>
    public static void AddTutorialItemTooltip(
        List<CandideUiElement> elementList,
        ItemData itemData,
        int? stackSize,
        ItemTutorialContext context
    )
    {
        if (HideTutorial)
            return;

        switch (context)
        {
            case ItemTutorialContext.None:
                return;
            case ItemTutorialContext.PlayerEquipment:
                return;
            case ItemTutorialContext.PlayerInventory:
            {
                // If none of the four inventory tutorials is active, nothing is added. If any is
                // active, the grid is still added even when no hint qualifies. For example, if
                // only SplitStack is active and stackSize is 1, an empty grid is added.
                if (
                    !IsTutorialActive(Tutorials.PickupItem)
                    && !IsTutorialActive(Tutorials.QuickEquipItem)
                    && !IsTutorialActive(Tutorials.QuickUseItem)
                    && !IsTutorialActive(Tutorials.SplitStack)
                )
                    return;

                // ReSharper disable once UseCollectionExpression
                var hints = new List<CandideUiElement>();

                // The pickup hint does not depend on the item, so it appears on every inventory
                // tooltip while PickupItem is active.
                if (IsTutorialActive(Tutorials.PickupItem))
                {
                    var element = TutorialsDefinitions.CreateElementTuple(
                        new CandideTextLabel
                        {
                            StringId = (StringId)"Tutorial_6_Content",
                            VerticalAlignment = VerticalAlignment.Center,
                            TextStyle = CandideTextStyle.MainBold,
                        },
                        new CandideKeybindDisplay(Keybinds.UiPrimary)
                        {
                            Margin = new CandideThickness(6, 0, 0, 0),
                        }
                    );
                    hints.Add(element);
                }

                // Usable is checked first, so an item that is both usable and equippable only ever
                // gets the quick-use hint. Both hints show the UiSecondary key.
                if (itemData.Usable != null)
                {
                    if (IsTutorialActive(Tutorials.QuickUseItem))
                    {
                        var element = TutorialsDefinitions.CreateElementTuple(
                            new CandideTextLabel
                            {
                                Margin = new CandideThickness(6, 0, 0, 0),
                                StringId = (StringId)"Tutorial_7_Content",
                                VerticalAlignment = VerticalAlignment.Center,
                                TextStyle = CandideTextStyle.MainBold,
                            },
                            new CandideKeybindDisplay(Keybinds.UiSecondary) { Margin = new CandideThickness(6, 0, 0, 0) }
                        );
                        hints.Add(element);
                    }
                }
                else if (itemData.Equippable != null)
                {
                    if (IsTutorialActive(Tutorials.QuickEquipItem))
                    {
                        var element = TutorialsDefinitions.CreateElementTuple(
                            new CandideTextLabel
                            {
                                Margin = new CandideThickness(6, 0, 0, 0),
                                StringId = (StringId)"Tutorial_8_Content",
                                VerticalAlignment = VerticalAlignment.Center,
                                TextStyle = CandideTextStyle.MainBold,
                            },
                            new CandideKeybindDisplay(Keybinds.UiSecondary) { Margin = new CandideThickness(6, 0, 0, 0) }
                        );
                        hints.Add(element);
                    }
                }

                // The split hint needs a stackable item (MaxStackSize > 0), a stack of more than
                // one, and controller input off. A null stackSize fails the `is > 1` pattern.
                if (itemData.MaxStackSize > 0)
                {
                    if (stackSize is > 1 && IsTutorialActive(Tutorials.SplitStack) && !CandideUiSystem.ControllerEnabled)
                    {
                        // Unlike the other hints, this one is built directly as a centred row of
                        // four parts: the split label, the modifier key, "+", and the primary key.
                        var element = new CalratecHorizontalStackPanel { HorizontalAlignment = HorizontalAlignment.Center };

                        element.AddChild(
                            new CandideTextLabel
                            {
                                Margin = new CandideThickness(6, 0, 0, 0),
                                StringId = (StringId)"Ui_Split",
                                VerticalAlignment = VerticalAlignment.Center,
                                TextStyle = CandideTextStyle.MainBold,
                            });
                        element.AddChild(
                            new CandideKeybindDisplay(Keybinds.SplitItemModifierKey)
                            {
                                Margin = new CandideThickness(6, 0, 6, 0),
                                VerticalAlignment = VerticalAlignment.Center,
                            });
                        element.AddChild(
                            new CandideTextLabel
                            {
                                VerticalAlignment = VerticalAlignment.Center,
                                Text = "+",
                                TextStyle = CandideTextStyle.MainBold,
                            });
                        element.AddChild(
                            new CandideKeybindDisplay(Keybinds.UiPrimary)
                            {
                                Margin = new CandideThickness(6, 0, 0, 0),
                                VerticalAlignment = VerticalAlignment.Center,
                            });

                        hints.Add(element);
                    }
                }

                // The hints fill a two-column grid in order: index 0 goes to column 0 row 0, index
                // 1 to column 1 row 0, and index 2 to column 0 row 1. At most three hints can
                // exist: pickup, one of use or equip, and split.
                var grid = new CandideGrid { HorizontalAlignment = HorizontalAlignment.Right };

                var rowCollumn = 0;
                foreach (var hint in hints)
                {
                    hint.GridColumn = rowCollumn % 2;
                    hint.GridRow = rowCollumn / 2;
                    rowCollumn++;
                    grid.AddChild(hint);
                }

                elementList.Add(grid);
                return;
            }
            case ItemTutorialContext.PlayerCrafting:
                return;
            case ItemTutorialContext.OtherInventory:
                return;
            default:
                // Any enum value not listed above throws, so a newly added context fails loudly
                // here until it gets its own case.
                throw new ArgumentOutOfRangeException(nameof(context), context, null);
        }
    }

    public static void ControllerWasTurnedOn()
    {

    }
}
