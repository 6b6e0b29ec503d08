/*
 * Runs the player's placing mode, where the cursor picks a tile and the place bind puts down a
 * construction, a crop or a ground or structure tile. Each Update derives PlacingTilePosition,
 * PlacingPosition and ValidPlacementDistance from the placing input controller's position.
 * ActionPlace, DrawInWorldUI and BeforeRender read those values, so they reflect the last Update.
 * The mode comes from whichever field of PlacingStateParameters is set, tested in the order
 * construction, crop, tile. OnLeave passes _result to any listener and then drops the listener.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Calratec.Data;
using Calratec.Database;
using Calratec.Database.Doodad;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.Data.DataModels;
using ObteRa.ServerControllers;
using ObteRa.Toolkit;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Text;
using Shared.Models;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class PlacingState : PlayerState
{
    private readonly PlayerActionTransition _actionDash;
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionShootCrossbow;

    /// <summary>
    /// World-pixel top-left of the target, set each Update to PlacingTilePosition times the tile
    /// size.
    /// </summary>
    public Vector2 PlacingPosition;
    public Point PlacingTilePosition;
    /// <summary>
    /// Set each Update from the rounded cursor-to-player tile distance. ActionPlace, DrawInWorldUI
    /// and BeforeRender all gate on it.
    /// </summary>
    public bool ValidPlacementDistance;

    /// <summary>
    /// With LastPlaceAttemptTime, this throttles repeats on one tile: an attempt at this position
    /// is refused while the timer is above zero. The timer starts at 0, so the first attempt is
    /// never throttled.
    /// </summary>
    public Point LastPlacedPosition = new(-1, -1);
    /// <summary>
    /// Seconds left in the same-tile throttle. Update counts it down, and ActionPlace resets it to
    /// 1 on each attempt it lets through.
    /// </summary>
    public float LastPlaceAttemptTime;
    private bool _grabLockKey;

    /// <summary>
    /// Outcome reported to the listener in OnLeave. OnEnter and SetParameters reset it to Aborted,
    /// only a successful placement sets Success, and a later abort such as damage overwrites it
    /// again.
    /// </summary>
    private PlacingStateResult _result = PlacingStateResult.Aborted;

    public PlacingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _actionDash = new PlayerActionTransition(NormalState.ActionDash,
            new PlayerTransition(stateMachine, nameof(PlacingState), nameof(DashState)));
        _transitionNormal = new PlayerTransition(stateMachine, nameof(PlacingState), nameof(NormalState));
        _transitionShootCrossbow = new PlayerTransition(stateMachine, nameof(PlacingState), nameof(ShootingState));
    }

    public override bool CheckCanEnter()
    {
        return true;
    }

    public override void Update(GameTime gameTime)
    {
        if (_grabLockKey && PlayerControllerKeyBinds.BindGrab.Released()) _grabLockKey = false;

        // Leaves when nothing is selected, cancel is pressed, or the placing item can't be
        // resolved or sits in an inventory other than the local character's. PlacingItem reads as
        // null once its stored ids stop matching a slot, so moving the item away ends placing
        // here.
        if (Controller.PlacingParameters.NotPlacing || Keybinds.CancelAction.Pressed() ||
            Controller.PlacingParameters.PlacingItem is null ||
            Controller.PlacingParameters.PlacingItem.InventoryId != GameState.LocalPlayer.Character.Character
                .CharacterInventoryModel.InventoryId)
        {
            // JustCancelledAction is set only on this exit, not on the other ways out of the
            // state.
            Controller.JustCancelledAction = true;
            _result = PlacingStateResult.Aborted;
            _transitionNormal.Invoke();
            return;
        }

        // Counts the throttle down by frame time. It may go below zero, which ActionPlace treats
        // like zero.
        LastPlaceAttemptTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

        var tileSize = SharedGlobals.TileSize;
        var mousePosition = PlayerPlacingControllerManager.Instance.PlacingPosition;

        // Constructions are centred on the cursor. With tile size 16, footprint width 3 and cursor
        // x 100: 100/16 + 0.5 - 1.5 = 5.25, truncated to 5, so the footprint covers tiles 5 to 7
        // around the cursor's tile 6.
        if (Controller.PlacingParameters.IsPlacingConstruction)
        {
            var tileBounds = Controller.PlacingParameters.Construction!.ConstructionSpaceInfo.GetMainArea.TileBounds;
            PlacingTilePosition = new Point((int)(mousePosition.X / tileSize + 0.5f - tileBounds.Width / 2f),
                (int)(mousePosition.Y / tileSize + 0.5f - tileBounds.Height / 2f));
            PlacingPosition = PlacingTilePosition.ToVector2() * tileSize;
        }
        else
        {
            // Single tiles use the tile under the cursor: the pixel coordinate is cast to int and
            // divided by the integer tile size. For example, x 37.9 with tile size 16 gives tile 2
            // and pixel 32.
            var tileX = (int)mousePosition.X / tileSize;
            var tileY = (int)mousePosition.Y / tileSize;

            PlacingPosition = new Vector2(tileX, tileY) * tileSize;
            PlacingTilePosition = new Point(tileX, tileY);
        }

        // Distance is taken between the rounded cursor and player tile positions, not the
        // footprint, so MaxDistance acts as a tile radius. Cursor tile (10,4) and player tile
        // (7,0) are 5 apart and pass with MaxDistance 5.
        var rawTilePosition = mousePosition / tileSize;
        rawTilePosition.Round();

        var playerTilePosition = Entity.Position2 / tileSize;
        playerTilePosition.Round();

        var distance = Vector2.Distance(rawTilePosition, playerTilePosition);
        ValidPlacementDistance = distance <= Controller.PlacingParameters.MaxDistance;

        // UpdateMovement runs every frame. The player turns toward the target only when it
        // returned no movement and no movement key is held.
        if (PlayerStateHelper.UpdateMovement(Entity, Controller) == Vector2.Zero && !Controller.MovementKeysPressed)
            Entity.Direction = (PlacingPosition - Entity.Position2).ToFloatDirection();

        Controller.UpdateSafeResetPoints();

        Controller.CheckForInteractions();

        // A successful interaction ends placing. The transition runs only if the interaction left
        // this state current, so a state it switched to is not replaced.
        if (PlayerControllerKeyBinds.BindInteract.Down() &&
            Controller.Interact(PlayerControllerKeyBinds.BindInteract.Held()))
        {
            _result = PlacingStateResult.Aborted;
            if (Controller.StateMachine.CurrentStateName == nameof(PlacingState))
                _transitionNormal.Invoke();
            return;
        }

        // Placing and the alternate attack are ignored while the mouse is over the GUI.
        if (!Globals.Game.ModeManager.IsMouseOverGui)
        {
            // A fresh press passes firstPress true so failures show floating text. Holding the
            // bind keeps calling with false, which places along the cursor path without repeating
            // the messages. Non-movement input is consumed before either call.
            if (PlayerControllerKeyBinds.BindPlace.Pressed())
            {
                Keybinds.ConsumeAllNonMovement();

                // A true return means an attempt was handled, not that it succeeded (see
                // ActionPlace).
                if (ActionPlace(true))
                {
                    Controller.AttackHeldLock = true;
                    return;
                }
            }
            else if (PlayerControllerKeyBinds.BindPlace.Down())
            {
                Keybinds.ConsumeAllNonMovement();

                if (ActionPlace(false))
                {
                    Controller.AttackHeldLock = true;
                    return;
                }
            }

            // The alternate attack leaves as an abort, but unlike cancel it does not set
            // JustCancelledAction.
            if (PlayerControllerKeyBinds.BindAltAttack.Pressed())
            {
                Controller.AltAttackHeldLock = true;
                _result = PlacingStateResult.Aborted;
                _transitionNormal.Invoke();
                return;
            }
        }

        // The dash transition is handed to CheckDashBind. Here only the result is marked as
        // aborted.
        if (NormalState.CheckDashBind(_actionDash))
        {
            _result = PlacingStateResult.Aborted;
            return;
        }
    }

    /// <summary>
    /// Returns false only when nothing was attempted: the target is out of range, the same tile is
    /// inside the one-second throttle, or a body swap hits unreadable ground or ground that already
    /// matches. Every other path returns true, including rejected positions and failed crop checks,
    /// and Update uses that to stop for the frame.
    /// </summary>
    public bool ActionPlace(bool firstPress)
    {
        if (!ValidPlacementDistance)
        {
            // Out-of-range text appears only on a fresh press. Like the other warnings, it sits 8
            // pixels right of the tile's top-left.
            if (firstPress)
            {
                var textPosition = PlacingTilePosition.ToVector2() * SharedGlobals.TileSize;
                textPosition += new Vector2(8f, 0f);
                FloatingTextSystem.AddNewFloatText(StringDefinitions.GetString("Player_Placement_OutOfRange"), textPosition,
                    StyleHelper.RedWarningText);
            }

            return false;
        }

        // Same-tile repeats within the second are dropped without resetting the timer. A different
        // tile is tried at once and restarts the timer. Holding the bind over one tile therefore
        // retries it about once a second.
        if (PlacingTilePosition == LastPlacedPosition && LastPlaceAttemptTime > 0f) return false;

        LastPlacedPosition = PlacingTilePosition;
        LastPlaceAttemptTime = 1f;

        var success = false;

        if (Controller.PlacingParameters.IsPlacingConstruction)
        {
            // A body swap is refused without a message when the tile can't be read or its ground
            // value equals SpawnedId read as an int. A SpawnedId that doesn't parse becomes -1.
            if (Controller.PlacingParameters.Construction.Type == ConstructionType.BodySwap)
                if (!ClientWorldTileHelper.TryGetWorldTile(PlacingTilePosition.X, PlacingTilePosition.Y,
                        out var worldTile) ||
                    (int)worldTile.Ground ==
                    ParseHelper.ParseInt(Controller.PlacingParameters.Construction.SpawnedId, -1))
                    return false;

            // Needs a Valid position and a resolved item. success is set right after the call,
            // without looking at any outcome from TryPlaceConstruction.
            if (ConstructionHelper.IsValidConstructionPosition(
                    Controller.PlacingParameters.Construction.ConstructionSpaceInfo, PlacingTilePosition) ==
                ConstructionHelper.ConstructionValidEnum.Valid && Controller.PlacingParameters.PlacingItem is not null)
            {
                ConstructionsManager.TryPlaceConstruction(PlacingTilePosition, Controller.PlacingParameters.Construction,
                    Controller.PlacingParameters.PlacingItem);
                success = true;
            }
        }
        else if (Controller.PlacingParameters.IsPlacingCrop)
        {
            // Crop spots need the crop check to pass and no immovable entity in the tile's
            // rectangle, which is shrunk by negative Inflate values. DrawInWorldUI repeats these
            // checks so its highlight matches.
            var result = CropManager.CheckIsValidPlantLocation(Controller.PlacingParameters.CropData,
                PlacingTilePosition);
            if (result == CropServerController.CanPlantCropResult.Ok)
            {
                var rect = new RectangleF(PlacingTilePosition, 1, 1) * SharedGlobals.TileSize;
                rect.Inflate(-1, -1, -1f, -1f);

                var entities = WorldHandler.GetEntitiesTouchingRectangleArea(rect);
                if (!entities.Any(e => e.Immovable))
                    if (Controller.PlacingParameters.PlacingItem is not null)
                    {
                        CropManager.TryPlaceCrop(Controller.PlacingParameters.CropData, PlacingTilePosition,
                            Controller.PlacingParameters.PlacingItem);
                        success = true;
                    }
            }
            else
            {
                // Only invalid ground or biome get text here, on held presses too, not just the
                // first. The early true return skips the generic warning below. A spot that passes
                // the crop check but holds an immovable entity falls through to that generic
                // warning instead.
                if (result == CropServerController.CanPlantCropResult.InvalidGround)
                {
                    var textPosition = PlacingTilePosition.ToVector2() * SharedGlobals.TileSize;
                    textPosition += new Vector2(8f, 0f);
                    FloatingTextSystem.AddNewFloatText(StringDefinitions.GetString("Player_Placement_InvalidGround"),
                        textPosition, StyleHelper.RedWarningText);
                }
                else if (result == CropServerController.CanPlantCropResult.InvalidBiome)
                {
                    var textPosition = PlacingTilePosition.ToVector2() * SharedGlobals.TileSize;
                    textPosition += new Vector2(8f, 0f);
                    FloatingTextSystem.AddNewFloatText(StringDefinitions.GetString("Player_Placement_InvalidBiome"),
                        textPosition, StyleHelper.RedWarningText);
                }

                return true;
            }
        }
        else if (Controller.PlacingParameters.IsPlacingTile)
        {
            // Sends a one-tile fill with the chosen ground and structure, either of which may be
            // null. It counts as success with no local validation.
            WorldTileService.SendFillRectangle(new Rectangle(PlacingTilePosition.X, PlacingTilePosition.Y, 1, 1),
                Controller.PlacingParameters.Ground, Controller.PlacingParameters.Structure);
            success = true;
        }

        if (success)
        {
            _result = PlacingStateResult.Success;
            // Any listener is told of the placement before the stack is reduced.
            Controller.PlacingParameters.Listener?.OnPlace();

            // A resolved item's stack overrides the listener's answer: stack 3 drops to 2 and
            // placing continues, while stack 1 drops to 0 and the state leaves. Without an item,
            // only a listener answering true keeps placing; null or false leaves.
            var keepPlacing = Controller.PlacingParameters.Listener?.CanKeepPlacing();
            if (Controller.PlacingParameters.PlacingItem is not null)
            {
                Controller.PlacingParameters.PlacingItem.StackCount--;
                keepPlacing = Controller.PlacingParameters.PlacingItem.StackCount > 0;
            }

            if (keepPlacing != true) _transitionNormal.Invoke();
        }
        else
        {
            // This covers any unsuccessful attempt not handled above, such as an invalid
            // construction spot. It shows only on a fresh press.
            if (firstPress)
            {
                var textPosition = PlacingTilePosition.ToVector2() * SharedGlobals.TileSize;
                textPosition += new Vector2(8f, 0f);
                FloatingTextSystem.AddNewFloatText(StringDefinitions.GetString("Player_Placement_InvalidPosition"),
                    textPosition, StyleHelper.RedWarningText);
            }
        }

        return true;
    }

    /// <summary>
    /// Refused when dashing is disabled or the entity is 8 or more above the floor. Otherwise a
    /// dash costs 40 energy; with less than 40 it shows missing-energy text and spends nothing.
    /// </summary>
    private bool ActionDash()
    {
        if (GameState.Config.DisableDash) return false;

        if (Entity.HeightFromFloor >= 8f) return false;

        if (Entity.Energy < 40f)
        {
            FloatingTextSystem.AddNewMissingEnergyText(40f, Entity);
            return false;
        }

        Entity.Energy -= 40f;
        return true;
    }

    public override void OnEnter()
    {
        _result = PlacingStateResult.Aborted;
        // Switches input to the placing controller, whose PlacingPosition Update reads each frame.
        PlayerPlacingControllerManager.Activate();
    }

    public override void OnLeave()
    {
        // The listener hears the final result once and is then dropped.
        Controller.PlacingParameters.Listener?.OnStateLeft(_result);
        Controller.PlacingParameters.Listener = null;

        // Standard input is restored only if the placing controller is still current. Any other
        // controller activated in the meantime stays in place.
        if (PlayerInputControllerManager.CurrentController == PlayerPlacingControllerManager.Instance)
            StandardPlayerInputController.Activate();
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        // Only damage that actually lands aborts; a zero-damage hit keeps placing.
        if (damageResult.TotalDamageTaken > 0f)
        {
            _result = PlacingStateResult.Aborted;
            _transitionNormal.Invoke();
        }
    }

    public override void DrawInWorldUI(SpriteBatch batch)
    {
        // Nothing is drawn while the mouse is active over the GUI, matching Update's refusal to
        // place there.
        if (InputManager.MouseActive && Globals.Game.ModeManager.IsMouseOverGui) return;

        if (Controller.PlacingParameters.IsPlacingConstruction)
        {
            // Frame 3 marks a body swap that ActionPlace would refuse, using the same test.
            // Throughout this method frame 1 means valid and frame 3 means invalid.
            if (Controller.PlacingParameters.Construction.Type == ConstructionType.BodySwap)
                if (!ClientWorldTileHelper.TryGetWorldTile(PlacingTilePosition.X, PlacingTilePosition.Y,
                        out var worldTile) ||
                    (int)worldTile.Ground ==
                    ParseHelper.ParseInt(Controller.PlacingParameters.Construction.SpawnedId, -1))
                    ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(batch, PlacingPosition, 3, new Color(1f, 1f, 1f,
                        0.4f));

            var tileBounds = Controller.PlacingParameters.Construction.ConstructionSpaceInfo.GetMainArea.TileBounds;
            var tileSize = SharedGlobals.TileSize;

            // Footprint highlights are drawn only in range and for non-Model constructions. Model
            // constructions get their preview from BeforeRender instead.
            if (ValidPlacementDistance && Controller.PlacingParameters.Construction.Type !=
                ConstructionType.Model)
            {
                if (ConstructionHelper.IsValidConstructionPosition(
                        Controller.PlacingParameters.Construction.ConstructionSpaceInfo,
                        PlacingTilePosition) == ConstructionHelper.ConstructionValidEnum.Valid)
                {
                    for (var offsetX = 0; offsetX < tileBounds.Width; offsetX++)
                    for (var offsetY = 0; offsetY < tileBounds.Height; offsetY++)
                    {
                        var index = 1;
                        ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(batch,
                            PlacingPosition + new Vector2(offsetX, offsetY) * tileSize, index,
                            new Color(Color.White, 0.4f));
                    }
                }
                else
                {
                    // For a spot that isn't Valid, each area is drawn tile by tile from
                    // ConstructionHelper.ValidTiles, which CalculateValidTiles fills for that
                    // area. The entries are read row-major by the main area's width, so with width
                    // 3, offset (2,1) reads entry 5. Each area is shifted by its own TileBounds
                    // location.
                    foreach (var area in Controller.PlacingParameters.Construction.ConstructionSpaceInfo.Areas)
                    {
                        ConstructionHelper.CalculateValidTiles(area, PlacingTilePosition);

                        for (var offsetX = 0; offsetX < tileBounds.Width; offsetX++)
                        for (var offsetY = 0; offsetY < tileBounds.Height; offsetY++)
                        {
                            var index = ConstructionHelper.ValidTiles[offsetX + offsetY * tileBounds.Width];
                            ClientWorldTileHelper.TileHighlightSpriteSheet.Draw(batch,
                                PlacingPosition + (area.TileBounds.Location.ToVector2() +
                                                   new Vector2(offsetX, offsetY)) * tileSize, index,
                                new Color(Color.White, 0.4f));
                        }
                    }
                }
            }
        }
        else if (Controller.PlacingParameters.IsPlacingCrop)
        {
            var spriteSheet = ClientWorldTileHelper.TileHighlightSpriteSheet;

            var result = CropManager.CheckIsValidPlantLocation(Controller.PlacingParameters.CropData,
                PlacingTilePosition);

            var rect = new RectangleF(PlacingTilePosition, 1, 1) * SharedGlobals.TileSize;
            rect.Inflate(-1, -1, -1f, -1f);

            var entities = WorldHandler.GetEntitiesTouchingRectangleArea(rect);
            // An immovable entity overrides the crop result so the highlight shows invalid, as
            // ActionPlace would refuse.
            if (entities.Any(e => e.Immovable)) result = CropServerController.CanPlantCropResult.BlockedByEntity;

            var index = result == CropServerController.CanPlantCropResult.Ok ? 1 : 3;

            // Out of range forces the invalid frame, whatever the checks said.
            index = ValidPlacementDistance ? index : 3;

            spriteSheet.Draw(batch, PlacingPosition, index, new Color(1, 1, 1, 0.4f));
        }
        else if (Controller.PlacingParameters.IsPlacingTile)
        {
            var spriteSheet = ClientWorldTileHelper.TileHighlightSpriteSheet;
            var index = 1;

            // Tiles are checked only for distance, matching ActionPlace.
            index = ValidPlacementDistance ? index : 3;

            spriteSheet.Draw(batch, PlacingPosition, index, new Color(1, 1, 1, 0.4f));
        }

        // Interaction prompts are drawn in every placing mode.
        PlayerStateHelper.DrawInteractionsUI(batch, Entity, Controller);
    }

    public override void BeforeRender()
    {
        if (Controller.PlacingParameters.IsPlacingConstruction)
        {
            // Only Model constructions get this 3D preview. It also needs preview args with a
            // sprite sheet (see GenerateRenderingPreviewArgs).
            if (Controller.PlacingParameters.Construction.Type != ConstructionType.Model) return;

            var renderingArgs = Controller.PlacingParameters.RenderingPreviewArgs;
            if (renderingArgs is null || renderingArgs.SpriteSheet is null) return;

            var construction = Controller.PlacingParameters.Construction;
            var tileBounds = construction.ConstructionSpaceInfo.GetMainArea.TileBounds;
            // Placed at the centre of the footprint starting at PlacingTilePosition, lifted to 3D,
            // plus the construction's spawn offset.
            var renderPosition = TileBoundsHelper.GetCenteredPositionFromTileBounds(new Rectangle(PlacingTilePosition.X, PlacingTilePosition.Y, tileBounds.Width,
                tileBounds.Height)).ToVector3Xy() + construction.SpawnOffset;

            // Out of range shows as Invalid without running the position check.
            var result = !ValidPlacementDistance
                ? ConstructionHelper.ConstructionValidEnum.Invalid
                : ConstructionHelper.IsValidConstructionPosition(construction.ConstructionSpaceInfo,
                    PlacingTilePosition);

            // The flash tint shows validity: greenish for Valid, orange for Obstructed, and red
            // for Invalid or any other value.
            var flash = result switch
            {
                ConstructionHelper.ConstructionValidEnum.Valid => new Vector3(.2f, .3f, .12f),
                ConstructionHelper.ConstructionValidEnum.Invalid => new Vector3(1, .1f, .07f),
                ConstructionHelper.ConstructionValidEnum.Obstructed => new Vector3(1, .5f, .23f),
                _ => new Vector3(1, .1f, .07f)
            };

            DeferredRenderer.AddImmediateSprite(new ImmediateSprite
            {
                Color = new Vector4(1, 1, 1, 0.5f),
                FlashColor = new Vector4(flash, 0.5f),
                Texture = renderingArgs.SpriteSheet.Texture,
                Frame = renderingArgs.SpriteSheet.GetFrame(renderingArgs.Frame),
                CalculateNormalMatrix = false,
                Depth = renderingArgs.DepthOffset,
                Mesh = renderingArgs.EntityMesh,
                MeshOffset = renderingArgs.MeshOffset,
                Position = renderPosition,
                UsePositionBasedUv = renderingArgs.UsePositionBasedUvs
            });
        }
    }

    /// <summary>
    /// Resets the result and leaves for the normal state when the parameters select nothing. In
    /// both cases the parameters are still sent through PlayerActionService and handed to the
    /// controller.
    /// </summary>
    public void SetParameters(PlacingStateParameters parameters)
    {
        _result = PlacingStateResult.Aborted;
        if (parameters.NotPlacing) _transitionNormal.Invoke();

        PlayerActionService.SendPlacing(parameters);
        Controller.OnPlacing(parameters);
    }

    public void Leave()
    {
        _transitionNormal.Invoke();
    }
}

/// <summary>
/// Callbacks for whoever starts placing: OnPlace after each success and OnStateLeft with the final
/// result when the state is left. OnStateLeft and CanKeepPlacing have default bodies, so
/// implementers may omit them.
/// </summary>
public interface IPlacingStateListener
{
    public void OnPlace();
    public void OnCancel();
    public void OnStateLeft(PlacingStateResult result) { }
    /// <summary>
    /// After a success, true keeps placing; the default null, like false, leaves unless a resolved
    /// item stack decides instead.
    /// </summary>
    public bool? CanKeepPlacing() => null;
}

public enum PlacingStateResult
{
    Success,
    Aborted
}

/// <summary>
/// One placing session. Its mode is whichever of Construction, CropData or Ground/Structure is set;
/// if more than one is set, construction wins, then crop, then tile.
/// </summary>
public struct PlacingStateParameters
{
    public ConstructionModel? Construction;
    public CropData? CropData;
    public CropDisplayData? CropDisplayData;
    public WorldTile.GroundType? Ground;
    public WorldTile.StructureType? Structure;
    [Unmanaged] public MeshSpriteSheetRenderingArgs? RenderingPreviewArgs;
    public IPlacingStateListener? Listener;
    /// <summary>
    /// Tile radius compared with the rounded cursor-to-player distance in Update.
    /// </summary>
    public int MaxDistance;
    /// <summary>
    /// The item is kept as an inventory id and an instance id, and PlacingItem resolves them on
    /// each read.
    /// </summary>
    public Guid PlacingItemInventoryId;
    public Guid PlacingItemInstanceId;
    public string PlacingItemIconId;

    [MemberNotNullWhen(true, nameof(Construction))]
    public bool IsPlacingConstruction => Construction is not null;

    [MemberNotNullWhen(true, nameof(CropData), nameof(CropDisplayData))]
    public bool IsPlacingCrop => CropData is not null;

    public bool IsPlacingTile => Structure is not null || Ground is not null;

    public bool NotPlacing => !IsPlacingConstruction && !IsPlacingCrop && !IsPlacingTile;

    public ItemInstanceModel? PlacingItem
    {
        get
        {
            // Returns null when there is no local inventory, the inventory id differs, or the
            // instance no longer occupies a slot.
            if (!GameState.TryGetLocalPlayerInventory(out var inventory)) return null;

            if (inventory!.Model.Id != PlacingItemInventoryId) return null;

            if (!inventory.Model.TryGetSlotIndex(PlacingItemInstanceId, out var slotIndex)) return null;

            return inventory.Model.InventorySlots[slotIndex];
        }
        set
        {
            // A null item, or one with no inventory, clears both ids to their defaults.
            if (value is null || !value.InventoryId.HasValue)
            {
                PlacingItemInventoryId = default;
                PlacingItemInstanceId = default;
                return;
            }

            PlacingItemInventoryId = value.InventoryId.Value;
            PlacingItemInstanceId = value.Id;
        }
    }

    public void GenerateRenderingPreviewArgs()
    {
        // Model constructions take their preview from the first General entry of the entity system
        // named by SpawnedId; Tile constructions take only the icon's frame and sheet. Other
        // types, a null SpawnedId or a failed lookup leave RenderingPreviewArgs unchanged.
        // Guid.Parse throws when SpawnedId is not a Guid.
        if (Construction is null) return;

        if (Construction.Type == ConstructionType.Model)
        {
            if (Construction.SpawnedId is not null &&
                DoodadDatabaseManager.EntitySystems.TryGetValue(Guid.Parse(Construction.SpawnedId),
                    out var entitySystem))
            {
                var targetWrapper = entitySystem.General[0].Wrapper;
                RenderingPreviewArgs = new MeshSpriteSheetRenderingArgs
                {
                    Direction = targetWrapper.Direction,
                    DepthOffset = targetWrapper.DepthOffset,
                    EntityMesh = targetWrapper.EntityMesh is null ? null : new EntityMesh(targetWrapper.EntityMesh),
                    Frame = targetWrapper.Frame,
                    MeshOffset = targetWrapper.MeshOffset,
                    SpriteSheet = targetWrapper.SpriteSheet,
                    UsePositionBasedUvs = targetWrapper.UsePositionBasedUvs
                };
            }
        }
        else if (Construction.Type == ConstructionType.Tile)
        {
            var icon = IconDataBase.GetIconOrMissing(Construction.IconId).GetIcon();
            RenderingPreviewArgs = new MeshSpriteSheetRenderingArgs
            {
                Frame = icon!.Frame,
                SpriteSheet = icon!.SpriteSheet
            };
        }
    }
}
