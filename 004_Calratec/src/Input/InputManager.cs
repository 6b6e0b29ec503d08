/*
 * Keeps a previous and a current snapshot of keyboard, gamepad and mouse input, refreshed once per
 * frame by Update, and answers edge and level queries by comparing the two. Update also derives
 * thumbstick values with a dead zone, converts the mouse to world coordinates, computes scroll
 * deltas, hides the mouse after it has been idle while a controller is enabled, and runs one-shot
 * callbacks registered for key presses. StoreStates saves all live values and blanks them so that
 * every query reads as idle, and RestoreStates puts them back. MouseDataState holds mouse buttons
 * in an array that old and new snapshots must not share. InputState tracks whether the player last
 * used keyboard or controller.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Entity;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;

namespace Calratec.Input
{
    /// <summary>
    /// Manages input by keeping track of what the game pad, keyboard, and mouse states were at the
    /// previous frame and what they are now. Input manager will give all the appropriate comparisons
    /// (e.g. button pressed/held, keys released, thumbstick change, etc) between the old and the new states.
    /// </summary>
    public static class InputManager
    {
        #region Key Binds

        /// <summary>
        /// Each bind pairs keyboard keys with gamepad buttons: WASD with the left stick directions,
        /// and the arrow keys with the right stick directions.
        /// </summary>
        public static Keybind BindUp = new(new[] { Keys.W }, new[] { Buttons.LeftThumbstickUp }, null);
        public static Keybind BindDown = new(new[] { Keys.S }, new[] { Buttons.LeftThumbstickDown }, null);
        public static Keybind BindLeft = new(new[] { Keys.A }, new[] { Buttons.LeftThumbstickLeft }, null);
        public static Keybind BindRight = new(new[] { Keys.D }, new[] { Buttons.LeftThumbstickRight }, null);
        public static Keybind BindArrowUp = new(new[] { Keys.Up }, new[] { Buttons.RightThumbstickUp }, null);
        public static Keybind BindArrowDown = new(new[] { Keys.Down }, new[] { Buttons.RightThumbstickDown }, null);
        public static Keybind BindArrowLeft = new(new[] { Keys.Left }, new[] { Buttons.RightThumbstickLeft }, null);
        public static Keybind BindArrowRight = new(new[] { Keys.Right }, new[] { Buttons.RightThumbstickRight }, null);
        #endregion

        #region Keyboard/GamePad

        private static KeyboardState _oldKeyboardState;
        private static KeyboardState _newKeyboardState;

        private static GamePadState _oldGamePadState;
        private static GamePadState _newGamePadState;

        private static readonly PlayerIndex Player = PlayerIndex.One;
        
        /// <summary>
        /// Dead zone: a stick whose vector length is at or below this value counts as centered.
        /// Example: (0.1, 0.1) has length of about 0.141, so the stick stays inactive.
        /// </summary>
        public static readonly double MinimumThumbstickLength = 0.15;

        public static bool LeftThumbActive;
        public static double LeftThumbAngle;
        public static double LeftThumbLength;
        public static Vector2 LeftThumbVector = Vector2.Zero;

        public static bool RightThumbActive;
        public static double RightThumbAngle;
        /// <summary>
        /// Unlike RightThumbAngle, this value is not reset when the stick returns to center, so it
        /// keeps the last aimed direction.
        /// </summary>
        public static double LastNonZeroRightThumbAngle;
        public static double RightThumbLength;
        public static Vector2 RightThumbVector = Vector2.Zero;

        #endregion

        #region Mouse

        public static MouseDataState OldMouseState = new(false);
        public static MouseDataState NewMouseState = new(false);
        public static Vector2 MousePosition;
        public static Vector2 MouseWindowPosition;
        /// <summary>
        /// Chooses what MousePosition is measured from: the player's position when true, the camera
        /// position when false.
        /// </summary>
        public static bool MouseMode = false;
        public static bool MouseActive = true;
        /// <summary>
        /// Seconds since the mouse last moved more than 2 pixels or had its left or right button
        /// down. Update adds the frame time to it and resets it.
        /// </summary>
        public static float TimeSinceMouseMove = 10;

        public static float MouseScrollVerticalDelta;
        public static float MouseScrollHorizontalDelta;


        public static readonly SpriteSheet CursorSprite = Content.SpriteSheet("media/interface/cursor_sword", 16, 16);
        public static readonly SpriteSheet CursorPointerSprite = Content.SpriteSheet("media/interface/cursor_pointer", 9, 9);
        public static readonly SpriteSheet ConstructionModeCursorSpriteSheet = Content.SpriteSheet("media/interface/cursor_wooden_hammer", 16, 16);
        public static readonly SpriteSheet Cursor2Sprite = Content.SpriteSheet("media/interface/cursor_2");
        #endregion

        #region Key Waiting
        /// <summary>
        /// One entry per key. It holds every callback waiting for the next press of that key.
        /// </summary>
        private class KeyWaitStruct
        {
            public readonly Keys Key;
            public readonly List<KeyEventDelegate> Callbacks;

            public KeyWaitStruct(Keys key, KeyEventDelegate callback)
            {
                Key = key;
                Callbacks = new List<KeyEventDelegate> { callback };
            }
        }

        /// <summary>
        /// Entries are never removed; after they fire, their callback list is left empty until
        /// CallWhenPressed adds to it again.
        /// </summary>
        private static readonly Dictionary<Keys, KeyWaitStruct> WaitingKeys = new Dictionary<Keys, KeyWaitStruct>();
        #endregion

        #region Stored States
        /// <summary>
        /// Snapshot written by StoreStates and read back by RestoreStates.
        /// </summary>
        private static KeyboardState _storedOldState;
        private static KeyboardState _storedNewState;

        private static GamePadState _storedOldGamePadState;
        private static GamePadState _storedNewGamePadState;

        private static Vector2 _storedLeftThumbVector = Vector2.Zero;
        private static bool _storedLeftThumbActive;
        private static double _storedLeftThumbAngle;
        private static double _storedLeftThumbLength;

        private static Vector2 _storedRightThumbVector = Vector2.Zero;
        private static bool _storedRightThumbActive;
        private static double _storedRightThumbAngle;

        private static double _storedRightThumbLength;
        private static MouseDataState _storedOldMouseState;
        private static MouseDataState _storedNewMouseState;
        private static bool _storedMouseActive = true;
        private static Vector2 _storedMouseVector = Vector2.Zero;
        private static double _storedMouseAngle;
        private static double _storedMouseLength;
        private static Vector2 _storedMousePosition = Vector2.Zero;
        private static Vector2 _storedMouseWindowPosition = Vector2.Zero;
        #endregion

        #region Cursor

        public static float CursorRotation = 0;

        #endregion

        /// <summary>
        /// Saves every live input value, then replaces each with a blank state, so Pressed, Held,
        /// Down and the thumbstick flags all read as inactive until RestoreStates runs.
        /// LastNonZeroRightThumbAngle, TimeSinceMouseMove and MouseMode are neither saved nor
        /// cleared.
        /// </summary>
        public static void StoreStates()
        {
            _storedOldState = _oldKeyboardState;
            _storedNewState = _newKeyboardState;

            _storedOldGamePadState = _oldGamePadState;
            _storedNewGamePadState = _newGamePadState;

            _storedLeftThumbActive = LeftThumbActive;
            _storedLeftThumbAngle = LeftThumbAngle;
            _storedLeftThumbLength = LeftThumbLength;
            _storedLeftThumbVector = LeftThumbVector;

            _storedRightThumbActive = RightThumbActive;
            _storedRightThumbAngle = RightThumbAngle;
            _storedRightThumbLength = RightThumbLength;
            _storedRightThumbVector = RightThumbVector;

            _storedOldMouseState = OldMouseState;
            _storedNewMouseState = NewMouseState;
            _storedMouseActive = MouseActive;
            _storedMousePosition = MousePosition;
            _storedMouseWindowPosition = MouseWindowPosition;

            _oldKeyboardState = new KeyboardState();
            _newKeyboardState = new KeyboardState();

            _oldGamePadState = new GamePadState();
            _newGamePadState = new GamePadState();

            LeftThumbActive = false;
            LeftThumbAngle = 0;
            LeftThumbLength = 0;
            LeftThumbVector = new Vector2();

            RightThumbActive = false;
            RightThumbAngle = 0;
            RightThumbLength = 0;
            RightThumbVector = new Vector2();

            // Both blank mouse states take the wheel totals from the saved old state, so the wheel
            // baseline is kept while the buttons are cleared.
            OldMouseState = new MouseDataState(false)
            {
                ScrollWheelValue = _storedOldMouseState.ScrollWheelValue,
                HorizontalScrollWheelValue = _storedOldMouseState.HorizontalScrollWheelValue
            };
            NewMouseState = new MouseDataState(false)
            {
                ScrollWheelValue = _storedOldMouseState.ScrollWheelValue,
                HorizontalScrollWheelValue = _storedOldMouseState.HorizontalScrollWheelValue
            };
            MouseActive = false;
            MousePosition = new Vector2();
            MouseWindowPosition = new Vector2();
            MouseScrollVerticalDelta = 0;
            MouseScrollHorizontalDelta = 0;
        }

        /// <summary>
        /// Expects an earlier StoreStates call. The scroll deltas are not saved; they are
        /// recomputed from the restored old and new mouse states.
        /// </summary>
        public static void RestoreStates()
        {
            _oldKeyboardState = _storedOldState;
            _newKeyboardState = _storedNewState;

            _oldGamePadState = _storedOldGamePadState;
            _newGamePadState = _storedNewGamePadState;

            LeftThumbActive = _storedLeftThumbActive;
            LeftThumbAngle = _storedLeftThumbAngle;
            LeftThumbLength = _storedLeftThumbLength;
            LeftThumbVector = _storedLeftThumbVector;

            RightThumbActive = _storedRightThumbActive;
            RightThumbAngle = _storedRightThumbAngle;
            RightThumbLength = _storedRightThumbLength;
            RightThumbVector = _storedRightThumbVector;

            OldMouseState = _storedOldMouseState;
            NewMouseState = _storedNewMouseState;
            MouseActive = _storedMouseActive;
            MousePosition = _storedMousePosition;
            MouseWindowPosition = _storedMouseWindowPosition;
            MouseScrollVerticalDelta = NewMouseState.ScrollWheelValue - OldMouseState.ScrollWheelValue;
            MouseScrollHorizontalDelta = NewMouseState.HorizontalScrollWheelValue - OldMouseState.HorizontalScrollWheelValue;
        }

        /// <summary>
        /// Seeds the current states so that, on the first Update, the previous snapshot holds real
        /// input rather than blanks. Without this, a key already held at startup would register as
        /// Pressed on the first frame.
        /// </summary>
        public static void Initialize(CandideEngine game)
        {
            _newKeyboardState = Keyboard.GetState();
            NewMouseState.Update();
            _newGamePadState = GamePad.GetState(Player);
        }

        /// <summary>
        /// Must run once per frame. Each source shifts new into old before it reads fresh input, so
        /// a second call in the same frame would make old equal new and no Pressed or Released
        /// would fire.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            _oldKeyboardState = _newKeyboardState;
            _newKeyboardState = Keyboard.GetState();
            
            MouseDataState.Update(ref OldMouseState, ref NewMouseState);
            
            _oldGamePadState = _newGamePadState;
            _newGamePadState = GamePad.GetState(Player);

            var leftVector = _newGamePadState.ThumbSticks.Left;
            LeftThumbLength = leftVector.Length();
            if (LeftThumbLength > MinimumThumbstickLength)
            {
                LeftThumbActive = true;
                // The stick's Y axis points up, so Y is negated to match screen coordinates, where
                // Y grows downward. Example: stick pushed straight up at (0, 1) gives the angle
                // Atan2(-1, 0) = -π/2 and the vector (0, -1).
                LeftThumbAngle = Math.Atan2(-leftVector.Y, leftVector.X);
                LeftThumbVector = leftVector * new Vector2(1, -1);
            }
            else
            {
                LeftThumbActive = false;
                LeftThumbAngle = 0;
                LeftThumbVector = Vector2.Zero;
                // Below the dead zone, the length is zeroed as well, so callers never see a small,
                // noisy magnitude.
                LeftThumbLength = 0;
            }

            var rightVector = _newGamePadState.ThumbSticks.Right;
            RightThumbLength = rightVector.Length();
            if (RightThumbLength > MinimumThumbstickLength)
            {
                RightThumbActive = true;
                RightThumbAngle = Math.Atan2(-rightVector.Y, rightVector.X);
                RightThumbVector = rightVector * new Vector2(1, -1);
                LastNonZeroRightThumbAngle = RightThumbAngle;
            }
            else
            {
                RightThumbActive = false;
                RightThumbAngle = 0;
                RightThumbVector = Vector2.Zero;
                RightThumbLength = 0;
            }
            // Converts the window position to world units, adds the camera or player position,
            // then subtracts half the viewport in world units, so the window center maps onto that
            // position. Example: window (640, 360), scale 2, viewport 1280x720 and camera (100,
            // 50) give 320 + 100 - 320 = 100 and 180 + 50 - 180 = 50.
            MouseWindowPosition = NewMouseState.State.Position.ToVector2();
            Vector2 position = MouseWindowPosition;
            position.X /= Globals.Game.Camera.XScale;
            position.Y /= Globals.Game.Camera.YScale;
            if (MouseMode)
            {
                position += Globals.Game.Player.Position2;
            }
            else
            {
                position.X += Globals.Game.Camera.CurrentX;
                position.Y += Globals.Game.Camera.CurrentY;
            }
            position.X -= Globals.GraphicsDevice.Viewport.Width / (2 * Globals.Game.Camera.XScale);
            position.Y -= Globals.GraphicsDevice.Viewport.Height / (2 * Globals.Game.Camera.YScale);
            MousePosition = position;
            MouseScrollVerticalDelta = NewMouseState.ScrollWheelValue - OldMouseState.ScrollWheelValue;
            MouseScrollHorizontalDelta = NewMouseState.HorizontalScrollWheelValue - OldMouseState.HorizontalScrollWheelValue;

            // Movement of more than 2 pixels, or a held left or right button, marks the mouse
            // active and restarts the idle timer. The middle button does not count. After 5 idle
            // seconds the mouse is marked inactive, but only when
            // CandideUiSystem.ControllerEnabled is true.
            if ((OldMouseState.State.Position - NewMouseState.State.Position).ToVector2().Length() > 2 ||
                NewMouseState.State.LeftButton == ButtonState.Pressed || NewMouseState.State.RightButton == ButtonState.Pressed)
            {
                TimeSinceMouseMove = 0;
                MouseActive = true;
            }
            else
            {
                TimeSinceMouseMove += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (TimeSinceMouseMove >= 5 && CandideUiSystem.ControllerEnabled)
                {
                    MouseActive = false;
                }
            }

            // The loop walks copies of both the dictionary values and each callback list. A
            // callback can therefore register new keys safely. A callback that re-registers its
            // own key lands in the emptied list and waits for the next press instead of being
            // cleared.
            foreach (KeyWaitStruct keyWaitStruct in new List<KeyWaitStruct>(WaitingKeys.Values))
            {
                if (keyWaitStruct.Callbacks.Count > 0 && Pressed(keyWaitStruct.Key))
                {
                    var callbacks = new List<KeyEventDelegate>(keyWaitStruct.Callbacks);
                    keyWaitStruct.Callbacks.Clear();
                    foreach (KeyEventDelegate eventDelegate in callbacks)
                    {
                        eventDelegate();
                    }
                }
            }
        }

        /// <summary>
        /// Repeats Update's window-to-world conversion from the current MouseWindowPosition and
        /// camera values, then returns the angle in radians from entity.Position.ToScreenSpace() to
        /// the mouse, with Y pointing down.
        /// </summary>
        public static double GetMouseAngleFromEntity(EntityWrapper entity)
        {
            Vector2 position = MouseWindowPosition;
            position.X /= Globals.Game.Camera.XScale;
            position.Y /= Globals.Game.Camera.YScale;
            if (MouseMode)
            {
                position += Globals.Game.Player.Position2;
            }
            else
            {
                position.X += Globals.Game.Camera.CurrentX;
                position.Y += Globals.Game.Camera.CurrentY;
            }
            position.X -= Globals.GraphicsDevice.Viewport.Width / (2 * Globals.Game.Camera.XScale);
            position.Y -= Globals.GraphicsDevice.Viewport.Height / (2 * Globals.Game.Camera.YScale);
            var difference = position - entity.Position.ToScreenSpace();
            return Math.Atan2(difference.Y, difference.X);
        }

        public static bool AnythingPressed()
        {
            return AnythingPressedOnKeyboard() || AnythingPressedOnGamePad();
        }

        public static bool AnythingPressedOnKeyboard()
        {
            return _newKeyboardState.GetPressedKeyCount() > 0;
        }

        /// <summary>
        /// Compares the D-pad, buttons and triggers against their default, all-released values.
        /// Thumbstick movement alone does not count.
        /// </summary>
        public static bool AnythingPressedOnGamePad()
        {
            return _newGamePadState.DPad != new GamePadDPad() || _newGamePadState.Buttons != new GamePadButtons() ||
                   _newGamePadState.Triggers != new GamePadTriggers();
        }

        /// <summary>
        /// A one-shot callback that runs on the next frame the key goes from up to down. Adding the
        /// same delegate twice makes it run twice.
        /// </summary>
        public static void CallWhenPressed(Keys key, KeyEventDelegate callback)
        {
            if (WaitingKeys.TryGetValue(key, out KeyWaitStruct waitStruct))
            {
                waitStruct.Callbacks.Add(callback);
            }
            else
            {
                WaitingKeys.Add(key, new KeyWaitStruct(key, callback));
            }
        }

        #region Drawing

        /// <summary>
        /// Nothing is drawn while the mouse is idle-hidden. Otherwise drawing goes to ModeManager
        /// unless mouse drawing is disabled or a hardware cursor is in use.
        /// </summary>
        public static void Draw(SpriteBatch batch)
        {
            if (!MouseActive) return;
            if (!Globals.DisableMouseDrawing && !Globals.HardwareCursor)
            {
                Globals.Game.ModeManager.DrawCursor(batch);
            }
        }

        #endregion

        #region Keyboard Methods

        /// <summary>
        /// Edge checks are true for only one frame: Pressed on the frame a key goes down, Released
        /// on the frame it comes up. Held requires the key to be down in both frames, so it starts
        /// one frame after Pressed. Down and Up look only at the current frame, and OldDown and
        /// OldUp only at the previous one.
        /// </summary>
        public static bool Pressed(Keys key)
        {
            return _oldKeyboardState.IsKeyUp(key) && _newKeyboardState.IsKeyDown(key);
        }

        public static bool Held(Keys key)
        {
            return _oldKeyboardState.IsKeyDown(key) && _newKeyboardState.IsKeyDown(key);
        }

        public static bool NotHeld(Keys key)
        {
            return _oldKeyboardState.IsKeyUp(key) && _newKeyboardState.IsKeyUp(key);
        }

        public static bool Released(Keys key)
        {
            return _oldKeyboardState.IsKeyDown(key) && _newKeyboardState.IsKeyUp(key);
        }

        public static bool Down(Keys key)
        {
            return _newKeyboardState.IsKeyDown(key);
        }

        public static bool Up(Keys key)
        {
            return _newKeyboardState.IsKeyUp(key);
        }

        public static bool OldDown(Keys key)
        {
            return _oldKeyboardState.IsKeyDown(key);
        }

        public static bool OldUp(Keys key)
        {
            return _oldKeyboardState.IsKeyUp(key);
        }
        #endregion

        #region Mouse Methods

        /// <summary>
        /// Same previous/current logic as the keyboard checks, reading the per-button flags kept in
        /// MouseDataState.
        /// </summary>
        public static bool Pressed(MouseButtons button)
        {
            return OldMouseState.IsButtonUp(button) && NewMouseState.IsButtonDown(button);
        }

        public static bool Held(MouseButtons button)
        {
            return OldMouseState.IsButtonDown(button) && NewMouseState.IsButtonDown(button);
        }

        public static bool NotHeld(MouseButtons button)
        {
            return OldMouseState.IsButtonUp(button) && NewMouseState.IsButtonUp(button);
        }

        public static bool Released(MouseButtons button)
        {
            return OldMouseState.IsButtonDown(button) && NewMouseState.IsButtonUp(button);
        }

        public static bool Down(MouseButtons button)
        {
            return NewMouseState.IsButtonDown(button);
        }

        public static bool Up(MouseButtons button)
        {
            return NewMouseState.IsButtonUp(button);
        }

        public static bool OldDown(MouseButtons button)
        {
            return OldMouseState.IsButtonDown(button);
        }

        public static bool OldUp(MouseButtons button)
        {
            return OldMouseState.IsButtonUp(button);
        }
        #endregion

        #region GamePad Methods

        /// <summary>
        /// Same previous/current logic as the keyboard checks, applied to the gamepad of player
        /// one.
        /// </summary>
        public static bool Pressed(Buttons button)
        {
            return _oldGamePadState.IsButtonUp(button) && _newGamePadState.IsButtonDown(button);
        }

        public static bool Held(Buttons button)
        {
            return _oldGamePadState.IsButtonDown(button) && _newGamePadState.IsButtonDown(button);
        }

        public static bool NotHeld(Buttons button)
        {
            return _oldGamePadState.IsButtonUp(button) && _newGamePadState.IsButtonUp(button);
        }

        public static bool Released(Buttons button)
        {
            return _oldGamePadState.IsButtonDown(button) && _newGamePadState.IsButtonUp(button);
        }

        public static bool Down(Buttons button)
        {
            return _newGamePadState.IsButtonDown(button);
        }

        public static bool Up(Buttons button)
        {
            return _newGamePadState.IsButtonUp(button);
        }

        public static bool OldDown(Buttons button)
        {
            return _oldGamePadState.IsButtonDown(button);
        }

        public static bool OldUp(Buttons button)
        {
            return _oldGamePadState.IsButtonUp(button);
        }
        #endregion
    }

    public static class MouseButtonsExtensions
    {
        /// <summary>
        /// Maps a button to its slot in MouseDataState's button array. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static int GetStateArrayIndex(this MouseButtons mb)
        {
            return mb switch
            {
                MouseButtons.Left => 0,
                MouseButtons.Right => 1,
                MouseButtons.Middle => 2,
                MouseButtons.X => 3,
                MouseButtons.Y => 4,
                _ => throw new ArgumentOutOfRangeException(nameof(mb), mb, null)
            };
        }

        /// <summary>
        /// Display name for a binding. X and Y are shown as Mouse 4 and Mouse 5, and any other
        /// value falls back to its enum name.
        /// </summary>
        public static string ToNameString(this MouseButtons buttons)
        {
            return buttons switch
            {
                MouseButtons.Left => "Left Mouse",
                MouseButtons.Right => "Right Mouse",
                MouseButtons.Middle => "Middle Mouse",
                MouseButtons.X => "Mouse 4",
                MouseButtons.Y => "Mouse 5",
                _ => buttons.ToString()
            };
        }
    }

    /// <summary>
    /// Because the button flags live in an array, which is a reference type, plain copies of this
    /// struct share one array. The static Update therefore copies the array's contents rather than
    /// assigning one state to the other.
    /// </summary>
    public struct MouseDataState
    {
        private readonly bool[] _buttonStates;
        public MouseState State;
        public int ScrollWheelValue;
        public int HorizontalScrollWheelValue;
        private static readonly int ButtonStatesCount = Enum.GetNames(typeof(MouseButtons)).Length;
        
        /// <summary>
        /// The parameter is not read; it only selects this overload, which allocates the button
        /// array with every button up and both wheel totals at 0.
        /// </summary>
        public MouseDataState(bool ignored)
        {
            ScrollWheelValue = 0;
            HorizontalScrollWheelValue = 0;
            State = new MouseState();
            _buttonStates = new bool[ButtonStatesCount];
        }
        
        /// <summary>
        /// Builds a snapshot from an existing MouseState and maps XButton1 and XButton2 to the X
        /// and Y entries.
        /// </summary>
        public MouseDataState(MouseState state)
        {
            State = state;
            _buttonStates = new bool[ButtonStatesCount];
            _buttonStates[MouseButtons.Left.GetStateArrayIndex()] = state.LeftButton == ButtonState.Pressed;
            _buttonStates[MouseButtons.Right.GetStateArrayIndex()] = state.RightButton == ButtonState.Pressed;
            _buttonStates[MouseButtons.Middle.GetStateArrayIndex()] = state.MiddleButton == ButtonState.Pressed;
            _buttonStates[MouseButtons.X.GetStateArrayIndex()] = state.XButton1 == ButtonState.Pressed;
            _buttonStates[MouseButtons.Y.GetStateArrayIndex()] = state.XButton2 == ButtonState.Pressed;
            ScrollWheelValue = state.ScrollWheelValue;
            HorizontalScrollWheelValue = state.HorizontalScrollWheelValue;
        }

        /// <summary>
        /// Reads the live mouse and overwrites the existing array in place. This instance must
        /// already have an array, so it has to come from one of the constructors.
        /// </summary>
        public void Update()
        {
            MouseState state = Mouse.GetState();
            State = state;
            _buttonStates[MouseButtons.Left.GetStateArrayIndex()] = state.LeftButton == ButtonState.Pressed;
            _buttonStates[MouseButtons.Right.GetStateArrayIndex()] = state.RightButton == ButtonState.Pressed;
            _buttonStates[MouseButtons.Middle.GetStateArrayIndex()] = state.MiddleButton == ButtonState.Pressed;
            _buttonStates[MouseButtons.X.GetStateArrayIndex()] = state.XButton1 == ButtonState.Pressed;
            _buttonStates[MouseButtons.Y.GetStateArrayIndex()] = state.XButton2 == ButtonState.Pressed;
            ScrollWheelValue = state.ScrollWheelValue;
            HorizontalScrollWheelValue = state.HorizontalScrollWheelValue;
        }

        public bool IsButtonDown(MouseButtons button)
        {
            return _buttonStates[button.GetStateArrayIndex()];
        }

        public bool IsButtonUp(MouseButtons button)
        {
            return !_buttonStates[button.GetStateArrayIndex()];
        }

        /// <summary>
        /// Only the left, right and middle buttons are checked; the X and Y buttons are ignored.
        /// </summary>
        public bool IsAnythingPressed()
        {
            return _buttonStates[MouseButtons.Left.GetStateArrayIndex()] ||
                   _buttonStates[MouseButtons.Right.GetStateArrayIndex()] ||
                   _buttonStates[MouseButtons.Middle.GetStateArrayIndex()];
        }

        /// <summary>
        /// The old state first receives a copy of the new state's contents, and only then does the
        /// new state read the mouse. Reversing the order would make old and new hold the same
        /// frame.
        /// </summary>
        public static void Update(ref MouseDataState oldMouseState, ref MouseDataState newMouseState)
        {
            Array.Copy(newMouseState._buttonStates, oldMouseState._buttonStates, ButtonStatesCount);
            oldMouseState.HorizontalScrollWheelValue = newMouseState.HorizontalScrollWheelValue;
            oldMouseState.ScrollWheelValue = newMouseState.ScrollWheelValue;
            oldMouseState.State = newMouseState.State;
            newMouseState.Update();
        }
    }

    /// <summary>
    /// Mode 0 means keyboard and mouse, and Mode 1 or 2 means controller.
    /// </summary>
    public static class InputState
    {
        public static int Mode;
        
        public static bool UsingController => Mode is 1 or 2;
        public static bool UsingKeyboard => Mode == 0;

        public static void Update()
        {
            // Any keyboard key, or a held left, right or middle mouse button, switches Mode back
            // to keyboard.
            if (Mode != 0)
            {
                if (InputManager.AnythingPressedOnKeyboard() || InputManager.NewMouseState.IsAnythingPressed())
                    Mode = 0;
            }

            if (Mode != 2 || Mode != 1)
            {
                InputManager.AnythingPressedOnGamePad();
            }
        }
    }
}
