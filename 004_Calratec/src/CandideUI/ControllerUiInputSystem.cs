/*
 * Drives the UI with a gamepad. Each Update takes the desktop's focusable element as the focused
 * element, moves focus with the directional binds (repeating while a direction is held), passes
 * button presses and releases to that element, and feeds the tooltip window. While an element is
 * focused and the system is not disabled, it registers a named blocker on the player's controller
 * input. PreUpdate handles close and window-switch presses before Update runs. Draw outlines the
 * focused element and shows a ring while the drop button is held; DrawInWorldUi draws an aim line
 * when nothing is focused. The hold timers and started flags are shared by Update, Draw and
 * CancelHold.
 */
using System;
using Calratec.PlayerMode;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.Input;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ImGuiNET;

namespace Calratec.CandideUI
{
    public static class ControllerUiInputSystem
    {
        /// <summary>
        /// Cell size in pixels for the two selection graticule sheets; the progress ring sheet uses
        /// 24-pixel cells instead.
        /// </summary>
        private static int TileSize = 8;
        public static readonly SpriteSheet MenuSelectionSpriteSheet = Content.SpriteSheet("media/interface/ui_parts/menu_selectiongraticule_16_normal_strip3", TileSize, TileSize, Vector2.Zero);
        public static readonly SpriteSheet MenuSelectionSpriteSheetActivated = Content.SpriteSheet("media/interface/ui_parts/menu_selectiongraticule_16_activated_strip3", TileSize, TileSize, Vector2.Zero);
        public static readonly SpriteSheet ButtonHeldProgressBarSpriteSheet = Content.SpriteSheet("media/interface/staminacircle_big_c4_strip66", 24, 24, Vector2.Zero);

        /// <summary>
        /// Seconds the drop button must be held before Draw shows the progress ring.
        /// </summary>
        private const float HeldStartTarget = 0.15f;
        private static float _holdTimer = 0;
        /// <summary>
        /// Seconds of drop hold after which a release counts as long. For example, releasing after
        /// 0.9 s calls OnControllerYPressed(true), and releasing after 0.5 s calls it with false.
        /// </summary>
        private const float TimerTarget = 0.8f;

        private static CandideUiElement _focusedElement;
        /// <summary>
        /// Set when CancelHold interrupts a running drop hold. It stops further timing and the
        /// release callback until the drop button is released, which clears it.
        /// </summary>
        private static bool _holdWasCancelled;
        /// <summary>
        /// These two flags record that A or the pickup-partial button was pressed on a focused
        /// element, so that the matching release fires a full click.
        /// </summary>
        private static bool _aPressHoldStarted;
        private static bool _rightTriggerPressHoldStarted;
        private static bool _disableUiTemporarily;

        /// <summary>
        /// False while the UI is temporarily disabled, even if an element still holds focus.
        /// </summary>
        public static bool IsFocusingUi => !_disableUiTemporarily&&(_focusedElement!=null);

        public static bool DisableUiTemporarily
        {
            get { return _disableUiTemporarily; }
            set
            {
                // The blocker is re-evaluated only on a real change.
                if (_disableUiTemporarily == value) return;
                _disableUiTemporarily = value;
                EvaluateInputBlocker();
            }
        }

        /// <summary>
        /// Keeps the player-input blocker in step with whether the controller UI is in use. It is
        /// called after every change to the disabled flag or the focus.
        /// </summary>
        private static void EvaluateInputBlocker()
        {
            if (_disableUiTemporarily || _focusedElement == null)
            {
                PlayerControllerKeyBinds.InputBlockers.Remove("ControllerUiInputSystem");
            }
            else
            {
                PlayerControllerKeyBinds.InputBlockers.Add("ControllerUiInputSystem");
            }
        }

        public static CandideUiElement FocusedElement
        {
            get
            {
                return _focusedElement;
            }
            private set
            {
                // Before switching, the old element's Dismounted handler is removed and its
                // IsFocused is cleared, so an element that no longer has focus cannot reset the
                // focus later. The new element is subscribed so that focus falls back to null when
                // it is dismounted.
                if (_focusedElement==value)
                {
                    return;
                }
                
                if (_focusedElement!=null)
                {
                    _focusedElement.Dismounted -= FocusedElementOnDismounted;
                    _focusedElement.IsFocused = false;
                }

                _focusedElement = value;

                if (_focusedElement != null)
                {
                    _focusedElement.Dismounted += FocusedElementOnDismounted;
                    _focusedElement.IsFocused = true;
                }

                EvaluateInputBlocker();
            }
        }

        private static void FocusedElementOnDismounted(object sender, EventArgs e)
        {
            FocusedElement = null;
        }

