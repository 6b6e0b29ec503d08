using Shared.Text;

namespace Calratec.UserSettings;

/// <summary>
/// Extensions for the PlayerKeyAction enum.
/// </summary>
public static class PlayerKeyActionExtension
{
    /// <summary>
    /// Find the name of a PlayerKeyAction.
    /// </summary>
    public static StringId GetStringId(this PlayerKeyAction action) => action switch
    {
        PlayerKeyAction.Attack => StringId.Action_PrimaryAttack,
        PlayerKeyAction.SecondaryAttack => StringId.Action_SecondaryAttack,
        PlayerKeyAction.GrabOrPlace => StringId.Action_GrabPlace,
        PlayerKeyAction.Dash => StringId.Action_Dash,
        PlayerKeyAction.Interact => StringId.Action_Interact,
        PlayerKeyAction.CancelAction => StringId.Action_CancelAction,
        PlayerKeyAction.ToggleFurnitureHittingMode => StringId.Action_ToggleFurnitureMode,
        PlayerKeyAction.QuickHeal => StringId.Action_QuickHeal,
        PlayerKeyAction.OpenChat => StringId.Action_OpenChat,
        PlayerKeyAction.SendMessage => StringId.Action_SendMessage,
        PlayerKeyAction.ToggleOverlayMap => StringId.Action_ToggleMiniMap,
        PlayerKeyAction.ConstructionOrPlacementModePlace => StringId.Action_Place,
        PlayerKeyAction.UiPrimary => StringId.Action_Select,
        PlayerKeyAction.MouseKeyboard_InventoryDropItem => StringId.Action_QuickDrop,
        PlayerKeyAction.UiClose => StringId.Action_CloseCancel,
        PlayerKeyAction.UiSecondary => StringId.Action_UseQuickEquip,
        PlayerKeyAction.Controller_Drop => StringId.Action_Drop,
        PlayerKeyAction.Controller_NextWindow => StringId.Action_NextWindow,
        PlayerKeyAction.Controller_PreviousWindow => StringId.Action_PreviousWindow,
        PlayerKeyAction.MouseKeyboard_OpenQuests => StringId.Action_OpenQuests,
        PlayerKeyAction.OpenInventory => StringId.Action_OpenInventory,
        PlayerKeyAction.OpenMenu => StringId.Action_OpenSettingsMenu,
        PlayerKeyAction.OpenSkillsAndFavours => StringId.Action_OpenSkills,
        PlayerKeyAction.Controller_PickupPartial => StringId.Action_OpenNotification,
        PlayerKeyAction.Controller_UiPromptHotkeyBindings => StringId.Action_BindToHotbar,
        PlayerKeyAction.ToggleWalking => StringId.Action_ToggleWalking,
        PlayerKeyAction.OpenInteractiveWorldMap => StringId.Action_OpenInteractiveWorldMap,
        PlayerKeyAction.SwitchWeapons => StringId.Action_SwitchWeapons,
        PlayerKeyAction.HotKey1 => StringId.Action_HotBarKey1,
        PlayerKeyAction.HotKey2 => StringId.Action_HotBarKey2,
        PlayerKeyAction.HotKey3 => StringId.Action_HotBarKey3,
        PlayerKeyAction.HotKey4 => StringId.Action_HotBarKey4,
        PlayerKeyAction.MoveUp => StringId.Action_MoveUp,
        PlayerKeyAction.MoveRight => StringId.Action_MoveRight,
        PlayerKeyAction.MoveLeft => StringId.Action_MoveLeft,
        PlayerKeyAction.MoveDown => StringId.Action_MoveDown,
        PlayerKeyAction.UiMoveUp => StringId.Action_UiUp,
        PlayerKeyAction.UiMoveRight => StringId.Action_UiRight,
        PlayerKeyAction.UiMoveLeft => StringId.Action_UiLeft,
        PlayerKeyAction.UiMoveDown => StringId.Action_UiDown,
        PlayerKeyAction.ToggleDrawCursor => StringId.Action_ToggleCursor,
        PlayerKeyAction.SplitItemModifierKey => StringId.Action_SplitItemModifierKey,
        _ => throw new ArgumentOutOfRangeException(nameof(action), action, null)
    };

    /// <summary>
    /// Find the name of a PlayerKeyAction.
    /// </summary>
    public static string GetName(this PlayerKeyAction action) => GetStringId(action).GetTranslation();
}
