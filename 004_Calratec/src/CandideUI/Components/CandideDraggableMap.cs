/*
 * Shows a pannable, zoomable world map inside a UI element and reports which tile the player
 * picks. Mouse drags, keyboard or left-stick panning and wheel or right-stick zoom all change
 * DragOffset and ZoomLevel. The view centre is WoldTileCenterPos plus DragOffset, clamped to the
 * world size. Update then recomputes the cursor tile through the inverse of the same
 * tile-to-screen transform that InternalDraw hands to the DrawMap callback, so drawing and picking
 * share one mapping. MapClicked carries CursorTilePosition on a full mouse click or, with a
 * controller, on Interact.
 */
using System;
using Calratec.Input;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.Components;

public class CandideDraggableMap : CandideUiElement
{
    /// <summary>
    /// Zoom factor kept between 0.25 and 8 by SetZoomLevel; it is multiplied by
    /// CandideUiSystem.Scale for every pixel-to-map conversion.
    /// </summary>
    public float ZoomLevel = 1;
    /// <summary>
    /// Shift added to WoldTileCenterPos to give the view centre; panning and zooming change only
    /// this value.
    /// </summary>
    public Vector2 DragOffset = Vector2.Zero;
    /// <summary>
    /// Base pan step, multiplied by 20 for keys or 10 for the left stick, then divided by the
    /// scaled zoom.
    /// </summary>
    public float PixelScrollSize = 1;
    public float PixelScrollDashMultiplier = 2;
    /// <summary>
    /// Map position under CursorPosition, recomputed by UpdateCursor; it is both the zoom anchor
    /// and the MapClicked payload.
    /// </summary>
    public Vector2 CursorTilePosition = Vector2.Zero;
    /// <summary>
    /// Picking point in screen space: the mouse position, or the element's centre in controller
    /// mode, where the circle is drawn.
    /// </summary>
    public Vector2 CursorPosition = Vector2.Zero;
    public Vector2 WoldTileCenterPos;

    private Vector2 _dragStart;
    private bool _isBeingDragged;
    /// <summary>
    /// Mouse movement in pixels not yet applied to DragOffset; _bufferComplete stays false until
    /// that movement first exceeds the scaled zoom, so small jitters during a click do not pan.
    /// </summary>
    private Vector2 _dragBuffer;
    private bool _bufferComplete;
    
    public event EventHandler<Vector2> MapClicked;

    /// <summary>
    /// Receives the render context, screen position, bounds size, scale and clamped centre from
    /// GetMapParameters and does the actual map drawing.
    /// </summary>
    public Action<UiRenderContext, Vector2, Vector2, float, Vector2> DrawMap;

    public CandideDraggableMap(Action<UiRenderContext, Vector2, Vector2, float, Vector2> drawMap)
    {
        DragDirection = DragDirection.Both;
        DrawMap = drawMap;
    }

    public override void OnMouseFullClick()
    {
        base.OnMouseFullClick();
        
        // The sender is this element here, whereas the controller Interact path in Update passes
        // null.
        MapClicked?.Invoke(this, CursorTilePosition);
    }

