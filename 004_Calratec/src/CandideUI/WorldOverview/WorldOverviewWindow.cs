/*
 * Full-screen interactive world map window. A draggable map element draws the exterior map through
 * a callback. A click on the map opens a modal that either renames or deletes the hovered marker,
 * or creates a new marker at the clicked spot. Showing the window sets the single-player pause
 * flag, registers an input blocker and plays a sound, and closing it undoes the flag and the
 * blocker. While the window is open, Update copies the map cursor into the WorldMap and lets the
 * inventory, quests, skills and map hotkeys toggle windows.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.CalratecUI.UserControls;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Input;
using Calratec.PlayerMode;
using Calratec.Sound;
using Calratec.World;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Shared;
using Shared.Text;
using static Microsoft.Xna.Framework.Input.Keys;

namespace Calratec.CandideUI.WorldOverview;

public partial class WorldOverviewWindow : CandideWindow
{
    private readonly CandideDraggableMap _map;
    
    /// <summary>
    /// Read through ExteriorWorldHandler on every access rather than cached, so the draw callback
    /// and the click handling use whichever map it holds at that moment.
    /// </summary>
    private WorldMap WorldMap => ExteriorWorldHandler.WorldMap;
    /// <summary>
    /// False until the first Update has run. It is never reset, so hotkey handling is skipped only
    /// on this instance's very first frame.
    /// </summary>
    private bool _initial;

    public WorldOverviewWindow()
    {
        _map = new CandideDraggableMap((context, offset, viewPort, viewPortZoom, actualMapSize) =>
        {
            // Draw callback run by the map element. It forces the full-screen context, draws the
            // map, switches to linear filtering only for the text pass, then restores nearest
            // filtering.
            var map = WorldMap;
            map.Context = WorldMap.WorldMapContext.FullScreen;
            
            map.DrawExteriorMap(context.SpriteBatch, offset, viewPort, viewPortZoom, actualMapSize, 1);
            context.SetTextureFiltering(UiRenderContext.TextureFiltering.Linear);
            map.DrawMapText(context.SpriteBatch);
            context.SetTextureFiltering(UiRenderContext.TextureFiltering.Nearest);
        })
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            ZoomLevel = 3
        };
        _map.MapClicked += OnMapClicked;
        
        // Centers the map on the outside position nearest the camera, dividing by TileSize to turn
        // pixel coordinates into tile coordinates. If no such position is found, it centers on
        // half the world's maximum position.
        if (WorldManager.TryGetNearestOutsidePosition(GameState.CurrentWorld.Id, Globals.Game.Camera.PositionCenter.ToVector3Xy(), out var pos))
        {
            _map.WoldTileCenterPos = pos.ToVector2() / SharedGlobals.TileSize;
        }
        else
        {
            _map.WoldTileCenterPos = ExteriorWorldHandler.World.MaximumPosition / 2;
        }

        var panel = new CandidePanel
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        panel.AddChild(_map);
        SetChild(panel);
    }

    protected override void OnWindowShown()
    {
        // OnWindowClosed removes the same blocker key that is added here, so both methods must
        // keep using nameof(WorldOverviewWindow).
        StandardModeManager.Instance.ShouldPauseInSinglePlayer = true;

        CandideExtendedInteractionsHandler.ResetDraggedContent();
        PlayerControllerKeyBinds.InputBlockers.Add(nameof(WorldOverviewWindow));
        SoundPlayer.PlayEventOneShot("event:/interface/open_map", 1, 1);

        base.OnWindowShown();
        
        _map.RequestFocus();
    }

    protected override void OnWindowClosed()
    {
        StandardModeManager.Instance.ShouldPauseInSinglePlayer = false;

        CandideExtendedInteractionsHandler.ResetDraggedContent();
        PlayerControllerKeyBinds.InputBlockers.Remove(nameof(WorldOverviewWindow));
        base.OnWindowClosed();
        
        // Clears the cursor position that Update copies in every frame, so the WorldMap does not
        // keep the last one after the window closes.
        WorldMap.CurrentCursorPosition = null;
    }

    public override bool OnUiClosePressed()
    {
        // Always reports the press as handled. The base class gets the first chance. Otherwise,
        // this window closes itself when it has no Desktop, or every non-overlay window on the
        // Desktop is closed.
        if (base.OnUiClosePressed())
        {
            return true;
        }

        if (Desktop == null)
        {
            Close();
        }
        else
        {
            if (CandideUiSystem.ControllerEnabled)
            {
                PlayerUi.CloseAllNonOverlay(Desktop);
            }
            else
            {
                PlayerUi.CloseAllNonOverlay(Desktop);
            }
        }
        
        return true;
    }

    /// <summary>
    /// The bool returned by CursorClickOnMap is discarded here.
    /// </summary>
    private void OnMapClicked(object sender, Vector2 tilePosition) => CursorClickOnMap(tilePosition);

    private bool CursorClickOnMap(Vector2 tilePosition)
    {
        // A click while a marker is hovered, and that marker still exists in GameState, edits it
        // instead of creating a new one.
        if (WorldMap.HoveredMapMarkerId is { } hoveredMapId &&
            GameState.WorldMapMarkers.TryGetValue(hoveredMapId, out var mapMarker))
        {
            CandideModalWindow.ShowCustomModal(Desktop, (modal, stackPanel) =>
            {
                stackPanel.AddChild(new CandideTextLabel
                {
                    TextAlign = TextHorizontalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    StringId = "Map_EditMarker"
                });

                var nameField = new CandideTextInputBox
                {
                    Text = mapMarker.Name ?? string.Empty,
                    Background = Color.Black,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Padding = new(4, 2),
                    Margin = new(0, 4),
                    MaxLength = 32
                };
                nameField.Focus();
                // Places the caret after the existing name, so typing appends to it.
                nameField.CursorPosition = nameField.Text.Length;
                
                stackPanel.AddChild(nameField);

                CandideLabelButton deleteButton = new(60, null)
                {
                    StringId = "Ui_Delete",
                    Margin = new(6, 0, 0, 0),
                    Padding = new(4, 5, 4, 6),
                    OnClickAction = () =>
                    {
                        // Deletion removes the marker by its Id and closes the modal at once,
                        // without going through the returned delegate.
                        GameState.WorldMapMarkers.Remove(mapMarker.Id);
                        modal.Close();
                    }
                };
                deleteButton.Label.VerticalAlignment = VerticalAlignment.Center;
                deleteButton.DelayedEnabledTimer = 0.25f;
                deleteButton.Enabled = false;
                stackPanel.AddChild(deleteButton);
                
                // The first element of the returned tuple writes the edited text back onto the
                // marker; the other two slots are left null.
                return (() =>
                {
                    mapMarker.Name = nameField.Text;
                }, null, null);
            });
            
            return false;
        }
        
        // Converts the clicked tile position back to pixel coordinates, the inverse of the
        // constructor's division. If TileSize were 16, tile (10.5, 4) would become (168, 64).
        Vector2 clickPosition = tilePosition * SharedGlobals.TileSize;
        // Clicks outside the exterior world bounds return true and open no modal.
        if (!ExteriorWorldHandler.World.CheckBounds(clickPosition))
        {
            return true;
        }

        CandideModalWindow.ShowCustomModal(Desktop, (_, stackPanel) =>
        {
            stackPanel.AddChild(new CandideTextLabel
            {
                TextAlign = TextHorizontalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                StringId = "Map_CreateMarker"
            });

            var nameField = new CandideTextInputBox
            {
                Background = Color.Black,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Padding = new(4, 2),
                Margin = new(0, 4),
                MaxLength = 32,
                HintText = StringDefinitions.GetString("Map_Hint_EnterMarkerName"),
            };
            stackPanel.AddChild(nameField);

            // Offers four icon choices. Only the first call passes true as its third argument, and
            // the fallback id used when nothing is selected matches that first button.
            GridRadioIconButtons gridButtons = new()
            {
                ControllerUseDefaultNavigation = false
            };
            gridButtons.AddButton("map_marker:default_marker", DorleZa.Shared.Graphics.IconFlag.Box16, true);
            gridButtons.AddButton("furniture:chest", DorleZa.Shared.Graphics.IconFlag.Box16);
            gridButtons.AddButton("ui:citizen", DorleZa.Shared.Graphics.IconFlag.Box16);
            gridButtons.AddButton("flag", DorleZa.Shared.Graphics.IconFlag.Box16);

            stackPanel.AddChild(new CandideTextLabel()
            {
                StringId = "Ui_Icon"
            });
            
            stackPanel.AddChild(gridButtons);
            gridButtons.RequestFocus();

            return (() =>
            {
                // Each new marker gets a fresh Guid and is stored in GameState.WorldMapMarkers
                // under that Id. It is tied to the outside world and placed at the clicked pixel
                // position.
                ClientWorldMapMarker mapMarker = new()
                {
                    Id = Guid.NewGuid(),
                    Position = clickPosition,
                    WorldId = GameState.OutsideWorldId,
                    IconId = gridButtons.SelectedIcon ?? "map_marker:default_marker",
                    Name = nameField.Text,
                    IconFlag = DorleZa.Shared.Graphics.IconFlag.Box16
                };
                GameState.WorldMapMarkers[mapMarker.Id] = mapMarker;
            }, null, null);
        });

        return false;
    }

    public override void Update(GameTime gameTime)
    {
        // Copies the map's cursor position into the WorldMap before base.Update, on every frame
        // including the first.
        WorldMap.CurrentCursorPosition = _map.CursorPosition;
        base.Update(gameTime);

        if (!_initial)
        {
            _initial = true;
            return;
        }

        // Hotkeys are ignored when the window has no Desktop, or when any element holds controller
        // focus or input focus.
        if (Desktop == null || ControllerUiInputSystem.FocusedElement != null || CandideUiSystem.InputFocusableElement != null) return;
        // The else-if chain handles at most one hotkey per frame, checked in this order. Each key
        // toggles its window: it opens the window when it is not visible, and otherwise closes
        // every non-overlay window on the Desktop.
        if (Keybinds.Inventory.Pressed()) // Inventory
        {
            if (!PlayerUi.IsShowingPlayerUi)
            {
                PlayerUi.OpenInventory(Desktop);
            }
            else
            {
                PlayerUi.CloseAllNonOverlay(Desktop);
            }
        }
        else if (Keybinds.OpenQuests.Pressed()) // Quests
        {
            if (PlayerUi.ObjectivesWindow?.Visible != true)
            {
                PlayerUi.ShowObjectivesWindow();
            }
            else
            {
                PlayerUi.CloseAllNonOverlay(Desktop);
            }
        }
        else if (Keybinds.OpenSkillsAndFavours.Pressed()) // Skills and Favours
        {
            if (PlayerUi.SkillsAndFavourWindow?.Visible != true)
            {
                PlayerUi.ShowSkillsAndFavoursWindow();
            }
            else
            {
                PlayerUi.CloseAllNonOverlay(Desktop);
            }
        }
        else if (Keybinds.OpenInteractiveWorldMap.Pressed()) // World map
        {
            // Pressing the map key while this window is visible closes it along with the other
            // non-overlay windows.
            if (PlayerUi.WorldOverviewWindow?.Visible != true)
            {
                PlayerUi.ShowWorldMap();
            }
            else
            {
                PlayerUi.CloseAllNonOverlay(Desktop);
            }
        }
    }

    public override CandideUiElement? GetFocusable()
    {
        // Focus is handed to the map element rather than the window itself.
        return _map.GetFocusable();
    }
}
