/*
 * Chat window made of a scrolling message log and a text input. Messages arriving through the
 * ChatLogMessageReceived event are queued and added to the panel in Update, which caps the log at
 * 20 entries. SetFocused switches the window between passive HUD mode and input mode: it toggles
 * the input background, the scroll bar, a key-bind input blocker and the text box focus, and it
 * starts a background fade. Update then handles send and open keys, ages each message's own fade
 * and steps the window fade.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Input;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.Multiplayer.Chat;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Calratec.GameModels.Models;


namespace Calratec.CandideUI.ChatWindow;

public class CandideChatWindow : CandideWindow
{
    public readonly CandideTextInputBox TextInput;
    private readonly CandidePanel _textInputPanel;
    private readonly CandideVerticalStackPanel _messagePanel;
    private readonly CandideVerticalScrollViewer _scrollViewer;
    private float _currentOpacity;
    private float _timer;
    private State _state;
    
    /// <summary>
    /// Filled by the event handler and drained at the start of Update, so the panel changes only in
    /// Update.
    /// </summary>
    private readonly ConcurrentQueue<ChatMessage> _incomingChatMessages = new();

    private const float FadeTime = 0.5f;
    /// <summary>
    /// Background alpha at full opacity; SetOpacity scales it, so opacity 0.5 gives a byte alpha of
    /// 89.
    /// </summary>
    private const float _backgroundBrushOriginalAlpha = 0.7f;
    public CandideChatWindow(WindowGraphics graphics) : base(graphics)
    {
        // The window starts as HUD; SetFocused clears this while the window is focused.
        IsHud = true;

        CandidePanel panel = new()
        {
            Height = 140,
            Width = 340,
        };


        // Dragging is allowed only when Globals.UnlockChatWindow is set; OnMousePrimaryDown also
        // treats DragDirection.Both as the cue to take focus on click.
        DragDirection = Globals.UnlockChatWindow ? DragDirection.Both : DragDirection.None;

        CandideGrid grid = new CandideGrid()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            RowsProportions = { Proportion.Fill, Proportion.Auto },
            ColumnsProportions = { Proportion.Fill }
        };

        _scrollViewer = new CandideVerticalScrollViewer()
        {
            ShowVerticalScrollBar = false,
            Background = new Color(Color.Black,
                _backgroundBrushOriginalAlpha),
            Padding = new CandideThickness(6, 6)
        };

        _messagePanel = new CandideVerticalStackPanel()
        {
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new CandideThickness(0, 0, CandideVerticalScrollViewer.ScrollbarWidth, 0)
        };

        _scrollViewer.SetChild(_messagePanel);

        // Preloads the existing log; each element works out from its message age whether it starts
        // visible, partly faded or hidden.
        foreach (ChatMessage chatLogMessage in ChatLogManager.ChatMessages)
        {
            _messagePanel.AddChild(new ChatLogMessageElement(chatLogMessage));
        }

        // The scroll bar was just created hidden, so this branch always runs. Arranging first
        // makes ScrollYMaximum include the added messages, so the view opens at the newest one.
        if (_scrollViewer.ScrollYPosition == _scrollViewer.ScrollYMaximum || !_scrollViewer.ShowVerticalScrollBar)
        {
            _scrollViewer.UpdateArrange();
            _scrollViewer.ScrollYPosition = _scrollViewer.ScrollYMaximum;
        }


        _textInputPanel = new CandidePanel
        {
            GridRow = 1,
            Background = Color.Black,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            BackgroundAlpha = 0,
            Padding = new CandideThickness(6)
        };

        TextInput = new CandideTextInputBox
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };

        // Losing input focus unfocuses the window and discards any unsent text.
        TextInput.LostInputFocus += (_, _) =>
        {
            SetFocused(false);
            TextInput.Text = "";
        };

        TextInput.GotInputFocus += (_, _) =>
        {
            SetFocused(true);
        };

        _textInputPanel.AddChild(TextInput);

        grid.AddChild(_scrollViewer);
        grid.AddChild(_textInputPanel);

        // Opacity starts at 0 to match _state, whose default is Hidden.
        SetOpacity(0);

        panel.AddChild(grid);
        SetChild(panel);
    }

    protected override void OnMount()
    {
        base.OnMount();
        // Subscribing on mount and unsubscribing on dismount keeps a dismounted window from
        // collecting messages.
        ChatLogManager.ChatLogMessageReceived += OnMessageReceived;
    }

    public override void OnMousePrimaryDown()
    {
        base.OnMousePrimaryDown();
        if (DragDirection == DragDirection.Both)
        {
            SetFocused(true);
        }
    }

    protected override void OnDismount()
    {
        base.OnDismount();
        ChatLogManager.ChatLogMessageReceived -= OnMessageReceived;
    }


    private void OnMessageReceived(ChatMessage message)
    {
        _incomingChatMessages.Enqueue(message);
    }

    private void AddIncomingMessage(ChatMessage message)
    {
        // Caps the log at 20 entries. At 20, the oldest is removed and the new element takes row
        // 19; for example, with 7 children the new one gets row 7.
        bool removeFirst = _messagePanel.ChildrenCount >= 20;
        ChatLogMessageElement element = new(message) { GridRow = removeFirst ? 19 : _messagePanel.ChildrenCount };

        while (_messagePanel.ChildrenCount >= 20)
        {
            _messagePanel.RemoveChildAt(0);
        }

        // Read before adding, so the view follows new messages only if it was already at the
        // bottom, or the scroll bar is hidden because the window is unfocused.
        bool moveScrollDown = _scrollViewer.ScrollYPosition == _scrollViewer.ScrollYMaximum || !_scrollViewer.ShowVerticalScrollBar;
        _messagePanel.AddChild(element);

        if (moveScrollDown)
        {
            _scrollViewer.UpdateArrange();
            _scrollViewer.ScrollYPosition = _scrollViewer.ScrollYMaximum;
        }
    }

    public void SetFocused(bool isFocused)
    {
        IsFocused = isFocused;

        if (isFocused)
        {
            FadeIn();
            _textInputPanel.BackgroundAlpha = 255;
            IsHud = false;
            _scrollViewer.ShowVerticalScrollBar = true;
            // The blocker is keyed by the class name, so the add here and the remove below must
            // stay paired.
            PlayerControllerKeyBinds.InputBlockers.Add(nameof(CandideChatWindow));
            TextInput.Focus();
        }
        else
        {
            FadeOut();
            _textInputPanel.BackgroundAlpha = 0;
            IsHud = true;
            _scrollViewer.ShowVerticalScrollBar = false;
            PlayerControllerKeyBinds.InputBlockers.Remove(nameof(CandideChatWindow));
            TextInput.Unfocus();
        }
    }

    private void FadeIn()
    {
        // A fade already heading the same way is not restarted.
        if(_state is State.FadingIn or State.FullyVisible) return;
        _state = State.FadingIn;
    }

    private void FadeOut()
    {
        if (_state is State.Hidden or State.FadingOut) return;
        _state = State.FadingOut;
    }

    public void SetOpacity(float opacity)
    {
        // The stored value is the starting point for the next frame's lerp in Update.
        _currentOpacity = opacity;
        _scrollViewer.BackgroundAlpha = (byte)(opacity * _backgroundBrushOriginalAlpha * 255f);
    }

    public override void Update(GameTime gameTime)
    {
        // Handle new messages coming in
        while (_incomingChatMessages.TryDequeue(out ChatMessage? chatMessage))
        {
            AddIncomingMessage(chatMessage);
        }
        
        base.Update(gameTime);
        var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

        if (IsFocused)
        {
            // Opening the terminal while chat is focused drops the chat focus.
            if (Globals.Game.Terminal.Active)
            {
                SetFocused(false);
            }

            // Ignored while CandideUiSystem.HadIMEComposition is true. Blank or whitespace-only
            // text is not sent but still clears the box and unfocuses.
            if(Keybinds.SendMessage.Pressed() && !CandideUiSystem.HadIMEComposition)
            {
                if (!string.IsNullOrWhiteSpace(TextInput.Text))
                {
                    ChatLogManager.SendPlayerChatMessage(TextInput.Text);
                }
                
                TextInput.Text = "";
                SetFocused(false);
            }
        }
        else
        {
            // Opening needs the terminal closed, frame stepping off, no other element holding
            // input focus, neither special Enter handler blocking, and Left Alt up.
            if(!Globals.Game.Terminal.Active && !Globals.FrameStepper.Enabled && Keybinds.OpenChatLog.Pressed() && CandideUiSystem.InputFocusableElement == null && !CandideExtendedInteractionsHandler.InventoryItemSpecialHandler.BlockEnterPress && !CandideExtendedInteractionsHandler.MoneySpecialInteractionsHandler.BlockEnterPress)
            {
                if (InputManager.Up(Keys.LeftAlt))
                {
                    SetFocused(true);
                }
            }
        }

        // update message fading
        foreach (var element in _messagePanel.ChildrenEnumerable)
        {
            ((ChatLogMessageElement)element).Update(dt, IsFocused);
        }

        // The lerp starts from the opacity set last frame, so the fade eases rather than running
        // linearly. For example, fading in from 0 with dt 0.1 gives 0.2, then 0.52; once _timer
        // reaches 0.5 s it snaps to 1.
        switch (_state)
        {
            case State.FadingOut:
                _timer += dt;

                if (_timer >= FadeTime)
                {
                    SetOpacity(0f);
                    _state = State.Hidden;
                    _timer = 0f;
                    return;
                }

                SetOpacity(MathHelper.Lerp(_currentOpacity, 0, _timer / FadeTime));
                break;
            case State.FadingIn:
                _timer += dt;

                if (_timer >= FadeTime)
                {
                    SetOpacity(1f);
                    _state = State.FullyVisible;
                    _timer = 0f;
                    return;
                }

                SetOpacity(MathHelper.Lerp(_currentOpacity, 1, _timer / FadeTime));
                break;
            case State.Hidden:
                break;
            case State.FullyVisible:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// The window itself offers no focusable element; input focus goes through TextInput.
    /// </summary>
    public override CandideUiElement? GetFocusable()
    {
        return null;
    }

    /// <summary>
    /// Hidden is listed first so it is the default.
    /// </summary>
    private enum State
    {
        Hidden,
        FadingOut,
        FadingIn,
        FullyVisible,
    }
}
