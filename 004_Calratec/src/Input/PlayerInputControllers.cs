/*
 * Chooses which input controller drives the player each frame and defines three of them.
 * PlayerInputControllerManager keeps the current controller; switching it calls Deactivate on the
 * old one, and each controller's static Activate sets itself as current and then does its own
 * setup. The placing controller moves a target point in screen space around the player, using
 * either the mouse or a stick and arrow keys. The RTS controller detaches the camera, pans it with
 * movement input, keeps it on a leash around the player and blocks PlayerControllerKeyBinds while
 * active. The standard controller returns the camera to following the player.
 */
using System;
using Calratec.Accessibility;
using Calratec.CandideUI;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

using static System.MathF;

namespace Calratec.Input;

public static class PlayerInputControllerManager
{
  /// <summary>
  /// Assigning the current value does nothing. Any other value deactivates the old controller
  /// before storing the new one. The new controller is not activated here, so setup belongs in its
  /// static Activate.
  /// </summary>
  public static IInputController CurrentController {
    get => _currentController;
    set {
      if (_currentController == value)
        return;
      _currentController.Deactivate();
      _currentController = value;
    }
  }

  private static IInputController _currentController = StandardPlayerInputController.Instance;

  public static void Update(GameTime gameTime) {
    CurrentController.Update(gameTime);
  }
}

public class PlayerPlacingControllerManager : IInputController
{
  public static readonly PlayerPlacingControllerManager Instance = new();

  public bool IsMouseActive;
  public bool MouseWasDeactivated;

  /// <summary>
  /// In controller mode, converts the screen-pixel offset to world units by dividing by
  /// CameraScale. An offset of (64, 0) at scale 2 puts the point 32 units right of the player.
  /// </summary>
  public Vector2 PlacingPosition {
    get {
      if (!IsMouseActive)
        return Globals.Game.Player.Position2 +
               ControllerPlacingScreenPosition / Globals.CameraScale;
      return InputManager.MousePosition;
    }
  }

  public Vector2 ControllerPlacingScreenPosition = Vector2.Zero;

  /// <summary>
  /// The starting offset is 32 world units (16 * 2) in the player's facing direction, stored in
  /// screen pixels. The controller is switched first, so the previous controller's Deactivate runs
  /// before UI is disabled here.
  /// </summary>
  public static void Activate() {
    PlayerInputControllerManager.CurrentController = Instance;
    Instance.ControllerPlacingScreenPosition =
      Globals.Game.Player.Direction.DirectionToVector2() * 16 * 2 *
      Globals.CameraScale;
    ControllerUiInputSystem.DisableUiTemporarily = true;
  }

  public void Deactivate() {
    ControllerUiInputSystem.DisableUiTemporarily = false;
  }

  /// <summary>
  /// Right-stick input wins and marks the mouse inactive. After that, the mouse is re-enabled only
  /// on a frame where TimeSinceMouseMove is exactly 0, so a resting cursor does not take over
  /// again. With no deactivation since the last mouse use, an active mouse is taken at once.
  /// </summary>
  public static Vector2 GetMovementDelta() {
    var delta = Vector2.Zero;
    if (ControllerInputManager.IsUsingController) {
      var thumbLength = InputManager.RightThumbLength;
      var thumbVector = InputManager.RightThumbVector;
      delta = thumbVector * (float)thumbLength;
      if (delta != Vector2.Zero) {
        Instance.IsMouseActive = false;
        Instance.MouseWasDeactivated = true;
        return delta;
      }
    }

    if (delta == Vector2.Zero &&
        InputManager.BindArrowUp.Up() &&
        InputManager.BindArrowLeft.Up() &&
        InputManager.BindArrowRight.Up() &&
        InputManager.BindArrowDown.Up()) {
      if (InputManager.MouseActive) {
        var wasDeactivated = Instance.MouseWasDeactivated;
        if (wasDeactivated) {
          if (InputManager.TimeSinceMouseMove == 0)
            Instance.IsMouseActive = true;
        } else {
          Instance.IsMouseActive = true;
        }
      }
    } else {
      Instance.IsMouseActive = false;
      // Opposite keys held together cancel on that axis. Up plus Right gives (1, -1), so diagonals
      // are not normalized.
      CheckMovementKey(InputManager.BindArrowUp, InputManager.BindArrowDown, ref delta, 0,
                       -1);
      CheckMovementKey(InputManager.BindArrowLeft, InputManager.BindArrowRight, ref delta,
                       -1);
      CheckMovementKey(InputManager.BindArrowDown, InputManager.BindArrowUp, ref delta, 0,
                       1);
      CheckMovementKey(InputManager.BindArrowRight, InputManager.BindArrowLeft, ref delta,
                       1);
    }

    return delta;
  }

