/*
 * Holds the game's named actions as shared static SuperKeybind instances and gives bulk control
 * over their PressConsumed flags. Update clears the flag on every listed bind. ConsumeAll sets it
 * on the same binds. ConsumeAllNonMovement sets it on all of them except ToggleWalking,
 * SwitchWeapons and the eight move and UI-move binds. SplitItemModifierKey appears in none of
 * these lists. The fields are mutable, and PlayerControllerKeyBinds keeps the instances it
 * wrapped, so replacing a field here needs PlayerControllerKeyBinds.UpdateKeyBinds afterwards.
 */
namespace Calratec.Input;

public static class Keybinds
{
  /// <summary>
  /// Sets PressConsumed to false on every bind except SplitItemModifierKey. The chained assignment
  /// assigns false to the last bind and passes the same value back up through each earlier one. A
  /// bind added to the class must also be added to this list, or its flag is never cleared by this
  /// method.
  /// </summary>
  public static void Update() {
    Attack.PressConsumed =
    AltAttack.PressConsumed =
    Grab.PressConsumed =
    Dash.PressConsumed =
    Interact.PressConsumed =
    CancelAction.PressConsumed =
    BindSwitchHittingMode.PressConsumed =
    QuickHeal.PressConsumed =
    OpenChatLog.PressConsumed =
    SendMessage.PressConsumed =
    ToggleOverlayMap.PressConsumed =
    Place.PressConsumed =
    UiPrimary.PressConsumed =
    MouseKeyboardInventoryDropItem.PressConsumed =
    UiClose.PressConsumed =
    UiSecondary.PressConsumed =
    Controller_PickupPartial.PressConsumed =
    Controller_UiPromptHotkeyBindings.PressConsumed =
    UiControllerDrop.PressConsumed =
    NextWindow.PressConsumed =
    PreviousWindow.PressConsumed =
    ToggleWalking.PressConsumed =
    SwitchWeapons.PressConsumed =
    OpenPauseMenu.PressConsumed =
    OpenInteractiveWorldMap.PressConsumed =
    Inventory.PressConsumed =
    OpenQuests.PressConsumed =
    OpenSkillsAndFavours.PressConsumed =
    HotKey1.PressConsumed =
    HotKey2.PressConsumed =
    HotKey3.PressConsumed =
    HotKey4.PressConsumed =
    MoveUp.PressConsumed =
    MoveRight.PressConsumed =
    MoveLeft.PressConsumed =
    MoveDown.PressConsumed =
    UiMoveUp.PressConsumed =
    UiMoveRight.PressConsumed =
    UiMoveLeft.PressConsumed =
    UiMoveDown.PressConsumed =
    ToggleDrawCursor.PressConsumed =
    false;
  }

  /// <summary>
  /// Sets PressConsumed on the same binds that Update clears. If Update runs later, it clears these
  /// flags again, so the effect of this call lasts only until the next Update.
  /// </summary>
  public static void ConsumeAll() {
    Attack.PressConsumed =
    AltAttack.PressConsumed =
    Grab.PressConsumed =
    Dash.PressConsumed =
    Interact.PressConsumed =
    CancelAction.PressConsumed =
    BindSwitchHittingMode.PressConsumed =
    QuickHeal.PressConsumed =
    OpenChatLog.PressConsumed =
    SendMessage.PressConsumed =
    ToggleOverlayMap.PressConsumed =
    Place.PressConsumed =
    UiPrimary.PressConsumed =
    MouseKeyboardInventoryDropItem.PressConsumed =
    UiClose.PressConsumed =
    UiSecondary.PressConsumed =
    Controller_PickupPartial.PressConsumed =
    Controller_UiPromptHotkeyBindings.PressConsumed =
    UiControllerDrop.PressConsumed =
    NextWindow.PressConsumed =
    PreviousWindow.PressConsumed =
    ToggleWalking.PressConsumed =
    SwitchWeapons.PressConsumed =
    OpenPauseMenu.PressConsumed =
    OpenInteractiveWorldMap.PressConsumed =
    Inventory.PressConsumed =
    OpenQuests.PressConsumed =
    OpenSkillsAndFavours.PressConsumed =
    HotKey1.PressConsumed =
    HotKey2.PressConsumed =
    HotKey3.PressConsumed =
    HotKey4.PressConsumed =
    MoveUp.PressConsumed =
    MoveRight.PressConsumed =
    MoveLeft.PressConsumed =
    MoveDown.PressConsumed =
    UiMoveUp.PressConsumed =
    UiMoveRight.PressConsumed =
    UiMoveLeft.PressConsumed =
    UiMoveDown.PressConsumed =
    ToggleDrawCursor.PressConsumed =
    true;
  }