    public override void Update(GameTime gameTime)
    {
        var scaledZoomLevel = ZoomLevel * CandideUiSystem.Scale;
        if (_isBeingDragged)
        {
            // Start minus current position, so a rightward drag lowers DragOffset and the map
            // follows the cursor.
            _dragBuffer += _dragStart - MouseUiInputSystem.MouseWindowPosition;
            _dragStart = MouseUiInputSystem.MouseWindowPosition;
            var normalized = _dragBuffer;
            // When TryNormalize fails nothing is applied and the buffer keeps accumulating.
            if (normalized.TryNormalize(out normalized))
            {
                if (_bufferComplete)
                {
                    // Once the threshold is passed, every Update converts all buffered pixels to
                    // map units and empties the buffer.
                    DragOffset += _dragBuffer / scaledZoomLevel;
                    _dragBuffer = Vector2.Zero;
                }
                else if (_dragBuffer.Length() > scaledZoomLevel)
                {
                    // First step: one unit in the drag direction is applied and its
                    // scaledZoomLevel pixels are removed, keeping the remainder. Example: scaled
                    // zoom 2 and a 3-pixel move give offset +1 and buffer 1, which the next Update
                    // adds as 0.5.
                    _dragBuffer -= normalized * scaledZoomLevel;
                    DragOffset += normalized;
                    _bufferComplete = true;
                }
            }
        }
        else
        {
            // With a controller the map pans only while focused, and nothing pans while another
            // element holds input focus; these returns also skip the cursor update and the
            // Interact check below.
            if (!IsFocused && CandideUiSystem.ControllerEnabled) return;
            if (CandideUiSystem.InputFocusableElement != null) return;

            Vector2 dragVector;

            if (CandideUiSystem.ControllerEnabled)
            {
                dragVector = InputManager.LeftThumbVector;
                dragVector *= PixelScrollSize;
                dragVector *= 10;
            }
            else
            {
                dragVector = Vector2.Zero;
                // Later checks overwrite earlier ones on the same axis, so up wins over down and
                // right over left; diagonals are not normalised.
                if (Keybinds.UiMoveDown.Held() || Keybinds.MoveDown.Held())
                {
                    dragVector.Y = 1;
                }

                if (Keybinds.UiMoveUp.Held() || Keybinds.MoveUp.Held())
                {
                    dragVector.Y = -1;
                }

                if (Keybinds.UiMoveLeft.Held() || Keybinds.MoveLeft.Held())
                {
                    dragVector.X = -1;
                }

                if (Keybinds.UiMoveRight.Held() || Keybinds.MoveRight.Held())
                {
                    dragVector.X = 1;
                }

                dragVector *= PixelScrollSize;
                dragVector *= 20;
            }

            if (Keybinds.Dash.Held())
            {
                dragVector *= PixelScrollDashMultiplier;
            }

            // Dividing by the scaled zoom keeps screen speed constant: holding right with
            // PixelScrollSize 1, zoom 2 and UI scale 1 moves 20 / 2 = 10 units.
            DragOffset += dragVector / scaledZoomLevel;

            if (CandideUiSystem.ControllerEnabled)
            {
                var rightThumbNorm = InputManager.RightThumbLength;
                // Deflection weights the vector a second time; a positive Y gives a factor below 1
                // and zooms out, e.g. Y of 1 gives 1 / 1.03.
                var rightThumbVec = InputManager.RightThumbVector * (float)rightThumbNorm;
                if (rightThumbVec.Y != 0)
                {
                    var zoomAmount = MathF.Pow(1.03f, -rightThumbVec.Y);
                    SetZoomLevel(zoomAmount);
                }
            }
        }

        UpdateCursor();

        if (CandideUiSystem.ControllerEnabled)
        {
            if (Keybinds.Interact.Pressed())
            {
                MapClicked?.Invoke(null, CursorTilePosition);
            }
        }
    }

    public override void OnMouseScroll(float delta)
    {
        // Exponential, so steps compose: a delta of 120 multiplies the zoom by about 1.127, and
        // -120 undoes it.
        var zoomAmount = MathF.Pow(1.001f, delta);
        SetZoomLevel(zoomAmount);
    }

    private void SetZoomLevel(float zoomAmount)
    {
        var oldZoom = ZoomLevel;
        var newZoom = MathHelper.Clamp(ZoomLevel * zoomAmount, 0.25f, 8f);
        // Recomputed from the clamped result so the re-anchoring below uses the zoom change that
        // really happens.
        zoomAmount = newZoom / oldZoom;

        // In controller mode the zoom changes around the current centre with no re-anchoring or
        // clamping.
        if (InputState.UsingController)
        {
            ZoomLevel = newZoom;
            return;
        }

        // Skips re-anchoring when clamping left the zoom unchanged, e.g. when already at 8.
        if (MathF.Abs(oldZoom - newZoom) < 0.0001f) return;

        var cursorPos = CursorTilePosition;
        var worldPos = WoldTileCenterPos + DragOffset;
        // Keeps the cursor's tile fixed on screen by moving the centre toward it by 1 /
        // zoomAmount. Example: cursor (10,10), centre (20,10) and zoom doubled give centre
        // (15,10).
        var newDragPos = cursorPos + (worldPos - cursorPos) * (1 / zoomAmount);
        DragOffset = newDragPos - WoldTileCenterPos;

        ClampCenterTile();

        ZoomLevel = newZoom;
    }

