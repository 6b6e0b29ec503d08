/*
 * Keeps the player's control bindings as a map from each action to its PlayerKeyBinds, and moves
 * them between saved settings, hard-coded defaults and the live input system. The
 * UserSettingsCategory overrides supply the file name and a default instance, which is built by
 * clearing every entry and adding fixed keyboard, mouse and gamepad inputs. They also clone and
 * load the map entry by entry. ApplySettings turns every entry into a SuperKeybind stored on the
 * static Keybinds class and then calls PlayerControllerKeyBinds.UpdateKeyBinds. The map's
 * initializer fixes the set of actions, and Load, ApplySettings and SetDefault index it directly,
 * so an action missing from it makes them throw.
 */
using System.Collections.Generic;
using Calratec.Input;
using Microsoft.Xna.Framework.Input;

namespace Calratec.UserSettings;

/// <summary>
/// The generic argument is the class itself, which lets the overridden CreateDefault, Clone and
/// Load take and return ControlsUserSettings directly.
/// </summary>
public class ControlsUserSettings : UserSettingsCategory<ControlsUserSettings>
{
    /// <summary>
    /// Each action must appear here exactly once. A duplicate key makes this collection initializer
    /// throw ArgumentException at construction, and a missing key makes the indexers in Load,
    /// ApplySettings and SetDefault throw KeyNotFoundException. The CanBeNull value of each entry
    /// built here survives Load, because Load copies it back onto every replaced entry.
    /// </summary>
    public Dictionary<PlayerKeyAction, PlayerKeyBinds> KeybindMap { get; set; } = new()
    {
        { PlayerKeyAction.Attack, new PlayerKeyBinds(false) },
        { PlayerKeyAction.SecondaryAttack, new PlayerKeyBinds(false) },
        { PlayerKeyAction.GrabOrPlace, new PlayerKeyBinds(false) },
        { PlayerKeyAction.Dash, new PlayerKeyBinds(false) },
        { PlayerKeyAction.Interact, new PlayerKeyBinds(false) },
        { PlayerKeyAction.CancelAction, new PlayerKeyBinds(false) },
        { PlayerKeyAction.ToggleFurnitureHittingMode, new PlayerKeyBinds(false) },
        { PlayerKeyAction.QuickHeal, new PlayerKeyBinds(true, false, true) },
        { PlayerKeyAction.OpenChat, new PlayerKeyBinds(true, false, true) },
        { PlayerKeyAction.SendMessage, new PlayerKeyBinds(true, false, true) },
        { PlayerKeyAction.ToggleOverlayMap, new PlayerKeyBinds(true) },
        { PlayerKeyAction.ConstructionOrPlacementModePlace, new PlayerKeyBinds(false) },
        { PlayerKeyAction.UiPrimary, new PlayerKeyBinds(false) },
        { PlayerKeyAction.MouseKeyboard_InventoryDropItem, new PlayerKeyBinds(true, false, false) },
        { PlayerKeyAction.UiClose, new PlayerKeyBinds(false) },
        { PlayerKeyAction.UiSecondary, new PlayerKeyBinds(false) },
        { PlayerKeyAction.Controller_Drop, new PlayerKeyBinds(false, true, false) },
        { PlayerKeyAction.Controller_NextWindow, new PlayerKeyBinds(false, true, false) },
        { PlayerKeyAction.Controller_PreviousWindow, new PlayerKeyBinds(false, true, false) },
        { PlayerKeyAction.Controller_PickupPartial, new PlayerKeyBinds(false, true, false) },
        { PlayerKeyAction.Controller_UiPromptHotkeyBindings, new PlayerKeyBinds(false, true, false) },
        { PlayerKeyAction.OpenMenu, new PlayerKeyBinds(false) },
        { PlayerKeyAction.OpenInteractiveWorldMap, new PlayerKeyBinds(true, true, true) },
        { PlayerKeyAction.MouseKeyboard_OpenQuests, new PlayerKeyBinds(true, false, false) },
        { PlayerKeyAction.OpenInventory, new PlayerKeyBinds(false) },
        { PlayerKeyAction.OpenSkillsAndFavours, new PlayerKeyBinds(true) },
        { PlayerKeyAction.ToggleWalking, new PlayerKeyBinds(true) },
        { PlayerKeyAction.SwitchWeapons, new PlayerKeyBinds(true) },
        { PlayerKeyAction.HotKey1, new PlayerKeyBinds(true) },
        { PlayerKeyAction.HotKey2, new PlayerKeyBinds(true) },
        { PlayerKeyAction.HotKey3, new PlayerKeyBinds(true) },
        { PlayerKeyAction.HotKey4, new PlayerKeyBinds(true) },
        { PlayerKeyAction.MoveUp, new PlayerKeyBinds(true, true, true) },
        { PlayerKeyAction.MoveLeft, new PlayerKeyBinds(true, true, true) },
        { PlayerKeyAction.MoveDown, new PlayerKeyBinds(true, true, true) },
        { PlayerKeyAction.MoveRight, new PlayerKeyBinds(true, true, true) },
        { PlayerKeyAction.UiMoveUp, new PlayerKeyBinds(true, true, false) },
        { PlayerKeyAction.UiMoveLeft, new PlayerKeyBinds(true, true, false) },
        { PlayerKeyAction.UiMoveDown, new PlayerKeyBinds(true, true, false) },
        { PlayerKeyAction.UiMoveRight, new PlayerKeyBinds(true, true, false) },
        { PlayerKeyAction.ToggleDrawCursor, new PlayerKeyBinds(true, true, true) },
        { PlayerKeyAction.SplitItemModifierKey, new PlayerKeyBinds(true, false, true) }
    };

