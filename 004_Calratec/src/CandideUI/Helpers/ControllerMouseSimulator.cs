/*
 * Emulates mouse hover and click events for UI elements when a controller drives a virtual cursor.
 * Each Update finds the elements under CursorPosition inside the container. It diffs that set
 * against the previous frame's set to fire OnMouseEnter and OnMouseLeave. It then fires
 * OnMousePrimaryDown on press, and on release fires OnMouseFullClick for each enabled element
 * whose bounds contain the point where the press began. When the controller is disabled, every
 * hovered element gets a leave and all state is reset.
 */
using System.Collections.Generic;
using Calratec.Input;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Helpers;

public class ControllerMouseSimulator
{
    private readonly CandideUiContainerMultipleItems _container;
    /// <summary>
    /// Null means there is no cursor; Update then treats nothing as hovered, so every element
    /// hovered last frame receives a leave.
    /// </summary>
    public Vector2? CursorPosition;

    private readonly HashSet<CandideUiElement> _lastFrameHoveredElements = new();
    private readonly HashSet<CandideUiElement> _currentHoveredElements = new();
    
    private readonly HashSet<CandideUiElement> _enteredElements = new();
    private readonly HashSet<CandideUiElement> _leftElements = new();
    
    /// <summary>
    /// Work queue reused by the hit search so that no queue is allocated every frame.
    /// </summary>
    private readonly Queue<CandideUiElement> _searchQueue = new();
    /// <summary>
    /// Static, so the recorded press position is shared by every simulator instance.
    /// </summary>
    private static Vector2 _clickStartedPosition;

    
    public ControllerMouseSimulator(CandideUiContainerMultipleItems container)
    {
        _container = container;
    }

    public void SetCursorPosition(Vector2? position)
    {
        CursorPosition = position;
    }
    
    public void Update()
    {
        if (!CandideUiSystem.ControllerEnabled)
        {
            foreach (CandideUiElement candideUiElement in _lastFrameHoveredElements)
            {
                candideUiElement.OnMouseLeave();
            }
            Reset();
            return;
        }

        if (CursorPosition.HasValue)
        {
            MouseUiFunctions.FindElementsWithMouseInside(_container, CursorPosition.Value, _searchQueue, _currentHoveredElements);
        }
        else
        {
            _currentHoveredElements.Clear();
        }

        // Entered elements are those hovered now but not last frame; left elements below are the
        // reverse.
        _enteredElements.Clear();
        _enteredElements.UnionWith(_currentHoveredElements);
        _enteredElements.ExceptWith(_lastFrameHoveredElements);
        foreach (CandideUiElement candideUiElement in _enteredElements)
        {
            candideUiElement.OnMouseEnter();
        }
        
        _leftElements.Clear();
        _leftElements.UnionWith(_lastFrameHoveredElements);
        _leftElements.ExceptWith(_currentHoveredElements);
        foreach (CandideUiElement candideUiElement in _leftElements)
        {
            candideUiElement.OnMouseLeave();
        }
        
        // The snapshot is taken before click handling, so presses and releases go to the elements
        // hovered in this frame.
        _lastFrameHoveredElements.Clear();
        _lastFrameHoveredElements.UnionWith(_currentHoveredElements);
        
        // The release check runs before the press check. A release clicks only elements whose
        // bounds contain the press position: pressing inside a button, moving off it and releasing
        // gives no click.
        if (Keybinds.UiPrimary.Released())
        {
            foreach (CandideUiElement candideUiElement in _lastFrameHoveredElements)
            {
                if (candideUiElement.Enabled == false)
                    continue;

                var bounds = candideUiElement.InteractionBounds;
                // Applying the transform to the origin yields the element's screen offset, which
                // moves its local interaction bounds into the cursor's space.
                var pos = candideUiElement.Transform.Apply(Vector2.Zero);
                bounds.X += (int)pos.X;
                bounds.Y += (int)pos.Y;
                if (bounds.Contains(_clickStartedPosition))
                    candideUiElement.OnMouseFullClick();
            }
        }
        if (Keybinds.UiPrimary.Pressed())
        {
            if (CursorPosition.HasValue)
                _clickStartedPosition = CursorPosition.Value;
            
            foreach (CandideUiElement candideUiElement in _lastFrameHoveredElements)
            {
                if (candideUiElement.Enabled == false)
                    continue;
                
                candideUiElement.OnMousePrimaryDown();
            }
        }
        
    }

    public void Reset()
    {
        _lastFrameHoveredElements.Clear();
        _currentHoveredElements.Clear();
        _enteredElements.Clear();
        _leftElements.Clear();
        _searchQueue.Clear();
        // A far-off sentinel, so that a release with no press recorded since the reset does not
        // fall inside ordinary element bounds.
        _clickStartedPosition = new Vector2(-99999f, -99999f);
    }
}
