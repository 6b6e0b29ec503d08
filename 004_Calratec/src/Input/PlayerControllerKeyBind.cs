/*
 * Wraps one SuperKeybind so that, while PlayerControllerKeyBinds.StopReadingInput is true, every
 * positive query (pressed, held, down, repeating) answers false and every negative query (not
 * held, released, up) answers true. The wrapped bind is still queried first, so HeldRepeating
 * keeps updating its repeat timing even while input is blocked.
 */
using DorleZa.Shared.Serialization.Attributes;

namespace Calratec.Input;

public readonly struct PlayerControllerKeyBind(SuperKeybind keyBind)
{
  [Unmanaged]
  private readonly SuperKeybind _keyBind = keyBind;

  public bool HeldRepeating(double repeatsPerSecond) {
    return _keyBind.HeldRepeating(repeatsPerSecond) &&
           PlayerControllerKeyBinds.StopReadingInput is false;
  }

  public bool Pressed() {
    return _keyBind.Pressed() && PlayerControllerKeyBinds.StopReadingInput is false;
  }

  public bool Held() {
    return _keyBind.Held() && PlayerControllerKeyBinds.StopReadingInput is false;
  }

  public bool NotHeld() {
    return _keyBind.NotHeld() || PlayerControllerKeyBinds.StopReadingInput;
  }

  public bool Released() {
    return _keyBind.Released() || PlayerControllerKeyBinds.StopReadingInput;
  }

  public bool Down() {
    return _keyBind.Down() && PlayerControllerKeyBinds.StopReadingInput is false;
  }

  public bool Up() {
    return _keyBind.Up() || PlayerControllerKeyBinds.StopReadingInput;
  }
}
