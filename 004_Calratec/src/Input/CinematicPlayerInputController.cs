/*
 * Flies the camera freely in cinematic mode, driven by movement keys or the left thumbstick
 * instead of following the player. Activate makes the shared Instance the current player
 * controller, adds an input-blocker entry and detaches the camera. Update then runs each frame: it
 * turns the direction from GetMovementDelta into acceleration, integrates that into a velocity and
 * moves the camera by it. The _addedInputBlocker flag is kept in step with the blocker entry, and
 * it also selects which key set steers the camera. A leash keeps the camera centre within a fixed
 * distance of the player.
 */
using System.Collections.Generic;
using Calratec.Accessibility;
using Calratec.Entities;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared;

namespace Calratec.Input
{
    public class CinematicPlayerInputController : IInputController
    {
        /// <summary>
        /// Single shared instance that Activate and Update both act on, so its velocity and flags
        /// carry over between activations.
        /// </summary>
        public static readonly CinematicPlayerInputController Instance = new();
        
        /// <summary>
        /// Tuning values in units per second. Velocity is clamped to MaxVelocity, AccelerationSpeed
        /// scales input, and StoppingSpeed sets the braking force after R is pressed.
        /// </summary>
        public float MaxVelocity = 200f;
        public float AccelerationSpeed = 100f;
        public float StoppingSpeed = 1000f;

        private bool _addedInputBlocker;
        private bool _stopping;

        private Vector2 _velocity = Vector2.Zero;
        private Vector2 _acceleration = Vector2.Zero;

        public static void Activate()
        {
            PlayerInputControllerManager.CurrentController = Instance;
            // The flag is set together with the Add so that the Q toggle and GetMovementDelta both
            // treat the blocker as present.
            Instance._addedInputBlocker = true;
            PlayerControllerKeyBinds.InputBlockers.Add("CinematicPlayerInputController");
            // With the camera override on, the blocker is still added but the camera keeps its
            // current speed and target.
            if (Globals.GameProperties.OverrideCamera)
                return;

            Globals.Game.Camera.SetSpeed(0);
            Globals.Game.Camera.FollowTarget(null);
        }

        public void Deactivate()
        {
            PlayerControllerKeyBinds.InputBlockers.Remove("CinematicPlayerInputController");
        }

        public Vector2 GetMovementDelta()
        {
            var delta = Vector2.Zero;
            // Stick and key inputs are summed without normalising, so a diagonal from keys alone
            // gives (1, 1), with a length of about 1.41.
            if (ControllerInputManager.IsUsingController)
            {
                delta = InputManager.LeftThumbVector;
            }

            // While the blocker entry is present the camera reads the BindUp, BindDown, BindLeft
            // and BindRight binds; after Q removes it, only the arrow binds move the camera.
            if (_addedInputBlocker)
            {
                CheckMovementKey(InputManager.BindUp, InputManager.BindDown, ref delta, 0, -1);
                CheckMovementKey(InputManager.BindLeft, InputManager.BindRight, ref delta, -1);
                CheckMovementKey(InputManager.BindDown, InputManager.BindUp, ref delta, 0, 1);
                CheckMovementKey(InputManager.BindRight, InputManager.BindLeft, ref delta, 1);
            }
            else
            {
                CheckMovementKey(InputManager.BindArrowUp, InputManager.BindArrowDown, ref delta, 0, -1);
                CheckMovementKey(InputManager.BindArrowLeft, InputManager.BindArrowRight, ref delta, -1);
                CheckMovementKey(InputManager.BindArrowDown, InputManager.BindArrowUp, ref delta, 0, 1);
                CheckMovementKey(InputManager.BindArrowRight, InputManager.BindArrowLeft, ref delta, 1);
            }

            return delta;
        }

        /// <summary>
        /// Adds the offset only when key is held and its opposite is not, so holding both keys of
        /// one axis adds nothing on that axis.
        /// </summary>
        private static void CheckMovementKey(Keybind key, Keybind counterKey, ref Vector2 delta, float x = 0, float y = 0)
        {
            if (key.Down())
            {
                if (counterKey.Up())
                {
                    delta.X += x;
                    delta.Y += y;
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            // Largest distance the camera centre may sit from the player before it is pulled back.
            var maxDashDistance = 12800f;

            var camera = Globals.Game.Camera;
            var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Q is handled before the override check, so the blocker can be toggled even while the
            // camera is overridden.
            if (InputManager.Pressed(Keys.Q))
            {
                if (_addedInputBlocker)
                {
                    PlayerControllerKeyBinds.InputBlockers.Remove("CinematicPlayerInputController");
                    _addedInputBlocker = false;
                }
                else
                {
                    PlayerControllerKeyBinds.InputBlockers.Add("CinematicPlayerInputController");
                    _addedInputBlocker = true;
                }   
            }

            if (Globals.GameProperties.OverrideCamera)
                return;

            if (InputManager.Pressed(Keys.R))
            {
                _stopping = true;
                _acceleration = Vector2.Zero;
            }

            // Any movement input cancels braking. The delta is then scaled so that a single key
            // gives AccelerationSpeed units per second squared.
            _acceleration = GetMovementDelta();
            if (_acceleration != Vector2.Zero)
                _stopping = false;

            _acceleration *= AccelerationSpeed;

            // Braking pushes against the current direction of travel, and dt is applied here and
            // again when velocity is integrated. At 60 fps with StoppingSpeed 1000 this is about
            // 166.7, so speed drops by about 2.8 per frame.
            if (_stopping && _velocity != Vector2.Zero)
            {
                var dir = _velocity;
                dir.Normalize();
                _acceleration = (-dir) * 10 * StoppingSpeed * dt;
            }

            // Dash multiplies whichever acceleration applies, including braking.
            if (Keybinds.Dash.Down())
                _acceleration *= 10;

            _velocity += _acceleration * dt;
            if (_velocity.Length() > MaxVelocity)
            {
                _velocity.Normalize();
                _velocity *= MaxVelocity;
            }

            // While braking, a residual speed under 2 is zeroed. This also catches a step that
            // overshoots zero into the opposite direction.
            if (_stopping)
            {
                if (_velocity.Length() < 2)
                {
                    _velocity = Vector2.Zero;
                }
            }

            var pos = _velocity * dt;
            camera.Move(pos.X, pos.Y);

            var trackPos = camera.PositionCenter;
            var playerPos = Globals.Game.Player.Position2;
            var distance = Vector2.Distance(Globals.Game.Player.Position2, trackPos);
            // If the camera has drifted past the leash, it is placed back on the line from the
            // player at 0.9999 of the limit, which is 12798.72 units, so the next frame starts
            // just inside it.
            if (distance > maxDashDistance)
            {
                var dir = (trackPos - playerPos) / distance;
                var newPos = playerPos + dir * maxDashDistance * 0.9999f;
                camera.SetCenter(newPos.X, newPos.Y);
            }
        }
    }
}
