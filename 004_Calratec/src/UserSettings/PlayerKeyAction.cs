namespace Calratec.UserSettings;

public enum PlayerKeyAction
{
    // NOTE: These are saved as indexes in the user setting file, so don't change values or order.

    // World
    Attack,
    /// <summary>
    /// Implicit values continue from Attack = 0, so CancelAction is 5.
    /// </summary>
    SecondaryAttack,
    GrabOrPlace,
    Dash,
    Interact,
    CancelAction,
    
    // 10-? 
    ToggleFurnitureHittingMode = 10,
    /// <summary>
    /// Implicitly 11.
    /// </summary>
    QuickHeal, // Tut hint only
    
    // 20-30 Chat 
    OpenChat = 20,
    /// <summary>
    /// 21 and 22 follow from OpenChat = 20.
    /// </summary>
    SendMessage,
    ToggleOverlayMap,
    
    ConstructionOrPlacementModePlace = 30,
    
    UiPrimary = 40,
    /// <summary>
    /// Implicit values 41 to 43 follow UiPrimary.
    /// </summary>
    MouseKeyboard_InventoryDropItem, // Partially depricated, since 50 Controller Drop is a thing
    UiClose,
    UiSecondary,
    
    // 50 Controller
    Controller_Drop = 50,
    Controller_NextWindow,
    Controller_PreviousWindow,
    
    //90-? Ui
    MouseKeyboard_OpenQuests = 90,
    /// <summary>
    /// Implicit values 91 to 93 follow.
    /// </summary>
    OpenInventory,
    OpenMenu,
    OpenSkillsAndFavours,
    
    // Controller-specific
    Controller_PickupPartial,
    Controller_UiPromptHotkeyBindings,
    
    // Walk
    ToggleWalking = 96,
    OpenInteractiveWorldMap = 97,
    SwitchWeapons = 98,
    HotKey1 = 100,
    /// <summary>
    /// 101 to 103 follow HotKey1.
    /// </summary>
    HotKey2,
    HotKey3,
    HotKey4,
    
    // 120-134
    MoveUp = 120,
    /// <summary>
    /// Implicitly 121 to 123.
    /// </summary>
    MoveRight,
    MoveLeft,
    MoveDown,
    
    UiMoveUp = 130,
    /// <summary>
    /// Implicitly 131 to 133.
    /// </summary>
    UiMoveRight,
    UiMoveLeft,
    UiMoveDown,
    ToggleDrawCursor = 140,
    SplitItemModifierKey = 141,
}