  private static void CheckMovementKey(Keybind key, Keybind counterKey, ref Vector2 delta,
                                       float x = 0, float y = 0) {
    if (key.Down() && counterKey.Up()) {
      delta.X += x;
      delta.Y += y;
    }
  }

  /// <summary>
  /// Moves the offset by 5 * CameraScale pixels per unit of delta each frame and clamps it to half
  /// the viewport on each side. At 1280 x 720 that range is ±640 horizontally and ±360 vertically.
  /// </summary>
  public void Update(GameTime gameTime) {
    var movementDelta = GetMovementDelta();
    ControllerPlacingScreenPosition += movementDelta * 5 * Globals.CameraScale;
    ControllerPlacingScreenPosition.X =
      Max(ControllerPlacingScreenPosition.X, -Globals.GraphicsDevice.Viewport.Width / 2f);
    ControllerPlacingScreenPosition.Y =
      Max(ControllerPlacingScreenPosition.Y, -Globals.GraphicsDevice.Viewport.Height / 2f);
    ControllerPlacingScreenPosition.X =
      Min(ControllerPlacingScreenPosition.X, Globals.GraphicsDevice.Viewport.Width / 2f);
    ControllerPlacingScreenPosition.Y =
      Min(ControllerPlacingScreenPosition.Y, Globals.GraphicsDevice.Viewport.Height / 2f);
  }
}

public class RtsPlayerInputController : IInputController
{
  public static readonly RtsPlayerInputController Instance = new();
  /// <summary>
  /// Default leash radius, in world units, between the camera centre and the player; Activate
  /// restores MaxDistance to this value.
  /// </summary>
  public static readonly float DefaultMaxDistance = 288;
  /// <summary>
  /// When set, Update stops after the right-stick cursor step while a controller is in use, unless
  /// ControllerUiInputSystem.DisableUiTemporarily is true.
  /// </summary>
  public bool CheckForControllerUiDisabled;
  private Vector2 _startingCenterPosition = Vector2.Zero;
  public static bool Active;
  public bool IsMouseActive;
  public bool MouseWasDeactivated;

  public float MaxDistance = DefaultMaxDistance;
  public float SpeedMultiplier = 1;

  /// <summary>
  /// Uses the mouse whenever CandideUiSystem.ControllerEnabled is false; otherwise it uses the
  /// camera centre plus the stick-driven offset.
  /// </summary>
  public Vector2 PlacingPosition =>
    !CandideUiSystem.ControllerEnabled
      ? InputManager.MousePosition
      : ControllerPlacingPosition;

  private Vector2 ControllerPlacingPosition {
    get {
      var center = Globals.Game.Camera.PositionCenter;
      var relativeCameraPosition = ControllerRelativeCameraPosition;
      return center + relativeCameraPosition;
    }
  }

  private Vector2 _controllerRelativeCameraPosition;
  /// <summary>
  /// The setter clamps the offset in world units to half the viewport divided by CameraScale. At
  /// 1280 width and scale 2 that is ±320.
  /// </summary>
  private Vector2 ControllerRelativeCameraPosition {
    get => _controllerRelativeCameraPosition;
    set {
      _controllerRelativeCameraPosition = value;
      _controllerRelativeCameraPosition.X =
        Max(
          _controllerRelativeCameraPosition.X,
          -Globals.GraphicsDevice.Viewport.Width / Globals.CameraScale / 2f);
      _controllerRelativeCameraPosition.X =
        Min(
          _controllerRelativeCameraPosition.X,
          Globals.GraphicsDevice.Viewport.Width / Globals.CameraScale / 2f);
      _controllerRelativeCameraPosition.Y =
        Max(
          _controllerRelativeCameraPosition.Y,
          -Globals.GraphicsDevice.Viewport.Height / Globals.CameraScale / 2f);
      _controllerRelativeCameraPosition.Y =
        Min(
          _controllerRelativeCameraPosition.Y,
          Globals.GraphicsDevice.Viewport.Height / Globals.CameraScale / 2f);
    }
  }

  /// <summary>
  /// The static Active flag makes repeat calls no-ops until Deactivate. MaxDistance and the offset
  /// are reset on each activation, so callers must set a custom MaxDistance after calling this. The
  /// blocker name makes every PlayerControllerKeyBind report no input while RTS mode is active.
  /// </summary>
  public static void Activate() {
    if (Active)
      return;
    Active = true;
    PlayerInputControllerManager.CurrentController = Instance;
    Instance.MaxDistance = DefaultMaxDistance;
    Instance.ControllerRelativeCameraPosition = Vector2.Zero;
    PlayerControllerKeyBinds.InputBlockers.Add(nameof(RtsPlayerInputController));
    if (!Globals.GameProperties.OverrideCamera)
      Globals.Game.Camera.FollowTarget(null);
    Instance._startingCenterPosition = Globals.Game.Camera.PositionCenter;
  }