        /// <summary>
        /// Resets all hold state. The cancelled mark is set only if a drop hold was actually being
        /// timed. It also zeroes the navigation repeat timer, so a fresh direction press waits the
        /// full delay again.
        /// </summary>
        private static void CancelHold()
        {
            if (_holdTimer > 0)
            {
                _holdWasCancelled = true;
            }
            _aPressHoldStarted = false;
            _holdTimer = 0;
            _navigationHoldTimer = 0;
            _rightTriggerPressHoldStarted = false;
        }

        private static float _navigationHoldTimer = 0;
        private static ControllerNavigation? _navigationHoldDirection = null;
        /// <summary>
        /// Repeats navigation after a 0.4 s delay and then every 0.05 s. For example, the first
        /// repeat fires once the timer reaches 0.45; subtracting 0.05 puts it back to 0.40, so the
        /// next repeat needs another 0.05 s. At most one step fires per frame. Switching direction
        /// restarts the delay.
        /// </summary>
        private static void DoNavigationHold(ControllerNavigation navigation, float dt, CandideDesktop desktop)
        {
            if (_navigationHoldDirection != navigation)
            {
                _navigationHoldDirection = navigation;
                _navigationHoldTimer = 0;
            }
            

            _navigationHoldTimer += dt;
            
            if (_navigationHoldTimer >= 0.4f)
            {
                if (_navigationHoldTimer >= 0.4f+0.05f)
                {
                    DoControllerNavigation(navigation, desktop);
                    _navigationHoldTimer -= 0.05f;
                }
            }
            

        }

