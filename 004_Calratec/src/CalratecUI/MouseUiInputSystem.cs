/*
 * Tracks, once per frame, which UI elements lie under the mouse and sends them enter, leave,
 * press, double-click, full-click, right-press, scroll and drag callbacks, then points the tooltip
 * window at the first hovered element that has tooltip content. Update compares this frame's
 * hovered set with the previous one and then copies it over, so every later step in the same call
 * works on this frame's hover. The position of the last primary press is stored and reused for
 * drag detection, the full-click hit test and the double-click distance. Soft locks mute a button
 * until it is released. Input focus subscribes keyboard handlers that forward characters and keys
 * to CandideUiSystem.InputFocusableElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.Input;
using Calratec.Terminal;
using Calratec.CandideUI.Helpers;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGame.IMEHelper;
using MouseButtons = Calratec.Input.MouseButtons;
using Calratec.CandideUI;

namespace Calratec.CalratecUI
{
    public static class MouseUiInputSystem
    {
        /// <summary>
        /// Hover set from the previous Update. Partway through Update it is overwritten with the
        /// current set, so the dispatch loops after that point see this frame's hover.
        /// </summary>
        private static readonly HashSet<CandideUiElement> LastFrameHoveredElements = new();
        /// <summary>
        /// Output set for FindElementsWithMouseInside; public so other code can read what is
        /// hovered.
        /// </summary>
        public static readonly HashSet<CandideUiElement> CurrentHoveredElements = new();
        /// <summary>
        /// Working sets rebuilt from the two hover sets each Update; both are cleared before use,
        /// so stale contents never carry over.
        /// </summary>
        private static readonly HashSet<CandideUiElement> EnteredElements = new();
        private static readonly HashSet<CandideUiElement> LeftElements = new();
        /// <summary>
        /// Scratch queue handed to the hover search on every call.
        /// </summary>
        private static readonly Queue<CandideUiElement> SearchQueue = new();

        /// <summary>
        /// The four events below are raised with a null sender.
        /// </summary>
        public static event EventHandler<Vector2> MouseSecondaryPressed;
        
        public static event EventHandler<Vector2> MousePrimaryPressed;
        
        /// <summary>
        /// Raised on left release only when no drag is active.
        /// </summary>
        public static event EventHandler MousePressRelease;

        /// <summary>
        /// Carries the offset from the press position, not from the previous frame. It fires on
        /// every frame the left button is held away from that point.
        /// </summary>
        public static event EventHandler<Vector2> MousePressMove;

        /// <summary>
        /// True while the keyboard handlers are subscribed. It stops a second subscription from
        /// doubling every keystroke.
        /// </summary>
        private static bool _hasAppliedInputFocus;

        private static Vector2 _mousePosition;
        /// <summary>
        /// Mouse position in UI units: the window position divided by InterfaceOutputScale. For
        /// example, (800, 600) at scale 2 gives (400, 300). Returns zero while there is no desktop.
        /// </summary>
        public static Vector2 MouseWindowPosition
        {
            get
            {
                if (CandideUiSystem.Desktop == null)
                {
                    return Vector2.Zero;
                }

                return InputManager.MouseWindowPosition / Globals.InterfaceOutputScale;
            }
        }

        public static CandideUiElement DraggedElement => _draggedElement;

        /// <summary>
        /// While set, the left-button branches of Update are skipped. The flag is cleared only at
        /// the end of the Update that sees the left button released, so that release is ignored
        /// too.
        /// </summary>
        public static bool SoftLockMouseLeft = false;
        public static bool SoftLockMouseRight = false;


        /// <summary>
        /// Set on every primary press, after the double-click check has used the old value.
        /// </summary>
        private static Vector2 _clickStartedPosition;
        /// <summary>
        /// Element Left/Top when the drag began. UpdateDraggedElement adds the mouse offset to it.
        /// </summary>
        private static Vector2 _draggedElementStartOffset;
        private static bool _mousePressStarted = false;
        private static CandideUiElement _draggedElement;
        /// <summary>
        /// Refreshed only by presses that are not double clicks. Example: clicks at 0 ms, 200 ms
        /// and 280 ms on the same spot make the second and third clicks both double clicks, because
        /// both are measured from 0 ms.
        /// </summary>
        private static DateTime _lastTouchDown = DateTime.Now;
        public const int DoubleClickIntervalInMs = 300;
        /// <summary>
        /// Maximum distance on each axis, in UI units, between two presses of a double click.
        /// </summary>
        public const int DoubleClickRadius = 2;


        public static bool IsShiftDown => InputManager.Down(Keys.LeftShift) || InputManager.Down(Keys.RightShift);
        public static bool IsAltDown => InputManager.Down(Keys.LeftAlt) || InputManager.Down(Keys.RightAlt);
        public static bool IsControlDown => InputManager.Down(Keys.LeftControl) || InputManager.Down(Keys.RightControl);
        
        /// <summary>
        /// No OnMouseLeave is sent for elements that are still hovered. On the next Update, every
        /// element under the mouse counts as newly entered.
        /// </summary>
        public static void Reset()
        {
            LastFrameHoveredElements.Clear();
            CurrentHoveredElements.Clear();
        }

        public static void Update()
        {
            var desktop = CandideUiSystem.Desktop;
            if (desktop == null)
            {
                return;
            }
            Vector2 mousePosition = MouseWindowPosition;
            _mousePosition = mousePosition;

            // The search starts at the desktop root and fills CurrentHoveredElements for the
            // current mouse position.
            MouseUiFunctions.FindElementsWithMouseInside(desktop, _mousePosition, SearchQueue, CurrentHoveredElements);

            // Some element just started to have the mouse inside
            EnteredElements.Clear();
            // Entered = current minus last. Left = last minus current. Example: last {A, B} and
            // current {B, C} give entered {C} and left {A}.
            EnteredElements.UnionWith(CurrentHoveredElements);
            EnteredElements.ExceptWith(LastFrameHoveredElements);
            foreach (var element in EnteredElements)
            {
                element.OnMouseEnter();
            }

            // Some element just left having the mouse inside
            LeftElements.Clear();
            LeftElements.UnionWith(LastFrameHoveredElements);
            LeftElements.ExceptWith(CurrentHoveredElements);
            foreach (var element in LeftElements)
            {
                element.OnMouseLeave();
            }

            // Update LastHoveredElements to current hovered elements
            LastFrameHoveredElements.Clear();
            // From here on, LastFrameHoveredElements holds this frame's hover.
            LastFrameHoveredElements.UnionWith(CurrentHoveredElements);

            if (InputManager.Held(MouseButtons.Left) && !SoftLockMouseLeft)
            {
                Vector2 mouseDeltaDrag = mousePosition - _clickStartedPosition;
                if (mouseDeltaDrag != Vector2.Zero)
                {
                    // Pressing mouse and moving, so it is dragging something inside the ui!
                    MousePressMove?.Invoke(null, mouseDeltaDrag);
                    
                    // A drag target is picked at most once per drag. The first enabled hovered
                    // element that contains the press point and returns true from OnMouseDragStart
                    // wins. Among several candidates, the order follows HashSet enumeration, which
                    // is not defined.
                    if (_draggedElement == null)
                    {
                        foreach (var element in LastFrameHoveredElements)
                        {
                            if (element.Enabled)
                            {
                                var bounding = element.InteractionBounds;

                                // Applying the transform to the origin gives its translation. The
                                // bounds are shifted by it, truncated to int, so they are in the
                                // same space as the press position.
                                var translateVector = element.Transform.Apply(Vector2.Zero);
                                bounding.X += (int) translateVector.X;
                                bounding.Y += (int) translateVector.Y;

                                if (bounding.Contains(_clickStartedPosition) && element.OnMouseDragStart())
                                {
                                    _draggedElement = element;
                                    _draggedElementStartOffset = new Vector2(_draggedElement.Left, _draggedElement.Top);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Release runs before press handling in the same call. A release that ends a drag
            // suppresses MousePressRelease and the full clicks.
            if (InputManager.Released(MouseButtons.Left) && !SoftLockMouseLeft)
            {
                if (_draggedElement != null)
                {
                    StopDrag();
                }
                else
                {
                    MousePressRelease?.Invoke(null, EventArgs.Empty);
                    
                    // Invoke OnMouseFullClick to hovered that fully match with the mouse
                    foreach (var element in LastFrameHoveredElements)
                    {
                        if (element.Enabled)
                        {
                            var elBounding = element.InteractionBounds;

                            var translateVector = element.Transform.Apply(Vector2.Zero);
                            elBounding.X += (int) translateVector.X;
                            elBounding.Y += (int) translateVector.Y;

                            // A full click needs the element to be hovered now and to contain the
                            // press point, so both press and release were over it.
                            if (elBounding.Contains(_clickStartedPosition))
                            {
                                element.OnMouseFullClick();
                            }
                        }
                    }
                }
            }

            if (InputManager.Pressed(MouseButtons.Left) && !SoftLockMouseLeft)
            {
                // Example: the previous press was at (100, 50) 200 ms ago. A press now at (101,
                // 52) is a double click; one at (103, 50) is not, being 3 units away on X.
                var doubleClick = (DateTime.Now - _lastTouchDown).TotalMilliseconds < DoubleClickIntervalInMs &&
                                     Math.Abs(mousePosition.X - _clickStartedPosition.X) <= DoubleClickRadius &&
                                     Math.Abs(mousePosition.Y - _clickStartedPosition.Y) <= DoubleClickRadius;
                _clickStartedPosition = mousePosition;
                MousePrimaryPressed?.Invoke(null, mousePosition);
                if (doubleClick)
                {
                    foreach (var element in LastFrameHoveredElements)
                    {
                        if (element.Enabled)
                        {
                            // Elements that reject double clicks still get the ordinary
                            // primary-down on the second click.
                            if (element.AcceptsDoubleClick)
                            {
                                element.OnMouseDoubleClick();
                            }
                            else
                            {
                                element.OnMousePrimaryDown();
                            }
                        }
                    }
                }
                else
                {
                    _lastTouchDown = DateTime.Now;
                    
                    foreach (var element in LastFrameHoveredElements)
                    {
                        if (element.Enabled)
                        {
                            element.OnMousePrimaryDown();
                        }
                    }
                }

            }

            // Right presses have no drag or double-click handling.
            if (InputManager.Pressed(MouseButtons.Right) && !SoftLockMouseRight)
            {
                MouseSecondaryPressed?.Invoke(null, mousePosition);
                foreach (var element in LastFrameHoveredElements)
                {
                    if (element.Enabled)
                    {
                        element.OnMouseSecondaryDown();
                    }
                }
            }

            // The same vertical delta goes to every enabled hovered element, not only the topmost.
            if (InputManager.MouseScrollVerticalDelta != 0)
            {
                foreach (var element in LastFrameHoveredElements)
                {
                    if (element.Enabled)
                    {
                        element.OnMouseScroll(InputManager.MouseScrollVerticalDelta);
                    }
                }
            }
            
            // Tooltip stuff
            ITooltipContent tooltipContentElement = null;
            // The first hovered element with non-null GetTooltipContent becomes the tooltip
            // source. If none qualifies, TooltipContent is set to null.
            foreach (var hoveredElement in LastFrameHoveredElements)
            {
                if (hoveredElement is ITooltipContent tooltipContent && tooltipContent.GetTooltipContent != null)
                {
                    tooltipContentElement = tooltipContent;
                    CandideTooltipWindow.Instance.BaseComponentPosition = hoveredElement.CalculateScreenPosition();
                    break;
                }
            }
            CandideTooltipWindow.Instance.TooltipContent = tooltipContentElement;

            // Runs after dispatch, so a drag started in this call moves the element in the same
            // frame.
            UpdateDraggedElement();
            
            // The locks are reset last so that the releasing frame is still blocked above.
            if (SoftLockMouseLeft && InputManager.Released(MouseButtons.Left))
            {
                SoftLockMouseLeft = false;
            }
            if (SoftLockMouseRight && InputManager.Released(MouseButtons.Right))
            {
                SoftLockMouseRight = false;
            }
        }

        /// <summary>
        /// Requires a non-null dragged element. Callers check this first.
        /// </summary>
        private static void StopDrag()
        {
            _draggedElement.OnMouseDragEnd();
            _draggedElement = null;
        }

        private static void UpdateDraggedElement()
        {
            if (_draggedElement == null)
            {
                return;
            }

            // The drag ends without moving if the element stopped being draggable or left the
            // desktop.
            if (!_draggedElement.IsDraggable || _draggedElement.Desktop == null)
            {
                StopDrag();
                return;
            }

            // Target = start offset + (mouse − press point). Example: an element at (50, 40)
            // pressed at (100, 100) with the mouse now at (130, 90) gets (80, 30).
            var mouseWindowPos = MouseWindowPosition;
            mouseWindowPos -= _clickStartedPosition;
            mouseWindowPos += _draggedElementStartOffset;

            float left = _draggedElement.Left;
            float top = _draggedElement.Top;
            // Only the axes flagged in DragDirection follow the mouse. The other axis keeps its
            // current value but is still clamped.
            if (_draggedElement.DragDirection.HasFlag(DragDirection.Horizontal))
            {
                left = mouseWindowPos.X;
            }
            if (_draggedElement.DragDirection.HasFlag(DragDirection.Vertical))
            {
                top = mouseWindowPos.Y;
            }

            // Clamps against the parent, or the desktop for a top-level element.
            var parentBounds = _draggedElement.Parent?.Bounds ?? _draggedElement.Desktop.Bounds;

            if (left < 0)
            {
                left = 0;
            }
            // The right and bottom clamps run after the zero clamps, so they win. Example: parent
            // width 800 and element width 200 with target left 700 gives 600. An element wider
            // than its parent ends up at a negative left.
            if (left + _draggedElement.LayoutBounds.Width > parentBounds.Width)
            {
                left = parentBounds.Width - _draggedElement.Bounds.Width;
            }
            if (top < 0)
            {
                top = 0;
            }
            if (top + _draggedElement.LayoutBounds.Height > parentBounds.Height)
            {
                top = parentBounds.Height - _draggedElement.Bounds.Height;
            }

            // Rounded to the nearest whole unit before being stored.
            _draggedElement.Left = (int) MathF.Round(left);
            _draggedElement.Top = (int) MathF.Round(top);
        }


        public static void Draw(UiRenderContext renderContext)
        {
        }

        /// <summary>
        /// Called by Chat/Input, to match UI.InputFocusable = true
        /// </summary>
        public static void OnInputFocused(IInputFocusable element)
        {
            // A repeated call first undoes the earlier subscription, so handlers are never
            // attached twice.
            if (_hasAppliedInputFocus)
            {
                WarningHelper.Warning("MouseUiInputSystem: Has applied Input Focused but we had already applied it before.");
                OnStopInputFocused();
            }

            var focusType = element.GetFocusableType;
            switch (focusType)
            {
                // OnlyNumbers leaves player key binds active. All adds a blocker under this
                // class's name. Any other value throws before anything is subscribed.
                case InputFocusableType.OnlyNumbers:
                    break;
                case InputFocusableType.All:
                    PlayerControllerKeyBinds.InputBlockers.Add("MouseUiInputSystem");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            KeyboardInput.CharPressed += OnKeyboardInputOnCharPressed;
            KeyboardInput.KeyPressed += OnKeyboardInputOnKeyPressed;
            Globals.ImeHandler.StartTextComposition();
            _hasAppliedInputFocus = true;
        }
        /// <summary>
        /// Called by Chat/Input, to remove input focus and stop listening for keyboard input
        /// </summary>
        public static void OnStopInputFocused()
        {
            // Does nothing unless focus was applied. The blocker removal also runs for OnlyNumbers
            // focus, where no blocker was added.
            if (!_hasAppliedInputFocus)
                return;
            PlayerControllerKeyBinds.InputBlockers.Remove("MouseUiInputSystem");
            
            KeyboardInput.CharPressed -= OnKeyboardInputOnCharPressed;
            KeyboardInput.KeyPressed -= OnKeyboardInputOnKeyPressed;
            Globals.ImeHandler.StopTextComposition();
            _hasAppliedInputFocus = false;
        }

        /// <summary>
        /// Sends convenient KeyEvent event and also UiElement KeyPressed for CalratecUI Stuff
        /// </summary>
        private static void OnKeyboardInputOnCharPressed(KeyboardInput.CharacterEventArgs e, KeyboardState kd)
        {
            // Characters go to whatever element CandideUiSystem currently reports as focused, not
            // to the element passed to OnInputFocused.
            if (CandideUiSystem.InputFocusableElement == null)
            {
                WarningHelper.Warning("Focusable element was null");
                return;
            }
            CandideUiSystem.InputFocusableElement.OnChar(e.Character);
        }
        
        private static void OnKeyboardInputOnKeyPressed(KeyboardInput.KeyEventArgs e, KeyboardState kd)
        {
            if (CandideUiSystem.InputFocusableElement == null)
            {
                WarningHelper.Warning("Focusable element was null");
                return;
            }
            CandideUiSystem.InputFocusableElement.OnKeyDown(e.KeyCode);
        }

        public static void PreUpdate()
        {
            var desktop = CandideUiSystem.Desktop;
            if (desktop == null)
            {
                return;
            }

            // When the desktop handles the close key, every non-movement keybind is consumed, so
            // gameplay does not also react to that key.
            if (Keybinds.UiClose.Pressed() && desktop.OnUiClosePressed())
            {
                Keybinds.ConsumeAllNonMovement();
            }
        }
    }
}
