/*
 * Holds an ordered list of child elements and keeps focus, enable state, desktop and close
 * handling in step with it. The list order is also the draw order, so the last child is drawn on
 * top. Update moves a child that asks to come to the front to the end of the list, and close
 * presses are offered from the end backwards. The focused child is tracked by reference together
 * with its last index. Reading FocusedChild revalidates it: if the child is gone or no longer
 * focusable, a scan starts at the last index and wraps around. Controller navigation picks the
 * nearest focusable descendant by rectangle distance, optionally limited to a direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CalratecUI.Exceptions;
using Calratec.Toolkit;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI;

public abstract class CandideUiContainerMultipleItems : CandideUiElement, ICandideContainer
{
    /// <summary>
    /// Current focus target; it may be stale until FocusedChild revalidates it.
    /// </summary>
    private CandideUiElement _focusedChild;
    /// <summary>
    /// Index of the focused child, or the place where the next focus search starts; null means the
    /// search starts at 0.
    /// </summary>
    private int? _lastFocusedChildIndex;
    /// <summary>
    /// Set by any change to or reordering of the child list; the snapshot below is rebuilt only on
    /// the next read of ChildrenCopy.
    /// </summary>
    private bool _childrenCopyDirty = true;
    private readonly List<CandideUiElement> _childrenCopy = new();

    /// <summary>
    /// Always returns the same list instance, refilled in place after a change, so a caller holding
    /// it sees its contents replaced as soon as anyone reads it again.
    /// </summary>
    public List<CandideUiElement> ChildrenCopy
    {
        get
        {
            UpdateChildrenCopy();
            return _childrenCopy;
        }
    }

    protected readonly List<CandideUiElement> Children = new();
    public int ChildrenCount => Children.Count;
    private bool _enabled = true;

    protected CandideUiElement FocusedChild
    {
        get
        {
            // Runs on every read, so a child that stopped being focusable is replaced with a
            // focusable sibling, or with null if there is none.
            ValidateOrFindNewFocusCandidate(true);
            return _focusedChild;
        }
    }

    public override CandideUiElement GetFocusable()
    {
        // Delegates down the focused chain; the result is null when no child is focusable.
        return FocusedChild?.GetFocusable();
    }

    public IEnumerable<CandideUiElement> ChildrenEnumerable => Children;

    private void UpdateChildrenCopy()
    {
        if (!_childrenCopyDirty)
            return;
        _childrenCopy.Clear();
        foreach (var child in Children)
        {
            _childrenCopy.Add(child);
        }

        _childrenCopyDirty = false;
    }

    public override bool Enabled
    {
        get => _enabled;
        // Pushes the new value to every child, overwriting any state a child set for itself;
        // setting the same value again does nothing.
        set
        {
            if (value == _enabled)
                return;

            _enabled = value;
            foreach (var child in Children) {
                child.Enabled = _enabled;
            }
        }
    }

    public override CandideDesktop Desktop {
        get => base.Desktop;
        // Children follow the container's desktop, including null when the container is detached.
        internal set {
            base.Desktop = value;
            foreach (var child in Children) {
                child.Desktop = value;
            }
        }
    }

    public override bool OnUiClosePressed()
    {
        // Walks from the last child, the one drawn on top, so the topmost visible child gets the
        // first chance to handle the close; hidden children are skipped.
        for (var i = Children.Count - 1; i >= 0; i--)
        {
            var child = Children[i];
            if (!child.Visible)
                continue;
            var handled = child.OnUiClosePressed();
            if (handled)
                return true;
        }

        return false;
    }

    public CandideUiElement GetChild(int index)
    {
        return Children[index];
    }

    public CandideUiElement GetFirstChild()
    {
        return Children.FirstOrDefault();
    }

    /// <summary>
    /// putFirst inserts at index 0, which puts the element at the bottom of the draw order and
    /// first in the forward focus scan.
    /// </summary>
    public virtual void AddChild(CandideUiElement element, bool putFirst = false)
    {
        if (putFirst)
            Children.Insert(0, element);
        else
            Children.Add(element);

        element.Parent = this;
        element.Desktop = Desktop;
        if (element == this)
            throw new CalratecUiException("Can't add itself as child");
        // Marks the snapshot dirty and requests a new measure.
        OnChildrenChanged();
    }

    public void RemoveChildAt(int index)
    {
        var child = Children[index];
        // Keeps _lastFocusedChildIndex pointing at the same child after the shift: with focus at
        // 3, removing index 1 moves it to 2. If the removed child is the focused one, the index
        // drops by one so the next search starts at the sibling before it. ChildrenCount is read
        // before the removal, so a value of 1 means the list is about to become empty and the
        // index is cleared.
        if (_focusedChild != null)
        {
            if (child == _focusedChild)
            {
                _focusedChild = null;
                _lastFocusedChildIndex = Math.Max(_lastFocusedChildIndex.Value - 1, 0);
                if (ChildrenCount == 1)
                    _lastFocusedChildIndex = null;
            }
            else if (_lastFocusedChildIndex.Value > index)
            {
                _lastFocusedChildIndex = Math.Max(_lastFocusedChildIndex.Value - 1, 0);
                if (ChildrenCount == 1)
                    _lastFocusedChildIndex = null;
            }
        }

        child.Parent = null;
        child.Desktop = null;
        Children.RemoveAt(index);
        OnChildrenChanged();
    }

    /// <summary>
    /// Acts only when there is no focused child or it is no longer focusable. It checks length
    /// entries from the last index, wrapping with modulo. With skipCurrent the offsets run from 1
    /// to length, so the start index is checked last. Example with 4 children and last index 2:
    /// forward checks 2,3,0,1 and backward checks 2,1,0,3. With no children the loop never runs and
    /// focus is cleared.
    /// </summary>
    private void ValidateOrFindNewFocusCandidate(bool lookForward = true, bool skipCurrent = false)
    {
        var focusedChild = _focusedChild;
        if (focusedChild == null || focusedChild.Focusable == false)
        {
            var childIndex = _lastFocusedChildIndex ?? 0;
            var length = ChildrenCount;
            var amount = skipCurrent ? length + 1 : length;
            for (var i = skipCurrent ? 1 : 0; i < amount; i++)
            {
                var index = lookForward ? (childIndex + i) % length : ((childIndex - i + length) % length);
                if (Children[index].Focusable)
                {
                    _focusedChild = Children[index];
                    _lastFocusedChildIndex = index;
                    return;
                }
            }
            _focusedChild = null;
            _lastFocusedChildIndex = null;
        }
    }

    public bool RemoveChild(CandideUiElement element)
    {
        // Looks the element up by reference and returns false without changing anything when it is
        // not a child.
        var index = Children.IndexOf(element);
        if (index == -1)
            return false;
        RemoveChildAt(index);
        return true;
    }

    public void ClearChildren()
    {
        // Detaches every child before clearing, and resets focus so no stale reference or index
        // survives.
        foreach (var child in Children) {
            child.Parent = null;
            child.Desktop = null;
        }
        _focusedChild = null;
        _lastFocusedChildIndex = null;
        Children.Clear();
        OnChildrenChanged();
    }

    protected virtual void OnChildrenChanged()
    {
        _childrenCopyDirty = true;
        InvalidateMeasure();
    }

    /// <summary>
    /// A null child is passed straight to the base. Otherwise focus is set here first and then the
    /// base is asked. If the base refuses, the previous focused child is restored, or focus is
    /// cleared if there was none.
    /// </summary>
    protected override bool RequestFocus(CandideUiElement child)
    {
        if (child == null)
            return base.RequestFocus(null);

        if (Children.IndexOf(child) == -1)
            return false; // child not present in children list

        var previous = _focusedChild;
        SetFocusedChild(child);

        if (!base.RequestFocus(child))
        {
            if (previous == null)
            {
                _focusedChild = null;
                _lastFocusedChildIndex = null;
            }
            else
            {
                SetFocusedChild(previous);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Linear reference search that sets both focus fields together; when the child is absent it
    /// logs a warning and leaves focus unchanged.
    /// </summary>
    protected bool SetFocusedChild(CandideUiElement child)
    {
        for (var i = 0; i < Children.Count; i++)
        {
            if (Children[i] != child)
                continue;

            _focusedChild = child;
            _lastFocusedChildIndex = i;

            return true;
        }
        
        WarningHelper.Warning($"Child was not present in the Children list - {child}");
        return false; // child not present in children list
    }

    public override bool OnControllerNextWindowNavigation(bool forward)
    {
        // Gives the focused child the first chance, then each other child in list order, then the
        // base.
        if (FocusedChild != null)
        {
            if (FocusedChild.OnControllerNextWindowNavigation(forward))
                return true;
        }

        foreach (var child in Children)
        {
            if (child == FocusedChild)
                continue;
            if (child.OnControllerNextWindowNavigation(forward))
                return true;
        }

        return base.OnControllerNextWindowNavigation(forward);
    }

    public override void Update(GameTime gameTime)
    {
        const int invalidIndex = -1;
        var index = invalidIndex;

        // All children update before any bring-to-front request is read, so requests set during
        // this frame's updates are honoured in the same frame.
        for (var i = 0; i < Children.Count; i++)
        {
            Children[i].Update(gameTime);
        }

        // The highest index with a request wins. Other requests stay set and are handled on later
        // frames.
        for (var i = 0; i < Children.Count; i++)
        {
            // Check if frame should be brought to front
            if (Children[i].RequestBringToFront)
                index = i;
        }

        if (index > invalidIndex)
        {
            Children[index].RequestBringToFront = false;
            var front = Children.Count - 1;
            if (index == front)
                return; // Nothing gets hidden if this element gets clicked
            // Moving the child to the end makes it draw last and receive close presses first. The
            // focus index is recomputed because positions have shifted.
            Children.Move(index, front);
            _childrenCopyDirty = true;
            if (_focusedChild != null)
                _lastFocusedChildIndex = Children.IndexOf(_focusedChild);
        }
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        foreach (var child in Children)
        {
            child.Draw(context);
        }
    }

    internal override void InvalidateTransform()
    {
        base.InvalidateTransform();
        foreach (var child in Children)
        {
            child.InvalidateTransform();
        }
    }

    /// <summary>
    /// Invalidates the focused child. Will make it so an existing one will be searched for again the next time it is needed.
    /// Can optionally be called with a new child index to start searching from.
    /// </summary>
    /// <param name="newStartIndex">Index of new child to start searching from. 0 by default.</param>
    /// <param name="invalidateChildren">Should focused child also be invalidated</param>
    public void InvalidateFocusedChild(int? newStartIndex = null, bool invalidateChildren = true)
    {
        // Nested multi-item containers along the focused chain are reset recursively.
        if (invalidateChildren)
        {
            if (_focusedChild is CandideUiContainerMultipleItems containerChild)
            {
                containerChild.InvalidateFocusedChild();
            }
        }
        _focusedChild = null;
        _lastFocusedChildIndex = newStartIndex;

        if (_lastFocusedChildIndex == null)
            return;

        // An out-of-range start index is stored anyway; only a warning is logged.
        if (_lastFocusedChildIndex < 0 || _lastFocusedChildIndex > ChildrenCount - 1)
        {
            WarningHelper.Warning("InvalidateFocusedChild: New given start index goes outside of children indices.");
        }
    }

    public override bool OnControllerNavigation(ControllerNavigation navigation)
    {
        // Reading FocusedChild once here revalidates focus before forwarding.
        var focusedChild = FocusedChild;
        if (focusedChild != null)
        {
            if (focusedChild.OnControllerNavigation(navigation))
                return true;
        }

        return base.OnControllerNavigation(navigation);
    }

    public override CandideUiElement GetControllerFocusContainerElement()
    {
        // Returns the first child's container element whose focusable is the element that the
        // controller input system has focused; otherwise the base result.
        foreach (var child in Children)
        {
            var result = child.GetControllerFocusContainerElement();
            if (result != null && result.GetFocusable() == ControllerUiInputSystem.FocusedElement)
                return result;
        }

        return base.GetControllerFocusContainerElement();
    }

    /// <summary>
    /// Works like GetClosestFocusableToElement, but each candidate is measured from the center of
    /// otherElement to the candidate's nearest rectangle point. A candidate is kept only when the
    /// dot product of targetDir with that direction is at least maxAngleDeviation. With a unit
    /// targetDir, a threshold of 0.7 keeps points within roughly 45 degrees.
    /// </summary>
    public override CandideUiElement GetClosestFocusableToElementAngle(CandideUiElement otherElement,
        Vector2 targetDir, float maxAngleDeviation)
    {
        var otherRect = new DorleZa.Shared.Models.RectangleF(otherElement.CalculateScreenPosition(),
            new Vector2(otherElement.InteractionBounds.Width, otherElement.InteractionBounds.Height));
        var otherCenter = otherRect.Center;
        CandideUiElement closestChild = null;
        float shortestDistance = float.MaxValue;
        float shortestCenterDistance = float.MaxValue;

        void SetCurrentBest(float centerDistance, float distance, CandideUiElement child)
        {
            shortestCenterDistance = centerDistance;
            shortestDistance = distance;
            closestChild = child;
        }

        foreach (var child in Children)
        {
            if (child == otherElement || !child.Focusable)
                continue;
            CandideUiElement candidate;
            // A visible child that is its own focusable is a leaf candidate; otherwise the search
            // recurses into that child.
            if (child.Visible && child.GetFocusable() == child)
            {
                candidate = child;
            }
            else
            {
                candidate = child.GetClosestFocusableToElementAngle(otherElement, targetDir, maxAngleDeviation);
            }

            if (candidate == null)
                continue;

            var rect = new DorleZa.Shared.Models.RectangleF(candidate.CalculateScreenPosition(),
                new Vector2(candidate.InteractionBounds.Width, candidate.InteractionBounds.Height));
            var closestPoint = rect.GetClosestPointOnRect(otherCenter);
            var alignment = Vector2.Dot(targetDir, (closestPoint - otherCenter).NormalizeReturnSafe());
            if (alignment < maxAngleDeviation)
                continue;
            var distance = rect.DistanceToOtherRectangle(otherRect);
            var centerDistance = Vector2.Distance(rect.Center, otherCenter);
            // Distances within 1 unit count as a tie, and the nearer center wins. The first
            // candidate always takes the else branch because shortestDistance starts at
            // float.MaxValue. Example: with the best at distance 10, a new candidate at 10.5 with
            // a nearer center replaces it, while one at 12 does not.
            if (Math.Abs(distance - shortestDistance) < 1f)
            {
                if (centerDistance < shortestCenterDistance)
                    SetCurrentBest(centerDistance, distance, candidate);
            }
            else if (distance < shortestDistance)
            {
                SetCurrentBest(centerDistance, distance, candidate);
            }
        }

        return closestChild;
    }

    /// <summary>
    /// Returns null for the container itself, and this container's own focusable when otherElement
    /// is null. Otherwise it returns the nearest focusable descendant by rectangle-to-rectangle
    /// distance, with the same 1-unit tie rule on center distance.
    /// </summary>
    public override CandideUiElement GetClosestFocusableToElement(CandideUiElement otherElement)
    {
        if (otherElement == this)
            return null; // Prevent selecting same element as current one
        if (otherElement == null)
            return GetFocusable();

        var otherRect = new DorleZa.Shared.Models.RectangleF(otherElement.CalculateScreenPosition(),
            new Vector2(otherElement.InteractionBounds.Width, otherElement.InteractionBounds.Height));
        CandideUiElement closestChild = null;
        float shortestDistance = float.MaxValue;
        float shortestCenterDistance = float.MaxValue;

        void SetCurrentBest(float centerDistance, float distance, CandideUiElement child)
        {
            shortestCenterDistance = centerDistance;
            shortestDistance = distance;
            closestChild = child;
        }

        foreach (var child in Children)
        {
            if (child == otherElement || !child.Focusable)
                continue;
            CandideUiElement candidate;
            if (child.Visible && child.GetFocusable() == child)
            {
                candidate = child;
            }
            else
            {
                candidate = child.GetClosestFocusableToElement(otherElement);
            }

            if (candidate == null) continue;

            var rect = new DorleZa.Shared.Models.RectangleF(candidate.CalculateScreenPosition(),
                new Vector2(candidate.InteractionBounds.Width, candidate.InteractionBounds.Height));
            var distance = rect.DistanceToOtherRectangle(otherRect);
            var centerDistance = Vector2.Distance(rect.Center, otherRect.Center);
            if (Math.Abs(distance - shortestDistance) < 1f)
            {
                if (centerDistance < shortestCenterDistance)
                    SetCurrentBest(centerDistance, distance, candidate);
            }
            else if (distance < shortestDistance)
            {
                SetCurrentBest(centerDistance, distance, candidate);
            }
        }

        return closestChild;
    }
}
