/*
 * Root UI panel that holds the windows, arranges them over a fixed desktop area (640x360 by
 * default) and draws the whole element tree in one render pass. Layout is lazy: adding or removing
 * children, or calling InvalidateLayout, sets a dirty flag, and the next Update or Draw
 * re-arranges every visible child to the full desktop bounds. Draw sets the shared render
 * context's transform, scissor and opacity, then wraps the recursive draw in Begin/End. On a
 * resolution change, OnResolutionChanging closes all windows and flushes the context, and
 * OnResolutionChanged notifies the delegate first and then the event.
 */
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using Calratec.CalratecUI;

namespace Calratec.CandideUI;

public class CandideDesktop : CandidePanel
{
    /// <summary>
    /// Makes a nested CloseAll call return at once while the loop below is still running.
    /// </summary>
    private bool _isClosingAll;

    public event EventHandler<CandideDesktop> ResolutionChanged;

    /// <summary>
    /// Invoked before the ResolutionChanged event, with this desktop as its argument.
    /// </summary>
    public Action<CandideDesktop> ResolutionChangedHandle;
    /// <summary>
    /// Shared by every Draw call; it carries the transform, scissor and opacity that Draw sets
    /// before Begin.
    /// </summary>
    internal readonly UiRenderContext UiRenderContext = new(null);

    /// <summary>
    /// By default we have 640x360 resolution.
    /// </summary>
    public int DesktopWidth = 640;

    public int DesktopHeight = 360;
    /// <summary>
    /// Starts true so the first Update or Draw arranges the children.
    /// </summary>
    private bool _layoutDirty = true;

    public CandideDesktop()
    {
        Opacity = 1.0f;
        ControllerContainFocus = true;
    }

    public void AddWindow(CandideWindow window)
    {
        // A window that is already present is closed and a warning is logged, then it is added
        // again and the layout is marked dirty through OnChildrenChanged.
        if (Children.Contains(window))
        {
            window.Close();
            WarningHelper.Warning(
                "Can't have two of the same window. Closing previous instance but make sure that this doesn't happen because it is not intended.");
        }

        // Desktop is assigned before the window joins Children.
        window.Desktop = this;
        Children.Add(window);
        OnChildrenChanged();
    }

    public void RemoveWindow(CandideWindow window)
    {
        RemoveChild(window);
    }

    protected override void OnChildrenChanged()
    {
        base.OnChildrenChanged();
        _layoutDirty = true;
    }

    public bool HasTooltip()
    {
        var has = false;

        // Linear scan that stops at the first tooltip window child; an empty desktop gives false.
        foreach (CandideUiElement element in Children)
        {
            if (element is CandideTooltipWindow)
            {
                has = true;
                break;
            }
        }

        return has;
    }

    public override void Update(GameTime gameTime)
    {
        // Opacity is copied every frame, so changes reach the render context before children
        // update.
        UiRenderContext.Opacity = Opacity;
        
        UpdateLayout();
        
        base.Update(gameTime);
    }

    public void Draw()
    {
        UpdateLayout();

        // The previous scissor is restored after End, so code that draws later is not clipped to
        // this desktop.
        Rectangle oldScissor = UiRenderContext.Scissor;

        UiRenderContext.Transform = Transform;
        //Note: Because this is desktop, transform == cumulativetransform before begin here.
        Rectangle newScissor = UiRenderContext.Transform.Apply(LayoutBounds);

        UiRenderContext.Scissor = newScissor;
        UiRenderContext.Opacity = Opacity;

        UiRenderContext.Begin();

        Draw(UiRenderContext);

        UiRenderContext.End();

        UiRenderContext.Scissor = oldScissor;
    }

    /// <summary>
    ///     Close all windows in desktop list and clear the children.
    /// </summary>
    public void CloseAll()
    {
        if (_isClosingAll) return;
        _isClosingAll = true;

        // A copy of Children is walked, so closing a window cannot disturb the loop even if it
        // changes the list.
        foreach (CandideUiElement element in Children.ToArray())
        {
            if (element is CandideWindow window)
            {
                window.Close();
            }
        }

        // Also removes any children that are not windows and were not closed above.
        ClearChildren();

        _isClosingAll = false;
    }

    public virtual void OnResolutionChanging()
    {
        CloseAll();
        UiRenderContext.Flush();
    }

    public void OnResolutionChanged()
    {
        ResolutionChangedHandle?.Invoke(this);
        ResolutionChanged?.Invoke(this, this);
    }

    public virtual void OnDesktopEnabled()
    {
    }

    public virtual void OnDesktopRemoved()
    {
    }

    public void InvalidateLayout()
    {
        _layoutDirty = true;
    }

    public void UpdateLayout()
    {
        if (_layoutDirty == false)
        {
            return;
        }

        // Children are arranged in the whole desktop rectangle; hidden children are skipped and
        // are only arranged again on a later dirty pass.
        LayoutBounds = new Rectangle(0, 0, DesktopWidth, DesktopHeight);

        foreach (CandideUiElement child in Children)
        {
            if (child.Visible)
            {
                child.Arrange(LayoutBounds);
            }
        }

        _layoutDirty = false;
    }

    /// <summary>
    /// Index 0 is the back of the order. For example, with children A, B, C, SendToBack(C) gives C,
    /// A, B. The layout is not marked dirty.
    /// </summary>
    public void SendToBack(CandideWindow candideWindow)
    {
        int index = Children.IndexOf(candideWindow);

        if (index == -1)
        {
            return;
        }

        if (index == 0)
        {
            //Already in back
            return;
        }

        if (Children.Remove(candideWindow))
        {
            Children.Insert(0, candideWindow);
        }
    }

    /// <summary>
    /// Internal entry point to the protected RequestFocus override below.
    /// </summary>
    internal bool RequestDesktopFocus(CandideUiElement child)
    {
        return RequestFocus(child);
    }

    protected override bool RequestFocus(CandideUiElement child)
    {
        // A desktop with no parent decides focus itself. A null child, a child not in Children or
        // a non-focusable child is refused, the last with a warning. Any other child becomes the
        // focused child. A desktop with a parent defers to the base panel.
        if (Parent == null)
        {
            if (child == null)
            {
                return false;
            }

            int index = Children.IndexOf(child);

            if (index == -1)
            {
                return false;
            }

            if (child.Focusable == false)
            {
                WarningHelper.Warning($"{nameof(CandideDesktop)}: Child with index {index} requested focus but the child is not deemed focusable. Returning false.");
                return false;
            }

            SetFocusedChild(child);
            return true;
        }

        return base.RequestFocus(child);
    }
}
