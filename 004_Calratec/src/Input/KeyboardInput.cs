using System.Collections.Concurrent;
using Calratec.Scene;
using Microsoft.Xna.Framework.Input;

namespace Calratec.Input;

/// <summary>
/// Keyboard events for text entry and key binding: each Update raises KeyPressed for every key
/// that went down since the previous Update, then CharPressed for every character typed meanwhile
/// (the game window's text input), each with this update's keyboard state.
/// </summary>
public static class KeyboardInput
{
    public class CharacterEventArgs(char character) : EventArgs
    {
        public char Character { get; } = character;
    }

    public class KeyEventArgs(Keys keyCode) : EventArgs
    {
        public Keys KeyCode { get; } = keyCode;
    }

    public delegate void CharEnteredHandler(CharacterEventArgs e, KeyboardState keyboardState);

    public delegate void KeyEventHandler(KeyEventArgs e, KeyboardState keyboardState);

    public static event CharEnteredHandler CharPressed;

    public static event KeyEventHandler KeyPressed;

    private static readonly ConcurrentQueue<char> TypedCharacters = new();
    private static GameWindow? _window;
    private static KeyboardState _previousState;

    public static void Update()
    {
        ListenToWindow();

        KeyboardState state = Keyboard.GetState();
        foreach (Keys key in state.GetPressedKeys())
        {
            if (_previousState.IsKeyUp(key))
            {
                KeyPressed?.Invoke(new KeyEventArgs(key), state);
            }
        }

        while (TypedCharacters.TryDequeue(out char character))
        {
            CharPressed?.Invoke(new CharacterEventArgs(character), state);
        }

        _previousState = state;
    }

    private static void ListenToWindow()
    {
        GameWindow? window = GameSceneManager.GameSceneGame?.Window;
        if (window == null || window == _window)
        {
            return;
        }

        if (_window != null)
        {
            _window.TextInput -= OnTextInput;
        }
        _window = window;
        _window.TextInput += OnTextInput;
    }

    private static void OnTextInput(object? sender, TextInputEventArgs e) => TypedCharacters.Enqueue(e.Character);
}
