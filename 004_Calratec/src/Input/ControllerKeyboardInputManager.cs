/*
 * Opens Steam's gamepad on-screen keyboards and hands the typed text back to the caller. Init
 * registers one Steam callback for keyboard dismissal. FullscreenKeyboard stores the caller's
 * callback, and OnKeyboardDismissed takes it, reads the submitted text and invokes it; null means
 * no text was entered. Only one fullscreen request is tracked at a time, so a new request replaces
 * the stored callback.
 */
using System;
using Calratec.Accessibility;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Steamworks;

namespace Calratec.Input
{
    public static class ControllerKeyboardInputManager
    {
        /// <summary>
        /// Values are cast straight to EFloatingGamepadTextInputMode, so they must match Steam's
        /// single-line, multi-line, email and numeric values, 0 to 3.
        /// </summary>
        public enum FloatingKeyboardType
        {
            SingleLine = 0,
            MultiLine = 1,
            Email = 2,
            Numeric = 3,
        }
        
        /// <summary>
        /// Held in a static field so the registration stays referenced while the process runs.
        /// </summary>
        private static Callback<GamepadTextInputDismissed_t> _steamCallback;
        /// <summary>
        /// Caller waiting on the open fullscreen keyboard, or null when none is waiting.
        /// </summary>
        private static Action<string> _callback;
        private static bool _initialised;

        public static void Init()
        {
            if (_initialised)
                return;
            _initialised = true;
            _steamCallback = Callback<GamepadTextInputDismissed_t>.Create(OnKeyboardDismissed);
        }

        public static void FullscreenKeyboard(bool isPassword, bool allowMultiline,
            string description, int? textInputMaxLength, string prefilledText, Action<string> callback)
        {
            Init();
            var mode = isPassword ? EGamepadTextInputMode.k_EGamepadTextInputModePassword : EGamepadTextInputMode.k_EGamepadTextInputModeNormal;
            var lineMode = allowMultiline ? EGamepadTextInputLineMode.k_EGamepadTextInputLineModeMultipleLines : EGamepadTextInputLineMode.k_EGamepadTextInputLineModeSingleLine;

            // When no maximum length is given, 4096 characters are allowed.
            var success = SteamUtils.ShowGamepadTextInput(mode, lineMode,
                description, (uint)(textInputMaxLength ?? 4096), prefilledText);
            // When Steam cannot show the keyboard, the caller gets null at once and nothing is
            // stored.
            if (!success)
            {
                callback(null);
                WarningHelper.Warning("Steam FullscreenKeyboard - Big picture overlay is not running");
                return;
            }

            _callback = callback;
        }

        public static void FloatingKeyboard(FloatingKeyboardType keyboardType, Rectangle inputScreenArea)
        {
            Init();
            // The floating keyboard reports no text back through this class.
            SteamUtils.ShowFloatingGamepadTextInput((EFloatingGamepadTextInputMode)keyboardType, 
                inputScreenArea.X, inputScreenArea.Y, inputScreenArea.Width, inputScreenArea.Height);
        }

        private static void OnKeyboardDismissed(GamepadTextInputDismissed_t param)
        {
            // The callback is cleared before it is invoked. A callback that opens another keyboard
            // can then store its own callback without it being wiped afterwards.
            var callback = _callback;
            _callback = null;
            if (callback == null)
                return;

            if (!param.m_bSubmitted)
            {
                callback(null);
                return;
            }

            // m_unSubmittedText is the length of the submitted text and is passed as the buffer
            // size when reading it back.
            var len = param.m_unSubmittedText;
            SteamUtils.GetEnteredGamepadTextInput(out var result, len);
            callback(result);
        }
    }
}