  /// <summary>
  /// Differs from ConsumeAll by leaving the flags on MoveUp, MoveRight, MoveLeft, MoveDown, the
  /// four UiMove binds, ToggleWalking and SwitchWeapons unchanged. Those binds keep whatever value
  /// they had before this call.
  /// </summary>
  public static void ConsumeAllNonMovement() {
    Attack.PressConsumed =
    AltAttack.PressConsumed =
    Grab.PressConsumed =
    Dash.PressConsumed =
    Interact.PressConsumed =
    CancelAction.PressConsumed =
    BindSwitchHittingMode.PressConsumed =
    QuickHeal.PressConsumed =
    OpenChatLog.PressConsumed =
    SendMessage.PressConsumed =
    ToggleOverlayMap.PressConsumed =
    Place.PressConsumed =
    UiPrimary.PressConsumed =
    MouseKeyboardInventoryDropItem.PressConsumed =
    UiClose.PressConsumed =
    UiSecondary.PressConsumed =
    Controller_PickupPartial.PressConsumed =
    Controller_UiPromptHotkeyBindings.PressConsumed =
    UiControllerDrop.PressConsumed =
    NextWindow.PressConsumed =
    PreviousWindow.PressConsumed =
    OpenPauseMenu.PressConsumed =
    OpenInteractiveWorldMap.PressConsumed =
    Inventory.PressConsumed =
    OpenQuests.PressConsumed =
    OpenSkillsAndFavours.PressConsumed =
    HotKey1.PressConsumed =
    HotKey2.PressConsumed =
    HotKey3.PressConsumed =
    HotKey4.PressConsumed =
    ToggleDrawCursor.PressConsumed =
    true;
  }

  /// <summary>
  /// Each field is created empty here, and callers share the object through this field. Anything
  /// that copies the reference, such as PlayerControllerKeyBind, keeps the old object if the field
  /// is later replaced.
  /// </summary>
  public static SuperKeybind Attack = new();
  public static SuperKeybind AltAttack = new();
  public static SuperKeybind Grab = new();
  public static SuperKeybind Dash = new();
  public static SuperKeybind Interact = new();
  public static SuperKeybind CancelAction = new();
  public static SuperKeybind BindSwitchHittingMode = new();
  public static SuperKeybind QuickHeal = new();
  public static SuperKeybind OpenChatLog = new();
  public static SuperKeybind SendMessage = new();
  public static SuperKeybind ToggleOverlayMap = new();
  public static SuperKeybind Place = new();
  public static SuperKeybind UiPrimary = new();
  public static SuperKeybind MouseKeyboardInventoryDropItem = new();
  public static SuperKeybind UiClose = new();
  public static SuperKeybind UiSecondary = new();
  public static SuperKeybind Controller_PickupPartial = new();
  public static SuperKeybind Controller_UiPromptHotkeyBindings = new();
  public static SuperKeybind UiControllerDrop = new();
  public static SuperKeybind NextWindow = new();
  public static SuperKeybind PreviousWindow = new();
  public static SuperKeybind ToggleWalking = new();
  public static SuperKeybind SwitchWeapons = new();
  public static SuperKeybind OpenPauseMenu = new();
  public static SuperKeybind OpenInteractiveWorldMap = new();
  public static SuperKeybind Inventory = new();
  public static SuperKeybind OpenQuests = new();
  public static SuperKeybind OpenSkillsAndFavours = new();
  public static SuperKeybind HotKey1 = new();
  public static SuperKeybind HotKey2 = new();
  public static SuperKeybind HotKey3 = new();
  public static SuperKeybind HotKey4 = new();
  public static SuperKeybind MoveUp = new();
  public static SuperKeybind MoveRight = new();
  public static SuperKeybind MoveLeft = new();
  public static SuperKeybind MoveDown = new();
  public static SuperKeybind UiMoveUp = new();
  public static SuperKeybind UiMoveRight = new();
  public static SuperKeybind UiMoveLeft = new();
  public static SuperKeybind UiMoveDown = new();
  public static SuperKeybind ToggleDrawCursor = new();
  /// <summary>
  /// Not included in Update, ConsumeAll or ConsumeAllNonMovement, so its PressConsumed flag is left
  /// alone by all three.
  /// </summary>
  public static SuperKeybind SplitItemModifierKey = new();
}
