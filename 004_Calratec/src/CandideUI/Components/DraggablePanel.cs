/*
 * Pans a single oversized child inside a clipped view, by mouse drag or by held movement keys. The
 * child is measured with an effectively unlimited size and arranged centered. DragOffset then
 * shifts it in pixels opposite to the offset. A mouse drag runs from OnMouseDragStart through
 * Update to OnMouseDragEnd, with a small dead zone before the first move.
 */
using DorleZa.Shared.Helpers;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.Components;

public class DraggablePanel : CandideUiContainerSingleItem
{
    public Vector2 DragOffset
    {
        get => _dragOffset;
        set
        {
            _dragOffset = value;

            // The child moves opposite to the offset, and the float offset is truncated to whole
            // pixels.
            if (Child != null)
            {
                // Position the item to the same position as drag offset.
                Child.Top_Pixels = -(int) DragOffset.Y;
                Child.Left_Pixels = -(int) DragOffset.X;
            }
        }
    }

    public float ZoomLevel = 1f;

    private Vector2 _dragStart;
    private bool _isBeingDragged;

    private Vector2 _dragBuffer;
    private bool _bufferComplete;
    private Vector2 _childMeasure = Vector2.Zero;
    private Vector2 _dragOffset = Vector2.Zero;
    public float PixelScrollSize = 1;
    public float PixelScrollDashMultiplier = 2;

    public override void Update(GameTime gameTime)
    {
        var zoomLevel = ZoomLevel * CandideUiSystem.Scale;

        // Handle dragging the inventory/upgrade menus.
        if (_isBeingDragged)
        {
            // Start minus current, so moving the mouse right gives a negative X and the content
            // follows the cursor.
            var moveDirection = (_dragStart - MouseUiInputSystem.MouseWindowPosition);
            _dragBuffer += moveDirection;

            _dragStart = MouseUiInputSystem.MouseWindowPosition;

            var normalized = _dragBuffer;
            // The first movement is held until it is longer than the scaled zoom; then a one-unit
            // step is applied and the rest kept. Later frames apply the whole buffer divided by
            // the zoom. At zoom 2, moves of 1 then 1.5 pixels give 2.5, which steps once and keeps
            // 0.5.
            if (normalized.TryNormalize(out normalized))
            {
                if (_bufferComplete)
                {
                    DragOffset += _dragBuffer / zoomLevel;
                    _dragBuffer = Vector2.Zero;
                }
                else
                {
                    if (_dragBuffer.Length() > zoomLevel)
                    {
                        _dragBuffer -= normalized * zoomLevel;
                        DragOffset += normalized;

                        _bufferComplete = true;
                    }
                }
            }
        }
        else
        {
            // Keys pan only when the panel is focused or no controller is in use, and not while a
            // text-input element holds focus.
            if (!IsFocused && CandideUiSystem.ControllerEnabled)
                return;

            if (CandideUiSystem.InputFocusableElement != null)
                return;

            var dragVector = new Vector2(0, 0);
            
            // Axes are checked in order, so up beats down and right beats left when both are held.
            // Each frame moves 20 times PixelScrollSize, doubled by default while dash is held,
            // then divided by the zoom: 10 at zoom 2, or 20 dashing.
            if (Keybinds.UiMoveDown.Held() || Keybinds.MoveDown.Held())
                dragVector.Y = 1;

            if (Keybinds.UiMoveUp.Held() || Keybinds.MoveUp.Held())
                dragVector.Y = -1;

            if (Keybinds.UiMoveLeft.Held() || Keybinds.MoveLeft.Held())
                dragVector.X = -1;

            if (Keybinds.UiMoveRight.Held() || Keybinds.MoveRight.Held())
                dragVector.X = 1;

            dragVector *= PixelScrollSize;
            dragVector *= 20;
            if (Keybinds.Dash.Held())
                dragVector *= PixelScrollDashMultiplier;

            DragOffset += dragVector / zoomLevel;
        }
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // The scissor is restored after the child draws, so clipping changed while drawing the
        // child does not carry over.
        var scissor = context.Scissor;

        Child?.Draw(context);

        context.Scissor = scissor;
    }

    public override bool OnMouseDragStart()
    {
        if (!base.OnMouseDragStart())
            return false;

        _dragStart = MouseUiInputSystem.MouseWindowPosition;
        _isBeingDragged = true;
        _dragBuffer = Vector2.Zero;
        _bufferComplete = false;

        return true;
    }

    public override void InternalArrange()
    {
        // Centers the child using integer halves. An 800-wide panel with a 1000-wide child places
        // it at x -100, which DragOffset then moves.
        var childMeasureX = (int)_childMeasure.X;
        var childMeasureY = (int)_childMeasure.Y;
        
        var halfChildWidth = childMeasureX / 2;
        var halfChildHeight = childMeasureY / 2;
        
        var halfWidth = LayoutBounds.Width / 2;
        var halfHeight = LayoutBounds.Height / 2;

        Child?.Arrange(new Rectangle(halfWidth - halfChildWidth, halfHeight - halfChildHeight, childMeasureX, childMeasureY));
    }

    public override void OnMouseDragEnd()
    {
        _isBeingDragged = false;
        base.OnMouseDragEnd();
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        if (Child != null)
        {
            // The child reports its natural size against a near-unbounded limit, while the panel
            // itself takes all the space offered.
            _childMeasure = Child.Measure(new Vector2(1024 * 1024 * 1024));
        }

        return availableSize;
    }
}
