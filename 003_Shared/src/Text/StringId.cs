/*
 * A value-type wrapper around a text key string, compared and hashed by that string alone, with
 * predefined ids for keys the client uses in code. Strings convert to it implicitly. A default or
 * parameterless instance holds a null Id, which the lookup code renders as "<key_not_set>". The
 * static ids are built with nameof, so each id's key is the field's own name, and they are
 * read-only fields rather than constants.
 */
#define RELEASE

namespace Shared.Text;

public struct StringId : IEquatable<StringId>
{
    /// <summary>
    /// Public and writable, so any holder can change the key; null means no key is set.
    /// </summary>
    public string? Id;

    /// <summary>
    /// C# runs this only for an explicit new StringId(); default(StringId) and fresh array slots
    /// skip it, but all three end up with a null Id.
    /// </summary>
    public StringId()
    {
        Id = null;
    }
    /// <summary>
    /// Stores the given string without checking it, so null or empty keys pass through.
    /// </summary>
    public StringId(string id)
    {
        Id = null;
        Id = id;
    }

    /// <summary>
    /// Lets a string stand wherever a StringId is expected, as in StringId id = "Ui_Save"; a null
    /// string gives a null Id.
    /// </summary>
    public static implicit operator StringId(string id)
    {
        return new StringId { Id = id };
    }

    /// <summary>
    /// Equivalent to new StringId(id).
    /// </summary>
    public static StringId From(string id)
    {
        return new StringId(id);
    }

    /// <summary>
    /// String == compares ordinally and case-sensitively, matching the ordinal comparer of
    /// StringDefinitions.Strings, so "ui_save" and "Ui_Save" are different ids; two null ids are
    /// equal.
    /// </summary>
    public static bool operator ==(StringId obj1, StringId obj2)
    {
        return obj1.Id == obj2.Id;
    }
    
    public static bool operator !=(StringId obj1, StringId obj2)
    {
        return obj1.Id != obj2.Id;
    }

    /// <summary>
    /// Keeps the same rule as ==, so the operators, Equals and GetHashCode agree when ids are used
    /// as dictionary keys.
    /// </summary>
    public bool Equals(StringId other)
    {
        return Id == other.Id;
    }

