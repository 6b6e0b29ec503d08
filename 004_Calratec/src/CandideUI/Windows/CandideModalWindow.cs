/*
 * Builds full-screen modal overlays on a desktop. Each overlay is a dimmed, stretched window whose
 * Panel holds a centered inner window, and static factories assemble error, confirmation, timed,
 * loading, binding and custom dialogs from it. Every factory follows the same path: create the
 * modal, fill a panel with content and buttons, add the inner window to Panel, call Show, then
 * optionally move focus. A private status records why the modal closed. Update sets TimedOut when
 * the countdown runs out, OnUiClosePressed sets UserClosed, and button handlers leave it at
 * Default. Several factories read it from Closed so that only those two reasons fire the cancel
 * callback.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Input;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Calratec.Input;
using FontStashSharp.RichText;
using Shared.Text;

namespace Calratec.CandideUI.Windows;

public class CandideModalWindow : CandideWindow
{
    /// <summary>
    /// Closed handlers use this to tell a timeout or UI-close press apart from a close made by a
    /// button or by code, which stays Default.
    /// </summary>
    private enum CandideModalWindowCloseStatus
    {
        Default,
        TimedOut,
        UserClosed
    }

    /// <summary>
    /// Only the desktop's children are scanned, and the method returns on the first modal found.
    /// Callers can use it to avoid stacking a second overlay.
    /// </summary>
    public static bool ModalAlreadyExists(CandideDesktop desktop)
    {
        foreach (var child in desktop.ChildrenEnumerable)
        {
            if (child is CandideModalWindow)
            {
                return true;
            }
        }

        return false;
    }
        
    /// <summary>
    /// This is the stretched host set as the modal's only child. Factories add their centered inner
    /// window here rather than replacing the modal's child.
    /// </summary>
    public readonly CandidePanel Panel = new CandidePanel
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch
    };

    /// <summary>
    /// Remaining seconds before auto-close. Update counts it down only while UseCloseTimer is true.
    /// </summary>
    public float Timer;
    public bool UseCloseTimer;
    /// <summary>
    /// Set once, on timeout or UI-close, just before Close. It is read by the Closed handlers the
    /// factories register.
    /// </summary>
    private CandideModalWindowCloseStatus _closeStatus;
    /// <summary>
    /// When true, the UI-close press is swallowed without closing the modal, as the loading modal
    /// requires.
    /// </summary>
    public bool IgnoreUiClosePressed;
        
    public CandideModalWindow()
        : base(WindowGraphics.None)
    {
        ControllerContainFocus = true;
        HorizontalAlignment = HorizontalAlignment.Stretch;
        VerticalAlignment = VerticalAlignment.Stretch;
        // Multiplying by 0.5 halves every channel, alpha included, so the full-screen modal dims
        // whatever sits behind it.
        Background = Color.Black * 0.5f;
        IsHud = false;

        SetChild(Panel);
    }

    /// <summary>
    /// Returns true in both branches, so the press counts as handled even when it is ignored. The
    /// status is set before Close so that Closed handlers see UserClosed.
    /// </summary>
    public override bool OnUiClosePressed()
    {
        if (IgnoreUiClosePressed)
        {
            return true;
        }
        _closeStatus = CandideModalWindowCloseStatus.UserClosed;
        Close();
        return true;
    }

    /// <summary>
    /// The countdown uses elapsed game time per frame. For example, Timer 5 at about 0.0167 s per
    /// frame reaches zero after roughly 300 frames. The status is then set to TimedOut before
    /// Close, and only after that does base.Update run.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        if (UseCloseTimer)
        {
            Timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (Timer <= 0.0f)
            {
                _closeStatus = CandideModalWindowCloseStatus.TimedOut;
                Close();
            }
        }
        base.Update(gameTime);
    }

    /// <summary>
    /// Shows a message with a single OK button. Its click closes the modal with Default status, and
    /// no Closed handler is registered. The modal is returned so the caller can close it or
    /// subscribe to its events.
    /// </summary>
    public static CandideModalWindow ShowErrorModal(CandideDesktop desktop, string errorMessage)
    {
        var modal = new CandideModalWindow();

        var panel = new CandideVerticalStackPanel
        {
            Padding = new CandideThickness(6)
        };

        var window = new CandideWindow
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true
        };

        panel.AddChild(new CandideTextLabel
        {
            Text = errorMessage
        });
            
        var okButton = new CandideIconLabelButton("ui:yes",IconFlag.Default,60)
        {
            StringId = "Ui_Ok",
            OnClickAction = () =>
            {
                modal.Close();
            },
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0,12,0,0),
            DelayedEnabledTimer = 0.25f,
            Enabled = false
        };
        
        panel.AddChild(okButton);

        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);
        // Focus is requested only after Show has put the tree on the desktop.
        okButton.RequestFocus();

        return modal;
    }
    
    /// <summary>
    /// Yes closes the modal and then runs onConfirm, which must not be null. Cancel closes it and
    /// then runs onCancel if one was given. The modal is not returned, so its timer is never
    /// enabled, and only a UI-close press reaches the Closed handler's cancel path.
    /// </summary>
    public static void ShowConfirmationModal(CandideDesktop desktop, string errorMessage, Action onConfirm, Action onCancel = null)
    {
        var modal = new CandideModalWindow();

        var panel = new CandideVerticalStackPanel
        {
            Padding = new CandideThickness(6)
        };

        var window = new CandideWindow
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true
        };

        panel.AddChild(new CandideTextLabel
        {
            Text = errorMessage
        });

        var buttonPanel = new CalratecHorizontalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0,12,0,0)
        };
        
        var okButton = new CandideIconLabelButton("ui:yes",IconFlag.Default,60)
        {
            Text = StringDefinitions.GetString("Ui_Yes"),
            ButtonStyle = CandideButtonStyle.Green,
            Margin = new CandideThickness(0,0,6,0),
            Height = 25,
            OnClickAction = () =>
            {
                // The status is still Default here, so the Closed handler does not also raise
                // onCancel after a Yes.
                modal.Close();
                onConfirm();
            },
            DelayedEnabledTimer = 0.25f,
            Enabled = false,
            OnClickedSoundEvent = "event:/interface/navigate"
        };
        buttonPanel.AddChild(okButton);

        var noButton = new CandideIconLabelButton("ui:no", IconFlag.Default, 60)
        {
            Text = StringDefinitions.GetString("Ui_Cancel"),
            Margin = new CandideThickness(6,0,0,0),
            Height = 25,
            OnClickAction = () =>
            {
                modal.Close();
                onCancel?.Invoke();
            },
            DelayedEnabledTimer = 0.25f,
            Enabled = false,
            OnClickedSoundEvent = "event:/interface/navigate"
        };
        

        // Raises onCancel only for TimedOut or UserClosed. Button clicks keep Default, so a Cancel
        // click runs onCancel exactly once, from its own handler.
        modal.Closed += (_,_) =>
        {
            if (modal._closeStatus == CandideModalWindowCloseStatus.TimedOut
                || modal._closeStatus == CandideModalWindowCloseStatus.UserClosed)
            {
                onCancel?.Invoke();
            }
        };
        
        buttonPanel.AddChild(noButton);
        
        panel.AddChild(buttonPanel);

        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);
        // Cancel, not Yes, receives the initial focus.
        noButton.RequestFocus();
    }

    /// <summary>
    /// Wraps an existing window unchanged. Its Visible flag follows the modal's Showed and Closed
    /// events, so the window is hidden again when the overlay closes. Both handlers are registered
    /// before Show is called.
    /// </summary>
    public static CandideModalWindow ShowWindowAsModal(CandideDesktop desktop, CandideWindow window)
    {
        var modal = new CandideModalWindow();

        modal.Showed += (sender, args) =>
        {
            window.Visible = true;
        };
        modal.Closed += (sender, args) =>
        {
            window.Visible = false;
        };

        modal.Panel.AddChild(window);
        modal.Show(desktop);

        return modal;
    }

    /// <summary>
    /// Places caller content, padded by 18, inside a standard-graphics window whose exit button
    /// closes the modal. No confirm or cancel logic is attached, so callers can subscribe to Closed
    /// on the returned modal.
    /// </summary>
    public static CandideModalWindow ShowCustomModal(CandideDesktop desktop, CandideUiElement rootElement)
    {
        var modal = new CandideModalWindow();
            
        var panel = new CandidePanel
        {
            Padding = new CandideThickness(18)
        };
        panel.AddChild(rootElement);

        var window = new CalratecExtendedWindow(WindowGraphics.Standard)
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true,
            ExitButton =
            {
                OnClickAction = modal.Close
            }
        };
        
        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);

        return modal;
    }
    
    /// <summary>
    /// The callback receives the modal and an empty vertical panel to fill, and it can keep the
    /// modal to close it later. When showExitButton is false, the exit button is hidden and given
    /// no action. Closing is then left to the UI-close press or to code.
    /// </summary>
    public static CandideModalWindow ShowCustomModal(CandideDesktop desktop, bool showExitButton, Action<CandideModalWindow, CandideVerticalStackPanel> getRoot)
    {
        var modal = new CandideModalWindow();

        var panel = new CandideVerticalStackPanel
        {
            Padding = new CandideThickness(6)
        };
        
        var contentPanel = new CandidePanel
        {
            Padding = new CandideThickness(18)
        };
            
        // Runs before the window is built and before Show, so anything the callback adds is
        // already in place when the modal first appears.
        getRoot(modal, panel);

        contentPanel.AddChild(panel);

        var window = new CalratecExtendedWindow(WindowGraphics.Standard)
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true,
            ExitButton =
            {
                OnClickAction = showExitButton ?  modal.Close : null,
                Visible = showExitButton
            }
        };
        
        window.SetChild(contentPanel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);

        return modal;
    }

    /// <summary>
    /// When onCancel is null, neither a Cancel button nor a Closed handler is created. Only Yes
    /// remains, a UI-close press then closes silently, and no element receives initial focus.
    /// </summary>
    public static CandideModalWindow ShowCustomModal(CandideDesktop desktop, CandideUiElement rootElement,  Action onConfirm, Action onCancel)
    {
        var modal = new CandideModalWindow();

        var panel = new CandideVerticalStackPanel
        {
            Padding = new CandideThickness(6)
        };

        var window = new CandideWindow
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true
        };

        panel.AddChild(rootElement);

        var buttonPanel = new CalratecHorizontalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0,12,0,0)
        };
        
        var okButton = new CandideIconLabelButton("ui:yes",IconFlag.Default,60)
        {
            Text = StringDefinitions.GetString("Ui_Yes"),
            ButtonStyle = CandideButtonStyle.Green,
            Margin = new CandideThickness(0,0,6,0),
            Height = 25,
            OnClickAction = () =>
            {
                modal.Close();
                onConfirm();
            },
            DelayedEnabledTimer = 0.25f,
            Enabled = false
        };
        buttonPanel.AddChild(okButton);

        CandideIconLabelButton noButton = null;
        if (onCancel != null)
        {
            noButton = new CandideIconLabelButton("ui:no", IconFlag.Default, 60)
            {
                Text = StringDefinitions.GetString("Ui_Cancel"),
                Margin = new CandideThickness(6, 0, 0, 0),
                Height = 25,
                OnClickAction = () =>
                {
                    modal.Close();
                    onCancel?.Invoke();
                },
                DelayedEnabledTimer = 0.25f,
                Enabled = false
            };
            // Raises onCancel on timeout or UI-close. This handler is registered only when
            // onCancel was supplied.
            modal.Closed += (_, _) =>
            {
                if (modal._closeStatus == CandideModalWindowCloseStatus.TimedOut
                    || modal._closeStatus == CandideModalWindowCloseStatus.UserClosed)
                {
                    onCancel?.Invoke();
                }
            };
            buttonPanel.AddChild(noButton);
        }

        panel.AddChild(buttonPanel);

        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);
        // noButton is still null when onCancel was null, and the conditional call then skips
        // focusing.
        noButton?.RequestFocus();

        return modal;
    }
    
    /// <summary>
    /// The callback fills the panel and returns the confirm and cancel actions plus an optional
    /// element to focus. The Yes/Cancel row is appended below the callback's content. onConfirm
    /// must not be null; a null onCancel is tolerated everywhere it is used.
    /// </summary>
    public static CandideModalWindow ShowCustomModal(CandideDesktop desktop,  Func<CandideModalWindow, CandideVerticalStackPanel, (Action onConfirm, Action onCancel, CandideUiElement createdContent)> createContents)
    {
        var modal = new CandideModalWindow();

        var panel = new CandideVerticalStackPanel
        {
            Padding = new CandideThickness(6)
        };

        var window = new CandideWindow
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true
        };

        // Called before the button row is built, so the row ends up last in the vertical panel.
        var (onConfirm, onCancel, startingElement) = createContents(modal, panel);

        var buttonPanel = new CalratecHorizontalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0,12,0,0)
        };
        
        var okButton = new CandideIconLabelButton("ui:yes",IconFlag.Default,60)
        {
            Text = StringDefinitions.GetString("Ui_Yes"),
            ButtonStyle = CandideButtonStyle.Green,
            Margin = new CandideThickness(0,0,6,0),
            Height = 25,
            OnClickAction = () =>
            {
                modal.Close();
                onConfirm();
            },
            DelayedEnabledTimer = 0.25f,
            Enabled = false
        };
        buttonPanel.AddChild(okButton);

        var noButton = new CandideIconLabelButton("ui:no", IconFlag.Default, 60)
        {
            Text = StringDefinitions.GetString("Ui_Cancel"),
            Margin = new CandideThickness(6, 0, 0, 0),
            Height = 25,
            OnClickAction = () =>
            {
                modal.Close();
                onCancel?.Invoke();
            },
            DelayedEnabledTimer = 0.25f,
            Enabled = false
        };
        modal.Closed += (_, _) =>
        {
            if (modal._closeStatus == CandideModalWindowCloseStatus.TimedOut
                || modal._closeStatus == CandideModalWindowCloseStatus.UserClosed)
            {
                onCancel?.Invoke();
            }
        };
        buttonPanel.AddChild(noButton);

        panel.AddChild(buttonPanel);

        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);
        // Focus goes to the element the callback returned when there is one, otherwise to Cancel.
        if (startingElement == null)
        {
            noButton.RequestFocus();
        }
        else
        {
            startingElement.RequestFocus();
        }

        return modal;
    }
    
    /// <summary>
    /// Builds the binding modal from the registration callbacks, then wraps rootElement in a
    /// standard window with its exit button hidden. Nothing here closes the modal, so closing
    /// depends on the returned window or on its caller.
    /// </summary>
    public static BindingInputModalWindow ShowInputBindingModal(CandideDesktop desktop, 
        CandideUiElement rootElement,
        bool isGamePad,
        Func<MouseButtons?, bool> onMouseKeyRegistered, 
        Func<Keys, bool> onKeyboardKeyRegistered,
        Func<Buttons, bool> onButtonRegistered)
    {
        var modal = new BindingInputModalWindow(isGamePad, onMouseKeyRegistered, onKeyboardKeyRegistered, onButtonRegistered);
            
        var panel = new CandidePanel
        {
            Padding = new CandideThickness(18)
        };
        panel.AddChild(rootElement);

        var window = new CalratecExtendedWindow(WindowGraphics.Standard)
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true,
            ExitButton =
            {
                Visible = false
            }
        };

        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);

        return modal;
    }
    
    /// <summary>
    /// A timer above zero turns on the countdown. On expiry, Update sets TimedOut and the Closed
    /// handler calls onCancel, as it also does after a UI-close press. For example, timer 10 closes
    /// after about ten seconds of game time and runs onCancel once, while 0 or less never times
    /// out. onCancel is called here without a null check.
    /// </summary>
    public static void ShowTimedOkayCancelModal(CandideDesktop desktop, string errorMessage, Action onConfirm, Action onCancel, float timer)
    {
        var modal = new CandideModalWindow
        {
            Timer = timer,
            UseCloseTimer = timer > 0
        };

        var panel = new CandideVerticalStackPanel
        {
            Padding = new CandideThickness(6)
        };

        var window = new CandideWindow
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true
        };

        panel.AddChild(new CandideTextLabel
        {
            Text = errorMessage
        });

        var buttonPanel = new CalratecHorizontalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0,12,0,0)
        };
        
        var okButton = new CandideIconLabelButton("ui:yes",IconFlag.Default,60)
        {
            Text = StringDefinitions.GetString("Ui_Yes"),
            ButtonStyle = CandideButtonStyle.Green,
            Margin = new CandideThickness(0,0,6,0),
            Height = 25,
            OnClickAction = () =>
            {
                modal.Close();
                onConfirm();
            },
            DelayedEnabledTimer = 0.25f,
            Enabled = false
        };
        buttonPanel.AddChild(okButton);

        // Button clicks keep the status at Default. A Cancel click therefore runs onCancel only
        // from its own handler, not again here.
        modal.Closed += (_,_) =>
        {
            if (modal._closeStatus == CandideModalWindowCloseStatus.TimedOut ||
                modal._closeStatus == CandideModalWindowCloseStatus.UserClosed)
            {
                onCancel();
            }
        };

        // Unlike the Yes button, this Cancel button has no delayed-enable timer and does not start
        // disabled.
        var noButton = new CandideIconLabelButton("ui:no",IconFlag.Default,60)
        {
            Text = StringDefinitions.GetString("Ui_Cancel"),
            Margin = new CandideThickness(6,0,0,0),
            Height = 25,
            OnClickAction = () =>
            {
                modal.Close();
                onCancel();
            },
        };
        
        buttonPanel.AddChild(noButton);
        
        panel.AddChild(buttonPanel);

        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);
        noButton.RequestFocus();
    }
    
    /// <summary>
    /// Uses the same wrapping as the input-binding modal, with the exit button hidden, but builds a
    /// HotKeyAssignModalWindow from the item instance.
    /// </summary>
    public static HotKeyAssignModalWindow ShowHotKeyBindingModal(
        CandideDesktop desktop, 
        CandideUiElement rootElement,
        Shared.Models.Items.ItemInstanceModel itemInstance)
    {
        var modal = new HotKeyAssignModalWindow(itemInstance);
            
        var panel = new CandidePanel
        {
            Padding = new CandideThickness(18)
        };
        panel.AddChild(rootElement);

        var window = new CalratecExtendedWindow(WindowGraphics.Standard)
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true,
            ExitButton =
            {
                Visible = false
            }
        };

        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);

        return modal;
    }
    
    /// <summary>
    /// Shows a spinner centered in a 50 by 50 panel. Because the UI-close press is ignored, the
    /// modal closes only on timeout (when timer is above 0) or when the caller closes the returned
    /// modal.
    /// </summary>
    public static CandideModalWindow ShowLoadingModal(CandideDesktop desktop, float timer)
    {
        var modal = new CandideModalWindow
        {
            UseCloseTimer = timer > 0.0f,
            Timer = timer,
            IgnoreUiClosePressed = true,
        };

        var window = new CandideWindow
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Visible = true
        };

        var panel = new CandidePanel()
        {
            Width = 50,
            Height = 50
        };
        
        panel.AddChild(new Spinner(0.5f)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        });

        window.SetChild(panel);

        modal.Panel.AddChild(window);
        modal.Show(desktop);

        return modal;
    }
}