    protected override string GetSettingsFilePath()
    {
        // A bare file name with no directory part.
        return "controls.json";
    }

    protected override ControlsUserSettings CreateDefault()
    {
        // The new instance already holds every action from the field initializer. SetDefault then
        // clears those entries and adds the hard-coded bindings, so the result does not start from
        // any loaded or edited state.
        ControlsUserSettings result = new();
        result.SetDefault();
        return result;
    }

    public override ControlsUserSettings Clone()
    {
        // IsDefault is copied so the clone reports the same default state as this instance.
        ControlsUserSettings result = new()
        {
            IsDefault = IsDefault
        };
        // The clone starts with its own initializer entries. The indexer setter, unlike Add,
        // overwrites those keys without an ArgumentException and adds any key the initializer
        // lacks, so every key here ends up holding this entry's Clone() result.
        foreach (var keybind in KeybindMap)
            result.KeybindMap[keybind.Key] = keybind.Value.Clone();
        return result;
    }

    public override void Load(ControlsUserSettings settings)
    {
        base.Load(settings);
        // Only keys present in the loaded settings are replaced, and actions absent from it keep
        // their current bindings. A loaded key that this map lacks throws KeyNotFoundException
        // when CanBeNull is read.
        foreach (var keybind in settings.KeybindMap)
        {
            // CanBeNull is read from the existing entry before the replacement and written back
            // onto the clone, so the loaded value is discarded. For example, if the current entry
            // has CanBeNull true and the file's entry has it false, the entry ends with the file's
            // bindings but CanBeNull true.
            var canBeNull = KeybindMap[keybind.Key].CanBeNull;
            KeybindMap[keybind.Key] = keybind.Value.Clone();
            KeybindMap[keybind.Key].CanBeNull = canBeNull;
        }
    }