    /// <summary>
    /// A boxed StringId compares by Id; null or any other type, including a plain string with the
    /// same text, gives false.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is StringId other && Equals(other);
    }

    /// <summary>
    /// String hash codes are randomized per process on .NET Core and later, so these values differ
    /// between runs; a null Id hashes to 0.
    /// </summary>
    public override int GetHashCode()
    {
        return Id?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Its key, "Ui_Error", is written out by hand, unlike the nameof-built ids below.
    /// </summary>
    public static readonly StringId Error = new()
    {
        Id = "Ui_Error",
    };

    // Text keys the client names in code; each key is its own name.
    public static readonly StringId Action_BindToHotbar = new(nameof(Action_BindToHotbar));
    /// <summary>
    /// Renaming any of these fields also renames its key, so the text table must carry the new name
    /// or lookups show it as "&lt;NewName&gt;".
    /// </summary>
    public static readonly StringId Action_CancelAction = new(nameof(Action_CancelAction));
    public static readonly StringId Action_CloseCancel = new(nameof(Action_CloseCancel));
    public static readonly StringId Action_Dash = new(nameof(Action_Dash));
    public static readonly StringId Action_Drop = new(nameof(Action_Drop));
    public static readonly StringId Action_GrabPlace = new(nameof(Action_GrabPlace));
    public static readonly StringId Action_HotBarKey1 = new(nameof(Action_HotBarKey1));
    public static readonly StringId Action_HotBarKey2 = new(nameof(Action_HotBarKey2));
    public static readonly StringId Action_HotBarKey3 = new(nameof(Action_HotBarKey3));
    public static readonly StringId Action_HotBarKey4 = new(nameof(Action_HotBarKey4));
    public static readonly StringId Action_Interact = new(nameof(Action_Interact));
    public static readonly StringId Action_MoveDown = new(nameof(Action_MoveDown));
    public static readonly StringId Action_MoveLeft = new(nameof(Action_MoveLeft));
    public static readonly StringId Action_MoveRight = new(nameof(Action_MoveRight));
    public static readonly StringId Action_MoveUp = new(nameof(Action_MoveUp));
    public static readonly StringId Action_NextWindow = new(nameof(Action_NextWindow));
    public static readonly StringId Action_OpenChat = new(nameof(Action_OpenChat));
    public static readonly StringId Action_OpenInteractiveWorldMap = new(nameof(Action_OpenInteractiveWorldMap));
    public static readonly StringId Action_OpenInventory = new(nameof(Action_OpenInventory));
    public static readonly StringId Action_OpenNotification = new(nameof(Action_OpenNotification));
    public static readonly StringId Action_OpenQuests = new(nameof(Action_OpenQuests));
    public static readonly StringId Action_OpenSettingsMenu = new(nameof(Action_OpenSettingsMenu));
    public static readonly StringId Action_OpenSkills = new(nameof(Action_OpenSkills));
    public static readonly StringId Action_Place = new(nameof(Action_Place));
    public static readonly StringId Action_PreviousWindow = new(nameof(Action_PreviousWindow));
    public static readonly StringId Action_PrimaryAttack = new(nameof(Action_PrimaryAttack));
    public static readonly StringId Action_QuickDrop = new(nameof(Action_QuickDrop));
    public static readonly StringId Action_QuickHeal = new(nameof(Action_QuickHeal));
    public static readonly StringId Action_SecondaryAttack = new(nameof(Action_SecondaryAttack));
    public static readonly StringId Action_Select = new(nameof(Action_Select));
    public static readonly StringId Action_SendMessage = new(nameof(Action_SendMessage));
    public static readonly StringId Action_SplitItemModifierKey = new(nameof(Action_SplitItemModifierKey));
    public static readonly StringId Action_SwitchWeapons = new(nameof(Action_SwitchWeapons));
    public static readonly StringId Action_ToggleCursor = new(nameof(Action_ToggleCursor));
    public static readonly StringId Action_ToggleFurnitureMode = new(nameof(Action_ToggleFurnitureMode));
    public static readonly StringId Action_ToggleMiniMap = new(nameof(Action_ToggleMiniMap));
    public static readonly StringId Action_ToggleWalking = new(nameof(Action_ToggleWalking));
    public static readonly StringId Action_UiDown = new(nameof(Action_UiDown));
    public static readonly StringId Action_UiLeft = new(nameof(Action_UiLeft));
    public static readonly StringId Action_UiRight = new(nameof(Action_UiRight));
    public static readonly StringId Action_UiUp = new(nameof(Action_UiUp));
    public static readonly StringId Action_UseQuickEquip = new(nameof(Action_UseQuickEquip));
    public static readonly StringId Buildings_CitizenSkillRequired = new(nameof(Buildings_CitizenSkillRequired));
    public static readonly StringId Buildings_FurnitureCraft = new(nameof(Buildings_FurnitureCraft));
    public static readonly StringId Buildings_FurnitureCrafting = new(nameof(Buildings_FurnitureCrafting));
    public static readonly StringId Logistics_Items_Tooltip = new(nameof(Logistics_Items_Tooltip));
    public static readonly StringId Logistics_Repeating_Tooltip = new(nameof(Logistics_Repeating_Tooltip));
    public static readonly StringId Logistics_Requesting_Tooltip = new(nameof(Logistics_Requesting_Tooltip));
    public static readonly StringId Logistics_Resources_Tooltip = new(nameof(Logistics_Resources_Tooltip));
    public static readonly StringId PauseMenu_About = new(nameof(PauseMenu_About));
    public static readonly StringId PauseMenu_Settings_Controls = new(nameof(PauseMenu_Settings_Controls));
    public static readonly StringId PauseMenu_Settings_Display = new(nameof(PauseMenu_Settings_Display));
    public static readonly StringId PauseMenu_Settings_Graphics = new(nameof(PauseMenu_Settings_Graphics));
    public static readonly StringId PauseMenu_Settings_Language = new(nameof(PauseMenu_Settings_Language));
    public static readonly StringId PauseMenu_Settings_Misc = new(nameof(PauseMenu_Settings_Misc));
    public static readonly StringId PauseMenu_Settings_Sound = new(nameof(PauseMenu_Settings_Sound));
    public static readonly StringId PauseMenu_Settings_Tutorial = new(nameof(PauseMenu_Settings_Tutorial));
    public static readonly StringId Quests_CompletedPersonalQuests = new(nameof(Quests_CompletedPersonalQuests));
    public static readonly StringId Quests_CompletedWorldQuests = new(nameof(Quests_CompletedWorldQuests));
    public static readonly StringId Quests_PersonalQuests = new(nameof(Quests_PersonalQuests));
    public static readonly StringId Quests_SelectAQuest = new(nameof(Quests_SelectAQuest));
    public static readonly StringId Quests_WorldQuests = new(nameof(Quests_WorldQuests));
    public static readonly StringId Ui_Apply = new(nameof(Ui_Apply));
    /// <summary>
    /// Same key text as the Ui_Cancel constant in StringDefinitions, so both reach the same entry.
    /// </summary>
    public static readonly StringId Ui_Cancel = new(nameof(Ui_Cancel));
    public static readonly StringId Ui_Delete = new(nameof(Ui_Delete));
    public static readonly StringId Ui_Empty = new(nameof(Ui_Empty));
    public static readonly StringId Ui_Save = new(nameof(Ui_Save));
}

public static class StringIdExtensions
{
    /// <summary>
    /// Uses the implicit conversion, so a null string gives a StringId with a null Id.
    /// </summary>
    public static StringId AsStringId(this string id)
    {
        return id;
    }
}
