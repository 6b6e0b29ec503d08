/*
 * Maps one game action to any number of keyboard keys, gamepad buttons and mouse buttons, and
 * answers per-frame state queries by asking InputManager about each bound input in turn. Every
 * query except Up and OldUp returns true as soon as one bound input matches, checking keys first,
 * then buttons, then mouse buttons. HeldRepeating adds per-instance timing state on top of Held to
 * turn a held input into evenly spaced repeat pulses.
 */
using Microsoft.Xna.Framework.Input;

namespace Calratec.Input;

public class Keybind(
  Keys[]? keys = null,
  Buttons[]? buttons = null,
  MouseButtons[]? mouseButtons = null)
{
  /// <summary>
  /// Null constructor arguments become empty arrays, so the queries below never meet a null array.
  /// A bind with all three arrays empty answers false to every query except Up and OldUp.
  /// </summary>
  public readonly Keys[] Keys = keys ?? [];
  public readonly Buttons[] Buttons = buttons ?? [];
  public readonly MouseButtons[] MouseButtons = mouseButtons ?? [];

  /// <summary>
  /// Shows only the first bound input, preferring a key, then a button, then a mouse button; it
  /// gives an empty string when nothing is bound.
  /// </summary>
  public override string ToString() {
    return Keys.Length > 0 ? Keys[0].ToString() :
      Buttons.Length > 0 ? Buttons[0].ToString() :
      MouseButtons.Length > 0 ? MouseButtons[0].ToString() : string.Empty;
  }

  /// <summary>
  /// Pulses reported since the hold began; 0 means the input was not held on the previous call.
  /// </summary>
  private int _repeats;
  /// <summary>
  /// Game time in seconds at which the current hold, or the last catch-up reset, began.
  /// </summary>
  private double _time;
  /// <summary>
  /// Returns true on the first held call, then once each time the elapsed hold covers another whole
  /// interval. At 10 per second it is true at 0 s, 0.1 s, 0.2 s and so on. With a rate of 0, diff
  /// stays 0, so only the first call is true.
  /// </summary>
  public bool HeldRepeating(double repeatsPerSecond) {
    if (Held()) {
      if (_repeats > 0) {
        var diff =
          (Globals.GameTime.TotalGameTime.TotalSeconds - _time) * repeatsPerSecond;
        if (diff < _repeats)
          return false;
        // If we death spiral
        if (diff - _repeats > 2.5) {
          _time = Globals.GameTime.TotalGameTime.TotalSeconds;
          _repeats = 1;
          return false;
        }
        _repeats++;
        return true;
      }

      _time = Globals.GameTime.TotalGameTime.TotalSeconds;
      _repeats = 1;
      return true;
    }

    // Releasing clears the state, so the next hold fires at once again.
    _time = 0;
    _repeats = 0;
    return false;
  }

  public bool Pressed() {
    foreach (var k in Keys)
      if (InputManager.Pressed(k))
        return true;
    foreach (var k in Buttons)
      if (InputManager.Pressed(k))
        return true;
    foreach (var k in MouseButtons)
      if (InputManager.Pressed(k))
        return true;
    return false;
  }

  public bool Held() {
    foreach (var k in Keys)
      if (InputManager.Held(k))
        return true;
    foreach (var k in Buttons)
      if (InputManager.Held(k))
        return true;
    foreach (var k in MouseButtons)
      if (InputManager.Held(k))
        return true;
    return false;
  }

  /// <summary>
  /// True if any single bound input is not held, so with two keys bound this is true while only one
  /// of them is held; Up is the query that needs all of them released.
  /// </summary>
  public bool NotHeld() {
    foreach (var k in Keys)
      if (InputManager.NotHeld(k))
        return true;
    foreach (var k in Buttons)
      if (InputManager.NotHeld(k))
        return true;
    foreach (var k in MouseButtons)
      if (InputManager.NotHeld(k))
        return true;
    return false;
  }

  public bool Released() {
    foreach (var k in Keys)
      if (InputManager.Released(k))
        return true;
    foreach (var k in Buttons)
      if (InputManager.Released(k))
        return true;
    foreach (var k in MouseButtons)
      if (InputManager.Released(k))
        return true;
    return false;
  }

  public bool Down() {
    foreach (var k in Keys)
      if (InputManager.Down(k))
        return true;
    foreach (var k in Buttons)
      if (InputManager.Down(k))
        return true;
    foreach (var k in MouseButtons)
      if (InputManager.Down(k))
        return true;
    return false;
  }

  /// <summary>
  /// True only when no bound input is down.
  /// </summary>
  public bool Up() {
    return !Down();
  }

  public bool OldDown() {
    foreach (var k in Keys)
      if (InputManager.OldDown(k))
        return true;
    foreach (var k in Buttons)
      if (InputManager.OldDown(k))
        return true;
    foreach (var k in MouseButtons)
      if (InputManager.OldDown(k))
        return true;
    return false;
  }

  public bool OldUp() {
    return !OldDown();
  }
}
