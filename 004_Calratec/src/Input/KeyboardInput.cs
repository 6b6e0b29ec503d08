using System.Collections.Concurrent;
using System.Diagnostics;
using Calratec.Scene;
using Microsoft.Xna.Framework.Input;

namespace Calratec;

/// <summary>
/// Keyboard events for text entry and key binding: each Update raises CharPressed for every
/// character typed since the previous Update (the game window's text input), then KeyPressed for
/// every key that went down meanwhile (and, with repeat on, again for a key held past the repeat
/// delay, at the repeat rate), each with this update's keyboard state.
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
    private static readonly Stopwatch Clock = Stopwatch.StartNew();
    private static GameWindow? _window;
    private static KeyboardState _previousState;
    private static bool _repeat;
    private static double _repeatDelayMilliseconds = 500;
    private static double _repeatIntervalMilliseconds = 50;
    private static Keys? _repeatingKey;
    private static double _nextRepeatAt;

    public static bool CtrlDown => _previousState.IsKeyDown(Keys.LeftControl) || _previousState.IsKeyDown(Keys.RightControl);

    public static bool ShiftDown => _previousState.IsKeyDown(Keys.LeftShift) || _previousState.IsKeyDown(Keys.RightShift);

    /// <summary>
    /// Listens to the game's window and sets the key repeat: the delay before a held key repeats,
    /// in milliseconds, and the repeats per second after it.
    /// </summary>
    public static void Initialize(Game game, float timeUntilRepeat, int repeatsPerSecond, bool repeat)
    {
        ListenTo(game.Window);
        _repeatDelayMilliseconds = timeUntilRepeat;
        _repeatIntervalMilliseconds = 1000.0 / Math.Max(1, repeatsPerSecond);
        _repeat = repeat;
    }

    public static void Update()
    {
        if (_window == null && GameSceneManager.GameSceneGame?.Window is { } window)
        {
            ListenTo(window);
        }

        KeyboardState state = Keyboard.GetState();
        // The characters typed since the previous update come before the keys that went down, so a
        // line typed and entered at once is whole when its Return is raised.
        while (TypedCharacters.TryDequeue(out char character))
        {
            CharPressed?.Invoke(new CharacterEventArgs(character), state);
        }

        double now = Clock.Elapsed.TotalMilliseconds;
        foreach (Keys key in state.GetPressedKeys())
        {
            if (_previousState.IsKeyUp(key))
            {
                _repeatingKey = key;
                _nextRepeatAt = now + _repeatDelayMilliseconds;
                KeyPressed?.Invoke(new KeyEventArgs(key), state);
            }
        }

        if (_repeat && _repeatingKey is { } held)
        {
            if (state.IsKeyUp(held))
            {
                _repeatingKey = null;
            }
            else if (now >= _nextRepeatAt)
            {
                _nextRepeatAt = now + _repeatIntervalMilliseconds;
                KeyPressed?.Invoke(new KeyEventArgs(held), state);
            }
        }

        _previousState = state;
    }

    /// <summary>
    /// Stops listening to the window and drops every handler.
    /// </summary>
    public static void Dispose()
    {
        if (_window != null)
        {
            _window.TextInput -= OnTextInput;
            _window = null;
        }
        CharPressed = null;
        KeyPressed = null;
        TypedCharacters.Clear();
    }

    private static void ListenTo(GameWindow window)
    {
        if (window == _window)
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
