/*
 * Runs the furniture editing mode as a single shared instance. Each Update checks that the mode is
 * still allowed, handles window navigation, controller UI toggling and the cancel key, keeps the
 * sidebar choice in step, then runs either selecting or placing logic. Selecting highlights the
 * piece under the cursor, builds a selection by click or drag rectangle, and shows an edit window
 * whose buttons restyle, rotate, move or remove the selection. Moving and copying fill
 * GroupPlacing with offsets from the primary piece, so Place and DrawInWorldUi position the whole
 * group around it. Placing snaps the cursor, resolves a spot per placement style using tile
 * searches and shrunken collision shapes, and previews it, tinted when blocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Calratec.CandideUI;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Windows;
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.PlayerMode.Construction;
using Shared;
using Shared.Data;
using Shared.Data.Furniture;
using Calratec.Sound;
using Calratec.Toolkit;
using Calratec.UISystems;
using Calratec.World;
using ObteRa.Models.Worlds;
using Shared.Collision;
using Shared.Entity;
using Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ImGuiNET;

namespace Calratec.PlayerMode.Furniture;

/// <summary>
/// Most selection state lives in static collections and instance fields that persist between
/// entries; OnLeaving and ClearSelection are what reset them.
/// </summary>
public class FurnitureModeManager : AbstractModeManager
{
    /// <summary>
    /// The setter discards any value, so the base class always sees this manager's own
    /// FurnitureDesktop.
    /// </summary>
    public override CandideDesktop CandideDesktop { get => Desktop; set { } }
    /// <summary>
    /// Shared buffer for DoesFurnitureCollide's collision query; it is cleared before each query so
    /// no allocation is needed per test.
    /// </summary>
    private static readonly List<CollisionData> ReuseCollisionDataList = new List<CollisionData>();

    public static readonly FurnitureModeManager Instance = new FurnitureModeManager();

    /// <summary>
    /// True when the mouse is over either UI layer, or when a controller is in use and UI input is
    /// active. In controller mode, world picking therefore only works while DisableUiTemporarily is
    /// set.
    /// </summary>
    public bool DisableMouseInput => CandideUiSystem.IsMouseOverGui || ImGuiAssist.MouseIsOverImgui() || (CandideUiSystem.ControllerEnabled && !ControllerUiInputSystem.DisableUiTemporarily);
    /// <summary>
    /// With a mouse this is the cursor's world position; with a controller it is the camera centre,
    /// so the controller cursor stays fixed at the middle of the screen where DrawUI draws its
    /// reticle.
    /// </summary>
    private static Vector2 CursorWorldPos
    {
        get
        {
            if (!CandideUiSystem.ControllerEnabled)
            {
                return InputManager.MousePosition;
            }
            else
            {
                return Globals.Game.Camera.PositionCenter;
            }
        }
    }
    /// <summary>
    /// Window-space counterpart of CursorWorldPos, used to place popup windows next to the cursor.
    /// </summary>
    private static Vector2 CursorWindowPos
    {
        get
        {
            if (!CandideUiSystem.ControllerEnabled)
            {
                return InputManager.MouseWindowPosition;
            }
            else
            {
                return Globals.CenterOfScreen;
            }
        }
    }
    
    public FurnitureDesktop Desktop = new FurnitureDesktop();

    /// <summary>
    /// Update only runs per-frame logic for Placing and Selecting; Moving reaches the switch but
    /// does nothing there.
    /// </summary>
    public FurnitureModeManagerMode Mode;

    /// <summary>
    /// Filled in OnEntering from the town closest to the player when outside; exterior access
    /// requires this id to exist in GameState.Towns.
    /// </summary>
    public Guid? TownId;

    /// <summary>
    /// Set by the caller before entering. It skips the town lookup and the RTS input controller,
    /// and makes Update exit once the workbench is gone or the player moves away from it.
    /// </summary>
    public bool InWorkbench;

    /// <summary>
    /// Set only after the access check in OnEntering passes, so OnLeaving does no cleanup after an
    /// entry that was refused.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// Order matters here: access is checked before any UI is set up, so a refused entry leaves the
    /// desktop untouched and _initialized false.
    /// </summary>
    public override void OnEntering()
    {
        // The allowance shrinks test shapes in DoesFurnitureCollide: circles lose 1.5 of radius,
        // rectangles 2.25 on each side, polygon points move 1.5 toward their centre.
        _placingCollisionAllowance = 1.5f;
        CandideExtendedInteractionsHandler.ResetDraggedContent();

        // The town is only looked up outside a workbench and in an outside world; otherwise TownId
        // keeps whatever value it already had.
        if (!InWorkbench)
        {
            if (GameState.CurrentWorld.Type == WorldModel.WorldType.Outside)
            {
                TownId = TownsManager.GetClosestTown(Globals.Game.Player.Position2)?.Model.Id;
            }
        }

        // Exiting before any setup means OnLeaving later finds _initialized false and skips its
        // cleanup.
        if (!VerifyCanAccessFurnitureMode(TownId))
        {
            Exit();
            return;
        }

        Desktop.InWorkbench = InWorkbench;
        CandideUiSystem.SetDesktop(CandideDesktop);
        // Starts with UI input disabled for the controller; SetShowingUi below re-enables it when
        // no controller is in use.
        ControllerUiInputSystem.DisableUiTemporarily = true;
        _initialized = true;

        HUDHandler.CurrentController = HUDController.ConstructionFurnitureModeManager;

        SoundPlayer.PlayEventOneShot("event:/interface/furniture/ui_furniture_mode_enter");

        SetMode(FurnitureModeManagerMode.Selecting);

        // Button actions are assigned rather than added, so entering again replaces the previous
        // handlers.
        Desktop.EditStyleButton.OnClickAction = EditStyleButtonOnClickAction;
        Desktop.RotateButton.OnClickAction = RotateButtonOnClickAction;
        Desktop.MoveButton.OnClickAction = MoveButtonOnClickAction;
        Desktop.RemoveButton.OnClickAction = RemoveButtonOnClickAction;
        Desktop.DeselectButton.OnClickAction = DeselectButtonOnClickAction;

        if (!InWorkbench)
        {
            // Outside a workbench the RTS input controller drives the camera, and its MaxDistance
            // is scaled to 66% of its current value.
            RtsPlayerInputController.Activate();
            RtsPlayerInputController.Instance.CheckForControllerUiDisabled = true;
            RtsPlayerInputController.Instance.MaxDistance *= 0.66f;
        }

        // With a mouse the furniture sidebar opens at once; with a controller it stays hidden
        // until the Inventory key is pressed.
        SetShowingUi(!CandideUiSystem.ControllerEnabled);

        // While the edit window is open the controller can navigate its buttons; on close, UI
        // input is disabled again only if the sidebar is not meant to be showing.
        Desktop.EditFurnitureWindow.Showed += (sender, args) => { ControllerUiInputSystem.DisableUiTemporarily = false; };
        Desktop.EditFurnitureWindow.Closed += (sender, args) =>
        {
            if (!Controller_ShowingUi)
            {
                ControllerUiInputSystem.DisableUiTemporarily = true;
            }
        };
        // Choosing an item in the sidebar hides the controller UI and switches to placing it.
        Desktop.FurnitureWindow.FurnitureControl.EnterSelection += () =>
        {
            SetShowingUi(false);
            SetMode(FurnitureModeManagerMode.Placing);
        };
        // The chosen style itself is applied by UpdateSelectingMode, which compares the style
        // list's selection with the entity's current settings each frame.
        Desktop.FurnitureStyleWindow.FurnitureControl.EnterSelection += () => { Desktop.FurnitureStyleWindow.Close(); };
    }

    /// <summary>
    /// Furniture id being placed; null means nothing is being placed, and UpdatePlacingMode clears
    /// the selection when it finds null while in Placing mode.
    /// </summary>
    public string SelectedPlacingFurnitureId;
    /// <summary>
    /// These three index furnitureData.Rotations[rotation][alternate], whose Item1 is the entity
    /// base id, Item2 the placing offset and Item3 the frame lists per style.
    /// </summary>
    public int SelectedFurnitureRotationIndex;
    public int SelectedFurnitureAlternateIndex;
    public int SelectedFurnitureStyleIndex;
    /// <summary>
    /// Comes from the sidebar's CanSelectOption and is only used to black out the style options
    /// when false.
    /// </summary>
    public bool SelectedFurnitureIsPlacable;

    /// <summary>
    /// The primary selected piece: the edit buttons act on it and group offsets are measured from
    /// its position.
    /// </summary>
    public Guid? LastSelectedFurnitureEntityId;

    /// <summary>
    /// Set by each new selection so the first opening of the style window places it beside the
    /// cursor; cleared once used.
    /// </summary>
    private bool _moveEditWindowOnStyleWindowOpen = false;

    /// <summary>
    /// Every entity highlighted this frame, so ClearHighlightedEntities can reset exactly those.
    /// </summary>
    public static readonly HashSet<Guid> HighlightedEntities = new HashSet<Guid>();
    /// <summary>
    /// Selected entities already highlighted by hover or drag this frame; the selection loop skips
    /// them so its colour does not overwrite the hover colour.
    /// </summary>
    public static readonly HashSet<Guid> SkipHighlights = new HashSet<Guid>();
    public static readonly List<EntityWrapper> EntityWrapperReuseList = new List<EntityWrapper>();

    /// <summary>
    /// Pieces carried along with the primary during a move or copy; each Offset is that piece's
    /// position minus the primary's position.
    /// </summary>
    public static readonly List<((FurnitureData Data, int Rotation, int AlternateIndex, int Style) Placing, Vector3 Offset)> GroupPlacing = new List<((FurnitureData Data, int Rotation, int AlternateIndex, int Style) Placing, Vector3 Offset)>();

    public static readonly HashSet<Guid> SelectedFurnitureEntities = new HashSet<Guid>();

    /// <summary>
    /// Toggles the style window for the primary piece. It needs a primary id, a non-empty selection
    /// and a resolvable furniture entry; closing returns early, so the view setup below only runs
    /// when opening.
    /// </summary>
    private void EditStyleButtonOnClickAction()
    {
        if (LastSelectedFurnitureEntityId is not { } entityId)
            return;

        if (SelectedFurnitureEntities.Count == 0)
            return;

        // get style
        if (!GameState.Entities.TryGetValue(entityId, out var entity))
        {
            return;
        }

        if (!FurnitureDataBase.TryGetFurnitureIdFromEntity(entity.BaseGuid, entity.Frame, out var furnitureId))
        {
            return;
        }

        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var furnitureData))
        {
            return;
        }

        if (Desktop.FurnitureStyleWindow.Visible)
        {
            SoundPlayer.PlayEventOneShot("event:/interface/furniture/ui_furniture_style_close");
            Desktop.FurnitureStyleWindow.Close();
            return;
        }
        else
        {
            SoundPlayer.PlayEventOneShot("event:/interface/furniture/ui_furniture_style_open");
            Desktop.FurnitureStyleWindow.Show(Desktop);
        }

        if (_moveEditWindowOnStyleWindowOpen)
        {
            _moveEditWindowOnStyleWindowOpen = false;
            // Example with Scale 2 and the cursor at window (400, 300): the style window goes to
            // (496, 236) before clamping, and the edit window sits 64 above it.
            Desktop.FurnitureStyleWindow.Left = (int)CursorWindowPos.X + 48 * CandideUiSystem.Scale;
            Desktop.FurnitureStyleWindow.Top = (int)CursorWindowPos.Y - 32 * CandideUiSystem.Scale;
            MoveWindowInsideBounds(Desktop.FurnitureStyleWindow);
            Desktop.EditFurnitureWindow.Left = Desktop.FurnitureStyleWindow.Left;
            Desktop.EditFurnitureWindow.Top = Desktop.FurnitureStyleWindow.Top - 32 * CandideUiSystem.Scale;
        }

        // The entity's current rotation, alternate and style seed the style view so the applied
        // option shows as selected.
        var (rotationIndex, alternateIndex, styleIndex) = GetFurnitureSettingsForEntity(furnitureData, entity);

        Desktop.FurnitureStyleWindow.FurnitureControl.FurnitureListView.SetUpStyleView(furnitureId, rotationIndex, alternateIndex, styleIndex);
        Desktop.FurnitureStyleWindow.FurnitureControl.RequestFocus();
    }

    /// <summary>
    /// Rotates the primary piece one step. If the new rotation uses the same entity base, or its
    /// shape fits at the current position, the piece is changed in place; otherwise it is picked up
    /// and placing starts with the rotated setting so the player can choose a new spot.
    /// </summary>
    private void RotateButtonOnClickAction()
    {
        var entity = GameState.TryGetEntity(LastSelectedFurnitureEntityId);
        if (entity is null)
        {
            return;
        }

        if (!FurnitureDataBase.TryGetFurnitureIdFromEntity(entity.BaseGuid, entity.Frame, out var furnitureId))
        {
            return;
        }

        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var furnitureData))
        {
            return;
        }

        var (rotationIndex, alternateIndex, styleIndex) = GetFurnitureSettingsForEntity(furnitureData, entity);
        SelectedPlacingFurnitureId = furnitureId;
        SelectedFurnitureRotationIndex = rotationIndex;
        SelectedFurnitureAlternateIndex = alternateIndex;
        SelectedFurnitureStyleIndex = styleIndex;

        // updateSelection is false so the sidebar's style view is not rebuilt; only an open style
        // window is refreshed.
        RotateSelection(1, updateSelection: false);
        if (Desktop.FurnitureStyleWindow.Visible)
        {
            Desktop.FurnitureStyleWindow.FurnitureControl.FurnitureListView.SetUpStyleView(furnitureId, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex);
        }

        var originalRotation = furnitureData.Rotations[rotationIndex][alternateIndex];
        var rotation = furnitureData.Rotations[SelectedFurnitureRotationIndex][SelectedFurnitureAlternateIndex];
        // The same entity base means the same shape, so no collision test is needed.
        if (rotation.Item1 == originalRotation.Item1)
        {
            FurnitureManager.ChangeFurnitureStyle(entity, furnitureData, rotationIndex, alternateIndex, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex);
            SelectedPlacingFurnitureId = null;
            return;
        }

        if (!DoodadDatabaseManager.TryGetEntityBaseData(rotation.Item1, out var entityData))
            return;

        var offset = Vector2.Zero;
        // The piece itself is ignored, so only other objects can block the rotated shape.
        var collides = DoesFurnitureCollide(entity.Position + offset.ToVector3Xy(), entityData, entity);
        if (!collides)
        {
            FurnitureManager.ChangeFurnitureStyle(entity, furnitureData, rotationIndex, alternateIndex, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex);
            SelectedPlacingFurnitureId = null;
            return;
        }

        // Here the rotated shape collides, so the piece is lifted and placed again by hand.
        UpdateSelectedPlacingStyle(furnitureId, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex, silent: false);

        FurnitureManager.PickupFurniture(entity.Id);

        SetMode(FurnitureModeManagerMode.Placing);

        Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.Select(furnitureId);
        Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.SkipCheckStorageTimer = 1f;

        // After one placement the mode returns to Selecting, and the stored position lets cancel
        // put the piece back where it was.
        _goBackToSelectingAfterPlacing = true;
        _groupPlacingPickedUpPosition = entity.Position;
        return;
    }

    /// <summary>
    /// Picks up every selected piece. The primary becomes the placing selection, and the others go
    /// into GroupPlacing with offsets from the primary. Example: primary at (100, 50, 0) and
    /// another at (116, 50, 0) give offset (16, 0, 0); placing the primary at (200, 80, 0) puts the
    /// other at (216, 80, 0).
    /// </summary>
    private void MoveButtonOnClickAction()
    {
        var entity = GameState.TryGetEntity(LastSelectedFurnitureEntityId);
        if (entity is null)
        {
            return;
        }

        // Cleared so the null check after the loop shows whether the primary was found among the
        // selection.
        SelectedPlacingFurnitureId = null; // clear before
        var avgPosition = entity.Position;

        GroupPlacing.Clear();
        foreach (var id in SelectedFurnitureEntities)
        {
            var b = GameState.TryGetEntity(id);
            if (b is null)
                return;

            if (!FurnitureDataBase.TryGetFurnitureIdFromEntity(b.BaseGuid, b.Frame, out var otherFurnitureId))
            {
                return;
            }

            if (!FurnitureDataBase.DataMap.TryGetValue(otherFurnitureId, out var otherFurnitureData))
            {
                return;
            }

            var (rotationIndex, alternateIndex, styleIndex) = GetFurnitureSettingsForEntity(otherFurnitureData, b);

            FurnitureManager.PickupFurniture(b.Id);

            if (b.Id != LastSelectedFurnitureEntityId)
            {
                GroupPlacing.Add(((otherFurnitureData, rotationIndex, alternateIndex, styleIndex), b.Position - avgPosition));
            }
            else
            {
                UpdateSelectedPlacingStyle(otherFurnitureId, rotationIndex, alternateIndex, styleIndex, silent: true);
            }
        }

        // Without the primary among the selection there is nothing to attach the cursor to, so
        // placing is not started.
        if (SelectedPlacingFurnitureId is null)
            return;

        SoundPlayer.PlayEventOneShot("event:/buildings/furniture_style_move");

        SetMode(FurnitureModeManagerMode.Placing);

        Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.SkipCheckStorageTimer = 1f;

        _goBackToSelectingAfterPlacing = true;
        // The primary's old position is kept so cancel in Placing mode can put the whole group
        // back.
        _groupPlacingPickedUpPosition = avgPosition;
    }

    /// <summary>
    /// Picks up all selected pieces in one call and briefly disables the button.
    /// </summary>
    private void RemoveButtonOnClickAction()
    {
        FurnitureManager.PickupFurniture(SelectedFurnitureEntities.ToArray());
        Desktop.RemoveButton.DisableForTime();
    }

    private void DeselectButtonOnClickAction()
    {
        SoundPlayer.PlayEventOneShot("event:/buildings/furniture_entity_deselect");
        ClearSelection();
    }

    /// <summary>
    /// Runs only after a successful OnEntering; it resets the selection and highlights, returns UI
    /// input to normal and closes every window on the desktop.
    /// </summary>
    public override void OnLeaving()
    {
        if (!_initialized)
        {
            return;
        }
        _initialized = false;
        ClearSelection();
        ClearHighlightedEntities();
        ControllerUiInputSystem.DisableUiTemporarily = false;
        CandideDesktop.CloseAll();
    }

    /// <summary>
    /// Always closes the edit and style windows and resets the cached placing positions, even when
    /// the mode does not change.
    /// </summary>
    public void SetMode(FurnitureModeManagerMode mode)
    {
        if (Desktop.EditFurnitureWindow.Visible)
        {
            Desktop.EditFurnitureWindow.Close();
        }
        if (Desktop.FurnitureStyleWindow.Visible)
        {
            Desktop.FurnitureStyleWindow.Close();
        }
        // float.MinValue never equals a real position, so the unchanged-position checks in
        // UpdatePlacingMode cannot skip the next frame.
        _lastMousePlacingPosition = new Vector2(float.MinValue);
        _lastWorldPlacingPosition = new Vector3(float.MinValue);
        _currentPlacingPosition = new Vector3(float.MinValue);
        if (Mode == mode)
        {
            return;
        }
        
        // An ongoing drag is only cancelled by an actual change of mode.
        _multiSelectDragging = false;
        Mode = mode;
    }

    private bool _multiSelectDragging = false;
    private Vector2 _multiSelectDragStart;

    /// <summary>
    /// Drops the placing choice, sidebar state, selection, group and primary, then returns to
    /// Selecting, which also closes the edit and style windows.
    /// </summary>
    public void ClearSelection()
    {
        SelectedPlacingFurnitureId = null;
        Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.SelectedFurnitureOption = null;
        Desktop.FurnitureWindow.StyleControl.FurnitureListView.Clear();
        SelectedFurnitureEntities.Clear();
        EntityWrapperReuseList.Clear();
        GroupPlacing.Clear();
        LastSelectedFurnitureEntityId = null;
        SetMode(FurnitureModeManagerMode.Selecting);
    }

    /// <summary>
    /// Makes a rotation, alternate and style combination the active placing choice: it selects it
    /// in the style list, building that list if it is empty, and selects the furniture in the
    /// sidebar, rewriting the sidebar entry if it shows a different variant.
    /// </summary>
    public void UpdateSelectedPlacingStyle(string furnitureId, int rotation, int alternate, int style, bool silent)
    {
        if (!silent)
        {
            SoundPlayer.PlayEventOneShot("event:/buildings/furniture_style_change");
        }

        var option = (furnitureId, rotation, alternate, style);
        var control = Desktop.FurnitureWindow.StyleControl.FurnitureListView;
        // The view is only built when empty; otherwise the existing entries stay and just the
        // selected option changes.
        if (control.Placements.Count == 0)
        {
            control.SetUpRotationAndStyleView(furnitureId, rotation, alternate, style);
        }
        control.SelectedFurnitureOption = option;
        SelectedPlacingFurnitureId = furnitureId;
        SelectedFurnitureRotationIndex = rotation;
        SelectedFurnitureAlternateIndex = alternate; ;
        SelectedFurnitureStyleIndex = style;

        var window = Desktop.FurnitureWindow.FurnitureControl;
        window.FurnitureListView.Select(furnitureId);
        // Replaces the sidebar's placement entry for the old variant with the new option, so the
        // sidebar shows the same variant that is being placed.
        if (window.FurnitureListView.SelectedFurnitureOption is { } listViewSelected && listViewSelected != option)
        {
            var placements = window.FurnitureListView.Placements;
            for (int i = 0; i < placements.Count; i++)
            {
                var placement = placements[i];
                if (placement.Item1 == listViewSelected)
                {
                    placements[i] = (option, placements[i].Item2);
                    window.FurnitureListView.SelectedFurnitureOption = option;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Each frame runs in this order: access and workbench checks, window navigation, controller UI
    /// toggle and camera panning, highlight reset, sidebar sync, cancel handling, then the mode's
    /// own logic.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        if (!VerifyCanAccessFurnitureMode(TownId))
        {
            Exit();
            return;
        }

        if (InWorkbench)
        {
            var bigWorkbenchEntity = BigModeManager.Instance.WorkbenchEntity;
            // Compares squared distances to avoid a square root: a player 70 units away gives
            // 4900, which is over 4096, so the mode exits. An immovable workbench skips the
            // distance test.
            if (bigWorkbenchEntity is null || bigWorkbenchEntity.Removed
            || !bigWorkbenchEntity.Immovable && (bigWorkbenchEntity.Position - Globals.Game.Player.Position).LengthSquared() > 64 * 64)
            {
                Exit();
                return;
            }
        }

        if (!InWorkbench)
        {
            // Window navigation uses up the frame, so nothing else runs after it.
            if (Keybinds.NextWindow.Pressed())
            {
                PlayerUi.TopBarWindow?.OnControllerNextWindowNavigation(true);
                return;
            }
            if (Keybinds.PreviousWindow.Pressed())
            {
                PlayerUi.TopBarWindow?.OnControllerNextWindowNavigation(false);
                return;
            }
        }

        // Inventory opens the controller sidebar only when no edit window, modal window or focused
        // input element is in the way.
        if (Keybinds.Inventory.Pressed() && CandideUiSystem.ControllerEnabled && !Desktop.EditFurnitureWindow.Visible && !CandideModalWindow.ModalAlreadyExists(Desktop) && CandideUiSystem.InputFocusableElement is null)
        {
            SetShowingUi(true);
            return;
        }
        else if (Keybinds.CancelAction.Pressed() && CandideUiSystem.ControllerEnabled && Desktop.FurnitureWindow.Visible)
        {
            SetShowingUi(false);
        }

        // While world input is active on a controller, the hotkeys pan the camera 8 units per
        // repeat: HotKey3 right, HotKey2 left, HotKey1 up and HotKey4 down.
        if (CandideUiSystem.ControllerEnabled && ControllerUiInputSystem.DisableUiTemporarily)
        {
            if (Keybinds.HotKey3.HeldRepeating(4))
            {
                Globals.Game.Camera.MoveImmediately(8, 0);
            }
            if (Keybinds.HotKey2.HeldRepeating(4))
            {
                Globals.Game.Camera.MoveImmediately(-8, 0);
            }
            if (Keybinds.HotKey1.HeldRepeating(4))
            {
                Globals.Game.Camera.MoveImmediately(0, -8);
            }
            if (Keybinds.HotKey4.HeldRepeating(4))
            {
                Globals.Game.Camera.MoveImmediately(0, 8);
            }
        }

        // Highlights are rebuilt from scratch every frame, so anything not highlighted again this
        // frame loses its tint.
        ClearHighlightedEntities();

        // A different furniture chosen in the sidebar starts a new placing choice; a cleared
        // sidebar choice while something is being placed drops the selection.
        if (Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.SelectedFurnitureOption is { } selectedCraftable)
        {
            if (SelectedPlacingFurnitureId != selectedCraftable.furnitureId)
            {
                NewSidebarSelection(selectedCraftable.furnitureId, selectedCraftable.rot, selectedCraftable.alt, selectedCraftable.style);
            }
        }
        else if (SelectedPlacingFurnitureId is not null)
        {
            ClearSelection();
        }

        // Cancel is handled in priority order: close the style window, end placing, drop a placing
        // choice, drop the selection, leave the workbench sub-mode, hide the controller UI, and
        // finally exit the mode.
        if ((Keybinds.CancelAction.Pressed() || Keybinds.UiClose.Pressed()) && !CandideModalWindow.ModalAlreadyExists(CandideDesktop) && CandideUiSystem.InputFocusableElement is null)
        {
            if (Desktop.FurnitureStyleWindow.Visible)
            {
                Desktop.FurnitureStyleWindow.Close();
                return;
            }

            if (Mode == FurnitureModeManagerMode.Placing)
            {
                // For a move or rotate the group is put back at its pickup position; for a sidebar
                // choice, where no pickup position exists, the selection is simply cleared. Mode
                // is assigned directly, so the windows and cached positions are not reset.
                if (_groupPlacingPickedUpPosition is { } player)
                {
                    Place(player);
                    Mode = FurnitureModeManagerMode.Selecting;
                }
                else
                {
                    ClearSelection();
                }
                return;
            }
            else if (SelectedPlacingFurnitureId is not null)
            {
                ClearSelection();
                return;
            }
            else if (SelectedFurnitureEntities.Count > 0)
            {
                SoundPlayer.PlayEventOneShot("event:/buildings/furniture_entity_deselect");
                ClearSelection();
                return;
            }
            else if (CandideUiSystem.ControllerEnabled && InWorkbench && !Controller_ShowingUi)
            {
                CandideTooltipWindow.Instance.SkipOneFrame = true;
                ConstructionContext.SetSubMode(SubMode.None);
                return;
            }
            else if (Controller_ShowingUi && CandideUiSystem.ControllerEnabled)
            {
                SetShowingUi(false);
                return;
            }
            else
            {
                Exit();
                return;
            }
        }

        switch (Mode)
        {
            case FurnitureModeManagerMode.Placing:
                UpdatePlacingMode();
                break;
            case FurnitureModeManagerMode.Selecting:
                UpdateSelectingMode();
                break;
            case FurnitureModeManagerMode.Moving:
                break;
        }
    }

    /// <summary>
    /// Resets highlight and flash colour on highlighted entities that still exist; ids of removed
    /// entities are just dropped from the set.
    /// </summary>
    private void ClearHighlightedEntities()
    {
        foreach (var id in HighlightedEntities)
        {
            if (GameState.Entities.TryGetValue(id, out var entity))
            {
                entity.Highlight = 0f;
                entity.FlashColor = Vector4.Zero;
            }
        }
        HighlightedEntities.Clear();
        SkipHighlights.Clear();
    }

    /// <summary>
    /// Handles cursor picking and drag selection unless mouse input is disabled, syncs the open
    /// style window with the primary piece, then highlights every selected piece and prunes pieces
    /// that no longer exist.
    /// </summary>
    private void UpdateSelectingMode()
    {
        var mousePos = CursorWorldPos;

        if (!DisableMouseInput)
        {
            if (!_multiSelectDragging)
            {
                // Already selected pieces are skipped unless the modifier is held, so clicks reach
                // unselected pieces in front of or behind them.
                var (entity, _, _) = GetEntityUnderMouse(mousePos, null);
                if (entity is not null)
                {
                    HighlightEntity(entity, new Vector4(0f, 0.75f, 1f, 0.25f));
                    if (Keybinds.UiPrimary.Pressed())
                    {
                        // Without the modifier a click replaces the selection; with it, the click
                        // toggles the clicked piece.
                        if (Keybinds.SplitItemModifierKey.Up())
                        {
                            ClearSelection();
                            NewEntitySelected(entity);
                        }
                        else if (SelectedFurnitureEntities.Contains(entity.Id))
                        {
                            UnselectEntity(entity);
                        }
                        else
                        {
                            NewEntitySelected(entity);
                        }
                    }
                    else
                    {
                        // A hovered piece keeps the hover colour, since the selection loop below
                        // skips ids in SkipHighlights.
                        SkipHighlights.Add(entity.Id);
                    }
                }
                else
                {
                    // Clicking empty space starts a drag rectangle; without the modifier the old
                    // selection is dropped first.
                    if (Keybinds.UiPrimary.Pressed())
                    {
                        _multiSelectDragging = true;
                        _multiSelectDragStart = mousePos;

                        if (!Keybinds.SplitItemModifierKey.Down())
                        {
                            ClearSelection();
                        }
                    }
                }

                // Modifier plus C copies the selection for placing.
                if (Keybinds.SplitItemModifierKey.Down() && InputManager.Pressed(Keys.C))
                {
                    CopySelection();
                }
            }
            else
            {
                // While the button is held, pieces inside the rectangle get the hover colour and
                // the rectangle is drawn in translucent blue.
                if (Keybinds.UiPrimary.Down())
                {
                    EntityWrapperReuseList.Clear();
                    GetEntitiesInMultiSelect(_multiSelectDragStart, mousePos, EntityWrapperReuseList);
                    foreach (var entity in EntityWrapperReuseList)
                    {
                        HighlightEntity(entity, new Vector4(0f, 0.75f, 1f, 0.25f));
                        // With the modifier held, the hover colour wins over the selection colour
                        // for pieces already selected.
                        if (Keybinds.SplitItemModifierKey.Down())
                        {
                            SkipHighlights.Add(entity.Id);
                        }
                    }
                    VisualDebug.Rectangle(RectangleF.CreateFromPoints(_multiSelectDragStart, mousePos), new Color(0, 0, 255, 75), 1f, 0f);
                }
                else
                {
                    // On release the final rectangle is applied. Without the modifier each piece
                    // is added, so the last one becomes the primary; with it, each piece is
                    // toggled, and Remove returning true tells that it was selected before.
                    _multiSelectDragging = false;
                    EntityWrapperReuseList.Clear();
                    GetEntitiesInMultiSelect(_multiSelectDragStart, mousePos, EntityWrapperReuseList);
                    if (Keybinds.SplitItemModifierKey.Up())
                    {
                        foreach (var entity in EntityWrapperReuseList)
                        {
                            NewEntitySelected(entity);
                        }
                    }
                    else
                    {
                        foreach (var entity in EntityWrapperReuseList)
                        {
                            if (SelectedFurnitureEntities.Remove(entity.Id))
                            {
                                UnselectEntity(entity);
                            }
                            else
                            {
                                NewEntitySelected(entity);
                            }
                        }
                    }
                }
            }

            // Delete removes the selection, but only while mouse input is enabled.
            if (InputManager.Pressed(Keys.Delete))
            {
                RemoveButtonOnClickAction();
            }
        }

        // When the chosen style differs from the primary piece's current rotation, alternate or
        // style, the change is applied to the entity straight away. The edit window stays docked
        // 32 scaled units above the style window.
        if (Desktop.FurnitureStyleWindow.Visible)
        {
            if (LastSelectedFurnitureEntityId is { } lastSelectedId
            && GameState.Entities.TryGetValue(lastSelectedId, out var entity)
            && FurnitureDataBase.TryGetFurnitureIdFromEntity(entity.BaseGuid, entity.Frame, out var furnitureId)
            && FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var furnitureData))
            {
                var (rotationIndex, alternateIndex, styleIndex) = GetFurnitureSettingsForEntity(furnitureData, entity);

                if (Desktop.FurnitureStyleWindow.FurnitureControl.FurnitureListView.SelectedFurnitureOption is { } selected)
                {
                    if (selected.furnitureId != furnitureId || selected.rot != rotationIndex || selected.alt != alternateIndex || selected.style != styleIndex)
                    {
                        SoundPlayer.PlayEventOneShot("event:/buildings/furniture_style_change_click");
                        SoundPlayer.PlayEventOneShot("event:/buildings/furniture_style_change");
                        FurnitureManager.ChangeFurnitureStyle(entity, furnitureData, rotationIndex, alternateIndex, selected.rot, selected.alt, selected.style);
                    }
                }
                Desktop.EditFurnitureWindow.Left = Desktop.FurnitureStyleWindow.Left;
                Desktop.EditFurnitureWindow.Top = Desktop.FurnitureStyleWindow.Top - 32 * CandideUiSystem.Scale;
            }
        }

        // A selected id whose entity is gone is dropped: an empty selection is cleared, and a lost
        // primary closes the edit window.
        foreach (var id in SelectedFurnitureEntities)
        {
            if (!GameState.Entities.TryGetValue(id, out var entity))
            {
                SelectedFurnitureEntities.Remove(id);
                if (SelectedFurnitureEntities.Count == 0)
                {
                    ClearSelection();
                }
                else if (LastSelectedFurnitureEntityId == id)
                {
                    NewEntitySelected(null);
                }
                continue;
            }

            if (SkipHighlights.Contains(id))
            {
                continue;
            }

            // The primary gets an outline only while the style window is open; every other
            // selected piece gets the orange flash.
            if (Desktop.FurnitureStyleWindow.Visible && entity.Id == LastSelectedFurnitureEntityId)
            {
                HighlightEntity(entity, new Vector4(0f), outline: true);
            }
            else
            {
                HighlightEntity(entity, new Vector4(1f, 0.75f, 0f, 0.25f));
            }
        }

    }

    /// <summary>
    /// Works like the move action but leaves the originals in place, so copies are placed at the
    /// cursor. _goBackToSelectingAfterPlacing is false, so placing continues after each copy.
    /// </summary>
    private void CopySelection()
    {
        var entity = GameState.TryGetEntity(LastSelectedFurnitureEntityId);
        if (entity is null)
        {
            return;
        }

        SelectedPlacingFurnitureId = null; // clear before
        var avgPosition = entity.Position;

        GroupPlacing.Clear();
        foreach (var id in SelectedFurnitureEntities)
        {
            var b = GameState.TryGetEntity(id);
            if (b is null)
                return;

            if (!FurnitureDataBase.TryGetFurnitureIdFromEntity(b.BaseGuid, b.Frame, out var otherFurnitureId))
            {
                return;
            }

            if (!FurnitureDataBase.DataMap.TryGetValue(otherFurnitureId, out var otherFurnitureData))
            {
                return;
            }

            var (rotationIndex, alternateIndex, styleIndex) = GetFurnitureSettingsForEntity(otherFurnitureData, b);

            if (b.Id != LastSelectedFurnitureEntityId)
            {
                GroupPlacing.Add(((otherFurnitureData, rotationIndex, alternateIndex, styleIndex), b.Position - avgPosition));
            }
            else
            {
                UpdateSelectedPlacingStyle(otherFurnitureId, rotationIndex, alternateIndex, styleIndex, silent: true);
            }
        }

        if (SelectedPlacingFurnitureId is null)
            return;

        _goBackToSelectingAfterPlacing = false;
        SetMode(FurnitureModeManagerMode.Placing);

        _groupPlacingPickedUpPosition = avgPosition;
    }

    /// <summary>
    /// Radius-1 circle used as a point probe for the cursor in GetEntityUnderMouse.
    /// </summary>
    public static readonly CollisionCircle MouseCollision = new CollisionCircle(1);
    /// <summary>
    /// Finds the furniture entity drawn under the cursor. For each entity it tests the shape at
    /// each height from its top down to its base, projected to screen, and keeps the hit with the
    /// greatest height plus Y. blocked is true when the hit was below the top, that is on the side
    /// rather than the top; a filter returning true excludes an entity.
    /// </summary>
    private (EntityWrapper? entity, bool blocked, float zCoord) GetEntityUnderMouse(Vector2 mousePos, Func<EntityWrapper, string, bool>? filter)
    {
        var bounds = new RectangleF(mousePos);
        // The query rectangle is grown so entities whose drawn height puts them under the cursor,
        // while their base lies elsewhere, are still found.
        bounds.Inflate(0f, 32f, 0f, 128f);
        var nearbyEntities = WorldHandler.GetEntitiesTouchingRectangleArea(bounds);
        EntityWrapper? closestEntitySoFar = null;
        float closestEntityTopYSoFar = float.MinValue;
        bool closestBlocked = false;
        float closestZCoord = 0;
        foreach (var entity in nearbyEntities)
        {
            if (Keybinds.SplitItemModifierKey.Up() && SelectedFurnitureEntities.Contains(entity.Id))
                continue;

            if (!FurnitureDataBase.TryGetFurnitureIdFromEntity(entity.BaseGuid, entity.Frame, out var furnitureId))
            {
                continue;
            }

            if (filter is not null && filter.Invoke(entity, furnitureId))
            {
                continue;
            }

            var entityPos = entity.Position;
            float z = entityPos.Z;
            float zTop = entityPos.Z + entity.Shape.Height3D;

            if (closestEntitySoFar is not null)
            {
                // zTop + Y is the best score this entity could reach, so it cannot beat the
                // current hit and is skipped.
                if (zTop + entityPos.Y <= closestEntityTopYSoFar)
                {
                    continue;
                }
            }

            // Example: an entity at Z 0 with height 10 hit at zOffset 10 gives blocked false; a
            // first hit at zOffset 6 gives blocked true with zCoord 6.
            for (float zOffset = zTop; zOffset >= z; zOffset -= 1)
            {
                var wallTile = new Vector3(entityPos.X, entityPos.Y, zOffset).ToScreenSpace();

                var shape = entity.Shape;
                if (shape.GetCollision(mousePos - wallTile - shape.Offset, MouseCollision).Collision)
                {
                    closestEntityTopYSoFar = zOffset + entityPos.Y;
                    closestEntitySoFar = entity;
                    closestBlocked = zOffset != zTop;
                    closestZCoord = zOffset;
                    break;
                }
            }
        }
        return (closestEntitySoFar, closestBlocked, closestZCoord);
    }

    /// <summary>
    /// Collects furniture whose projected screen position lies inside the drag rectangle; the world
    /// query area is 80 taller than the rectangle drawn on screen.
    /// </summary>
    private void GetEntitiesInMultiSelect(Vector2 startPos, Vector2 currentPos, List<EntityWrapper> outEntities)
    {
        var selection = RectangleF.CreateFromPoints(startPos, currentPos);
        var bounds = selection;
        bounds.Height += 80;
        EntityWrapperReuseList.Clear();
        var nearbyEntities = WorldHandler.GetEntitiesInRectangleArea(bounds);
        foreach (var entity in nearbyEntities)
        {
            if (Keybinds.SplitItemModifierKey.Up() && SelectedFurnitureEntities.Contains(entity.Id))
                continue;

            if (!FurnitureDataBase.TryGetFurnitureIdFromEntity(entity.BaseGuid, entity.Frame, out var furnitureId))
            {
                continue;
            }

            var point = entity.Position.ToScreenSpace();

            if (selection.Contains(point))
            {
                outEntities.Add(entity);
            }
        }
    }

    /// <summary>
    /// With null it clears the primary and closes the edit window. Otherwise it adds the entity to
    /// the selection, makes it the primary, opens the edit window by the cursor and enables the
    /// buttons from its furniture data.
    /// </summary>
    private void NewEntitySelected(EntityWrapper? entity)
    {
        if (Desktop.FurnitureStyleWindow.Visible)
        {
            Desktop.FurnitureStyleWindow.Close();
        }

        // Set even for null, so the next style window opening always repositions beside the
        // cursor.
        _moveEditWindowOnStyleWindowOpen = true;

        if (entity is null)
        {
            LastSelectedFurnitureEntityId = null;

            if (Desktop.EditFurnitureWindow.Visible)
            {
                Desktop.EditFurnitureWindow.Close();
            }

            return;
        }

        if (!FurnitureDataBase.TryGetFurnitureIdFromEntity(entity.BaseGuid, entity.Frame, out var furnitureId))
        {
            return;
        }

        var furnitureData = FurnitureDataBase.GetOrNull(furnitureId);
        if (furnitureData is null)
        {
            return;
        }

        SoundPlayer.PlayEventOneShot("event:/buildings/furniture_entity_select");

        // Choosing a new piece forgets any pickup position, so cancel no longer puts a moved group
        // back.
        _groupPlacingPickedUpPosition = null;

        SelectedFurnitureEntities.Add(entity.Id);

        LastSelectedFurnitureEntityId = entity.Id;

        if (!Desktop.EditFurnitureWindow.Visible)
        {
            Desktop.EditFurnitureWindow.Show(Desktop);
            Desktop.EditStyleButton.RequestFocus();
            // Marks the click as consumed so the just-focused button does not also react to it.
            Keybinds.UiPrimary.PressConsumed = true;
        }

        // Example with Scale 2 and the cursor at window (400, 300): the edit window goes to (368,
        // 236).
        Desktop.EditFurnitureWindow.Left = (int)CursorWindowPos.X - 16 * CandideUiSystem.Scale;
        Desktop.EditFurnitureWindow.Top = (int)CursorWindowPos.Y - 32 * CandideUiSystem.Scale;

        var (rotationIndex, alternateIndex, styleIndex) = GetFurnitureSettingsForEntity(furnitureData, entity);

        // Rotate needs more than one rotation. Style editing needs more than one alternate in the
        // current rotation or more than one style in the current alternate; for example one
        // alternate with three styles enables it.
        Desktop.RotateButton.Enabled = furnitureData.Rotations.Length > 1;
        var rotations = furnitureData.Rotations[rotationIndex];
        var alternates = rotations[alternateIndex];
        Desktop.EditStyleButton.Enabled = rotations.Length > 1 || alternates.Item3.Length > 1;
    }

    /// <summary>
    /// Removes one piece; if others remain the edit window follows the cursor, and if none remain
    /// it closes. The primary id is not changed here.
    /// </summary>
    private void UnselectEntity(EntityWrapper entity)
    {
        SoundPlayer.PlayEventOneShot("event:/buildings/furniture_entity_deselect");
        SelectedFurnitureEntities.Remove(entity.Id);
        if (SelectedFurnitureEntities.Count != 0)
        {
            Desktop.EditFurnitureWindow.Left = (int)CursorWindowPos.X - 16 * CandideUiSystem.Scale;
            Desktop.EditFurnitureWindow.Top = (int)CursorWindowPos.Y - 32 * CandideUiSystem.Scale;
        }
        else
        {
            NewEntitySelected(null);
        }
    }

    private (int rotationIndex, int alternateIndex, int styleIndex) GetFurnitureSettingsForEntity(FurnitureData furnitureData, EntityWrapper entity)
    {
        return FurnitureDataBase.GetFurnitureSettingsForEntity(furnitureData, entity.BaseGuid, entity.Frame);
    }

    /// <summary>
    /// Per-frame placing: apply style list changes, honour the UI and delay guards, handle cancel,
    /// rotate and style keys, then resolve the placing spot and place on click.
    /// </summary>
    private void UpdatePlacingMode()
    {
        if (SelectedPlacingFurnitureId is null)
        {
            ClearSelection();
            return;
        }

        if (Desktop.FurnitureWindow.StyleControl.FurnitureListView.SelectedFurnitureOption is { } selectedStyle)
        {
            if (selectedStyle.furnitureId != SelectedPlacingFurnitureId || selectedStyle.rot != SelectedFurnitureRotationIndex
            || selectedStyle.alt != SelectedFurnitureAlternateIndex || selectedStyle.style != SelectedFurnitureStyleIndex)
            {
                UpdateSelectedPlacingStyle(selectedStyle.furnitureId, selectedStyle.rot, selectedStyle.alt, selectedStyle.style, false);
            }
        }

        // Over UI or with the game window inactive, the timer is rearmed, so placement waits 0.02
        // seconds after the cursor returns to the world.
        if (DisableMouseInput || !Globals.Game.IsActive)
        {
            DisablePlacingTimer = 0.02f;
            return;
        }

        // Example at 60 fps: 0.02 drops to about 0.0033 and then below zero, so two frames are
        // skipped before placing resumes.
        if (DisablePlacingTimer > 0)
        {
            DisablePlacingTimer -= (float)Globals.GameTime.ElapsedGameTime.TotalSeconds;
            return;
        }

        if (InputManager.Pressed(MouseButtons.Right))
        {
            ClearSelection();
            return;
        }

        if (FurnitureDataBase.GetOrNull(SelectedPlacingFurnitureId) is not { } furnitureData)
            return;

        // Kept for DrawInWorldUi, which needs it to draw the preview.
        _currentPlacingFurnitureData = furnitureData;

        // R or pad Y rotates; T or pad X cycles style backwards and Y cycles forwards.
        if (InputManager.Pressed(Keys.R) || InputManager.Pressed(Buttons.Y))
        {
            RotateSelection(1, updateSelection: true);
        }
        else if (InputManager.Pressed(Keys.T) || InputManager.Pressed(Buttons.X))
        {
            CycleStyle(-1);
        }
        else if (InputManager.Pressed(Keys.Y))
        {
            CycleStyle(1);
        }

        var selectedStyleData = furnitureData.Rotations[SelectedFurnitureRotationIndex][SelectedFurnitureAlternateIndex];
        // Item2 is the offset added to the cursor position for this variant.
        var placingOffset = selectedStyleData.Item2;

        if (!DoodadDatabaseManager.TryGetEntityBaseData(selectedStyleData.Item1, out _currentPlacingEntityData))
            return;

        var mousePlacingPosition = CursorWorldPos;
        // The cached cursor position is only set by a placement and reset by SetMode, so after
        // placing, the preview stays hidden and no second placement happens until the cursor
        // moves.
        if (mousePlacingPosition == _lastMousePlacingPosition)
        {
            _currentPlacingEntityData = null;
            return;
        }

        FindPlacingPositionAndCheckIsOk(mousePlacingPosition, placingOffset, _currentPlacingFurnitureData, _currentPlacingEntityData, debug: true);
        
        // Snapping can map a different cursor position to the same spot; this check likewise stops
        // a repeat placement there.
        if (_currentPlacingPosition == _lastWorldPlacingPosition)
        {
            _currentPlacingEntityData = null;
            return;
        }

        // A blocked spot only plays the fail sound.
        if (Keybinds.UiPrimary.Pressed())
        {
            if (_placingBlocked)
            {
                SoundPlayer.PlayEventOneShot("event:/buildings/furniture_fail_place", 1, 1);
                return;
            }

            Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.SkipCheckStorageTimer = 0;

            Place(_currentPlacingPosition);
            _lastMousePlacingPosition = mousePlacingPosition;
            _lastWorldPlacingPosition = _currentPlacingPosition;

            // Move and rotate return to Selecting after one placement; sidebar choices and copies
            // stay in placing.
            if (_goBackToSelectingAfterPlacing)
            {
                SetMode(FurnitureModeManagerMode.Selecting);
            }
        }
    }

    /// <summary>
    /// Places the primary at the position and each group piece at position plus its offset. Each
    /// piece is tested on its own, colliding pieces are skipped, and the sound plays once if any
    /// collision test passed.
    /// </summary>
    private void Place(Vector3 position)
    {
        if (SelectedPlacingFurnitureId is null)
            return;

        if (_currentPlacingEntityData is null)
            return;

        bool anyFurniturePlaced = false;

        if (!DoesFurnitureCollide(position, _currentPlacingEntityData))
        {
            anyFurniturePlaced = true;
            FurnitureManager.TryPlaceFurniture(SelectedPlacingFurnitureId, position, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex);
        }

        foreach (var (placing, offset) in GroupPlacing)
        {
            if (!DoodadDatabaseManager.TryGetEntityBaseData(placing.Data.Rotations[placing.Rotation][placing.AlternateIndex].Item1, out var entityData))
                continue;

            var targetPosition = position + offset;
            if (!DoesFurnitureCollide(targetPosition, entityData))
            {
                anyFurniturePlaced = true;
                FurnitureManager.TryPlaceFurniture(placing.Data.Id, targetPosition, placing.Rotation, placing.AlternateIndex, placing.Style);
            }
        }

        if (anyFurniturePlaced)
        {
            SoundPlayer.PlayEventOneShot("event:/buildings/furniture_place");
        }
    }


    /// <summary>
    /// Resolves _currentPlacingPosition and _placingBlocked from the cursor according to the
    /// furniture's placement style; an unknown style is always blocked.
    /// </summary>
    private void FindPlacingPositionAndCheckIsOk(Vector2 mousePlacingPosition, Vector2 placingOffset, FurnitureData furnitureData, EntityWrapper entityData, bool debug)
    {
        void CheckCollisionAndSetBlocked()
        {
            if (DoesFurnitureCollide(_currentPlacingPosition, entityData))
            {
                _placingBlocked = true;
            }
        }

        // Shift or the right trigger inverts the furniture's snap setting. Example with snapping:
        // cursor (13.4, 21) divided by 8 is (1.675, 2.625), rounding gives (2, 3), so the spot is
        // (16, 24).
        bool snapToGrid = furnitureData.SnapToGrid;
        if (InputManager.Down(Keys.LeftShift) || InputManager.Down(Buttons.RightTrigger))
        {
            snapToGrid = !snapToGrid;
        }
        if (snapToGrid)
        {
            mousePlacingPosition = 8 * Vector2.Round(mousePlacingPosition / 8);
        }
        else
        {
            mousePlacingPosition = Vector2.Round(mousePlacingPosition);
        }

        bool isInInterior = WorldHandler.Mode == WorldHandler.WorldMode.Interior;
        bool isInExterior = WorldHandler.Mode == WorldHandler.WorldMode.Exterior;
        // A piece marked exterior-only is rejected while in the interior and interior-only while
        // in the exterior; the whole selection is dropped instead of only blocking the spot.
        if ((furnitureData.PlacementCriteria == FurnitureData.FurniturePlacementCriteria.ExteriorOnly && isInInterior)
        || (furnitureData.PlacementCriteria == FurnitureData.FurniturePlacementCriteria.InteriorOnly && isInExterior))
        {
            ClearSelection();
            return;
        }

        // Reset before the style checks, which only ever set it to true.
        _placingBlocked = false;
        // Floor pieces sit at Z 0. Indoors the footprint must fit on floor tiles, and
        // CheckForFloorTiles may shift the spot to the nearest fit; outdoors only collisions
        // count.
        if (furnitureData.PlacementStyle == FurnitureData.FurniturePlacementStyle.Floor)
        {
            _currentPlacingPosition = new Vector3(mousePlacingPosition + placingOffset, 0);
            if (isInInterior && CheckForFloorTiles(entityData, false))
            {
                _placingBlocked = true;
            }
            else
            {
                CheckCollisionAndSetBlocked();
            }
            return;
        }

        // Wall pieces are only allowed indoors, where CheckForWallTiles snaps them onto wall tiles
        // and sets their height.
        if (furnitureData.PlacementStyle == FurnitureData.FurniturePlacementStyle.Wall)
        {
            _currentPlacingPosition = new Vector3(mousePlacingPosition + placingOffset, 0);
            if (isInInterior)
            {
                if (CheckForWallTiles(entityData, false))
                {
                    _placingBlocked = true;
                }
                else
                {
                    CheckCollisionAndSetBlocked();
                }
            }
            else
            {
                _placingBlocked = true;
            }
            return;
        }

        // Shelf pieces go on top of furniture that allows it; the filter excludes every other
        // piece. They are only raised when the cursor hits the top surface; otherwise floor rules
        // apply.
        if (furnitureData.PlacementStyle == FurnitureData.FurniturePlacementStyle.Shelf)
        {
            _currentPlacingPosition = new Vector3(mousePlacingPosition + placingOffset, 0);
            var (entity, blocked, _) = GetEntityUnderMouse(_currentPlacingPosition.ToVector2(), (entity, furnitureId) =>
            {
                if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var furnitureData))
                {
                    return true;
                }

                if (!furnitureData.FurnitureCanBePlacedOnTop)
                {
                    return true;
                }

                return false;
            });
            if (entity is not null && !blocked)
            {
                // The top height is added to both Y and Z; example: a table at Z 0 with height 12
                // moves the spot from (x, y, 0) to (x, y + 12, 12).
                var offset = entity.PositionZ + entity.Shape.Height3D;
                _currentPlacingPosition += new Vector3(0, offset, offset);
                HighlightEntity(entity, new Vector4(0.3f, 0.3f, 0.3f, 0.6f), false);
                CheckCollisionAndSetBlocked();
            }
            else if (isInInterior && CheckForFloorTiles(entityData, false))
            {
                _placingBlocked = true;
            }
            else
            {
                CheckCollisionAndSetBlocked();
            }
            return;
        }

        // Wall-mounted shelves attach to the side of furniture that allows it. X takes the offset
        // but Y does not; Y moves to the bottom edge of the target's bounding box, and Z to the
        // hit height minus the offset's Y.
        if (furnitureData.PlacementStyle == FurnitureData.FurniturePlacementStyle.WallmountedShelf)
        {
            _currentPlacingPosition = new Vector3(mousePlacingPosition.X + placingOffset.X, mousePlacingPosition.Y, 0);
            var (entity, _, currentZ) = GetEntityUnderMouse(_currentPlacingPosition.ToVector2(), (entity, furnitureId) =>
            {
                if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var furnitureData))
                {
                    return true;
                }

                if (!furnitureData.FurnitureCanBePlacedOnSide)
                {
                    return true;
                }

                return false;
            });
            if (entity is not null)
            {
                var z = currentZ;
                // Example: PositionY 100, shape offset Y -8, bounding box height 16 and box offset
                // Y 0 give Y 108.
                _currentPlacingPosition.Y = entity.PositionY + entity.Shape.Offset.Y + entity.Shape.BoundingBox.Height + entity.Shape.BoundingBox.Offset.Y;
                _currentPlacingPosition.Z = z - placingOffset.Y;
                HighlightEntity(entity, new Vector4(0.3f, 0.3f, 0.3f, 0.6f), false);

                var terrainZ = WorldHandler.HeightAtPoint(_currentPlacingPosition.ToVector2(), _currentPlacingPosition.Z + entityData.Shape.Height3D);
                // A spot below the terrain height there is blocked.
                if (_currentPlacingPosition.Z < terrainZ)
                {
                    _placingBlocked = true;
                }
                else
                {
                    CheckCollisionAndSetBlocked();
                }
            }
            else
            {
                // Without a target, the piece must fit on interior wall tiles; CheckForWallTiles
                // returns false on success.
                if (isInInterior && !CheckForWallTiles(entityData, false))
                {
                    CheckCollisionAndSetBlocked();
                }
                else
                {
                    _placingBlocked = true;
                }
            }
            return;
        }

        _placingBlocked = true;
    }
    /// <summary>
    /// Tests the shape at the position against the world after shrinking it by the placing
    /// allowance, so pieces that only touch neighbours do not count as overlapping. With
    /// ignoreEntity set, any collision not belonging to that entity still counts.
    /// </summary>
    private bool DoesFurnitureCollide(Vector3 testPosition, EntityWrapper entityData, EntityWrapper? ignoreEntity = null)
    {
        CollisionShape collisionShape;
        var shape = entityData.Shape;
        if (shape is CollisionCircle circle)
        {
            var inflate = _placingCollisionAllowance * 1;
            collisionShape = new CollisionCircle(circle.Radius - inflate);
            collisionShape.Offset = shape.Offset;
            collisionShape.Height3D = shape.Height3D;
        }
        else if (shape is CollisionRectangle rect)
        {
            // Rectangles shrink 2.25 per side: a 16 by 16 rectangle becomes 11.5 by 11.5, and its
            // offset moves by the new top-left (2.25, 2.25) to stay centred.
            var inflate = _placingCollisionAllowance * 1.5f;
            var rectangle = new RectangleF(Vector2.Zero, new Vector2(rect.Width, rect.Height));
            rectangle.InflateSafe(-inflate, -inflate, -inflate, -inflate);
            collisionShape = new CollisionRectangle(rectangle.Width, rectangle.Height);
            collisionShape.Offset = entityData.Shape.Offset + rectangle.TopLeft;
            collisionShape.Height3D = shape.Height3D;
        }
        else if (shape is CollisionPolygon polygon)
        {
            var inflate = _placingCollisionAllowance * 1f;
            // expand from center
            var points = polygon.Points.ToArray();
            // Each point moves the allowance toward the average of all points.
            var center = Vector2.Zero;
            foreach (var point in points)
            {
                center += point;
            }
            center /= points.Length;
            for (int i = 0; i < points.Length; i++)
            {
                var diff = center - points[i];
                diff = diff.NormalizeReturnSafe();
                points[i] += diff * inflate;
            }
            collisionShape = new CollisionPolygon(points);
            collisionShape.Offset = shape.Offset;
            collisionShape.Height3D = shape.Height3D;
        }
        else
        {
            // Any other shape type is tested unchanged.
            collisionShape = shape;
        }

        ReuseCollisionDataList.Clear();
        WorldHandler.CheckCollisions(testPosition, Vector2.Zero, collisionShape, CollisionMasks.None, 0, ReuseCollisionDataList);
        if (ignoreEntity is not null)
        {
            foreach (var collision in ReuseCollisionDataList)
            {
                // A hit counts unless its data is a CollisionSpecialGroupLeaf whose Entity equals
                // ignoreEntity.
                if (collision.Data is not CollisionSpecialGroupLeaf leaf || !Equals(leaf.Entity, ignoreEntity))
                {
                    return true;
                }
            }
        }
        else if (ReuseCollisionDataList.Count > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Base entity for the current preview; set to null when the cursor or spot has not changed,
    /// which stops both preview drawing and Place.
    /// </summary>
    private EntityWrapper? _currentPlacingEntityData;
    private FurnitureData? _currentPlacingFurnitureData;
    private Vector3 _currentPlacingPosition;

    private bool _placingBlocked;

    /// <summary>
    /// Returns true when the piece cannot go on a wall. If the footprint at the start does not lie
    /// on wall tiles, rings of radius 1 to 31 around it are searched and the spot moves to the
    /// nearest offset that fits. From there it walks down in Y until it leaves wall tiles; the
    /// steps taken become Z.
    /// </summary>
    private bool CheckForWallTiles(EntityWrapper entityData, bool debug)
    {
        var interiorTiles = InteriorWorldHandler.World.InteriorTiles;

        var startPos = _currentPlacingPosition.ToVector2();
        if (!CheckPos(startPos))
        {
            goto CONTINUE;
        }
        // Each ring is walked as a square perimeter of 8i steps, turning whenever the next step
        // would leave it. Example for i 1: (1,1), (0,1), (-1,1), (-1,0), (-1,-1), (0,-1), (1,-1),
        // (1,0). The fitting offset with the smallest Manhattan distance wins; on ties the first
        // one visited is kept.
        for (int i = 1; i < 32; i++)
        {
            var max = i * 8;
            var x = i;
            var y = 0;
            var directionX = 0;
            var directionY = 1;
            var minDistance = int.MaxValue;
            var minDistanceX = 0;
            var minDistanceY = 0;
            for (int j = 0; j < max; j++)
            {
                if (Math.Abs(x + directionX) > i || Math.Abs(y + directionY) > i)
                {
                    var temp = directionY;
                    directionY = directionX;
                    directionX = -temp;
                }
                x += directionX;
                y += directionY;

                if (!CheckPos(startPos + new Vector2(x, y)))
                {
                    var dist = Math.Abs(x) + Math.Abs(y);
                    if (dist < minDistance)
                    {
                        minDistance = dist;
                        minDistanceX = x;
                        minDistanceY = y;
                    }
                }
            }
            if (minDistance < int.MaxValue)
            {
                _currentPlacingPosition.X += minDistanceX;
                _currentPlacingPosition.Y += minDistanceY;
                // Offsets are in world units, so the spot moves at most 31 units on each axis.
                goto CONTINUE;
            }
        }
        return true;

    CONTINUE:
        startPos = _currentPlacingPosition.ToVector2();
        // Example: if the tile under the spot stops being Wall after 20 one-unit steps down, Z
        // becomes 20 and Y ends 20 lower than the snapped start.
        int firstFloorTileHeight;
        for (firstFloorTileHeight = 0; firstFloorTileHeight < 128; firstFloorTileHeight++)
        {
            var floorPos = (startPos / SharedGlobals.TileSize).ToPoint();
            if (interiorTiles[floorPos.X, floorPos.Y] != InteriorTile.Wall)
            {
                break;
            }
            startPos.Y += 1;
        }
        if (debug)
        {
            Calratec.Graphics.VisualDebug.VisualDebugText.Draw(startPos, firstFloorTileHeight.ToString(), 0);
        }
        // 128 steps still on wall tiles means no wall face was found.
        if (firstFloorTileHeight == 128)
        {
            return true;
        }
        // Y subtracts the shape's Y offset, so the shape's reference point lands where the walk
        // left the wall.
        _currentPlacingPosition = new Vector3(startPos.X, startPos.Y - entityData.Shape.Offset.Y, firstFloorTileHeight);
        return false;

        // Returns true when the area does not fit: any part outside the tile grid or on a non-Wall
        // tile fails. The area spans the bounding box width, and height Height3D ending at the
        // bounding box bottom.
        bool CheckPos(Vector2 checkPos)
        {
            var entityShape = entityData.Shape;
            var boundingBox = entityShape.BoundingBox;
            var area = new RectangleF(checkPos.X + entityShape.Offset.X + boundingBox.Offset.X, checkPos.Y + entityShape.Offset.Y + boundingBox.Offset.Y - entityShape.Height3D + boundingBox.Height
            , boundingBox.Width, entityShape.Height3D);

            // An allowance of 0 makes this InflateSafe call leave the area unchanged.
            var allowance = 0f;
            area.InflateSafe(-allowance, -allowance, -allowance, -allowance);

            if (debug)
            {
                VisualDebug.Rectangle(area, Color.Blue, 0.25f);
            }

            var gridRect = area.ToGridRectangle(SharedGlobals.TileSize);
            if (gridRect.X < 0) return true;
            if (gridRect.Y < 0) return true;
            var right = gridRect.Right;
            if (right > interiorTiles.GetLength(0)) return true;
            var bottom = gridRect.Bottom;
            if (bottom > interiorTiles.GetLength(1)) return true;

            for (int x = gridRect.X; x < right; x++)
            {
                for (int y = gridRect.Y; y < bottom; y++)
                {
                    var grid = new RectangleF(new Vector2(x, y), Vector2.One);
                    grid *= SharedGlobals.TileSize;
                    if (debug)
                    {
                        VisualDebug.Rectangle(grid, Color.White, 0.25f);
                    }
                    if (interiorTiles[x, y] != InteriorTile.Wall)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Returns false when the bounding box fits on floor tiles, possibly after moving the spot with
    /// the same ring search as CheckForWallTiles, and true when nothing fits within radius 31.
    /// </summary>
    private bool CheckForFloorTiles(EntityWrapper entityData, bool debug)
    {
        var interiorTiles = InteriorWorldHandler.World.InteriorTiles;

        var startPos = _currentPlacingPosition.ToVector2();

        // True when the area leaves the tile grid or covers any tile that is not Floor.
        bool CheckPos(Vector2 checkPos)
        {
            var area = entityData.Shape.GetBoundingBoxRectangle(checkPos);
            var allowance = 0f;
            area.InflateSafe(-allowance, -allowance, -allowance, -allowance);
            if (debug)
            {
                VisualDebug.Rectangle(area, Color.Blue, 0.25f);
            }

            var gridRect = area.ToGridRectangle(SharedGlobals.TileSize);
            if (gridRect.X < 0) return true;
            if (gridRect.Y < 0) return true;
            var right = gridRect.Right;
            if (right > interiorTiles.GetLength(0)) return true;
            var bottom = gridRect.Bottom;
            if (bottom > interiorTiles.GetLength(1)) return true;

            for (int x = gridRect.X; x < right; x++)
            {
                for (int y = gridRect.Y; y < bottom; y++)
                {
                    var grid = new RectangleF(new Vector2(x, y), Vector2.One);
                    grid *= SharedGlobals.TileSize;
                    if (debug)
                    {
                        VisualDebug.Rectangle(grid, Color.White, 0.25f);
                    }
                    if (interiorTiles[x, y] != InteriorTile.Floor)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        if (!CheckPos(startPos))
        {
            return false;
        }
        for (int i = 1; i < 32; i++)
        {
            var max = i * 8;
            var x = i;
            var y = 0;
            var directionX = 0;
            var directionY = 1;
            var minDistance = int.MaxValue;
            var minDistanceX = 0;
            var minDistanceY = 0;
            for (int j = 0; j < max; j++)
            {
                if (Math.Abs(x + directionX) > i || Math.Abs(y + directionY) > i)
                {
                    var temp = directionY;
                    directionY = directionX;
                    directionX = -temp;
                }
                x += directionX;
                y += directionY;

                if (!CheckPos(startPos + new Vector2(x, y)))
                {
                    var dist = Math.Abs(x) + Math.Abs(y);
                    if (dist < minDistance)
                    {
                        minDistance = dist;
                        minDistanceX = x;
                        minDistanceY = y;
                    }
                }
            }
            if (minDistance < int.MaxValue)
            {
                _currentPlacingPosition.X += minDistanceX;
                _currentPlacingPosition.Y += minDistanceY;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// With a mouse the choice starts placing at once; with a controller, placing starts through
    /// the sidebar's EnterSelection handler. Any group, pickup position and return-to-selecting
    /// flag is discarded.
    /// </summary>
    private void NewSidebarSelection(string selectedFurnitureId, int rotation, int alternate, int style)
    {
        if (!CandideUiSystem.ControllerEnabled)
        {
            SetMode(FurnitureModeManagerMode.Placing);
        }
        SelectedPlacingFurnitureId = selectedFurnitureId;
        SelectedFurnitureRotationIndex = rotation;
        SelectedFurnitureAlternateIndex = alternate;
        SelectedFurnitureStyleIndex = style;

        // Options the player cannot choose are shown blacked out in the style view.
        SelectedFurnitureIsPlacable = Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.CanSelectOption((selectedFurnitureId, rotation, alternate, style));

        _goBackToSelectingAfterPlacing = false;
        _groupPlacingPickedUpPosition = null;
        GroupPlacing.Clear();
        Desktop.FurnitureWindow.StyleControl.FurnitureListView.SetUpRotationAndStyleView(selectedFurnitureId, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex, blackOutOptions: !SelectedFurnitureIsPlacable);
    }

    /// <summary>
    /// Steps the rotation with wrap-around, then wraps the alternate and style into the new
    /// rotation's ranges. Example with four rotations: 3 plus 1 gives 0, and 0 minus 1 gives ((-1 %
    /// 4) + 4) % 4 = 3. With a single rotation nothing changes and no sound plays.
    /// </summary>
    private void RotateSelection(int direction, bool updateSelection)
    {
        if (FurnitureDataBase.GetOrNull(SelectedPlacingFurnitureId) is not { } furnitureData)
            return;

        var rotations = furnitureData.Rotations.Length;
        var oldRotation = SelectedFurnitureRotationIndex;
        SelectedFurnitureRotationIndex = ((SelectedFurnitureRotationIndex + direction) % rotations + rotations) % rotations;
        if (oldRotation == SelectedFurnitureRotationIndex)
            return;

        SoundPlayer.PlayEventOneShot("event:/buildings/furniture_rotate");

        var alternateCount = furnitureData.Rotations[SelectedFurnitureRotationIndex].Length;
        // Example: alternate 2 in a rotation with two alternates wraps to 0.
        SelectedFurnitureAlternateIndex = ((SelectedFurnitureAlternateIndex) % alternateCount + alternateCount) % alternateCount;

        var selectedRotationData = furnitureData.Rotations[SelectedFurnitureRotationIndex][SelectedFurnitureAlternateIndex];
        SelectedFurnitureStyleIndex = ((SelectedFurnitureStyleIndex) % (selectedRotationData.Item3).Length + (selectedRotationData.Item3).Length) % (selectedRotationData.Item3).Length;
        
        if (updateSelection)
        {
            UpdateSelectedPlacingStyle(furnitureData.Id, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex, false);
        }
    }

    /// <summary>
    /// Steps the alternate with wrap-around within the current rotation, then wraps the style into
    /// the new alternate's style count.
    /// </summary>
    private void AlternateSelection(int direction)
    {
        if (FurnitureDataBase.GetOrNull(SelectedPlacingFurnitureId) is not { } furnitureData)
            return;

        var alternates = furnitureData.Rotations[SelectedFurnitureRotationIndex];
        SelectedFurnitureAlternateIndex = ((SelectedFurnitureAlternateIndex + direction) % alternates.Length + alternates.Length) % alternates.Length;

        var selectedAlternateData = furnitureData.Rotations[SelectedFurnitureRotationIndex][SelectedFurnitureAlternateIndex];
        SelectedFurnitureStyleIndex = ((SelectedFurnitureStyleIndex) % (selectedAlternateData.Item3).Length + (selectedAlternateData.Item3).Length) % (selectedAlternateData.Item3).Length;

        UpdateSelectedPlacingStyle(furnitureData.Id, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex, false);
    }

    /// <summary>
    /// Steps only the style index with wrap-around within the current alternate.
    /// </summary>
    private void ChangeFrame(int direction)
    {
        if (FurnitureDataBase.GetOrNull(SelectedPlacingFurnitureId) is not { } furnitureData)
            return;

        var selectedStyleData = furnitureData.Rotations[SelectedFurnitureRotationIndex][SelectedFurnitureAlternateIndex];
        SelectedFurnitureStyleIndex = ((SelectedFurnitureStyleIndex + direction) % (selectedStyleData.Item3).Length + (selectedStyleData.Item3).Length) % (selectedStyleData.Item3).Length;

        UpdateSelectedPlacingStyle(furnitureData.Id, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex, false);
    }

    /// <summary>
    /// Treats every style of every alternate in the current rotation as one sequence. Example:
    /// alternate A has 3 styles and B has 2. Going forward from A style 2 gives B style 0; going
    /// back from B style 0 gives A style 2.
    /// </summary>
    private void CycleStyle(int direction)
    {
        if (FurnitureDataBase.GetOrNull(SelectedPlacingFurnitureId) is not { } furnitureData)
            return;

        var rotations = furnitureData.Rotations[SelectedFurnitureRotationIndex];
        var rotation = rotations[SelectedFurnitureAlternateIndex];

        if (direction > 0)
        {
            if (SelectedFurnitureStyleIndex + 1 >= rotation.Item3.Length)
            {
                SelectedFurnitureStyleIndex = 0;
                SelectedFurnitureAlternateIndex = ((SelectedFurnitureAlternateIndex + 1) % rotations.Length + rotations.Length) % rotations.Length;
            }
            else
            {
                SelectedFurnitureStyleIndex++;
            }
        }
        else
        {
            if (SelectedFurnitureStyleIndex == 0)
            {
                SelectedFurnitureAlternateIndex = ((SelectedFurnitureAlternateIndex - 1) % rotations.Length + rotations.Length) % rotations.Length;
                var previousRotation = rotations[SelectedFurnitureAlternateIndex];
                SelectedFurnitureStyleIndex = previousRotation.Item3.Length - 1;
            }
            else
            {
                SelectedFurnitureStyleIndex--;
            }
        }
        UpdateSelectedPlacingStyle(furnitureData.Id, SelectedFurnitureRotationIndex, SelectedFurnitureAlternateIndex, SelectedFurnitureStyleIndex, false);
    }

    /// <summary>
    /// Records the id for the next reset. A positive alpha pulses by 0.075 at 4 radians per second,
    /// so 0.25 swings between 0.175 and 0.325; a zero alpha, as for the outline-only highlight,
    /// stays zero.
    /// </summary>
    private void HighlightEntity(EntityWrapper entity, Vector4 highlightColor, bool outline = true)
    {
        HighlightedEntities.Add(entity.Id);
        if (outline)
        {
            entity.Highlight = 256f;
        }
        if (highlightColor.W > 0f)
        {
            highlightColor.W += 0.075f * MathF.Sin((float)Globals.GameTime.TotalGameTime.TotalSeconds * 4);
        }
        entity.FlashColor = highlightColor;
    }

    /// <summary>
    /// Clamps a window into its parent, or the desktop when it has none. Example: parent width
    /// 1280, window width 300 and left 1100 move the window to left 980.
    /// </summary>
    private void MoveWindowInsideBounds(CandideWindow window)
    {
        var left = window.Left;
        var top = window.Top;

        var parent = window.Parent?.Bounds ?? Desktop.Bounds;
        if (left < 0)
        {
            left = 0;
        }
        if (left + window.LayoutBounds.Width > parent.Width)
        {
            left = parent.Width - window.Bounds.Width;
        }

        if (top < 0)
        {
            top = 0;
        }
        if (top + window.LayoutBounds.Height > parent.Height)
        {
            top = parent.Height - window.Bounds.Height;
        }
        window.Left = (int)MathF.Round(left);
        window.Top = (int)MathF.Round(top);
    }

    /// <summary>
    /// Clears the group, removes the desktop and leaves the enclosing mode through BigModeManager.
    /// </summary>
    public void Exit()
    {
        GroupPlacing.Clear();

        CandideUiSystem.SetDesktop(null);

        BigModeManager.Instance.Exit();
    }

    /// <summary>
    /// Indoors, access needs a building whose data marks it player-decoratable; outdoors it needs a
    /// town id that still exists. Any other world mode denies access.
    /// </summary>
    public static bool VerifyCanAccessFurnitureMode(Guid? townId)
    {
        bool canAccessFurnitureMode = false;
        if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
        {
            if (GameState.CurrentWorld.BuildingId.HasValue)
            {
                if (GameState.Buildings.TryGetValue(GameState.CurrentWorld.BuildingId.Value, out var building))
                {
                    if (BuildingDataBase.GetBuildingOrNull(building.Model.BuildingDataId) is { } buildingData)
                    {
                        if (buildingData.IsPlayerDecoratable)
                        {
                            canAccessFurnitureMode = true;
                        }
                    }
                }
            }
        }
        else if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
        {
            canAccessFurnitureMode = townId != null && GameState.Towns.ContainsKey(townId.Value);
        }
        return canAccessFurnitureMode;
    }

    public override void DrawInWorldUi(SpriteBatch batch)
    {
        // Normal previews get a yellow-green tint with no flash strength and an outline. Blocked
        // previews get a red flash at 0.66, half alpha and no outline. Holding the primary button
        // multiplies alpha by 0.66 again, so blocked and held gives 0.33.
        void DrawPlacingFurniture(EntityWrapper entityData, int frame, Vector3 position, bool blocked)
        {
            var sheet = entityData.SpriteSheet;
            var flashColor = new Vector3(0.6509804f, 0.6901961f, 0.30980393f);
            float flashStrength = 0f;
            float alpha = 1f;
            float outline = 1f;
            if (blocked)
            {
                flashColor = new Vector3(1.3960785f, 0.34901962f, 0.27058825f) * 0.5f;
                flashStrength = 0.66f;
                alpha = 0.5f;
                outline = 0f;
            }
            if (Keybinds.UiPrimary.Down())
            {
                alpha *= 0.66f;
                outline = 0f;
            }

            var immediateSprite = new ImmediateSprite()
            {
                Color = new Vector4(1f, 1f, 1f, alpha),
                FlashColor = new Vector4(flashColor, flashStrength),
                Texture = sheet.Texture,
                MetalMap = sheet.MetalMap,
                Frame = sheet.GetFrame(frame),
                CalculateNormalMatrix = false,
                Depth = entityData.DepthOffset,
                Mesh = entityData.EntityMesh is null ? null : new EntityMesh(entityData.EntityMesh),
                MeshOffset = entityData.MeshOffset,
                Position = position,
                UsePositionBasedUv = entityData.UsePositionBasedUvs,
                Highlight = outline,
            };
            DeferredRenderer.AddImmediateSprite(immediateSprite);
        }

        if (Mode == FurnitureModeManagerMode.Placing)
        {
            if (_currentPlacingEntityData is not null && _currentPlacingFurnitureData is not null)
            {
                // Matching ids keep a preview from a previous choice from being drawn before
                // UpdatePlacingMode refreshes the data.
                if (_currentPlacingFurnitureData.Id == SelectedPlacingFurnitureId)
                {
                    if (!IsMouseOverGui)
                    {
                        var entityData = _currentPlacingEntityData;
                        // The preview shows the first frame of the chosen style's frame list.
                        var frame = _currentPlacingFurnitureData.Rotations[SelectedFurnitureRotationIndex][SelectedFurnitureAlternateIndex].Item3[SelectedFurnitureStyleIndex][0];
                        DrawPlacingFurniture(entityData, frame, _currentPlacingPosition, _placingBlocked);

                        foreach (var ((data, rotation, alternate, style), offset) in GroupPlacing)
                        {
                            if (DoodadDatabaseManager.TryGetEntityBaseData(data.Rotations[rotation][alternate].Item1, out entityData))
                            {
                                var pos = _currentPlacingPosition + offset;
                                frame = data.Rotations[rotation][alternate].Item3[style][0];
                                // Each group piece runs its own collision test, so blocked pieces
                                // are tinted one by one.
                                DrawPlacingFurniture(entityData, frame, pos, DoesFurnitureCollide(pos, entityData));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Zero until OnEntering sets it to 1.5.
    /// </summary>
    private float _placingCollisionAllowance;
    public float DisablePlacingTimer;

    bool _goBackToSelectingAfterPlacing;
    /// <summary>
    /// Where a moved group was picked up; cancel during placing puts the group back here, and a new
    /// selection or sidebar choice forgets it.
    /// </summary>
    private Vector3? _groupPlacingPickedUpPosition;

    /// <summary>
    /// Cursor and world spot of the last placement, or float.MinValue after SetMode.
    /// </summary>
    private Vector2 _lastMousePlacingPosition;
    private Vector3 _lastWorldPlacingPosition;

    /// <summary>
    /// Whether the controller sidebar should be shown; SetShowingUi is the only method here that
    /// writes it.
    /// </summary>
    public bool Controller_ShowingUi;
    /// <summary>
    /// Showing enables UI input and opens the sidebar in Selecting mode, with its first element
    /// selected and scrolled into view; hiding disables UI input and closes it.
    /// </summary>
    public void SetShowingUi(bool showUi)
    {
        Controller_ShowingUi = showUi;

        if (Controller_ShowingUi)
        {
            ControllerUiInputSystem.DisableUiTemporarily = false;
            if (!Desktop.FurnitureWindow.Visible)
            {
                SetMode(FurnitureModeManagerMode.Selecting);
                Desktop.FurnitureWindow.Show(Desktop);
                Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.TrySelectFirstElement();
                Desktop.FurnitureWindow.FurnitureControl.VerticalScrollViewer.ScrollIntoPosition(Desktop.FurnitureWindow.FurnitureControl.FurnitureListView.SelectedPlacementRect);
            }
        }
        else
        {
            ControllerUiInputSystem.DisableUiTemporarily = true;
            Desktop.FurnitureWindow.Close();
        }
    }

    /// <summary>
    /// Draws a reticle at the screen centre, where controller mode places the cursor, while the
    /// controller UI is hidden.
    /// </summary>
    public override void DrawUI(UiRenderContext renderContext)
    {
        if (!Controller_ShowingUi && CandideUiSystem.ControllerEnabled)
        {
            renderContext.SpriteBatch.DrawCircle(Globals.CenterOfScreen, CandideUiSystem.Scale * 8, 16, Color.White, CandideUiSystem.Scale * 2);
        }
    }

    public enum FurnitureModeManagerMode
    {
        Selecting,
        Placing,
        Moving,
        EditingSelectedEntity,
    }
}