    public override bool OnMouseDragStart()
    {
        // Resets the drag state so each drag starts with its own threshold.
        _dragStart = MouseUiInputSystem.MouseWindowPosition;
        _isBeingDragged = true;
        _dragBuffer = Vector2.Zero;
        _bufferComplete = false;
        return base.OnMouseDragStart();
    }

    public override void OnMouseDragEnd()
    {
        _isBeingDragged = false;
        base.OnMouseDragEnd();
        // Update does not clamp during a drag, so DragOffset can leave the world; this pulls it
        // back on release.
        ClampCenterTile();
    }

    /// <summary>
    /// Limits the view centre to 0..WorldSize on each axis by adjusting DragOffset alone; does
    /// nothing when no world is loaded.
    /// </summary>
    private void ClampCenterTile()
    {
        var ew = ExteriorWorldHandler.World;
        if (ew == null) return;
        var centerPos = WoldTileCenterPos + DragOffset;
        centerPos.X = MathHelper.Clamp(centerPos.X, 0, ew.WorldSize.X);
        centerPos.Y = MathHelper.Clamp(centerPos.Y, 0, ew.WorldSize.Y);
        DragOffset = centerPos - WoldTileCenterPos;
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        if (ExteriorWorldHandler.WorldMap == null) return;
        if (ExteriorWorldHandler.World == null) return;
        var (screenPosition, boundsSize, scale, worldDrawPos) = GetMapParameters();

        DrawMap.Invoke(context, screenPosition, boundsSize, scale, worldDrawPos);

        if (CandideUiSystem.ControllerEnabled && IsFocused)
        {
            // Draws a UI-scaled circle as the cursor, since controller mode has no mouse pointer.
            context.SpriteBatch.DrawCircle(CursorPosition, CandideUiSystem.Scale * 8, 16, Color.White, CandideUiSystem.Scale * 2);
        }
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        // Takes the whole space offered.
        return availableSize;
    }

    /// <summary>
    /// Collects the values shared by drawing and picking. The centre is clamped here without
    /// touching DragOffset, so an overshoot during a drag draws at the world edge. Returns all
    /// defaults without a world.
    /// </summary>
    private (Vector2 screenPosition, Vector2 boundsSize, float scale, Vector2 worldDrawPos) GetMapParameters()
    {
        var ew = ExteriorWorldHandler.World;
        if (ew == null)
        {
            return (default, default, default, default);
        }
        var borderBounds = BorderBounds;
        var boundsSize = borderBounds.Size.ToVector2();
        var drawPos = WoldTileCenterPos + DragOffset;
        drawPos.X = MathHelper.Clamp(drawPos.X, 0, ew.WorldSize.X);
        drawPos.Y = MathHelper.Clamp(drawPos.Y, 0, ew.WorldSize.Y);

        var screenPosition = CalculateScreenPosition();

        var scale = ZoomLevel * CandideUiSystem.Scale;
        return (screenPosition, boundsSize, scale, drawPos);
    }

    public Matrix GetTileToScreenTransform()
    {
        var (screenPosition, boundsSize, scale, drawPos) = GetMapParameters();
        // WorldMap must be non-null here, as it is dereferenced.
        return ExteriorWorldHandler.WorldMap.GetTilePosToScreenPosTransform(screenPosition, boundsSize, drawPos, scale);
    }

    private void UpdateCursor()
    {
        if (ExteriorWorldHandler.WorldMap == null) return;
        var transformation = GetTileToScreenTransform();
        if (CandideUiSystem.ControllerEnabled)
        {
            // In controller mode the picking point is the element's centre in screen space, so the
            // stick pans the map under a fixed cursor.
            CursorPosition = ActualBounds.Center.ToVector2();
            CursorPosition += CalculateScreenPosition();
        }
        else
        {
            CursorPosition = MouseUiInputSystem.MouseWindowPosition;
        }

        Matrix inverse;
        // The inverse maps screen pixels back to map coordinates.
        Matrix.Invert(ref transformation, out inverse);
        CursorTilePosition = Vector2.Transform(CursorPosition, inverse);
    }

    public override CandideUiElement GetFocusable()
    {
        return this;
    }
}
