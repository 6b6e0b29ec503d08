/*
 * Text label for one chat message, coloured by message type, with its own visibility timer. Its
 * Update is driven by the chat window. A message stays fully visible for most of TimeToStartFade
 * seconds after being sent, fades out over the final TimeToHide seconds, then hides. While the
 * window is focused, it is shown at full alpha and its timer is paused.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.Multiplayer.Chat;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.ChatWindow;

public class ChatLogMessageElement : CandideTextLabel
{
    private const float TimeToHide = 1f;
    private const float TimeToStartFade = 10f;
    private float _timer;
    private Color _color;
    private State _state;

    public ChatLogMessageElement(ChatMessage message)
    {
        // Unlisted message types throw.
        _color = message.MessageType switch
        {
            ObteRa.Models.ChatMessageType.Default => Color.White,
            ObteRa.Models.ChatMessageType.Announcement => Color.Gold,
            ObteRa.Models.ChatMessageType.Error => Color.Red,
            ObteRa.Models.ChatMessageType.Admin => Color.Red,
            ObteRa.Models.ChatMessageType.Discord => Color.Beige,
            _ => throw new ArgumentOutOfRangeException()
        };

        // Player messages are labelled with the character name, others with SenderName; messages
        // with neither show the raw text.
        if (message.Player != null)
        {
            Text = StringDefinitions.GetFormatString("Gui_Chat_OtherPlayerMessageFormat", message.Player.Character.Name, message.Message);
        }
        else if (!string.IsNullOrEmpty(message.SenderName))
        {
            Text = StringDefinitions.GetFormatString("Gui_Chat_MessageFormat", message.SenderName, message.Message);
        }
        else
        {
            Text = message.Message;
        }

        Wrap = true;
        
        // Age is measured from the message's UTC timestamp, so messages loaded from the log start
        // partly through their lifetime.
        double timeToMessage = (DateTime.UtcNow - message.DateTime).TotalSeconds;

        if (timeToMessage > TimeToHide + TimeToStartFade)
        {
            _color.A = 0;
            _timer = 0;
            _state = State.Hidden;
        }
        else if (timeToMessage > TimeToStartFade)
        {
            _timer = (float)(timeToMessage - TimeToStartFade);
        }
        else
        {
            // The timer holds the seconds left. A brand-new message gets 10, stays at full alpha
            // until the timer reaches 1, fades over the last second and hides at 0.
            _timer = (float)(TimeToStartFade - timeToMessage);
            _color.A = 255;
        }

        SetColor(_color);
    }

    private void SetColor(Color color)
    {
        // The shadow alpha follows _color.A so the shadow fades with the text.
        TextColor = color;
        Color newShadowColor = ShadowColor;
        newShadowColor.A = _color.A;
        ShadowColor = newShadowColor;
    }

    public void Update(float dt, bool focused)
    {
        switch (_state)
        {
            case State.Visible:
                // The timer only runs in Visible; FocusVisible leaves it untouched, so time spent
                // focused does not count.
                _timer -= dt;

                if (focused)
                {
                    _color.A = 255;
                    SetColor(_color);
                    _state = State.FocusVisible;
                    return;
                }

                if (_timer <= 0)
                {
                    _state = State.Hidden;
                    _color.A = 0;
                    SetColor(_color);
                    return;
                }

                if (_timer <= TimeToHide)
                {
                    // Alpha is 255 times timer/TimeToHide; for example, a timer of 0.5 gives 127.
                    float alpha = MathHelper.Lerp(255f, 0, 1 - _timer / TimeToHide);
                    _color.A = (byte)alpha;
                    SetColor(_color);
                    return;
                }
                break;

            case State.Hidden:
                if (focused)
                {
                    _color.A = 255;
                    SetColor(_color);
                    _state = State.FocusVisible;
                    return;
                }
                break;

            case State.FocusVisible:
                if (!focused)
                {
                    // On unfocus, a message already in its last second hides at once; otherwise it
                    // resumes counting from where it stopped.
                    if (_timer <= TimeToHide)
                    {
                        _state = State.Hidden;
                        _color.A = 0;
                        SetColor(_color);
                        return;
                    }

                    _state = State.Visible;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private enum State
    {
        Visible,
        Hidden,
        FocusVisible
    }
}
