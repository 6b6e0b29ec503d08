/*
 * Gives the player controller its own blockable view of eighteen actions by wrapping the matching
 * Keybinds instances in PlayerControllerKeyBind. The static constructor wraps them on first use of
 * the class. UpdateKeyBinds wraps them again, which is needed after any wrapped Keybinds field is
 * replaced, because each wrapper keeps the object it was given.
 */
using System.Collections.Generic;

namespace Calratec.Input;

public static class PlayerControllerKeyBinds
{
  /// <summary>
  /// Each name added here blocks player input until the same name is removed. Because this is a
  /// set, adding a name twice still takes one Remove to lift the block.
  /// </summary>
  public static readonly HashSet<string> InputBlockers = [];
  /// <summary>
  /// True while at least one blocker name is registered; every PlayerControllerKeyBind reads this
  /// on each query.
  /// </summary>
  public static bool StopReadingInput => InputBlockers.Count > 0;

  public static PlayerControllerKeyBind BindGrab;
  public static PlayerControllerKeyBind BindInteract;
  public static PlayerControllerKeyBind BindAttack;
  public static PlayerControllerKeyBind BindPlace;
  public static PlayerControllerKeyBind BindAltAttack;
  public static PlayerControllerKeyBind BindDash;
  public static PlayerControllerKeyBind BindInventory;
  public static PlayerControllerKeyBind BindQuests;
  public static PlayerControllerKeyBind BindSkillsAndFavours;
  public static PlayerControllerKeyBind BindInteractiveWorldMap;
  public static PlayerControllerKeyBind BindSwitchHittingMode;
  public static PlayerControllerKeyBind BindOverlayMap;
  public static PlayerControllerKeyBind BindKeyboardQuickHeal;
  public static PlayerControllerKeyBind BindHotKey1;
  public static PlayerControllerKeyBind BindHotKey2;
  public static PlayerControllerKeyBind BindHotKey3;
  public static PlayerControllerKeyBind BindHotKey4;
  public static PlayerControllerKeyBind BindSwitchWeapons;

  static PlayerControllerKeyBinds() {
    UpdateKeyBinds();
  }

  /// <summary>
  /// The fields hold structs, so each one is replaced with a new wrapper; any copy a caller already
  /// took still wraps the old SuperKeybind.
  /// </summary>
  public static void UpdateKeyBinds() {
    BindGrab = new PlayerControllerKeyBind(Keybinds.Grab);
    BindInteract = new PlayerControllerKeyBind(Keybinds.Interact);
    BindAttack = new PlayerControllerKeyBind(Keybinds.Attack);
    BindAltAttack = new PlayerControllerKeyBind(Keybinds.AltAttack);
    BindDash = new PlayerControllerKeyBind(Keybinds.Dash);
    BindInventory = new PlayerControllerKeyBind(Keybinds.Inventory);
    BindQuests = new PlayerControllerKeyBind(Keybinds.OpenQuests);
    BindSkillsAndFavours = new PlayerControllerKeyBind(Keybinds.OpenSkillsAndFavours);
    BindInteractiveWorldMap = new PlayerControllerKeyBind(Keybinds.OpenInteractiveWorldMap);
    BindPlace = new PlayerControllerKeyBind(Keybinds.Place);
    BindSwitchHittingMode = new PlayerControllerKeyBind(Keybinds.BindSwitchHittingMode);
    BindOverlayMap = new PlayerControllerKeyBind(Keybinds.ToggleOverlayMap);
    BindKeyboardQuickHeal = new PlayerControllerKeyBind(Keybinds.QuickHeal);
    BindHotKey1 = new PlayerControllerKeyBind(Keybinds.HotKey1);
    BindHotKey2 = new PlayerControllerKeyBind(Keybinds.HotKey2);
    BindHotKey3 = new PlayerControllerKeyBind(Keybinds.HotKey3);
    BindHotKey4 = new PlayerControllerKeyBind(Keybinds.HotKey4);
    BindSwitchWeapons = new PlayerControllerKeyBind(Keybinds.SwitchWeapons);
  }
}
