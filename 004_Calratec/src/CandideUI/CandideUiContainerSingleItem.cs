/*
 * Wraps at most one child element and forwards enable state, desktop, update, layout, drawing,
 * close presses and controller navigation to it, falling back to base behaviour when there is no
 * child. SetChild and RemoveChild detach the old child from its parent and desktop and invalidate
 * arrange and measure so layout is redone.
 */
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI;

public abstract class CandideUiContainerSingleItem : CandideUiElement
{
    public CandideUiElement Child;
    private bool _enabled = true;

    public override bool Enabled
    {
        get => _enabled;
        // Pushed to the child only when the value changes; a child set later does not receive it.
        set
        {
            if (value == _enabled)
                return;
            _enabled = value;
            if (Child != null)
                Child.Enabled = _enabled;
        }
    }

    public override CandideDesktop Desktop {
        get => base.Desktop;
        internal set {
            base.Desktop = value;
            if (Child != null)
                Child.Desktop = value;
        }
    }

    public override bool OnUiClosePressed()
    {
        // A missing or hidden child lets the base handle the close press.
        if (Child is not {Visible: true})
            return base.OnUiClosePressed();
        return Child.OnUiClosePressed();
    }

    /// <summary>
    /// The old child is detached first so it no longer refers to this container or its desktop.
    /// </summary>
    public virtual void SetChild(CandideUiElement child)
    {
        if (Child != null)
        {
            Child.Parent = null;
            Child.Desktop = null;
        }

        Child = child;
        Child.Parent = this;
        Child.Desktop = Desktop;
        InvalidateArrange();
        InvalidateMeasure();
    }

    public virtual void RemoveChild()
    {
        if (Child == null)
            return;
        Child.Parent = null;
        Child.Desktop = null;
        Child = null;
        InvalidateArrange();
        InvalidateMeasure();
    }

    public override void Update(GameTime gameTime)
    {
        Child?.Update(gameTime);
    }

    internal override void InvalidateTransform()
    {
        base.InvalidateTransform();
        Child?.InvalidateTransform();
    }

    /// <summary>
    /// The container measures exactly as its child does, or zero when it is empty.
    /// </summary>
    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        var totalSize = Vector2.Zero;

        if (Child != null)
        {
            totalSize = Child.Measure(availableSize);
        }

        return totalSize;
    }

    public override void InternalArrange()
    {
        base.InternalArrange();
        // The child is arranged into the container's full ActualBounds after the base has arranged
        // this element.
        Child?.Arrange(ActualBounds);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        Child?.Draw(context);
    }

    public override CandideUiElement GetFocusable()
    {
        return Child?.GetFocusable();
    }

    public override bool OnControllerNavigation(ControllerNavigation navigation)
    {
        if (Child?.OnControllerNavigation(navigation) ?? false)
            return true;

        return base.OnControllerNavigation(navigation);
    }

    public override bool OnControllerNextWindowNavigation(bool forward)
    {
        if (Child?.OnControllerNextWindowNavigation(forward) ?? false)
            return true;

        return base.OnControllerNextWindowNavigation(forward);
    }

    /// <summary>
    /// Without a child, both closest-focusable searches return null.
    /// </summary>
    public override CandideUiElement GetClosestFocusableToElement(CandideUiElement otherElement)
    {
        return Child?.GetClosestFocusableToElement(otherElement);
    }

    public override CandideUiElement GetClosestFocusableToElementAngle(CandideUiElement otherElement, Vector2 targetDir,
        float maxAngleDeviation)
    {
        return Child?.GetClosestFocusableToElementAngle(otherElement, targetDir, maxAngleDeviation);
    }

    /// <summary>
    /// Falls back to the base when there is no child or the child returns null.
    /// </summary>
    public override CandideUiElement GetControllerFocusContainerElement()
    {
        return Child?.GetControllerFocusContainerElement() ?? base.GetControllerFocusContainerElement();
    }
}
