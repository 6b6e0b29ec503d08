/*
 * Builds a bottom-right notification window from a NotificationMessage and animates it through a
 * timed state machine. State starts at -1 with NextStateTime 0, so the first Update enters state
 * 0: a 0.6 s slide up from OutPosition, a 10 s hold, a 0.6 s slide back down, then closing. Each
 * Update checks hover, advances Timer, calls TriggerNextState once a phase's time is spent, then
 * UpdateState to place the window, writing the result into Top. A click runs the message's
 * callback and closes the window on the same frame.
 */
using Calratec.CandideUI;
using Calratec.CalratecUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.UISystems.Notification;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.UISystems;

public class NotificationWindow : CandideWindow
{
    /// <summary>
    /// Seconds into the current state; time past NextStateTime is carried into the next state
    /// rather than dropped.
    /// </summary>
    public float Timer;
    public float NextStateTime;
    /// <summary>
    /// Set each Update while the cursor hovers during the hold state, freezing Timer so the
    /// notification stays up while hovered.
    /// </summary>
    bool _holdTimer;

    /// <summary>
    /// -1 before the first Update, 0 slide in, 1 hold, 2 slide out; entering any higher value
    /// closes the window.
    /// </summary>
    public int State;

    /// <summary>
    /// Faint white fill stretched over the layout, shown only while the cursor is over the window.
    /// </summary>
    private readonly CandidePanel _hoverBgPanel = new CandidePanel()
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch
    };
    /// <summary>
    /// Corner icon made visible only while the cursor is over the window.
    /// </summary>
    private readonly CandideIcon _icon = new CandideIcon(IconFlag.ButtonPressed)
    {
        Icon = "ui:yes",
        Visible = false,
        HorizontalAlignment = HorizontalAlignment.Right,
        VerticalAlignment = VerticalAlignment.Top
    };
    
    Action _onClick;
    public Vector2 InPosition => new(0, 0);
    /// <summary>
    /// One window height below the resting position, so at this offset the window is pushed down
    /// out of its bottom-anchored spot.
    /// </summary>
    public Vector2 OutPosition => new(0, Bounds.Height);
    public Vector2 CurrentPosition;

    public NotificationWindow(NotificationMessage notification)
    {
        State = -1;

        Timer = 0;
        NextStateTime = 0;
        
        Margin = new CandideThickness(0, 0, 16, 16);
        HorizontalAlignment = HorizontalAlignment.Right;
        VerticalAlignment = VerticalAlignment.Bottom;
        
        SkipFirstVisibleFrame = true;

        _onClick = notification.OnClick;

        Padding = CandideThickness.Zero;

        var mainLayout = new CandidePanel()
        {
            Padding = new CandideThickness(3)
        }; 

        var stackPanel = new CandideVerticalStackPanel()
        {
            Margin = new CandideThickness(0, 0, 0, 6),
            Padding = new CandideThickness(12)
        };

        // Title
        if (!String.IsNullOrEmpty(notification.Title))
        {
            // With a button background and an icon, the title becomes a two-column grid: the icon
            // button sized to its content and the label filling the rest.
            if (notification.UseButtonBg && notification.Icon != null)
            {
                var titleGrid = new CandideGrid()
                {
                    ColumnsProportions =
                    {
                        Proportion.Auto, Proportion.Fill
                    }
                };
                
                var iconButton = new CandideIconButton(notification.Icon, IconFlag.ButtonPressed)
                {
                    GridColumn = 0,
                    Highlight = true,
                    VerticalAlignment = VerticalAlignment.Center,
                };

                var centeredLabel = new TranslationCenteredTextLayout()
                {
                    Text = notification.Title,
                    GridColumn = 1,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new CandideThickness(4, 0, 0, 0)
                };
                
                titleGrid.AddChild(iconButton);
                titleGrid.AddChild(centeredLabel);
                stackPanel.AddChild(titleGrid);
            }
            else
            {
                stackPanel.AddChild(new TranslationCenteredIconLabel(IconFlag.ButtonPressed)
                {
                    Text = notification.Title,
                    Icon = notification.Icon
                });
            }
        }

        // Normal text
        if (!String.IsNullOrEmpty(notification.Message))
        {
            stackPanel.AddChild(new CandideTextLabel()
            {
                Wrap = true, 
                Text = notification.Message,
                Margin = new CandideThickness(0, 3, 0, 3)
            });
        }

        // Call to Action
        if (!String.IsNullOrEmpty(notification.CallToAction))
        {
            stackPanel.AddChild(new CandideTextLabel()
            {
                TextColor = StyleHelper.TextDescriptionColor,
                Text = notification.CallToAction,
                Wrap = true,
                TextStyle = CandideTextStyle.MainItalic,
                TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new CandideThickness(0, 6, 0, 3)
            });
        }


        mainLayout.AddChild(_hoverBgPanel);
        mainLayout.AddChild(stackPanel);
        mainLayout.AddChild(_icon);

        SetChild(mainLayout);
    }

    protected override void OnWindowShown()
    {
        base.OnWindowShown();
    }

    public override void Update(GameTime gameTime)
    {
        _holdTimer = false;
        if (!CandideUiSystem.ControllerEnabled)
        {
            // With controller input enabled none of this runs, so Timer always advances; otherwise
            // the mouse position is converted to UI units and made relative to the window for the
            // InteractionBounds test.
            var mousePos = InputManager.MouseWindowPosition / Globals.InterfaceOutputScale;
            mousePos -= CalculateScreenPosition();
            if (InteractionBounds.Contains(mousePos))
            {
                _hoverBgPanel.Background = new Color(Color.White, 0.1f);
                _icon.Visible = true;
                // A press counts as a click; otherwise hovering during the hold state pauses the
                // timer.
                if (Keybinds.UiPrimary.Pressed())
                    OnClick();
                else if (State == 1)
                    _holdTimer = true;
            }
            else
            {
                _hoverBgPanel.Background = Color.Transparent;
                _icon.Visible = false;
            }     
        }

        var delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
        if (!_holdTimer)
        {
            Timer += delta;
        }

        // At most one transition per frame; e.g. with NextStateTime 0.6 and Timer 0.62, Timer
        // becomes 0.02 and the next state begins.
        if (Timer >= NextStateTime)
        {
            Timer -= NextStateTime;
            TriggerNextState();
        }

        UpdateState();
        
        // Only the Y of the computed position is used, as the window's Top offset.
        Top = (int)CurrentPosition.Y;
        
        base.Update(gameTime);
    }

    void OnClick()
    {
        // Marks the press as consumed and sets locks on mouse-left and the player's attack, so the
        // same click is not also handled as a world action.
        Keybinds.UiPrimary.PressConsumed = true;
        MouseUiInputSystem.SoftLockMouseLeft = true;
        Globals.Game.PlayerController.AttackHeldLock = true;
        // Setting State 3 and Timer to NextStateTime makes the check in Update fire right after
        // this call: Timer drops to about 0 and TriggerNextState moves to 4, which closes the
        // window.
        State = 3;
        Timer = NextStateTime;
        
        _onClick?.Invoke();
    }

    void TriggerNextState()
    {
        // Advances first, then sets the length and, where needed, the start position of the state
        // just entered.
        State++;
        switch (State)
        {
            case 0:
                NextStateTime = 0.6f;
                // Snaps to the lowered position so the slide in starts from there.
                CurrentPosition = OutPosition;
                break;
            case 1:
                NextStateTime = 10f;
                break;
            case 2:
                NextStateTime = 0.6f;
                CurrentPosition = InPosition;
                break;
            
            default:
                Close();
                break;
        }
    }

    void UpdateState()
    {
        switch (State)
        {
            case 0:
                // Progress is clamped to 0..1 and eased with SineOut before interpolating from the
                // lowered to the resting position.
                CurrentPosition = Vector2.Lerp(OutPosition, InPosition,
                    InterpolationHelper.SineOut(MathHelper.Clamp(Timer / NextStateTime, 0, 1)));
                break;
            case 1:
                CurrentPosition = InPosition;
                break;
            case 2:
                // Mirror of state 0 using SineIn, moving from the resting position back down;
                // states past 2 leave the position unchanged.
                CurrentPosition = Vector2.Lerp(InPosition, OutPosition,
                    InterpolationHelper.SineIn(MathHelper.Clamp(Timer / NextStateTime, 0, 1)));
                break;
            
        }
    }
}