    public override void ApplySettings()
    {
        // All 42 actions in the map's initializer are read here, each into one static Keybinds
        // field. Several field names differ from their action: SecondaryAttack goes to AltAttack,
        // OpenChat to OpenChatLog, ConstructionOrPlacementModePlace to Place, OpenMenu to
        // OpenPauseMenu, and MouseKeyboard_OpenQuests to OpenQuests.
        Keybinds.Attack = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.Attack]);
        Keybinds.AltAttack = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.SecondaryAttack]);
        Keybinds.Grab = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.GrabOrPlace]);
        Keybinds.Dash = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.Dash]);
        Keybinds.Interact = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.Interact]);
        Keybinds.CancelAction = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.CancelAction]);
        Keybinds.BindSwitchHittingMode =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.ToggleFurnitureHittingMode]);
        Keybinds.QuickHeal = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.QuickHeal]);
        Keybinds.OpenChatLog = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.OpenChat]);
        Keybinds.SendMessage = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.SendMessage]);
        Keybinds.ToggleOverlayMap = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.ToggleOverlayMap]);
        Keybinds.Place =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.ConstructionOrPlacementModePlace]);
        Keybinds.UiPrimary = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.UiPrimary]);
        Keybinds.MouseKeyboardInventoryDropItem =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.MouseKeyboard_InventoryDropItem]);
        Keybinds.UiClose = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.UiClose]);
        Keybinds.UiSecondary = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.UiSecondary]);
        Keybinds.Controller_PickupPartial =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.Controller_PickupPartial]);
        Keybinds.Controller_UiPromptHotkeyBindings =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.Controller_UiPromptHotkeyBindings]);
        Keybinds.UiControllerDrop = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.Controller_Drop]);
        Keybinds.NextWindow = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.Controller_NextWindow]);
        Keybinds.PreviousWindow =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.Controller_PreviousWindow]);
        Keybinds.ToggleWalking = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.ToggleWalking]);
        Keybinds.SwitchWeapons =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.SwitchWeapons]);
        Keybinds.OpenQuests =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.MouseKeyboard_OpenQuests]);
        Keybinds.OpenSkillsAndFavours =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.OpenSkillsAndFavours]);
        Keybinds.Inventory = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.OpenInventory]);
        Keybinds.OpenPauseMenu = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.OpenMenu]);
        Keybinds.OpenInteractiveWorldMap =
            SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.OpenInteractiveWorldMap]);
        Keybinds.HotKey1 = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.HotKey1]);
        Keybinds.HotKey2 = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.HotKey2]);
        Keybinds.HotKey3 = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.HotKey3]);
        Keybinds.HotKey4 = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.HotKey4]);
        Keybinds.MoveUp = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.MoveUp]);
        Keybinds.MoveRight = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.MoveRight]);
        Keybinds.MoveLeft = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.MoveLeft]);
        Keybinds.MoveDown = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.MoveDown]);
        Keybinds.UiMoveUp = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.UiMoveUp]);
        Keybinds.UiMoveRight = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.UiMoveRight]);
        Keybinds.UiMoveLeft = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.UiMoveLeft]);
        Keybinds.UiMoveDown = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.UiMoveDown]);
        Keybinds.ToggleDrawCursor = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.ToggleDrawCursor]);
        Keybinds.SplitItemModifierKey = SuperKeybind.FromPlayerKeybind(KeybindMap[PlayerKeyAction.SplitItemModifierKey]);
        // Called only after every Keybinds field has been reassigned, so it runs against the
        // complete new set rather than a mix of old and new bindings.
        PlayerControllerKeyBinds.UpdateKeyBinds();
    }

    protected override void SetDefault()
    {
        // Every entry is cleared with KeyBindType.All before any default is added, so the defaults
        // go onto cleared entries rather than on top of whatever the map held.
        foreach (var keybind in KeybindMap)
            keybind.Value.ClearBindings(KeyBindType.All);
        base.SetDefault();
        // Most actions get one keyboard or mouse binding and one gamepad binding. Attack, for
        // instance, takes the left mouse button and the right trigger.
        KeybindMap[PlayerKeyAction.Attack].AddBinding(MouseButtons.Left);
        KeybindMap[PlayerKeyAction.Attack].AddBinding(Buttons.RightTrigger);

        KeybindMap[PlayerKeyAction.SecondaryAttack].AddBinding(MouseButtons.Right);
        KeybindMap[PlayerKeyAction.SecondaryAttack].AddBinding(Buttons.LeftTrigger);

        KeybindMap[PlayerKeyAction.GrabOrPlace].AddBinding(Keys.Space);
        KeybindMap[PlayerKeyAction.GrabOrPlace].AddBinding(Buttons.RightShoulder);

        // Passing an array puts several inputs into one binding, here both Shift keys.
        KeybindMap[PlayerKeyAction.Dash].AddBinding(new[] { Keys.LeftShift, Keys.RightShift });
        KeybindMap[PlayerKeyAction.Dash].AddBinding(Buttons.A);

        KeybindMap[PlayerKeyAction.Interact].AddBinding(Keys.E);
        KeybindMap[PlayerKeyAction.Interact].AddBinding(Buttons.X);

        KeybindMap[PlayerKeyAction.CancelAction].AddBinding(Keys.Escape);
        KeybindMap[PlayerKeyAction.CancelAction].AddBinding(Buttons.B);

        KeybindMap[PlayerKeyAction.ToggleFurnitureHittingMode].AddBinding(Keys.R);
        // Buttons.None is added explicitly where an action has no gamepad default. The same is
        // done for ToggleWalking and the four Move actions, which default to WASD.
        KeybindMap[PlayerKeyAction.ToggleFurnitureHittingMode].AddBinding(Buttons.None);

        // QuickHeal, OpenChat and SendMessage get a keyboard binding only, and OpenChat and
        // SendMessage share Enter.
        KeybindMap[PlayerKeyAction.QuickHeal].AddBinding(Keys.G);

        KeybindMap[PlayerKeyAction.OpenChat].AddBinding(Keys.Enter);

        KeybindMap[PlayerKeyAction.SendMessage].AddBinding(Keys.Enter);

        KeybindMap[PlayerKeyAction.ToggleOverlayMap].AddBinding(Keys.N);
        KeybindMap[PlayerKeyAction.ToggleOverlayMap].AddBinding(Buttons.LeftStick);

        // The left mouse button is also the default for Attack and UiPrimary. The gamepad side
        // below lists A plus both triggers in one binding.
        KeybindMap[PlayerKeyAction.ConstructionOrPlacementModePlace].AddBinding(MouseButtons.Left);
        KeybindMap[PlayerKeyAction.ConstructionOrPlacementModePlace].AddBinding(new[]
        {
            Buttons.A, Buttons.RightTrigger, Buttons.LeftTrigger
        });

        KeybindMap[PlayerKeyAction.UiPrimary].AddBinding(MouseButtons.Left);
        KeybindMap[PlayerKeyAction.UiPrimary].AddBinding(Buttons.A);

        KeybindMap[PlayerKeyAction.UiSecondary].AddBinding(MouseButtons.Right);
        KeybindMap[PlayerKeyAction.UiSecondary].AddBinding(Buttons.X);

        // Keyboard only, with no gamepad binding added.
        KeybindMap[PlayerKeyAction.MouseKeyboard_InventoryDropItem].AddBinding(Keys.Q);

        // Escape is also the default for CancelAction and OpenMenu, so changing it here leaves
        // those two unchanged.
        KeybindMap[PlayerKeyAction.UiClose].AddBinding(Keys.Escape);
        KeybindMap[PlayerKeyAction.UiClose].AddBinding(Buttons.B);

        // Controller-only actions get just a gamepad button. Y here is also
        // OpenInteractiveWorldMap's gamepad default, and RightShoulder on NextWindow is also
        // GrabOrPlace's.
        KeybindMap[PlayerKeyAction.Controller_Drop].AddBinding(Buttons.Y);

        KeybindMap[PlayerKeyAction.Controller_NextWindow].AddBinding(Buttons.RightShoulder);

        KeybindMap[PlayerKeyAction.Controller_PreviousWindow].AddBinding(Buttons.LeftShoulder);

        KeybindMap[PlayerKeyAction.MouseKeyboard_OpenQuests].AddBinding(Keys.T);

        KeybindMap[PlayerKeyAction.OpenSkillsAndFavours].AddBinding(Keys.K);

        // LeftTrigger is also used by SecondaryAttack and placement, and RightTrigger on the next
        // action is also used by Attack and placement.
        KeybindMap[PlayerKeyAction.Controller_PickupPartial].AddBinding(Buttons.LeftTrigger);

        KeybindMap[PlayerKeyAction.Controller_UiPromptHotkeyBindings].AddBinding(Buttons.RightTrigger);

        KeybindMap[PlayerKeyAction.ToggleWalking].AddBinding(Keys.CapsLock);
        KeybindMap[PlayerKeyAction.ToggleWalking].AddBinding(Buttons.None);

        KeybindMap[PlayerKeyAction.SwitchWeapons].AddBinding(Keys.F);
        KeybindMap[PlayerKeyAction.SwitchWeapons].AddBinding(Buttons.RightStick);

        KeybindMap[PlayerKeyAction.OpenInventory].AddBinding(new[] { Keys.Tab, Keys.I });
        KeybindMap[PlayerKeyAction.OpenInventory].AddBinding(Buttons.Start);

        KeybindMap[PlayerKeyAction.OpenMenu].AddBinding(Keys.Escape);
        KeybindMap[PlayerKeyAction.OpenMenu].AddBinding(Buttons.Back);

        KeybindMap[PlayerKeyAction.OpenInteractiveWorldMap].AddBinding(Keys.M);
        KeybindMap[PlayerKeyAction.OpenInteractiveWorldMap].AddBinding(Buttons.Y);

        // Hotkeys pair number keys with the D-pad in the order Up, Left, Right, Down. This differs
        // from the Up, Left, Down, Right order of the Move and UiMove entries.
        KeybindMap[PlayerKeyAction.HotKey1].AddBinding(Keys.D1);
        KeybindMap[PlayerKeyAction.HotKey1].AddBinding(Buttons.DPadUp);
        KeybindMap[PlayerKeyAction.HotKey2].AddBinding(Keys.D2);
        KeybindMap[PlayerKeyAction.HotKey2].AddBinding(Buttons.DPadLeft);
        KeybindMap[PlayerKeyAction.HotKey3].AddBinding(Keys.D3);
        KeybindMap[PlayerKeyAction.HotKey3].AddBinding(Buttons.DPadRight);
        KeybindMap[PlayerKeyAction.HotKey4].AddBinding(Keys.D4);
        KeybindMap[PlayerKeyAction.HotKey4].AddBinding(Buttons.DPadDown);

        KeybindMap[PlayerKeyAction.MoveUp].AddBinding(Keys.W);
        KeybindMap[PlayerKeyAction.MoveUp].AddBinding(Buttons.None);
        KeybindMap[PlayerKeyAction.MoveLeft].AddBinding(Keys.A);
        KeybindMap[PlayerKeyAction.MoveLeft].AddBinding(Buttons.None);
        KeybindMap[PlayerKeyAction.MoveDown].AddBinding(Keys.S);
        KeybindMap[PlayerKeyAction.MoveDown].AddBinding(Buttons.None);
        KeybindMap[PlayerKeyAction.MoveRight].AddBinding(Keys.D);
        KeybindMap[PlayerKeyAction.MoveRight].AddBinding(Buttons.None);

        // UI navigation uses the arrow keys. On the gamepad, each direction's binding holds both
        // the D-pad and the matching left-stick direction.
        KeybindMap[PlayerKeyAction.UiMoveUp].AddBinding(Keys.Up);
        KeybindMap[PlayerKeyAction.UiMoveUp].AddBinding(new[] { Buttons.DPadUp, Buttons.LeftThumbstickUp });
        KeybindMap[PlayerKeyAction.UiMoveLeft].AddBinding(Keys.Left);
        KeybindMap[PlayerKeyAction.UiMoveLeft].AddBinding(new[] { Buttons.DPadLeft, Buttons.LeftThumbstickLeft });
        KeybindMap[PlayerKeyAction.UiMoveDown].AddBinding(Keys.Down);
        KeybindMap[PlayerKeyAction.UiMoveDown].AddBinding(new[] { Buttons.DPadDown, Buttons.LeftThumbstickDown });
        KeybindMap[PlayerKeyAction.UiMoveRight].AddBinding(Keys.Right);
        KeybindMap[PlayerKeyAction.UiMoveRight].AddBinding(new[] { Buttons.DPadRight, Buttons.LeftThumbstickRight });
        
        // ToggleDrawCursor starts bound to Keys.None and Buttons.None on both sides.
        KeybindMap[PlayerKeyAction.ToggleDrawCursor].AddBinding(Keys.None);
        KeybindMap[PlayerKeyAction.ToggleDrawCursor].AddBinding(Buttons.None);
        
        // Only the left Control key is added, not the right one, and no gamepad binding is added.
        KeybindMap[PlayerKeyAction.SplitItemModifierKey].AddBinding(Keys.LeftControl);
    }
}