  public void ResetPlacingPosition() {
    ControllerRelativeCameraPosition = Vector2.Zero;
  }

  public void SetCameraToStartingPosition() {
    Globals.Game.Camera.SetCenter(_startingCenterPosition.X, _startingCenterPosition.Y);
  }

  public void Deactivate() {
    Active = false;
    PlayerControllerKeyBinds.InputBlockers.Remove(nameof(RtsPlayerInputController));
  }

  /// <summary>
  /// With a controller, the left stick is returned unscaled by its length, and focused UI yields
  /// zero so the stick is left to the UI. With no controller, opposite Move keys cancel as in the
  /// placing controller.
  /// </summary>
  public static Vector2 GetMovementDelta() {
    var delta = Vector2.Zero;
    if (ControllerInputManager.IsUsingController) {
      if (ControllerUiInputSystem.IsFocusingUi)
        return delta;
      delta = InputManager.LeftThumbVector;
    } else {
      CheckMovementKey(Keybinds.MoveUp, Keybinds.MoveDown, ref delta, 0, -1);
      CheckMovementKey(Keybinds.MoveLeft, Keybinds.MoveRight, ref delta, -1);
      CheckMovementKey(Keybinds.MoveDown, Keybinds.MoveUp, ref delta, 0, 1);
      CheckMovementKey(Keybinds.MoveRight, Keybinds.MoveLeft, ref delta, 1);
    }

    return delta;
  }

  private static void CheckMovementKey(SuperKeybind key, SuperKeybind counterKey,
                                       ref Vector2 delta, float x = 0, float y = 0) {
    if (key.Down() && counterKey.Up()) {
      delta.X += x;
      delta.Y += y;
    }
  }

  /// <summary>
  /// The right stick always moves the placing offset, even when the later steps are skipped.
  /// </summary>
  public void Update(GameTime gameTime) {
    var cam = Globals.Game.Camera;
    var maxDistance = MaxDistance;

    if (ControllerInputManager.IsUsingController) {
      var thumbLength = InputManager.RightThumbLength;
      var thumbVector = InputManager.RightThumbVector;
      var delta = thumbVector * (float)thumbLength;
      if (delta != Vector2.Zero) {
        Instance.IsMouseActive = false;
        Instance.MouseWasDeactivated = true;
        ControllerRelativeCameraPosition += delta * 3 * Globals.CameraScale;
      }
    }

    if (ControllerInputManager.IsUsingController && CheckForControllerUiDisabled &&
        ControllerUiInputSystem.DisableUiTemporarily is false) {
      return;
    }

    if (!ControllerInputManager.IsUsingController) {
      Instance.IsMouseActive = true;
      Instance.MouseWasDeactivated = false;
    }

    var panDelta = GetMovementDelta() * SpeedMultiplier;

    // The `!(SpeedMultiplier > 0)` test also stops panning when the multiplier is NaN. Holding
    // Dash doubles the pan from 3 to 6 units per frame.
    if (Globals.GameProperties.OverrideCamera || !(SpeedMultiplier > 0))
      return;
    if (Keybinds.Dash.Down())
      cam.Move(panDelta.X * 6, panDelta.Y * 6);
    else
      cam.Move(panDelta.X * 3, panDelta.Y * 3);

    // Pulls a camera that has passed the leash back onto it, at 0.9999 of the radius so the next
    // frame's check passes. With the player at (0, 0), the centre at (300, 0) and a radius of 288,
    // the new centre is (287.97, 0).
    var center = cam.PositionCenter;
    var playerPosition = Globals.Game.Player.Position2;
    var distance = Vector2.Distance(Globals.Game.Player.Position2, center);
    if (distance <= maxDistance)
      return;
    var normal = (center - playerPosition) / distance;
    var newCenter = playerPosition + normal * maxDistance * 0.9999f;
    cam.SetCenter(newCenter.X, newCenter.Y);
  }
}

public class StandardPlayerInputController : IInputController
{
  public static readonly StandardPlayerInputController Instance = new();

  /// <summary>
  /// Camera changes are skipped under OverrideCamera, but the controller switch still happens.
  /// </summary>
  public static void Activate() {
    PlayerInputControllerManager.CurrentController = Instance;
    if (Globals.GameProperties.OverrideCamera)
      return;
    Globals.Game.Camera.FollowTarget(Globals.Game.Player);
    Globals.Game.Camera.JumpToTarget();
  }

  public void Deactivate() {
  }

  public void Update(GameTime gameTime) {
  }
}
