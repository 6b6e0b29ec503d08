/*
 * Gates a player transition behind a boolean condition, running it only when the condition returns
 * true, either with frame timing or without.
 */
using System;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;

namespace Calratec.Entities.PlayerState;

public class PlayerActionTransition(Func<bool> method, PlayerTransition transition)
{
    private readonly Func<bool> _action = method;
    [Unmanaged]
    private readonly PlayerTransition _transition = transition;

    public void InvokeAndUpdate(GameTime gameTime)
    {
        // The condition runs on every call, so its side effects happen even when the transition is
        // skipped.
        if(_action.Invoke())
        {
            _transition.InvokeAndUpdate(gameTime);
        }
    }

    public void Invoke()
    {
        if (_action.Invoke())
        {
            _transition.Invoke();
        }
    }
}
