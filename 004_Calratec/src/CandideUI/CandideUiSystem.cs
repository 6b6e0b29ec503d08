/*
 * Holds the active UI desktop and sends each frame's PreUpdate, Update and Draw work to either the
 * controller input system or the mouse input system, based on ControllerEnabled. It also tracks
 * which text-style element has input focus. Changing that focus notifies the old and new elements
 * and tells the input systems to start or stop focused input. SetDesktop must run before
 * ControllerEnabled is changed, because that setter throws when no desktop is set. Update clears
 * the IME candidate flag first and Draw reads it, so candidates only show when something sets the
 * flag during that frame's update.
 */
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.CalratecUI.Helpers;
using Calratec.CandideUI.ImmediateUi;
using Calratec.CandideUI.Input;
using Calratec.CandideUI.Tooltip;
using Calratec.CalratecUI.Tutorial;
using Calratec.Graphics.Fonts;
using Calratec.Toolkit;
using DorleZa.Shared;
using Calratec.CalratecUI;

namespace Calratec.CandideUI
{
    public static class CandideUiSystem
    {
        public static CandideDesktop Desktop;
        public static int Scale => Globals.InterfaceScale;

        public static bool Debug;
        /// <summary>
        /// IME specific behaviors
        /// </summary>
        public static bool InputFocusableIMEShowCandidates;
        public static bool HadIMEComposition;

        private static bool _controllerEnabled;

        private static IInputFocusable _inputFocusableElement;

        public static IInputFocusable InputFocusableElement
        {
            get
            {
                return _inputFocusableElement;
            }
            set
            {
                // Assigning the element that already has focus does nothing, so the focus
                // callbacks never fire twice for one element.
                if (_inputFocusableElement==value)
                {
                    return;
                }

                var previousElement = _inputFocusableElement;
                // The new value is stored before either callback runs, so both OnLostInputFocus
                // and OnGotInputFocus already see the new focus.
                _inputFocusableElement = value;
                previousElement?.OnLostInputFocus();
                _inputFocusableElement?.OnGotInputFocus();
                // Clearing focus stops focused input in both input systems whatever the mode; a
                // new focus goes only to the system for the current mode.
                if (_inputFocusableElement == null)
                {
                    ControllerUiInputSystem.OnStopInputFocused();
                    MouseUiInputSystem.OnStopInputFocused();
                }
                else
                {
                    if (_controllerEnabled)
                    {
                        ControllerUiInputSystem.OnInputFocused(_inputFocusableElement);
                    }
                    else
                    {
                        MouseUiInputSystem.OnInputFocused(_inputFocusableElement);
                    }
                }
            }
        }
        public static string InternalClipboard;

        public static bool ControllerEnabled
        {
            get
            {
                return _controllerEnabled;
            }
            set
            {
                // Only a real change resets anything; assigning the current value is ignored.
                if (_controllerEnabled==value)
                    return;

                _controllerEnabled = value;

                if (Desktop == null)
                {
                    throw new IxbelioDevelopmentException("Desktop is null here but it definitely shouldn't be. Did you run Initialize?");
                }

                // Turning the controller on clears the mouse state and notifies the tutorial;
                // turning it off clears the controller's focused element.
                if (_controllerEnabled)
                {
                    MouseUiInputSystem.Reset();
                    TutorialHandler.ControllerWasTurnedOn();
                }
                else
                {
                    ControllerUiInputSystem.Reset();
                }
            }
        }
        public static bool IsMouseOverGui
        {
            get
            {
                // Counts as over the GUI only when a desktop exists and the mouse system has at
                // least one hovered element.
                return (Desktop != null) && (MouseUiInputSystem.CurrentHoveredElements.Count > 0);
            }
        }

        public static bool DrawTextGlyphsFrames { get; set; }
        
        public static void OnResolutionChanged()
        {
        }

        public static void Update(GameTime gameTime)
        {
            // Reset every frame; it stays true only if the input systems or the desktop set it
            // during this update, and Draw then uses it.
            InputFocusableIMEShowCandidates = false;
            if (ControllerEnabled)
            {
                ControllerUiInputSystem.Update(gameTime);
            }
            else
            {
                MouseUiInputSystem.Update();
            }
            if (Desktop != null)
            {
                
                Desktop.Update(gameTime);
            }

            CandideUiAnimationSystem.Update(gameTime);
            // Taken after all UI updates have run, so it reflects whether the IME has composition
            // text at the end of this frame's update.
            HadIMEComposition = Globals.ImeHandler.Composition.Length > 0;
        }

        public static void Draw()
        {
            if (Desktop != null)
            {
                Desktop.Draw();
                CandideUiAnimationSystem.Draw(Desktop.UiRenderContext);

                // The input system's overlay is drawn after the desktop and the animations, so it
                // sits on top of both.
                if (ControllerEnabled)
                {
                    ControllerUiInputSystem.Draw(Desktop.UiRenderContext);
                }
                else
                {
                    MouseUiInputSystem.Draw(Desktop.UiRenderContext);
                }
                
                
                // The candidate list goes below the box. For example, with Scale 2 and a box 20
                // high, it is drawn 20 + 16 = 36 pixels below the box's screen position.
                if (InputFocusableIMEShowCandidates)
                {
                    AbstractInputFocusableUiElement inputBox = InputFocusableElement as AbstractInputFocusableUiElement;
                    if (inputBox != null)
                    {
                        Desktop.UiRenderContext.Begin();
                        ImmediateIMECandidatesText.Draw(Desktop.UiRenderContext,
                            Globals.ImeHandler.Candidates,
                            FontManager.Oculi.RenderFont,
                            inputBox.CalculateScreenPosition()+new Vector2(0, (inputBox.Bounds.Height+ (8*Scale))),
                            Color.White);
                        Desktop.UiRenderContext.End();
                    }
                }
            }
        }

        public static void SetDesktop(CandideDesktop desktop)
        {
            // The old desktop is told it is being removed before it is replaced. Passing null
            // clears the desktop; the mouse state is still reset.
            Desktop?.OnDesktopRemoved();
            Desktop = desktop;
            if (Desktop != null)
            {
                Desktop.DesktopWidth = UiRenderHelper.GetUiRenderTargetWidth;
                Desktop.DesktopHeight = UiRenderHelper.GetUiRenderTargetHeight;
            }
            
            
            // The reset happens for every desktop change, so hover state from the previous desktop
            // is not carried over.
            MouseUiInputSystem.Reset();

            Desktop?.OnDesktopEnabled();
        }

        public static void CreateImGui()
        {
            // Debug panel text that shows tooltip visibility, followed by the controller system's
            // own debug output.
            ImGui.Text("Tooltip visible?");
            ImGui.Text(Desktop?.HasTooltip().ToString());
            ImGui.Text("----");
            ImGui.Text("ControllerUiInputSystem");
            ControllerUiInputSystem.CreateImgui();
        }

        public static void DrawInWorldUi(SpriteBatch cameraUiBatch)
        {
            if (ControllerEnabled)
            {
                ControllerUiInputSystem.DrawInWorldUi(cameraUiBatch);
            }
        }

        public static void PreUpdate()
        {
            // With no desktop there is nothing to route input to, so neither input system gets a
            // pre-update.
            if (Desktop == null)
                return;
            if (ControllerEnabled)
            {
                ControllerUiInputSystem.PreUpdate();
            }
            else
            {
                MouseUiInputSystem.PreUpdate();
            }
        }
    }
}