        public static void Update(GameTime gameTime)
        { 
            // While the UI is disabled, the tooltip content is cleared every frame and no
            // controller UI input is processed.
            if (_disableUiTemporarily)
            {
                CandideTooltipWindow.Instance.TooltipContent = null;
                return;
            } 
            var desktop = CandideUiSystem.Desktop;
            if (desktop==null)
                return;

            // The desktop decides which element is focused. Navigation below only requests focus
            // changes, and those show up here on a later frame.
            FocusedElement = desktop.GetFocusable();

            #region Navigation
            // Only one direction is handled per frame, checked in the order down, up, left, right.
            // A press navigates at once and then calls CancelHold, so holding starts timing from
            // zero.
            if (Keybinds.UiMoveDown.Down())
            {
                if (Keybinds.UiMoveDown.Pressed())
                {
                    DoControllerNavigation(ControllerNavigation.Down, desktop);
                    CancelHold();
                }
                
                DoNavigationHold(ControllerNavigation.Down, (float)gameTime.ElapsedGameTime.TotalSeconds, desktop);
            }
            else if (Keybinds.UiMoveUp.Down())
            {
                if (Keybinds.UiMoveUp.Pressed())
                {
                    DoControllerNavigation(ControllerNavigation.Up, desktop);
                    CancelHold();
                }
                DoNavigationHold(ControllerNavigation.Up, (float)gameTime.ElapsedGameTime.TotalSeconds, desktop);
            }
            else if (Keybinds.UiMoveLeft.Down())
            {
                if (Keybinds.UiMoveLeft.Pressed())
                {
                    DoControllerNavigation(ControllerNavigation.Left, desktop);
                    CancelHold();
                }
                DoNavigationHold(ControllerNavigation.Left, (float)gameTime.ElapsedGameTime.TotalSeconds, desktop);
            }
            else if (Keybinds.UiMoveRight.Down())
            {
                if (Keybinds.UiMoveRight.Pressed())
                {
                    DoControllerNavigation(ControllerNavigation.Right, desktop);
                    CancelHold();
                }
                DoNavigationHold(ControllerNavigation.Right, (float)gameTime.ElapsedGameTime.TotalSeconds, desktop);
            }
            else
            {
                // With no direction held, the repeat timer resets, but the remembered direction
                // stays.
                _navigationHoldTimer = 0;
            }
            #endregion

            #region Selection
            if (FocusedElement != null)
            {
                // Releases are checked before presses, so a hold started on an earlier frame
                // completes first. CancelHold clears the started flag, so each press gives at most
                // one full click.
                if (_aPressHoldStarted && Keybinds.UiPrimary.Released())
                {
                    if (FocusedElement.Enabled)
                    {
                        FocusedElement.OnControllerAFullClick();
                    }
                    CancelHold();
                }

                if (_rightTriggerPressHoldStarted&& Keybinds.Controller_PickupPartial.Released())
                {
                    if (FocusedElement.Enabled)
                    {
                        FocusedElement.OnControllerPickupPartialFullClick();
                    }
                    CancelHold();
                }

                // At most one of these inputs is handled per frame because of the else-if chain,
                // and each press cancels any running hold. The started flag is set after
                // CancelHold because CancelHold clears it.
                if (Keybinds.UiPrimary.Pressed())
                {
                    if (FocusedElement.Enabled)
                    {
                        FocusedElement.OnControllerAPressed();
                    }
                    CancelHold();
                    _aPressHoldStarted = true;
                }
                else if (Keybinds.UiSecondary.Pressed())
                {
                    if (FocusedElement.Enabled)
                    {
                        FocusedElement.OnControllerXPressed();
                    }
                    CancelHold();
                }
                else if (Keybinds.Controller_PickupPartial.Pressed())
                {
                    if (FocusedElement.Enabled)
                    {
                        FocusedElement.OnControllerPickupPartialDown();
                    }
                    CancelHold();
                    _rightTriggerPressHoldStarted = true;
                }
                else if (Keybinds.UiControllerDrop.Held())
                {
                    if (FocusedElement.Enabled&&!_holdWasCancelled)
                    {
                        _holdTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                }
                else if (Keybinds.UiControllerDrop.Released())
                {
                    if (FocusedElement.Enabled&&!_holdWasCancelled)
                    {
                        if (_holdTimer > TimerTarget)
                        {
                            FocusedElement.OnControllerYPressed(true);
                        }
                        else
                        {
                            FocusedElement.OnControllerYPressed(false);
                        }
                    }
                    _holdWasCancelled = false;
                    _holdTimer = 0;
                }
            }
            #endregion

            #region Tooltip Rendering
            // The tooltip content is set only when the focused element implements ITooltipContent
            // and has a non-null GetTooltipContent; in every other case it is set to null.
            ITooltipContent provider = null;
            if (FocusedElement is ITooltipContent element && element.GetTooltipContent != null)
            {
                provider = element;
                CandideTooltipWindow.Instance.BaseComponentPosition = FocusedElement.CalculateScreenPosition();
            }

            CandideTooltipWindow.Instance.TooltipContent = provider;
            #endregion
        }

        /// <summary>
        /// The desktop gets the first chance to handle navigation. Otherwise the nearest focusable
        /// in the focus container, within MaxAngleDeviation of the direction, is asked to take
        /// focus. The select sound plays only when one of these succeeds. The container is looked
        /// up before the desktop's handler runs.
        /// </summary>
        private static void DoControllerNavigation(ControllerNavigation navigation, CandideDesktop desktop)
        {
            var focusContainerElement = desktop.GetControllerFocusContainerElement();
            var focusedElement = FocusedElement;
            

            bool handled = desktop.OnControllerNavigation(navigation);
            if (!handled)
            {
                if (focusContainerElement == null)
                    return;

                if (focusedElement == null)
                    return;

                var direction = navigation.ToVector2();
                float angleDeviationAcceptance = ControllerNavigationExtensions.MaxAngleDeviation;
                handled = focusContainerElement.GetClosestFocusableToElementAngle(focusedElement, direction, angleDeviationAcceptance)?.RequestFocus() ?? false;
            }
            if (handled)
            {
                SoundPlayer.PlayEventOneShot("event:/interface/furniture/ui_furniture_select");
            }
        }

        public static void Draw(UiRenderContext context)
        {
            if (FocusedElement != null)
            {
                context.Begin();

                var bounds = FocusedElement.BorderBounds;
                // The outline is padded by 8 × Scale in total, half on each side. For example,
                // with Scale 2 a 100 × 40 element gets a 116 × 56 box that starts 8 pixels up and
                // to the left.
                int padding = 8*CandideUiSystem.Scale;
                int width = bounds.Width+ padding;
                int height = bounds.Height + padding;
                Vector2 screenPosition = -new Vector2(padding / 2f) + FocusedElement.CalculateScreenPosition();
                context.DrawSprite9Box(width, height, MenuSelectionSpriteSheet, new Rectangle(0,0,24,24), screenPosition, Vector2.One);

                if (_holdTimer > HeldStartTarget)
                {
                    float progress = _holdTimer - HeldStartTarget;
                    float finishSeconds = 0.65f;
                    // The frame counts down from 64 to 0 over 0.65 s after the 0.15 s delay. For
                    // example, a hold of 0.475 s gives a progress of 0.325, a ratio of 0.5 and
                    // frame 32. Frame 0 is reached at 0.8 s, the same as TimerTarget.
                    int frame = (int)MathF.Round(MathHelper.Lerp(64, 0, MathF.Min(progress / finishSeconds, 1)));
                    context.DrawSprite(ButtonHeldProgressBarSpriteSheet, frame, screenPosition, Vector2.One, 0, false);
                }

                context.End();
            }
        }
        
        public static void CreateImgui()
        {
            ImGui.Separator();
            ImGui.Text("Controller");
            ImGui.Text(FocusedElement?.ToString()??"null");
            ImGui.Text(CandideUiSystem.Desktop?.GetControllerFocusContainerElement()?.ToString()??"null");
            ImGui.Text($"{nameof(DisableUiTemporarily)}: {DisableUiTemporarily}");
            ImGui.Text($"{nameof(_aPressHoldStarted)}: {_aPressHoldStarted}");
        }

        public static void Reset()
        {
            // Going through the setter also unsubscribes the element, clears its IsFocused and
            // re-evaluates the blocker.
            FocusedElement = null;
        }

        public static void DrawInWorldUi(SpriteBatch batch)
        {
            // The aim line only shows when no UI element is focused, mouse drawing is not
            // disabled, the standard mode is active and the player is not in PlacingState.
            if (FocusedElement!=null)
                return;
            if (Globals.DisableMouseDrawing)
                return;
            if (!StandardModeManager.Instance.Active)
                return;
            if (Globals.Game.PlayerController.StateMachine.CurrentStateName == "PlacingState")
                return;

            const int length = 56;
            Vector3 trajectoryDirection = new Vector3(length, 0, 0);
            // A 56-unit vector is rotated by the last non-zero right-stick angle. The line is
            // drawn from 55% to 100% of its screen-space length, measured from the player's screen
            // position.
            float rotation = (float)InputManager.LastNonZeroRightThumbAngle;

            Matrix matrix = Matrix.CreateRotationZ(rotation);
            
            Vector2 playerScreenPosition = Globals.Game.Player.Position.ToScreenSpace();
            Vector2 trajectoryScreenPosition = Vector3.Transform(trajectoryDirection, matrix).ToScreenSpace();
            DorleZa.Shared.Graphics.PrimitiveRenderer.DrawLine(batch, playerScreenPosition+trajectoryScreenPosition*0.55f, playerScreenPosition + trajectoryScreenPosition, new Color(Color.White,0.5f), 1);
        }

        public static void OnInputFocused(IInputFocusable element)
        {
            // Text input boxes open a fullscreen keyboard. It is pre-filled with the current text
            // unless select-all is set or the selection end is at the end of the text, in which
            // case it starts empty.
            if (element is CandideTextInputBox textInput)
            {
                ControllerKeyboardInputManager.FullscreenKeyboard(textInput.IsPassword, textInput.Multiline,
                    textInput.HintText, textInput.MaxLength, textInput.SelectAllWhenSelected|| textInput.SelectEnd == textInput.Text.Length ? string.Empty : textInput.Text, outputText =>
                    {
                        // A null result, or a box that has since become hidden or disabled, leaves
                        // the text unchanged and only removes the box's keyboard focus if it still
                        // has it.
                        if (textInput.Visible==false||textInput.Enabled==false||outputText==null)
                        {
                            if (textInput.IsKeyboardFocused)
                            {
                                textInput.Unfocus();
                            }
                            return;
                        }
                        textInput.SetText(outputText, true);
                        textInput.Unfocus();
                    });
            }
        }
        public static void OnStopInputFocused()
        {
            
        }

        public static void PreUpdate()
        {
            if (_disableUiTemporarily)return;
            var desktop = CandideUiSystem.Desktop;
            if (desktop == null)
                return;

            // A close press that the desktop handles consumes every non-movement bind, so Update's
            // checks on these binds do not also react in this frame.
            if (Keybinds.UiClose.Pressed())
            {
                if (desktop.OnUiClosePressed())
                {
                    Keybinds.ConsumeAllNonMovement();
                    return;
                }
            }
            else if (Keybinds.NextWindow.Pressed())
            {
                // The focused element gets the first chance at window switching and the desktop is
                // the fallback. A handled press is consumed, any hold is cancelled and PreUpdate
                // returns.
                if (FocusedElement != null && FocusedElement.OnControllerNextWindowNavigation(true))
                {
                    Keybinds.NextWindow.PressConsumed = true;
                    CancelHold();
                    return;
                }
                else 
                {
                    if (desktop.OnControllerNextWindowNavigation(true))
                    {
                        Keybinds.NextWindow.PressConsumed = true;
                        CancelHold();
                        return;
                    }
                }
            }
            else if (Keybinds.PreviousWindow.Pressed())
            {
                // Previous-window uses the same handlers with false, in the same
                // element-then-desktop order.
                if ((FocusedElement?.OnControllerNextWindowNavigation(false)??false)
                    ||desktop.OnControllerNextWindowNavigation(false))
                {
                    Keybinds.PreviousWindow.PressConsumed = true;
                    CancelHold();
                    return;
                }
            }

        }
    }
}
