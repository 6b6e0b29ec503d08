/*
 * Wraps a map control for controller use. A controller user first focuses the wrapper as a whole
 * and enters the map only by pressing A. While inside, directional navigation stays in the map,
 * and the close button leaves it again. The child's RejectsFocus flag records whether the map is
 * entered. The constructor, SetMapFocus and OnUiClosePressed are where this file sets it.
 */
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.TownOverview.Components;
using System;

namespace Calratec.CandideUI.UserControls
{
    public class DraggableMapFocusable : CandideUiContainerSingleItem
    {
        private readonly AbstractMapControl _child;

        private readonly Action _onControllerUiClose;

        public bool ControllerEntered = false;

        public DraggableMapFocusable(AbstractMapControl child, Action onControllerUiClose)
        {
            _child = child;
            _onControllerUiClose = onControllerUiClose;
            _child.RejectsFocus = true;
            _child.ControllerContainFocus = true;
            _child.OnControllerNavigatedLeft = OnControllerNavigated;
            _child.OnControllerNavigatedUp = OnControllerNavigated;
            _child.OnControllerNavigatedRight = OnControllerNavigated;
            _child.OnControllerNavigatedDown = OnControllerNavigated;

            SetChild(_child);
        }

        /// <summary>
        /// All four direction callbacks use this method. It returns true while the map is entered
        /// and false while the map rejects focus.
        /// </summary>
        private bool OnControllerNavigated()
        {
            if (_child.RejectsFocus)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// While the map is not entered, focus falls back to the wrapper itself.
        /// </summary>
        public override CandideUiElement? GetFocusable()
        {
            return GetChildFocusable() ?? this;
        }

        private CandideUiElement? GetChildFocusable()
        {
            if (!_child.RejectsFocus)
            {
                return _child.Map;
            }
            return null;
        }

        public override void OnControllerAFullClick()
        {
            if (_child.RejectsFocus)
            {
                SetMapFocus();
            }

            base.OnControllerAPressed();
        }

        public override bool OnUiClosePressed()
        {
            if (CandideUiSystem.ControllerEnabled)
            {
                // Close leaves the map only when the map is the focused element. In that case it
                // resets RejectsFocus, runs the close callback and reports the press as handled.
                // Otherwise the base handling applies.
                if (ControllerUiInputSystem.FocusedElement == GetChildFocusable())
                {
                    _child.RejectsFocus = true;
                    _onControllerUiClose.Invoke();
                    return true;
                }
            }

            return base.OnUiClosePressed();
        }

        public void SetMapFocus()
        {
            _child.RejectsFocus = false;
            _child.Map.RequestFocus();
        }
    }
}
