/*
 * Opens, closes and switches the player's game windows on the UI desktop, keeping every window
 * reference in static fields that all methods share. Initialize must run first: it hooks
 * resolution changes and calls BuildHud, which fills OverlayWindows with HUD windows that stay
 * open while other windows come and go. Most Show methods follow one order: check that
 * StandardModeManager is active, clear dragged content, call CloseAllNonOverlay, build a new
 * window, show it, then set UiTab. Secondary windows such as storage, processing and crafting also
 * build the inventory UI through CreatePlayerCharacterUi, and can close it again through
 * CloseSecondaryWindow. SetUiTab maps each tab to one of these Show methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.ChatWindow;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Hotbar;
using Calratec.CalratecUI.JobUiNew;
using Calratec.CandideUI.ObjectivesUi;
using Calratec.CalratecUI.ObjectivesUi;
using Calratec.CandideUI.ProximityWindows;
using Calratec.CandideUI.SkillsAndFavourUi;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.TownOverview;
using Calratec.CandideUI.TownReport;
using Calratec.CandideUI.Tutorial;
using Calratec.CalratecUI.Tutorial;
using Calratec.CalratecUI.TradingPost;
using Calratec.CalratecUI.TradingPost.Contexts;
using Calratec.CandideUI.Windows;
using Calratec.CalratecUI.Windows;
using Calratec.CandideUI.WorshipUi.Altar;
using Calratec.CandideUI.WorldOverview;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.Input;
using Calratec.PlayerMode;
using Calratec.PlayerMode.Furniture;
using Calratec.Sound;
using Calratec.UISystems.Notification;
using Calratec.UserSettings;
using Calratec.World;
using ObteRa.MessageModels.Towns;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Shared;
using Shared.Entity;
using Shared.Models.Citizens;
using Shared.Models.Quests.Objectives;

namespace Calratec.CandideUI;

/// <summary>
/// All state is static and shared by the whole game. Each Show call builds a fresh window and
/// overwrites its field, so a field holds the most recent window, which may already be closed.
/// </summary>
public static class PlayerUi
    {
        /// <summary>
        /// Set true only by CreatePlayerCharacterUi and cleared by CloseAllNonOverlay and BuildHud.
        /// The secondary-window methods read it to decide whether they must build the inventory UI
        /// next to themselves.
        /// </summary>
        public static bool IsShowingPlayerUi;
        public static EquipmentWindow EquipmentWindow;
        /// <summary>
        /// True when OpenInventory built the inventory UI. When the inventory key is pressed while
        /// a storage or processing window is open, OpenInventory closes the whole UI only if this
        /// is false, meaning the secondary window brought the inventory up.
        /// </summary>
        public static bool UiOpenedManually;

        public static NewJobWindow JobWindow;
        public static CandideObjectivesWindow ObjectivesWindow;
        public static TownReportWindow TownReportWindow;
        public static TutorialJournalWindow TutorialJournalWindow;
        public static SkillsAndFavourWindow SkillsAndFavourWindow;
        public static CandideAltarWindow AltarWindow;
        /// <summary>
        /// Typed as the base window because it holds either the controller or the mouse variant of
        /// the stats window.
        /// </summary>
        public static CandideWindow StatsWindow;
        public static TownOverviewWindow TownOverviewWindow;
        public static TradingPostWindow TradingPostWindow;
        public static DialogueWindow DialogueWindow;
        public static PlayerInventoryWindow InventoryWindow;
        public static CitizenGiftWindow GiftWindow;

        /// <summary>
        /// Holds either TopPanelWindow or TopPanelWindowConsole; EnsureTopBarVisible swaps them
        /// when the input mode changes.
        /// </summary>
        public static CandideWindow TopBarWindow;
        /// <summary>
        /// The tab opened last. SetUiTab compares a request against it to skip reopening the same
        /// tab.
        /// </summary>
        public static PlayerUiTab UiTab = PlayerUiTab.Inventory;
        public static WorldOverviewWindow WorldOverviewWindow;


        /// <summary>
        /// A null window counts as not visible, so this is false until a job or dialogue window has
        /// actually been shown. ShowDialogueWindow refuses to open while it is true.
        /// </summary>
        public static bool DisallowMoreInteractions => JobWindow?.Visible == true || DialogueWindow?.Visible == true;

        /// <summary>
        /// Opens the world map full screen on the standard desktop and marks the Map tab.
        /// </summary>
        public static void ShowWorldMap()
        {
            // With no world or no map loaded the call does nothing and gives no warning.
            if (ExteriorWorldHandler.World == null || ExteriorWorldHandler.WorldMap == null)
            {
                return;
            }

            // Unlike the world check above, a wrong mode manager is reported through a warning.
            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We are not in the StandardModeManager. Not opening the WorldOverviewWindow, sorry.");
                return;
            }

            // skipTopBar is true, so the top bar survives and no close sound plays while switching
            // to the map.
            CloseAllNonOverlay(StandardModeManager.Instance.CandideDesktop, true);

            // Stretch on both axes makes the map fill the desktop, and DragDirection.None keeps it
            // from being moved.
            WorldOverviewWindow = new WorldOverviewWindow
            {
                HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, DragDirection = DragDirection.None
            };
            WorldOverviewWindow.Show(StandardModeManager.Instance.CandideDesktop);
            // Called after the map is shown so the top bar is asked to come to the front over the
            // full-screen map.
            EnsureTopBarVisible(StandardModeManager.Instance.CandideDesktop);

            UiTab = PlayerUiTab.Map;
            SoundPlayer.PlayEventOneShot("event:/interface/open_map");
        }

        /// <summary>
        /// Shows the stats window in one of two layouts: on its own for a controller, or next to
        /// the inventory and equipment for a mouse.
        /// </summary>
        public static void ShowStatsWindow()
        {
            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We are not in the StandardModeManager. Not opening the StatsWindow, sorry.");
                return;
            }

            // If the player is already in the player stats window, return.
            if (StatsWindow?.Visible == true)
            {
                // A visible stats window on a different desktop is closed and rebuilt on the
                // current one. On the same desktop the call stops here.
                if (Globals.Game.ModeManager.CandideDesktop != StatsWindow.Desktop)
                {
                    StatsWindow.Close();
                }
                else
                {
                    return;
                }
            }


            // In controller mode the console stats window replaces every other non-overlay window
            // except the top bar.
            if (CandideUiSystem.ControllerEnabled)
            {
                StatsWindow = new StatsDetailsWindow_Console()
                {
                    HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center
                };

                CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop, true);
                StatsWindow.Show(Globals.Game.ModeManager.CandideDesktop);
                EnsureTopBarVisible(Globals.Game.ModeManager.CandideDesktop);
            }
            else
            {
                // The window object is created before CreatePlayerCharacterUi but shown after it,
                // because that call runs CloseAllNonOverlay and would close a stats window that
                // was already on the desktop.
                StatsWindow = new StatsDetailsWindow
                {
                    HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center
                };

                // When the inventory UI is already up, nothing is closed and the stats window is
                // simply added beside it.
                if (!IsShowingPlayerUi)
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/open_window");
                    CreatePlayerCharacterUi(Globals.Game.ModeManager.CandideDesktop);
                }

                // Show the StatsWindow.
                StatsWindow.Show(Globals.Game.ModeManager.CandideDesktop);
            }


            // Set the UI tab.
            UiTab = PlayerUiTab.InventoryAndStats;
        }

        /// <summary>
        /// Must run before the other methods use this desktop. The handler assignment replaces any
        /// handler set earlier.
        /// </summary>
        public static void Initialize(CandideDesktop desktop)
        {
            desktop.ResolutionChangedHandle = DesktopOnResolutionChanged;
            BuildHud(desktop);
        }

        /// <summary>
        /// On a resolution change the objectives window, tutorial journal and top bar are closed
        /// and their fields nulled, so later calls build new ones sized for the new resolution. For
        /// example, EnsureTopBarVisible creates a new top bar when its field is null. BuildHud then
        /// closes everything else.
        /// </summary>
        private static void DesktopOnResolutionChanged(CandideDesktop desktop)
        {
            ObjectivesWindow?.Close();
            ObjectivesWindow = null;

            TutorialJournalWindow?.Close();
            TutorialJournalWindow = null;

            TopBarWindow?.Close();
            TopBarWindow = null;

            BuildHud(desktop);
        }

        /// <summary>
        /// Resets both UI flags and empties OverlayWindows before closing every window, so no
        /// window from the previous build is treated as an overlay afterwards.
        /// </summary>
        private static void BuildHud(CandideDesktop desktop)
        {
            IsShowingPlayerUi = false;
            UiOpenedManually = false;
            OverlayWindows.Clear();
            desktop.CloseAll();

            // In creator mode the desktop is left empty and OverlayWindows stays empty, so a later
            // CloseAllNonOverlay spares only tutorial windows, the tooltip and, if asked, the top
            // bar.
            if (Globals.CreatorMode)
            {
                return;
            }

            // Tracking Quest Window
            QuestDisplayTrackingWindow = new QuestDisplayTrackingWindow(graphics: WindowGraphics.None)
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Padding = new CandideThickness(10),
                Left_Pixels = 10,
                IsHud = true
            };
            // The quest tracker is added to the overlays in every non-creator build, even when
            // DisableGui is set.
            OverlayWindows.Add(QuestDisplayTrackingWindow);

            // Chat Window
            ChatWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new CandideChatWindow(graphics: WindowGraphics.None)
            {
                MouseSettingsId = "CandideChatWindow",
            }, CandideWindowDefaultPositioning.ChatWindow);

            // Health Bar
            AuraWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new AuraWindow(graphics: WindowGraphics.None)
            {
                MouseSettingsId = "AuraWindow",
            }, CandideWindowDefaultPositioning.HealthBar);

            // HUD Hotbar for items.
            HotBarWindow = new HotBarWindow(PlayerGameState.HotBar);

            HudDisplay = new ControllerHudDisplay()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Bottom
            };
            // The chat window is an overlay in every case. The three windows below are added only
            // when the GUI is enabled.
            OverlayWindows.Add(ChatWindow);

            // With DisableGui set, the aura window, hotbar and HUD display are still created and
            // stored in their fields but are never shown.
            if (!Globals.DisableGui)
            {
                OverlayWindows.Add(AuraWindow);
                OverlayWindows.Add(HotBarWindow);
                OverlayWindows.Add(HudDisplay);
            }

            // Windows are shown in the order they were added: quest tracker, chat, then aura,
            // hotbar and HUD display.
            foreach (CandideWindow window in OverlayWindows)
            {
                window.Show(desktop);
            }
        }

        /// <summary>
        /// openInventoryPressed is true for the inventory key and false when SetUiTab calls in.
        /// With a storage or processing window open, the key closes it instead of opening the
        /// inventory.
        /// </summary>
        public static void OpenInventory(CandideDesktop desktop, bool openInventoryPressed = true)
        {
            // A dead or removed local player gets no inventory.
            if (Globals.IsLocalPlayerDeadOrRemoved)
            {
                return;
            }

            var inventoryAlreadyOpened = false;
            if (SecondaryInventoryWindow is {IsOpen: true} ||
                ItemProcessingWindow is {IsOpen: true})
            {
                inventoryAlreadyOpened = true;
                // Key press with a secondary window open: that window closes. The inventory closes
                // with it only when the secondary window opened it, that is, when UiOpenedManually
                // is false.
                if (openInventoryPressed)
                {
                    SecondaryInventoryWindow?.Close();
                    ItemProcessingWindow?.Close();

                    if (IsShowingPlayerUi && !UiOpenedManually)
                    {
                        CloseAllNonOverlay(desktop);
                    }

                    return;
                }

                // Tab request with a secondary window open and no inventory shown: the inventory
                // UI is built and marked as opened manually. CreatePlayerCharacterUi closes the
                // secondary window as part of this.
                if (!IsShowingPlayerUi)
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/open_window");
                    CreatePlayerCharacterUi(desktop);
                    UiOpenedManually = true;
                    return;
                }
            }

            // Every other path closes all non-overlay windows, including an inventory already
            // shown, so the inventory below is always rebuilt from scratch.
            CloseAllNonOverlay(desktop);

            if (!inventoryAlreadyOpened || !openInventoryPressed)
            {
                SoundPlayer.PlayEventOneShot("event:/interface/open_window");
                CreatePlayerCharacterUi(desktop);
                UiOpenedManually = true;
            }

            // The inventory-open sound plays in addition to the open_window sound played above.
            UiTab = PlayerUiTab.Inventory;
            SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_open");
        }

        /// <summary>
        /// Closes every desktop window except tutorial windows, the shared tooltip and the HUD
        /// overlays. It returns whether anything was closed, and it always clears both UI flags.
        /// </summary>
        public static bool CloseAllNonOverlay(CandideDesktop desktop, bool skipTopBar = false)
        {
            // While the close key is held and the gift window is visible, only the gift and
            // inventory windows close. The method returns true here without touching other windows
            // or resetting the flags.
            if (Keybinds.UiClose.Pressed())
            {
                if ((GiftWindow?.Visible) == true)
                {
                    GiftWindow.Close();
                    InventoryWindow.Close();
                    return true;
                }
            }

            var closedAny = false;
            // Windows are first collected into a separate list, so the desktop's child collection
            // is not changed while it is being enumerated.
            var toBeClosed = new List<CandideUiElement>();
            foreach (var windowToClose in desktop.ChildrenEnumerable)
            {
                if (!(windowToClose is SmallTutorialWindow || windowToClose is TutorialWindow)
                    && windowToClose != CandideTooltipWindow.Instance
                    && !OverlayWindows.Contains(windowToClose))
                {
                    // The top bar is spared only when skipTopBar is set, and only if it is a
                    // TopPanelWindow.
                    if (!skipTopBar || windowToClose is not TopPanelWindow)
                    {
                        toBeClosed.Add(windowToClose);
                    }
                }
            }

            if (toBeClosed.Count > 0)
            {
                closedAny = true;

                foreach (var candideWindow in toBeClosed)
                {
                    ((CandideWindow) candideWindow).Close();
                }

                // Callers that switch between full-screen tabs pass skipTopBar = true, so no close
                // sound plays during the switch.
                if (!skipTopBar)
                {
                    SoundPlayer.PlayEventOneShot("event:/interface/close_window");
                }
            }

            // Both flags are cleared even when nothing was closed.
            IsShowingPlayerUi = false;
            UiOpenedManually = false;

            return closedAny;
        }

        /// <summary>
        /// Clears the desktop and then shows the player's inventory. With a controller only the
        /// inventory window appears; with a mouse the inventory is shown first and the equipment
        /// window after it. Both mouse windows take their positions from the saved mouse UI
        /// settings.
        /// </summary>
        private static void CreatePlayerCharacterUi(CandideDesktop desktop)
        {
            CloseAllNonOverlay(desktop);

            if (CandideUiSystem.ControllerEnabled)
            {
                InventoryWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new PlayerInventoryWindow(true, true)
                {
                    MouseSettingsId = "PlayerInventoryWindow"
                }, CandideWindowDefaultPositioning.Inventory);
                InventoryWindow.Show(desktop);
            }
            else
            {
                EquipmentWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new EquipmentWindow
                {
                    MouseSettingsId = "EquipmentWindow"
                }, CandideWindowDefaultPositioning.Equipment);
                InventoryWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new PlayerInventoryWindow(true, true)
                {
                    MouseSettingsId = "PlayerInventoryWindow"
                }, CandideWindowDefaultPositioning.Inventory);

                InventoryWindow.Show(desktop);
                EquipmentWindow.Show(desktop);
            }

            // The top bar always appears with the inventory UI.
            EnsureTopBarVisible(desktop);

            IsShowingPlayerUi = true;

            // Other systems receive "ui-inventory-opened" with an empty payload each time the
            // inventory UI is built. Callers set UiOpenedManually themselves where it applies.
            Globals.Game.ClientEventBusManager.SendEvent("ui-inventory-opened", string.Empty, true);
        }

        /// <summary>
        /// Makes sure a top bar that matches the current input mode is on the desktop and asked to
        /// come to the front.
        /// </summary>
        public static void EnsureTopBarVisible(CandideDesktop desktop)
        {
            if (CandideUiSystem.ControllerEnabled)
            {
                // In controller mode a missing top bar, or a mouse-style one left from before, is
                // closed and replaced by the console version.
                if (TopBarWindow == null || TopBarWindow is TopPanelWindow)
                {
                    TopBarWindow?.Close();
                    TopBarWindow = new TopPanelWindowConsole(desktop)
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Top,
                        RequestBringToFront = true
                    };
                }
            }
            else
            {
                // The mouse branch mirrors this: a missing or console top bar is replaced by
                // TopPanelWindow.
                if (TopBarWindow == null || TopBarWindow is TopPanelWindowConsole)
                {
                    TopBarWindow?.Close();
                    TopBarWindow = new TopPanelWindow(desktop)
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Top,
                        RequestBringToFront = true
                    };
                }
            }

            // By this point both branches guarantee a top bar exists. A visible one is only asked
            // to come to the front; otherwise it is shown.
            if (TopBarWindow?.Visible == true)
            {
                TopBarWindow.RequestBringToFront = true;
            }
            else
            {
                TopBarWindow.Show(desktop);
            }
        }

        /// <summary>
        /// Attached to a secondary window's Closed event when that window built the inventory UI.
        /// If another storage, processing or crafting window is still visible, the inventory stays;
        /// otherwise every non-overlay window closes with it.
        /// </summary>
        private static void CloseSecondaryWindow()
        {
            if (ItemProcessingWindow?.Visible == true || SecondaryCraftingWindow?.Visible == true || SecondaryInventoryWindow?.Visible == true)
            {
                return;
            }

            CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop);
        }
    
        /// <summary>
        /// Opens a storage inventory, or a gravestone inventory when gravestoneUi is set, tied to
        /// an entity and a close distance. It is the only secondary window still open afterwards.
        /// </summary>
        public static void ShowItemStorage(Guid inventoryId, EntityWrapper attachedEntity = null, float closeDistance = 0, int inventoryColumnCount = 5,
            bool gravestoneUi = false, bool overrideAlreadyOpened = true, bool placedByPlayer = false)
        {
            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We are not in the StandardModeManager. Not opening the SecondaryInventoryWindow, sorry.");
                return;
            }

            // If the player is already in a secondary inventory, close it first and then open the new one.
            if (SecondaryInventoryWindow is { IsOpen: true })
            {
                // An open storage window on another desktop is always replaced. On the current
                // desktop it is replaced only when overrideAlreadyOpened is true, which is the
                // default; otherwise the existing window stays and the call ends.
                if (Globals.Game.ModeManager.CandideDesktop != SecondaryInventoryWindow.Desktop || overrideAlreadyOpened)
                {
                    SecondaryInventoryWindow.Close();
                }
                else
                {
                    return;
                }
            }

            // Both variants share one field and one set of saved settings, and both use
            // inventoryColumnCount, which defaults to 5.
            if (gravestoneUi)
            {
                SecondaryInventoryWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new GravestoneInventoryWindow(WindowGraphics.Standard, inventoryColumnCount)
                {
                    MouseSettingsId = "SecondaryInventoryWindow",
                }, CandideWindowDefaultPositioning.SecondaryInventory);
            }
            else
            {
                SecondaryInventoryWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new InventoryWindow(inventoryColumnCount)
                {
                    MouseSettingsId = "SecondaryInventoryWindow",
                }, CandideWindowDefaultPositioning.SecondaryInventory);
            }

            // If the inventory UI is not shown, it is built before the new window is shown, so its
            // CloseAllNonOverlay cannot close the new window. Closing the storage then also closes
            // that inventory. When the inventory was already open, no hook is added and it stays
            // after the storage closes.
            if (Globals.Game.ModeManager == StandardModeManager.Instance && !IsShowingPlayerUi)
            {
                SoundPlayer.PlayEventOneShot("event:/interface/open_window");
                CreatePlayerCharacterUi(Globals.Game.ModeManager.CandideDesktop);

                SecondaryInventoryWindow.Closed += (sender, args) =>
                {
                    CloseSecondaryWindow();
                };
            }

            // These properties are set before Show. AttachedArea is cleared because this window
            // follows an entity rather than an area.
            SecondaryInventoryWindow.AttachedArea = null;
            SecondaryInventoryWindow.CloseDistance = closeDistance;
            SecondaryInventoryWindow.AttachedEntity = attachedEntity;
            SecondaryInventoryWindow.InventoryId = inventoryId;

            // Only player-placed storage can be renamed.
            SecondaryInventoryWindow.CanRenameInventory = placedByPlayer;
            SecondaryInventoryWindow.Show(Globals.Game.ModeManager.CandideDesktop);

            // The other secondary windows are closed after this one is shown, so at most one
            // secondary window stays open.
            ItemProcessingWindow?.Close();
            SecondaryCraftingWindow?.Close();

            UiTab = PlayerUiTab.Inventory;

            // The ChestOpen objective is reported only when the attached entity's base GUID equals
            // the fixed GUID parsed here.
            if (attachedEntity != null && attachedEntity.BaseGuid == Guid.Parse("9a331e84-de3b-426f-94b8-456140e8ea3a"))
            {
                QuestsService.SendPlayerObjectiveInteractionType(PlayerObjectiveInteractionType.ChestOpen);
            }
        }

        /// <summary>
        /// Opens a processing window with an optional storage inventory, an output inventory and a
        /// progress callback. It follows the same pattern as ShowItemStorage.
        /// </summary>
        public static void ShowItemProcessing(Guid? storageInventoryId, Guid outputInventoryId, Func<float> getProgressFunc, EntityWrapper attachedEntity = null, float closeDistance = 0)
        {
            // The old processing window is closed before the mode check, so a call in the wrong
            // mode still closes it and opens nothing.
            ItemProcessingWindow?.Close();

            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We are not in the StandardModeManager. Not opening the ItemProcessingWindow, sorry.");
                return;
            }

            ItemProcessingWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new ItemProcessingWindow(graphics: WindowGraphics.Standard, getProgress: getProgressFunc)
            {
                MouseSettingsId = "ItemProcessingWindow",
            }, CandideWindowDefaultPositioning.SecondaryInventory);

            // As in ShowItemStorage, the inventory UI is built before Show, and the close hook is
            // added only when this call created that UI.
            if (Globals.Game.ModeManager == StandardModeManager.Instance && !IsShowingPlayerUi)
            {
                SoundPlayer.PlayEventOneShot("event:/interface/open_window");
                CreatePlayerCharacterUi(Globals.Game.ModeManager.CandideDesktop);

                ItemProcessingWindow.Closed += (sender, args) =>
                {
                    CloseSecondaryWindow();
                };
            }

            ItemProcessingWindow.AttachedArea = null;
            ItemProcessingWindow.CloseDistance = closeDistance;
            ItemProcessingWindow.AttachedEntity = attachedEntity;
            ItemProcessingWindow.StorageInventoryId = storageInventoryId;
            ItemProcessingWindow.OutputInventoryId = outputInventoryId;
            ItemProcessingWindow.Show(Globals.Game.ModeManager.CandideDesktop);

            SecondaryCraftingWindow?.Close();
            SecondaryInventoryWindow?.Close();
            UiTab = PlayerUiTab.Inventory;
        }

        /// <summary>
        /// Returns false, so the caller skips its follow-up work, when a job window is already
        /// visible or the wrong mode is active.
        /// </summary>
        private static bool ShowJob(Guid jobId)
        {
            if (JobWindow?.Visible == true)
            {
                return false;
            }

            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We're not in the StandardModeManager. Not opening the Job window, sorry.");
                return false;
            }

            // The open sound plays before CloseAllNonOverlay, which can add a close sound when it
            // closes other windows.
            SoundPlayer.PlayEventOneShot("event:/interface/open_window");
            CandideExtendedInteractionsHandler.ResetDraggedContent();
            CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop);
            JobWindow = new NewJobWindow(jobId)
            {
                HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center
            };
            // The job window plays its own close sound because it can close without going through
            // CloseAllNonOverlay.
            JobWindow.Closed += (_, _) =>
            {
                SoundPlayer.PlayEventOneShot("event:/interface/close_window");
            };

            JobWindow.Show(Globals.Game.ModeManager.CandideDesktop);

            return true;
        }

        /// <summary>
        /// Returns false if an altar window is open, the mode is wrong, the building is unknown, or
        /// the building has no town or an unknown town. Only after all these checks are other
        /// windows closed.
        /// </summary>
        private static bool ShowAltar(Guid buildingId)
        {
            if (AltarWindow?.IsOpen == true)
            {
                return false;
            }

            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We're not in the StandardModeManager. Not opening the Altar window, sorry.");
                return false;
            }

            if (!GameState.TryGetBuilding(buildingId, out var prestigeBuildingModel))
            {
                return false;
            }

            if (!prestigeBuildingModel.Model.TownId.HasValue || !GameState.TryGetTown(prestigeBuildingModel.Model.TownId.Value, out var townModel))
            {
                return false;
            }

            CandideExtendedInteractionsHandler.ResetDraggedContent();
            CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop);

            // Worked example: a viewport height of 1080 with output scale 2 and UI scale 1 gives
            // 540. That is at most 576, so the window is centred with Top_Pixels max(540 − 540, 0)
            // = 0. A height of 1080 at scale 1 gives 1080, so the window is aligned top-left with
            // Top_Pixels 0.
            var viewport = Globals.GraphicsDevice.Viewport;
            var inputOutputHeight = viewport.Height / Globals.InterfaceOutputScale / CandideUiSystem.Scale;
            var shouldCenter = inputOutputHeight <= 576;
            AltarWindow = new CandideAltarWindow(buildingId, townModel)
            {
                Top_Pixels = shouldCenter ? Math.Max((int) (inputOutputHeight - 540), 0) : 0,
                VerticalAlignment = shouldCenter ? VerticalAlignment.Center : VerticalAlignment.Top,
                HorizontalAlignment = shouldCenter ? HorizontalAlignment.Center : HorizontalAlignment.Left,
            };

            // If the measured window is taller than the viewport, it is moved up. For example, a
            // measured height of 1300 against a 1080 viewport gives −(220 / 1.675) ≈ −131.
            var measure = AltarWindow.Measure(Globals.Game.ModeManager.CandideDesktop.Bounds.Size.ToVector2());
            if (measure.Y > Globals.GraphicsDevice.Viewport.Height)
            {
                AltarWindow.Top = -(int) ((measure.Y - Globals.GraphicsDevice.Viewport.Height) / 1.675f);
            }

            AltarWindow.Show(Globals.Game.ModeManager.CandideDesktop);

            // The ReligiousBuildingOpen objective is reported only after the window has been
            // shown.
            QuestsService.SendPlayerObjectiveInteractionType(PlayerObjectiveInteractionType.ReligiousBuildingOpen);

            return true;
        }

        /// <summary>
        /// Unlike the other helpers, the town lookup comes before the mode check and logs a warning
        /// when the town ID is unknown.
        /// </summary>
        private static bool ShowTown(Guid townId)
        {
            if (!GameState.Towns.TryGetValue(townId, out var townModel))
            {
                WarningHelper.Warning($"Failed to find town with ID {townId}");
                return false;
            }

            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We're not in the StandardModeManager. Not opening the Town window, sorry.");
                return false;
            }

            CandideExtendedInteractionsHandler.ResetDraggedContent();
            CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop);

            TownOverviewWindow = new TownOverviewWindow(townModel)
            {
                HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch
            };

            // The TownOverviewCheck objective is sent before the window is shown.
            QuestsService.SendPlayerObjectiveInteractionType(PlayerObjectiveInteractionType.TownOverviewCheck);

            TownOverviewWindow.Show(Globals.Game.ModeManager.CandideDesktop);
            return true;
        }

        /// <summary>
        /// This opens only for a known building whose type is "trading_post" and which belongs to a
        /// known town, which the window shows selected.
        /// </summary>
        private static bool ShowTradingPost(Guid buildingId)
        {
            // An open trading post window blocks a second one, and the call returns false.
            if (TradingPostWindow?.IsOpen == true)
            {
                return false;
            }

            if (!GameState.TryGetBuilding(buildingId, out var buildingModel))
            {
                return false;
            }

            if (buildingModel.Model.BuildingTypeId != "trading_post")
            {
                return false;
            }
        
            if (!buildingModel.Model.TownId.HasValue || !GameState.TryGetTown(buildingModel.Model.TownId.Value, out var townModel))
            {
                return false;
            }

            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We're not in the StandardModeManager. Not opening the Trading post window, sorry.");
                return false;
            }

            CandideExtendedInteractionsHandler.ResetDraggedContent();
            CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop);

            // The window is built without arguments. The town and building reach it only through
            // TradingPostContext, after Show.
            TradingPostWindow = new TradingPostWindow()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch
            };

            TradingPostWindow.Show(Globals.Game.ModeManager.CandideDesktop);
            TradingPostContext.SetSelectedTown(townModel.Model.Id, buildingId);
            return true;
        }

        /// <summary>
        /// Public entry for the job window. The attached area is set only if ShowJob succeeded, and
        /// the building is looked up only to report the leatherworker objective.
        /// </summary>
        public static void ShowJobWindow(Guid jobId, RectangleF attachedArea, Guid buildingId)
        {
            if (!ShowJob(jobId))
            {
                return;
            }

            CandideExtendedInteractionsHandler.ResetDraggedContent();
            JobWindow.AttachedArea = attachedArea;

            // An unknown building ID leaves the job window open and simply skips the objective.
            if (!GameState.TryGetBuilding(buildingId, out var buildingModel))
            {
                return;
            }

            if (buildingModel.Model.BuildingTypeId == "leatherworker")
            {
                QuestsService.SendPlayerObjectiveInteractionType(PlayerObjectiveInteractionType.LeatherWorkshopOpen);
            }
        }

        /// <summary>
        /// Ties the altar window to the entity and close distance only after ShowAltar succeeded,
        /// since ShowAltar builds the window without them.
        /// </summary>
        public static void ShowAltarWindow(EntityWrapper attachedEntity, Guid buildingId, float distance)
        {
            if (!ShowAltar(buildingId))
            {
                return;
            }

            CandideExtendedInteractionsHandler.ResetDraggedContent();
            AltarWindow.AttachedEntity = attachedEntity;
            AltarWindow.CloseDistance = distance;
        }

        /// <summary>
        /// Same pattern as the altar: attaching the entity and distance follows a successful
        /// ShowTown.
        /// </summary>
        public static void ShowTownWindow(Guid townId, EntityWrapper attachedEntity, float distance)
        {
            if (!ShowTown(townId))
            {
                return;
            }

            CandideExtendedInteractionsHandler.ResetDraggedContent();
            TownOverviewWindow.AttachedEntity = attachedEntity;
            TownOverviewWindow.CloseDistance = distance;
        }

        /// <summary>
        /// The attached area is set only when ShowTradingPost returned true; otherwise
        /// TradingPostWindow may be null or an older window.
        /// </summary>
        public static void ShowTradingPostWindow(Guid tradingPostBuildingId, RectangleF attachedArea)
        {
            if (!ShowTradingPost(tradingPostBuildingId))
            {
                return;
            }

            CandideExtendedInteractionsHandler.ResetDraggedContent();
            TradingPostWindow.AttachedArea = attachedArea;
        }

    /// <summary>
    /// targetSelectedQuestId, when given, is passed to the new window.
    /// </summary>
    public static void ShowObjectivesWindow(string targetSelectedQuestId = null)
    {
        if (Globals.Game.ModeManager != StandardModeManager.Instance)
        {
            // Under BigModeManager the call warns and stops. Any other non-standard mode is
            // switched to StandardModeManager first, so this method can change the game mode.
            if (Globals.Game.ModeManager == BigModeManager.Instance)
            {
                WarningHelper.Warning("We're not in the StandardModeManager nor BigModeManager . Not opening the Quest window, sorry.");
                return;
            }
            else
            {
                Globals.Game.SetModeManager(StandardModeManager.Instance);
            }
        }

        CandideExtendedInteractionsHandler.ResetDraggedContent();
        CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop, true);

        ObjectivesWindow = new CandideObjectivesWindow(targetSelectedQuestId)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            ExitButton =
            {
                OnClickAction = () => CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop)
            },
        };

        ObjectivesWindow.Show(Globals.Game.ModeManager.CandideDesktop);
        EnsureTopBarVisible(Globals.Game.ModeManager.CandideDesktop);

        UiTab = PlayerUiTab.Quests;
    }

    /// <summary>
    /// Opens a report of the given type, optionally for one town, as a centred window under the top
    /// bar.
    /// </summary>
    public static void ShowTownReportWindow(TownsReportType type, Guid? targetTownId = null)
    {
        if (Globals.Game.ModeManager != StandardModeManager.Instance)
        {
            WarningHelper.Warning("We're not in the StandardModeManager. Not opening the TownReport window, sorry.");
            return;
        }

        CandideExtendedInteractionsHandler.ResetDraggedContent();
        CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop, true);

        TownReportWindow = new TownReportWindow(type)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            ExitButton =
            {
                OnClickAction = () => CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop)
            },
        };

        // The target type and town are set before Show. A null targetTownId is passed through
        // unchanged.
        TownReportWindow.SetTarget(type, targetTownId);
        TownReportWindow.Show(Globals.Game.ModeManager.CandideDesktop);
        EnsureTopBarVisible(Globals.Game.ModeManager.CandideDesktop);

        UiTab = PlayerUiTab.TownReports;
    }

    /// <summary>
    /// A null tutorial opens the journal without selecting an entry. SetTutorial runs only after
    /// Show.
    /// </summary>
    public static void ShowTutorialJournalWindow(Tutorials? tutorial)
    {
        if (Globals.Game.ModeManager != StandardModeManager.Instance)
        {
            WarningHelper.Warning("We're not in the StandardModeManager. Not opening the Tutorial journal window, sorry.");
            return;
        }

        CandideExtendedInteractionsHandler.ResetDraggedContent();
        CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop, true);

        TutorialJournalWindow = new TutorialJournalWindow()
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            ExitButton =
            {
                OnClickAction = () => CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop)
            },
        };

        TutorialJournalWindow.Show(Globals.Game.ModeManager.CandideDesktop);
        if (tutorial.HasValue)
        {
            TutorialJournalWindow.SetTutorial(tutorial.Value);
        }

        EnsureTopBarVisible(Globals.Game.ModeManager.CandideDesktop);

        UiTab = PlayerUiTab.Tutorials;
    }

        /// <summary>
        /// With openFavours false the top bar is kept and shown. With true, skipTopBar is false, so
        /// the top bar is closed, the close sound can play, and the top bar is not brought back.
        /// </summary>
        public static void ShowSkillsAndFavoursWindow(bool openFavours = false)
        {
            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We're not in the StandardModeManager. Not opening the Skills and Favours window, sorry.");
                return;
            }

            CandideExtendedInteractionsHandler.ResetDraggedContent();
            CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop, !openFavours);

            // The window shows the local player's character, so GameState.LocalPlayer must be set.
            SkillsAndFavourWindow = new SkillsAndFavourWindow(GameState.LocalPlayer.Character.Character, openFavours)
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                ExitButton =
                {
                    OnClickAction = () => CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop)
                },
            };

            SkillsAndFavourWindow.Show(Globals.Game.ModeManager.CandideDesktop);
            if (!openFavours)
            {
                EnsureTopBarVisible(Globals.Game.ModeManager.CandideDesktop);
            }

            UiTab = PlayerUiTab.SkillsAndFavours;
        }

        /// <summary>
        /// Opens a separate favours window. It is kept in a local variable only, so no field refers
        /// to it, and UiTab does not change.
        /// </summary>
        public static void ShowFavoursWindow()
        {
            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We're not in the StandardModeManager. Not opening the Skills and Favours window, sorry.");
                return;
            }

            // The event name is "on-skills-and-favours-opened", sent with a null payload, even
            // though only the favours window opens.
            Globals.Game.ClientEventBusManager.SendEvent("on-skills-and-favours-opened", null, true);

            CloseAllNonOverlay(Globals.Game.ModeManager.CandideDesktop);

            var favoursWindow = new FavoursWindow(GameState.LocalPlayer.Character.Character);
            favoursWindow.Show(Globals.Game.ModeManager.CandideDesktop);
        }

        /// <summary>
        /// Opens a dialogue bottom-centred on the desktop, tied to an entity and a close distance.
        /// It can start at a given node.
        /// </summary>
        public static void ShowDialogueWindow(CandideDialogueContext? dialogueContext, string dialogSubPath, EntityWrapper attachedEntity, float distance, string startingNode = null)
        {
            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We are not in the StandardModeManager. Not opening the DialogueWindow, sorry.");
                return;
            }

            // A visible job or dialogue window blocks a new dialogue, and the call returns without
            // closing anything.
            if (DisallowMoreInteractions)
            {
                return;
            }

            CloseAllNonOverlay(Globals.Game.ModeManager?.CandideDesktop);
            if (DialogueWindow?.Visible == true)
            {
                DialogueWindow.Close();
            }

            // A context, when given, is stored in DialogueManager under a new GUID, and that GUID
            // is passed to StartDialog. Without a context, StartDialog receives null.
            Guid? guid = null;

            if (dialogueContext.HasValue)
            {
                guid = Guid.NewGuid();
                DialogueManager.SetDialogueContext(guid.Value, dialogueContext.Value);
            }

            // The fixed width of 500 and DragDirection.None keep the dialogue box in place at the
            // bottom of the screen.
            DialogueWindow = new DialogueWindow
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Bottom,
                AttachedEntity = attachedEntity,
                CloseDistance = distance,
                DragDirection = DragDirection.None,
                Width = 500,
            };

            DialogueWindow.Show(Globals.Game.ModeManager.CandideDesktop);
            DialogueWindow.StartDialog(guid, dialogSubPath);

            // ForceEnterNode runs after StartDialog so it can jump from the dialog's start to
            // startingNode.
            if (startingNode != null)
            {
                DialogueWindow.ForceEnterNode(startingNode);
            }

            // The Conversation objective counts only for wild or generic citizens.
            if (attachedEntity != null && (attachedEntity.BaseGuid == EntityIds.WildCitizen || attachedEntity.BaseGuid == EntityIds.GenericCitizenBaseId))
            {
                QuestsService.SendPlayerObjectiveInteractionType(PlayerObjectiveInteractionType.Conversation);
            }
        }

        /// <summary>
        /// Opens the crafting window for the listed stations next to the inventory. It follows
        /// ShowItemStorage but has no override flag.
        /// </summary>
        public static void ShowSecondaryCraftingWindow(string[] craftingStations, EntityWrapper attachedEntity, float distance)
        {
            if (Globals.Game.ModeManager != StandardModeManager.Instance)
            {
                WarningHelper.Warning("We are not in the StandardModeManager. Not opening the SecondaryCraftingWindow, sorry.");
                return;
            }

            // If the player already has the SecondaryCraftingWindow open, close it first and then open the new one.
            if (SecondaryCraftingWindow is {IsOpen: true})
            {
                // An open crafting window on the current desktop is kept as is and the call ends,
                // even if craftingStations differs from the stations it shows.
                if (Globals.Game.ModeManager.CandideDesktop != SecondaryCraftingWindow.Desktop)
                {
                    SecondaryCraftingWindow.Close();
                }
                else
                {
                    return;
                }
            }

            SecondaryCraftingWindow = GameUserSettings.MouseUiAutoSettings.ApplySettings(new SecondaryCraftingWindow(craftingStations)
            {
                MouseSettingsId = "SecondaryCraftingWindow",
                DragDirection = DragDirection.Both,
            }, CandideWindowDefaultPositioning.SecondaryInventory);

            // As with storage, the inventory UI is built before Show, and closing the crafting
            // window closes it only when this call built it.
            if (!IsShowingPlayerUi)
            {
                SoundPlayer.PlayEventOneShot("event:/interface/open_window");
                CreatePlayerCharacterUi(Globals.Game.ModeManager.CandideDesktop);
                SecondaryCraftingWindow.Closed += (sender, args) =>
                {
                    CloseSecondaryWindow();
                };
            }

            SecondaryCraftingWindow.AttachedArea = null;
            SecondaryCraftingWindow.CloseDistance = distance;
            SecondaryCraftingWindow.AttachedEntity = attachedEntity;
            SecondaryCraftingWindow.Show(Globals.Game.ModeManager.CandideDesktop);

            ItemProcessingWindow?.Close();
            SecondaryInventoryWindow?.Close();

            UiTab = PlayerUiTab.Inventory;
        }

        /// <summary>
        /// Opens a fresh inventory window and a gift window together, centred with opposing
        /// margins. It neither checks the mode nor closes other windows, and it replaces the
        /// InventoryWindow field.
        /// </summary>
        public static void ShowGiveCitizenGift(CandideDesktop desktop, Citizen citizen, Action<CitizenGiftResult> onCloseAction)
        {
            InventoryWindow = new PlayerInventoryWindow(false, false)
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new CandideThickness(0, 0, 300, 0),
            };

            GiftWindow = new CitizenGiftWindow(citizen, onCloseAction)
            {
                DragDirection = DragDirection.None,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new CandideThickness(240, 0, 0, 0),
            };

            InventoryWindow.Show(desktop);
            GiftWindow.Show(desktop);

            // The hook is added only when a dialogue is visible at this moment; closing that
            // dialogue then closes both gift windows.
            if (DialogueWindow?.Visible == true)
            {
                DialogueWindow.Closed += (sender, args) =>
                {
                    InventoryWindow.Close();
                    GiftWindow.Close();
                };
            }

            // Each window closes the other. The Visible checks stop the mutual handlers after one
            // round.
            InventoryWindow.Closed += (sender, args) =>
            {
                if (GiftWindow.Visible)
                {
                    GiftWindow.Close();
                }
            };
            GiftWindow.Closed += (sender, args) =>
            {
                if (InventoryWindow.Visible)
                {
                    InventoryWindow.Close();
                }
            };
            // Controller navigation moves focus between the two windows: left from the gift window
            // goes to the inventory, right from the inventory goes to the gift window.
            GiftWindow.OnControllerNavigatedLeft = () => InventoryWindow.RequestFocus();
            InventoryWindow.OnControllerNavigatedRight = () => GiftWindow.RequestFocus();
        }

        /// <summary>
        /// Selecting the current tab does nothing, except InventoryAndStats, which runs
        /// ShowStatsWindow again; that method returns early when the window is already on the same
        /// desktop.
        /// </summary>
        public static void SetUiTab(PlayerUiTab tab)
        {
            if (tab == UiTab && tab != PlayerUiTab.InventoryAndStats)
            {
                return;
            }

            SoundPlayer.PlayEventOneShot("event:/interface/open_window");

            // When leaving the Furniture tab, standard mode is restored before the new tab opens,
            // because most Show methods refuse to run outside StandardModeManager.
            if (UiTab == PlayerUiTab.Furniture)
            {
                if (Globals.Game.ModeManager is not StandardModeManager)
                {
                    Globals.Game.SetModeManager(StandardModeManager.Instance);
                }
            }

            // UiTab is set before dispatch. If the Inventory case returns because the mode is not
            // standard, UiTab stays Inventory with no window opened.
            UiTab = tab;
            switch (UiTab)
            {
                case PlayerUiTab.Inventory:
                    if (Globals.Game.ModeManager is not StandardModeManager)
                    {
                        return;
                    }

                    OpenInventory(StandardModeManager.Instance.CandideDesktop, false);
                    return;
                case PlayerUiTab.InventoryAndStats:
                    ShowStatsWindow();
                    return;
                case PlayerUiTab.Quests:
                    ShowObjectivesWindow();
                    return;
                case PlayerUiTab.SkillsAndFavours:
                    ShowSkillsAndFavoursWindow();
                    return;
                case PlayerUiTab.TownReports:
                    // With a raid report pending, the report for NotificationSystem.NextTownId
                    // opens; otherwise the automatic town status report opens for no particular
                    // town.
                    if (NotificationSystem.NotifyRaidReport)
                    {
                        ShowTownReportWindow(TownsReportType.RaidReport, NotificationSystem.NextTownId);
                    }
                    else
                    {
                        ShowTownReportWindow(TownsReportType.AutomaticTownStatusReport, null);
                    }
                    return;
                case PlayerUiTab.Furniture:
                    // InWorkbench is cleared before the mode switch, so furniture mode opens
                    // outside the workbench.
                    FurnitureModeManager.Instance.InWorkbench = false;
                    Globals.Game.SetModeManager(FurnitureModeManager.Instance);
                    return;
                case PlayerUiTab.Map:
                    ShowWorldMap();
                    return;
                case PlayerUiTab.Tutorials:
                    // A pending tutorial notification selects NotificationSystem.NextTutorial;
                    // otherwise the journal opens with no entry selected.
                    if (NotificationSystem.NotifyTutorial)
                    {
                        ShowTutorialJournalWindow(NotificationSystem.NextTutorial);
                    }
                    else
                    {
                        ShowTutorialJournalWindow(null);
                    }
                    return;
                default:
                    // Any tab value not listed above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Furniture is the only tab that can be unavailable. Every other listed tab returns true,
        /// and an unknown value throws.
        /// </summary>
        public static bool IsTabAvailable(PlayerUiTab tab)
        {
            switch (tab)
            {
                case PlayerUiTab.Furniture:
                    // Access is checked against the town closest to the player's position. If no
                    // town is found, null is passed.
                    return FurnitureModeManager.VerifyCanAccessFurnitureMode(TownsManager.GetClosestTown(Globals.Game.Player.Position2)?.Model.Id);
                case PlayerUiTab.Inventory:
                case PlayerUiTab.InventoryAndStats:
                case PlayerUiTab.Quests:
                case PlayerUiTab.SkillsAndFavours:
                case PlayerUiTab.TownReports:
                case PlayerUiTab.Map:
                case PlayerUiTab.Tutorials:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tab), tab, null);
            } 
        }


        /// <summary>
        /// Filled only by BuildHud. CloseAllNonOverlay never closes the windows listed here.
        /// </summary>
        public static List<CandideUiElement> OverlayWindows = new List<CandideUiElement>();
        public static ControllerHudDisplay HudDisplay;
        /// <summary>
        /// Typed as InventoryWindow so it can also hold the GravestoneInventoryWindow that
        /// ShowItemStorage assigns here.
        /// </summary>
        public static InventoryWindow SecondaryInventoryWindow;
        public static ItemProcessingWindow ItemProcessingWindow;
        public static SecondaryCraftingWindow SecondaryCraftingWindow;
        public static QuestDisplayTrackingWindow QuestDisplayTrackingWindow;
        public static HotBarWindow HotBarWindow;
        public static CandideChatWindow ChatWindow;
        public static AuraWindow AuraWindow;
    }
