using Microsoft.Xna.Framework.Input;
using System.Linq;
using Calratec.UserSettings;

namespace Calratec.Input
{
    /// <summary>
    /// Allows multiple keybinds to be the same, to be used by other actions.
    /// Keybind one button can be different then the other, but they are consumed together.
    /// Currently only works for checking if user is passing a keybind.
    /// </summary>
    public class SuperKeybind
    {
        public readonly Keybind[] Keybinds;
        /// <summary>
        /// The array is indexed by InputState.Mode, so the constructor must receive one keybind per
        /// input mode in mode order; FromPlayerKeybind builds only one, which covers only mode 0.
        /// </summary>
        public Keybind CurrentKeybind => Keybinds[InputState.Mode];
        /// <summary>
        /// Set by callers to suppress Pressed and Held until cleared; Released, Down, Up and the
        /// Old variants ignore it.
        /// </summary>
        public bool PressConsumed = false;

        public SuperKeybind(params Keybind[] keybinds)
        {
            Keybinds = keybinds;
        }
        public bool HeldRepeating(double repeatsPerSecond) => CurrentKeybind.HeldRepeating(repeatsPerSecond);
        public bool Pressed() => !PressConsumed && CurrentKeybind.Pressed();
        public bool Held() => !PressConsumed && CurrentKeybind.Held();
        public bool NotHeld() => CurrentKeybind.NotHeld();
        public bool Released() => CurrentKeybind.Released();
        public bool Down() => CurrentKeybind.Down();
        public bool Up() => CurrentKeybind.Up();
        public bool OldDown() => CurrentKeybind.OldDown();
        public bool OldUp() => CurrentKeybind.OldUp();

        public static SuperKeybind FromPlayerKeybind(PlayerKeyBinds keybind)
        {
            // Unset slots are null and dropped, so a binding with no keys yields an empty array
            // rather than a null entry.
            var keys = keybind.Keys.Where((keyBindKey => keyBindKey.HasValue)).Select((keyBindKey => keyBindKey.Value))
                .ToArray();

            var mouseButtons = keybind.MouseButtons.Where((mouseButton => mouseButton.HasValue) )
                .Select((mouseButton => mouseButton.Value)).ToArray();

            var buttons = keybind.Buttons.Where((button => button.HasValue)).Select((button => button.Value)).ToArray();

            return new SuperKeybind(new Keybind(keys, buttons, mouseButtons));
        }
    }
}
